// Builds WordCrow's scene in code, as Unity would load it from the scene file: the WordCrow object with its
// wordbank, the six layers and every app with the GUIObjects that its AssignObjects looks up.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds the whole scene under one Canvas object kept in root. Program's click, type and show
/// commands search root for buttons, fields and apps, so Build has to run before any of them.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each Build call replaces this with a new Canvas.
    /// </summary>
    public static GameObject root;

    public static WordCrow Build()
    {
        PlayerLoop.Reset();
        root = new GameObject("Canvas");
        // The WordCrow object and all six layers are 1920x1080 rects placed directly under the
        // Canvas. The wordbank is a second component on the WordCrow object itself.
        GameObject crowObject = Rect("WordCrow", root.transform, 1920, 1080).gameObject;
        WordCrow crow = crowObject.AddComponent<WordCrow>();
        crow.wordbank = crowObject.AddComponent<Wordbank>();
        crow.layerApp = Rect("LayerApp", root.transform, 1920, 1080);
        crow.layerGames = Rect("LayerGames", root.transform, 1920, 1080);
        crow.layerFocusedApp = Rect("LayerFocusedApp", root.transform, 1920, 1080);
        crow.layerOverlay = Rect("LayerOverlay", root.transform, 1920, 1080);
        crow.layerFocusedOverlay = Rect("LayerFocusedOverlay", root.transform, 1920, 1080);
        crow.layerDialog = Rect("LayerDialog", root.transform, 1920, 1080);

        // Database Manager
        crow.dbManager = App<DBManager>("DBManager", crow.layerApp);
        Transform h = crow.dbManager.horizontalResizer;
        // DBBar goes inside DBList's content rect, rects[1]. DBManager treats DBBar as the
        // template it clones once per database. It reads the bar spacing from the template's
        // 40-high rects[0] and then hides it.
        GUIObject dbList = Scroll("DBList", h);
        Bar("DBBar", dbList.rects[1], "Database", "State");
        // There is no input field, so rects holds only the panel's own rect. texts[0] and texts[1]
        // are the title and the word line that DBManager.ShowWords writes.
        Panel("WordList", crow.dbManager, null, new string[] { "Title", "Words" });
        // The order of the buttons matters. DBManager takes buttons[3], Resume, as its resume
        // button, and SendClicksTo dispatches each click by these exact names.
        Panel("DBButtons", crow.dbManager, null, new string[0], "Listboxes", "Menu", "SaveActive", "Resume");

        // Crow's Nest
        crow.crowsNest = App<CrowsNest>("CrowsNest", crow.layerApp);
        h = crow.crowsNest.horizontalResizer;
        GUIObject apps = Scroll("AppsScroll", h);
        Scroll("ToolsScroll", h);
        Scroll("GamesScroll", h);
        // AppButton's own rect, rects[0], is moved 10 units down inside the apps scroll content.
        Bar("AppButton", apps.rects[1], "Label").rects[0].anchoredPosition = new Vector2(0, -10);
        GUIObject activeDB = Gui("ActiveDB", h);
        // Gui leaves texts empty, so the three texts are attached here. texts[2] starts with the
        // hint.
        activeDB.texts = Texts(activeDB.transform, "Kind", "Name", "Hint");
        activeDB.texts[2].SetText("Load a database in the Database Manager");

        // Listbox Manager
        crow.listboxManager = App<ListboxManager>("ListboxManager", crow.layerOverlay);
        h = crow.listboxManager.horizontalResizer;
        Panel("Header", crow.listboxManager, null, new string[] { "Title" });
        GUIObject listboxParent = Gui("ListboxParent", h);
        GUIObject listboxView = Scroll("ListboxView", listboxParent.transform);
        Bar("ListboxBar", listboxView.rects[1], "Listbox", "Time");
        GUIObject buttonParent = Gui("ButtonParent", listboxParent.transform);
        RectTransform selection = Rect("Selection", buttonParent.transform, 400, 40);
        RectTransform saving = Rect("Saving", buttonParent.transform, 400, 40);
        // rects is rebuilt with the panel's own rect kept first. The order is rects[1] Selection,
        // rects[2] Saving, rects[3] the SaveName input field.
        buttonParent.rects = new RectTransform[] { buttonParent.rects[0], selection, saving, Input("SaveName", buttonParent.transform) };
        buttonParent.texts = Texts(buttonParent.transform, "Warning");
        // This is one flat array. Save sits under Saving, then come the seven buttons under
        // Selection, then Back directly under ButtonParent. The indices are therefore 0 Save, 1 to
        // 7 Load through Add, and 8 Back.
        buttonParent.buttons = Buttons(saving, "Save")
            .Concat(Buttons(selection, "Load", "Rename", "Quick", "Quiz", "Delete", "Settings", "Add"))
            .Concat(Buttons(buttonParent.transform, "Back")).ToArray();
        GUIObject settings = Gui("SettingsParent", h);
        settings.texts = Texts(settings.transform, "SettingsWarning");
        Transform s = settings.transform;
        // Each header keeps its own rect first and then its fields in the order given. For
        // example, CorrectHeader has rects[1] correct_correct and rects[2] correct_rank.
        Inputs("CorrectHeader", s, "correct_correct", "correct_rank");
        Inputs("WrongHeader", s, "wrong_wrong", "wrong_rank");
        Inputs("ScoreHeader", s, "score_hour", "score_score");
        Inputs("ScoreZeroHeader", s, "scorezero");
        GUIObject rankHeader = Gui("RankHeader", s);
        // RankHeader is enlarged from Gui's 400x40 default to 800x400.
        rankHeader.rects[0].sizeDelta = new Vector2(800, 400);
        GUIObject rankBar = Inputs("RankBar", rankHeader.transform, "RankInput");
        rankBar.texts = Texts(rankBar.transform, "Label");
        Gui("ResetHeader", s);
        // A Bar given no text names still gets a Button and an Image on its own object.
        Bar("Noyes", s, "Label");
        Bar("SettingsBack", s);
        Bar("SettingsSave", s);

        // Quizzes, words and the progress dialog
        crow.quizSettings = App<QuizSettings>("QuizSettings", crow.layerOverlay);
        // The positions follow Panel's layout: rects[1] is the NumQuestions field and texts[0] is
        // Warning. QuizSettings.AssignObjects reads exactly these.
        Panel("QuizOptions", crow.quizSettings, "NumQuestions", new string[] { "Warning" }, "Start", "Back");
        crow.quizzer = App<Quizzer>("Quizzer", crow.layerApp);
        // Quizzer reads rects[1] as the answer field and writes texts[0] to texts[3] as progress,
        // alphagram, found list and feedback.
        Panel("Question", crow.quizzer, "Answer", new string[] { "Progress", "Alphagram", "Found", "Feedback" }, "Submit", "Next", "View", "Again");
        crow.wordViewer = App<WordViewer>("WordViewer", crow.layerOverlay);
        // Keep must stay at buttons[0], because WordViewer shows or hides buttons[0] as its keep
        // button.
        Panel("WordView", crow.wordViewer, "Definition", new string[] { "Word", "Alphagram", "Hooks", "Stats" }, "Keep", "Close");
        crow.wordJudge = App<WordJudge>("WordJudge", crow.layerOverlay);
        Panel("Judge", crow.wordJudge, "Words", new string[] { "Verdict" }, "Judge", "Back");
        // Scoresheet gets only its rect and resizers, with no GUIObjects.
        crow.scoresheet = App<Scoresheet>("Scoresheet", crow.layerApp);
        crow.progressDialog = App<ProgressDialog>("ProgressDialog", crow.layerDialog);
        GUIObject progress = Panel("ProgressDialog", crow.progressDialog, null, new string[] { "ProgressTitle", "ProgressStatus" }, "ProgressBack");
        // The panel has no input, so rects held only its own rect. ProgressBar, 400x20, is added
        // as rects[1].
        progress.rects = new RectTransform[] { progress.rects[0], Rect("ProgressBar", progress.transform, 400, 20) };

        // Games: five reels of three visible tiles
        crow.lostSlotLots = App<LostSlotLots>("LostSlotLots", crow.layerGames);
        h = crow.lostSlotLots.horizontalResizer;
        // The slot machine's content is 500x300, room for five reels 100 wide. Each reel's
        // viewport is 100x300.
        Scroll("SlotMachine", h).rects[1].sizeDelta = new Vector2(500, 300);
        Scroll("Reel", h).rects[0].sizeDelta = new Vector2(100, 300);
        GUIObject tile = Bar("SlotTile", h, "Letter", "Value");
        // A tile is 100x90, so three fit in a 300-high reel with 30 units to spare.
        tile.rects[0].sizeDelta = new Vector2(100, 90);
        tile.rects[0].anchoredPosition = new Vector2(0, 5);
        Gui("Tilebag", h);
        Bar("SpinButton", h);
        Gui("Rack", h);
        Gui("Health", h);
        // Chesswords gets only its rect and resizers.
        crow.chesswords = App<Chesswords>("Chesswords", crow.layerGames);
        return crow;
    }

    /// <summary>An app on its layer, with both resizers; the horizontal one holds its GUIObjects.</summary>
    private static T App<T>(string name, RectTransform layer) where T : App, new()
    {
        RectTransform rect = Rect(name, layer, 1920, 1080);
        T app = rect.gameObject.AddComponent<T>();
        app.horizontalResizer = Rect("Horizontal", rect, 1920, 1080);
        // The vertical resizer has the sizes swapped, 1080 wide by 1920 high.
        app.verticalResizer = Rect("Vertical", rect, 1080, 1920);
        // This is set to an empty array, not left null.
        app.activateOnStart = new GameObject[0];
        return app;
    }

    private static RectTransform Rect(string name, Transform parent, float width, float height)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        RectTransform rect = (RectTransform)obj.transform;
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    private static GUIObject Gui(string name, Transform parent)
    {
        // Every GUIObject starts 400x40 with rects[0] as its own rect and empty, non-null arrays.
        // Callers can therefore index rects[0] or Concat onto the others at once.
        GUIObject obj = Rect(name, parent, 400, 40).gameObject.AddComponent<GUIObject>();
        obj.rects = new RectTransform[] { (RectTransform)obj.transform };
        obj.texts = new TextMeshProUGUI[0];
        obj.buttons = new Button[0];
        obj.images = new Image[0];
        return obj;
    }

    /// <summary>A scroll view: rects[0] the viewport, rects[1] the content.</summary>
    private static GUIObject Scroll(string name, Transform parent)
    {
        GUIObject obj = Gui(name, parent);
        // The content rect starts 0 high.
        obj.rects = new RectTransform[] { obj.rects[0], Rect("Content", obj.transform, 400, 0) };
        return obj;
    }

    /// <summary>A clickable bar with its texts, its own button and image.</summary>
    private static GUIObject Bar(string name, Transform parent, params string[] texts)
    {
        GUIObject obj = Gui(name, parent);
        obj.texts = Texts(obj.transform, texts);
        // The Button and Image sit on the bar's own object, not a child. DBManager wires
        // buttons[0] for clicks and colours images[0] by database state.
        obj.buttons = new Button[] { obj.gameObject.AddComponent<Button>() };
        obj.images = new Image[] { obj.gameObject.AddComponent<Image>() };
        return obj;
    }

    /// <summary>An app's one GUIObject: rects[1] its input field (if any), its texts and buttons.</summary>
    private static GUIObject Panel(string name, App app, string input, string[] texts, params string[] buttons)
    {
        // A null input means no field, so rects[1] exists only when an input name is given.
        GUIObject obj = Inputs(name, app.horizontalResizer, input == null ? new string[0] : new string[] { input });
        obj.texts = Texts(obj.transform, texts);
        obj.buttons = Buttons(obj.transform, buttons);
        return obj;
    }

    private static TextMeshProUGUI[] Texts(Transform parent, params string[] names)
    {
        // Each text is a 400x40 child named after its entry and created in the order given. That
        // order fixes the texts indices the apps read.
        return names.Select(n => Rect(n, parent, 400, 40).gameObject.AddComponent<TextMeshProUGUI>()).ToArray();
    }

    private static Button[] Buttons(Transform parent, params string[] names)
    {
        // Buttons are 100x40 children. Their names are what SendClicksTo passes to ButtonClicked
        // and what Program's click command matches.
        return names.Select(n => Rect(n, parent, 100, 40).gameObject.AddComponent<Button>()).ToArray();
    }

    private static RectTransform Input(string name, Transform parent)
    {
        RectTransform rect = Rect(name, parent, 200, 40);
        // The rect is returned, not the field. Apps therefore fetch the field with
        // rects[n].GetComponent<TMP_InputField>().
        rect.gameObject.AddComponent<TMP_InputField>();
        return rect;
    }

    /// <summary>A GUIObject whose rects after its own are input fields.</summary>
    private static GUIObject Inputs(string name, Transform parent, params string[] inputs)
    {
        GUIObject obj = Gui(name, parent);
        // The object's own rect stays first and the fields follow in the given order, so inputs[k]
        // becomes rects[k + 1].
        obj.rects = obj.rects.Concat(inputs.Select(n => Input(n, obj.transform))).ToArray();
        return obj;
    }
}
