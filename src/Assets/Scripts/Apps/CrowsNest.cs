/*
 * Builds the home menu: one scroll list of buttons each for games, apps and tools, whose clicks
 * open apps through WordCrow. StartCall first runs the base setup, which fills objects and calls
 * AssignObjects to pick GUIObjects by name, then measures the button template and clones one
 * button per name into each scroll. StartupCall reads the active database or listbox from WordCrow
 * to label the status box and set dbLoaded, which ButtonClicked checks before opening Quizzer or
 * Word Judge.
 */
using UnityEngine;
using TMPro;

public class CrowsNest : App
{
    public const string
        DBMANAGER = "Database Manager",
        LISTBOX_MANAGER = "Listbox Manager",
        QUIZZER = "Quizzer",
        SCORESHEET = "Scoresheet",
        WORD_JUDGE = "Word Judge",
        CHESSWORDS = "Chesswords",
        LOST_SLOT_LOTS = "Lost Slot Lots";
    
    private GUIObject appsScroll, gamesScroll, toolsScroll, appButtonPrefab, activeDBBox;
    private Vector2 appButtonSize, appButtonOffset, scrollMaxSize;
    private float scrollOffset;
    private WordDB activeDB;
    private Listbox activeListbox;
    private bool dbLoaded;

    string[] APPS = new string[] { DBMANAGER,
        LISTBOX_MANAGER,
        QUIZZER
    };

    string[] TOOLS = new string[]
    {
        SCORESHEET,
        WORD_JUDGE
    };

    string[] GAMES = new string[]{
        LOST_SLOT_LOTS,
        CHESSWORDS
    };

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        // Without a GUIObject named "AppButton" no buttons are built, and dbLoaded keeps its
        // default of false.
        if (appButtonPrefab == null)
            return;

        appButtonSize = appButtonPrefab.rects[0].sizeDelta;
        appButtonOffset = appButtonPrefab.rects[0].anchoredPosition;
        // The template's y position is stored as a positive gap so GenerateButtons can subtract it
        // to step downward.
        appButtonOffset.y = Mathf.Abs(appButtonOffset.y);

        scrollMaxSize = appsScroll.rects[0].sizeDelta;
        appButtonPrefab.Active(false);

        GenerateButtons(GAMES, gamesScroll);
        GenerateButtons(APPS, appsScroll);
        GenerateButtons(TOOLS, toolsScroll);
        
        dbLoaded = false;
    }

    public override void StartupCall()
    {
        base.StartupCall();

        activeDB = wordCrow.activeDatabase;
        activeListbox = wordCrow.activeListbox;
        // Set before the checks so that a listbox alone, or a database alone, counts as loaded;
        // only the case with neither clears it.
        dbLoaded = true;
        if (activeDB == null && activeListbox == null)
        {
            // texts[2] is shown only when nothing is active and hidden in both other branches.
            activeDBBox.texts[0].SetText("Active\nDatabase");
            activeDBBox.texts[1].SetText("---");
            activeDBBox.texts[2].gameObject.SetActive(true);
            dbLoaded = false;
            return;
        }
        else if (activeListbox != null)
        {
            activeDBBox.texts[0].SetText("Active\nListbox");
            activeDBBox.texts[1].SetText(activeListbox.name);
            activeDBBox.texts[2].gameObject.SetActive(false);
            return;
        }

        activeDBBox.texts[0].SetText("Active\nDatabase");
        activeDBBox.texts[1].SetText(activeDB.name);
        activeDBBox.texts[2].gameObject.SetActive(false);
    }

    /// <summary>
    /// Generates the buttons for the selected menus.
    /// </summary>
    /// <param name="list">array of names of the buttons</param>
    /// <param name="parent">The GUI's parent of the objects</param>
    public void GenerateButtons(string[] list, GUIObject parent)
    {
        int i = 0;
        for(i = 0; i < list.Length;  ++i)
        {
            // Clones go under rects[1] of the scroll, which is also the rect whose height is
            // resized below.
            GameObject make = Instantiate(appButtonPrefab.gameObject, parent.rects[1]);
            make.SetActive(true);
            GUIObject obj = make.GetComponent<GUIObject>();
            obj.texts[0].SetText(list[i]);
            // Copying into a local gives each delegate its own name; capturing list[i] would
            // capture the shared loop counter instead.
            string str = list[i];
            obj.buttons[0].onClick.AddListener(delegate { ButtonClicked(str); });
            // Buttons stack downward; with offset.y 10 and size.y 50, the button at i = 2 sits at
            // y = -10 - 60*2 = -130.
            obj.rects[0].anchoredPosition = new Vector2(0, -appButtonOffset.y - (appButtonOffset.y + appButtonSize.y) * i);
        }

        // Content height is one gap above and below plus one gap-plus-button per entry: for three
        // buttons with the numbers above, 20 + 60*3 = 200.
        float height = appButtonOffset.y * 2 + (appButtonOffset.y + appButtonSize.y) * list.Length;
        Vector2 scrollSize = parent.rects[1].sizeDelta;
        scrollSize.y = height;
        parent.rects[1].sizeDelta = scrollSize;
    }

    /// <summary>
    /// Once a button is clicked, load/open the respective app.
    /// </summary>
    /// <param name="str">the name of the app</param>
    public override void ButtonClicked(string str)
    {
        // An index of -1 skips OpenApp; the games and the database-gated apps without a loaded
        // database use it.
        int appIndex = 0;
        bool closeAllApps = true;
        bool move = false;
        switch (str)
        {
            case DBMANAGER:
                appIndex = WordCrow.DB_MANAGER;
                break;
            case LISTBOX_MANAGER:
                appIndex = WordCrow.LISTBOX_MANAGER;
                // The flags set here are passed unchanged to WordCrow.OpenApp.
                closeAllApps = false;
                move = true;
                break;
            case QUIZZER:
                if (!dbLoaded)
                {
                    appIndex = -1;
                    break;
                }
                appIndex = WordCrow.QUIZ_SETTINGS;
                closeAllApps = false;
                move = true;
                break;
            case SCORESHEET:
                appIndex = WordCrow.SCORESHEET;
                break;
            case WORD_JUDGE:
                if (!dbLoaded)
                {
                    appIndex = -1;
                    break;
                }
                appIndex = WordCrow.WORD_JUDGE;
                closeAllApps = false;
                move = true;
                break;
            case LOST_SLOT_LOTS:
                appIndex = -1;
                break;
            case CHESSWORDS:
                appIndex = -1;
                break;
            default:
                break;
        }

        if (appIndex >= 0)
            wordCrow.OpenApp(appIndex, closeAllApps, move);
    }

    public override void AssignObjects()
    {
        int i;
        for (i = 0; i < objects.Count; ++i)
        {
            GUIObject obj = objects[i];
            // Matching is by GameObject name, so if two objects share a name the later one in the
            // list wins.
            switch (obj.name)
            {
                case "AppsScroll":
                    appsScroll = obj;
                    continue;

                case "ToolsScroll":
                    toolsScroll = obj;
                    continue;

                case "GamesScroll":
                    gamesScroll = obj;
                    continue;

                case "AppButton":
                    appButtonPrefab = obj;
                    continue;

                case "ActiveDB":
                    activeDBBox = obj;
                    continue;
                default:
                    continue;
            }
        }
    }
}
