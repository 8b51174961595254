/*
 * Drives one scene per test through WordCrow's own methods and through Program's click, type and
 * show commands, then checks what the apps display and what the objects hold. Each test calls
 * Start first, and LoadEnglish where a database is needed. Clicks and typing reach only active
 * buttons and fields, so a non-empty message from Program.Click shows that a button is absent.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu, the word judge and viewer, the progress dialog and the games.
/// </summary>
public class AppTests : SceneTest
{
    [Fact]
    public void WordsAreCheckedAgainstTheActiveDatabaseOrListboxAndJudgedFromTheMenu()
    {
        Start();
        // No database is loaded yet, so even a common word fails.
        Assert.False(crow.CheckWord("CAT"));
        WordDB db = LoadEnglish();
        Assert.True(crow.CheckWord("CAT"));
        Assert.False(crow.CheckWord("XYZ"));
        // The empty entry between the two words does not make the list fail.
        Assert.True(crow.CheckWord(new string[] { "CAT", "", "DOG" }));
        Assert.False(crow.CheckWord(new string[] { "CAT", "XYZ" }));

        Listbox box = new Listbox();
        box.Add(db.FindWord("DOG"));
        // From here only the listbox counts: GOD passes though only DOG was added, and CAT, a word
        // of the database, fails.
        crow.SetActiveDB(-1);
        crow.SetActiveListbox(box);
        Assert.True(crow.CheckWord(new string[] { "DOG", "GOD" }));
        Assert.False(crow.CheckWord("CAT"));

        Click("Menu");
        Click("Word Judge");
        Type("Words", "dog god");
        Click("Judge");
        Assert.Equal("DOG GOD : valid", Shown("Verdict"));
        // A full stop separates words as a space does, and the verdict shows the words in upper
        // case.
        Type("Words", "dog.cat");
        Click("Judge");
        Assert.Equal("DOG CAT : not valid", Shown("Verdict"));
        // An empty entry is judged not valid, with nothing ahead of the colon.
        Type("Words", "");
        Click("Judge");
        Assert.Equal(" : not valid", Shown("Verdict"));
    }

    [Fact]
    public void TheWordViewerShowsAWordAndKeepsItsDefinitionOnlyWhenEditingIsAllowed()
    {
        Start();
        Word cat = LoadEnglish().FindWord("CAT");

        crow.DisplayWord(cat, true);
        Assert.Same(crow.layerFocusedOverlay, crow.wordViewer.transform.parent);
        Assert.Equal("CAT", Shown("Word"));
        Assert.Equal("ACT", Shown("Alphagram"));
        // Hooks are shown around the bracketed word, front hooks on the left and back hooks on the
        // right.
        Assert.Equal("S [CAT] S", Shown("Hooks"));
        Type("Definition", "a feline");
        Click("Keep");
        Assert.Equal("a feline", cat.definition);

        crow.DisplayWord(cat, false);
        // With editing off there is no active Keep button, so Program.Click returns its not-found
        // message.
        Assert.NotEqual("", Program.Click("Keep"));
        Click("Close");
        Assert.False(crow.wordViewer.gameObject.activeSelf);
    }

    [Fact]
    public void TheProgressDialogShowsItsStateAndGoesBackOnlyWhenDone()
    {
        Start();

        crow.UpdateProgressDialog("half", 0.5f);
        Assert.Equal("Generating Database...", Shown("ProgressTitle"));
        Assert.Equal("half", Shown("ProgressStatus"));
        // The bar's horizontal scale is the fraction passed in.
        Assert.Equal(0.5f, ((RectTransform)Array.Find(Scene.root.GetComponentsInChildren<Transform>(), t => t.name == "ProgressBar")).localScale.x);
        // Below completion the back button is not active.
        Assert.NotEqual("", Program.Click("ProgressBack"));

        crow.UpdateProgressDialog("done", 1f, "Loading");
        Click("ProgressBack");
        Assert.False(crow.progressDialog.gameObject.activeSelf);
        crow.UpdateProgressDialog("again", 0.1f);
        // After the progress is removed there is no status text to find, even after a fresh
        // update.
        crow.RemoveDBProgress();
        Assert.Null(Shown("ProgressStatus"));
    }

    [Fact]
    public void TheMenuOpensEachAppButQuizzesAndJudgingNeedADatabaseAndGamesStayShut()
    {
        Start();
        Click("Menu");
        Assert.True(crow.crowsNest.gameObject.activeSelf);
        // Splitting Show's output on the tag counts the active buttons named AppButton: seven.
        Assert.Equal(7, Program.Show().Split("<AppButton>").Length - 1);
        Assert.Equal("---", Shown("Name"));
        Assert.NotNull(Shown("Hint"));

        Click("Quizzer");
        Click("Word Judge");
        Click("Lost Slot Lots");
        Click("Chesswords");
        // Without a database, none of these four clicks opens its app.
        Assert.False(crow.quizSettings.gameObject.activeSelf || crow.wordJudge.gameObject.activeSelf);
        Assert.False(crow.lostSlotLots.gameObject.activeSelf || crow.chesswords.gameObject.activeSelf);
        Click("Scoresheet");
        Assert.True(crow.scoresheet.gameObject.activeSelf);
        Assert.False(crow.crowsNest.gameObject.activeSelf);

        crow.OpenApp(WordCrow.CROWS_NEST);
        Click("Database Manager");
        LoadEnglish();
        Click("Menu");
        Assert.Equal("English", Shown("Name"));
        Assert.Null(Shown("Hint"));
        Click("Quizzer");
        Assert.True(crow.quizSettings.gameObject.activeSelf);
        Assert.Same(crow.layerFocusedOverlay, crow.quizSettings.transform.parent);
        Click("Listbox Manager");
        Assert.True(crow.listboxManager.gameObject.activeSelf && crow.crowsNest.gameObject.activeSelf);
    }

    [Fact]
    public void SlotReelsAreFilledFromTheTilebagAndSpinToATile()
    {
        Start();
        crow.OpenApp(WordCrow.LOST_SLOT_LOTS);
        // Counts the non-empty texts named Letter in Show's output: 45, five times nine.
        Assert.Equal(5 * (6 + 3), Program.Show().Split("  Letter: ").Length - 1);

        GUIObject[] reels = Array.FindAll(crow.lostSlotLots.GetComponentsInChildren<GUIObject>(), g => g.name == "Reel");
        Assert.Equal(5, reels.Length);
        Click("SpinButton");
        Wait(2);
        // Two seconds in, every reel's strip has moved from zero.
        Assert.All(reels, r => Assert.NotEqual(0f, r.rects[1].anchoredPosition.y));
        Wait(10);
        // Once stopped, each strip rests at a whole multiple of 100.
        Assert.All(reels, r => Assert.Equal(0f, r.rects[1].anchoredPosition.y % 100f));
    }

    [Fact]
    public void ChesswordsOpens()
    {
        Start();
        // OpenApp opens it directly, where the menu click alone did not.
        crow.OpenApp(WordCrow.CHESSWORDS);
        Assert.True(crow.chesswords.gameObject.activeSelf);
        Assert.False(crow.dbManager.gameObject.activeSelf);
    }
}
