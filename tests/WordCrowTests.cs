/*
 * Exercises WordCrow's own members, called directly or through clicks in the scene. It covers
 * start-up folders and the backup kept in the "-cache" folder beside the data folder, and deleting
 * and restoring files. It also covers app layers, loading and linking a database, switching the
 * active database and listbox, saving with a progress dialog, and viewing and saving listboxes.
 * Calling Program.Start again on the same data folder checks that saved stats survive a restart.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// WordCrow's own calls: start-up, saved files, apps, databases and listboxes.
/// </summary>
public class WordCrowTests : SceneTest
{
    [Fact]
    public void StartUpMakesFoldersBacksUpFindsDatabasesAndShowsTheDBManager()
    {
        // Written before start-up so that the backup taken at start-up includes the listbox.
        WriteListbox("a", "DOG", "DGO_1");
        Start();

        Assert.True(Directory.Exists(data + "/Settings") && Directory.Exists(data + "/Listboxes"));
        // The backup mirrors the data folder's paths under data + "-cache".
        Assert.True(File.Exists(data + "-cache/Databases/English/words.txt"));
        Assert.True(File.Exists(data + "-cache/Listboxes/a.txt"));
        Assert.True(crow.dbManager.gameObject.activeSelf);
        Assert.False(crow.listboxManager.gameObject.activeSelf);
        Assert.Equal("English", Shown("Database"));
        Assert.Equal("Not loaded", Shown("State"));
    }

    [Fact]
    public void SavedFilesAreDeletedRestoredFromTheBackupAndTheBackupDeleted()
    {
        WriteListbox("a", "DOG", "DGO_1");
        Start();

        // After DeleteFiles the data folder is empty. Both the word list and the listbox come back
        // from the backup, and the listbox still loads with its one word.
        crow.DeleteFiles();
        Assert.Empty(Directory.GetFileSystemEntries(data));
        crow.RestoreFiles();
        Assert.Equal(WORDS, File.ReadAllText(data + "/Databases/English/words.txt"));
        Click("Listboxes");
        Click("a");
        Click("Load");
        Wait();
        Assert.Equal("Listbox a : 1 words", Shown("Title"));
        crow.DeleteBackup();
        Assert.Empty(Directory.GetFileSystemEntries(data + "-cache"));
    }

    [Fact]
    public void AppsOpenOnTheFocusedLayersAndFocusClosesTheOthers()
    {
        Start();

        // Opening an app by its constant closes the DB manager and places the app on the focused
        // app layer.
        crow.OpenApp(WordCrow.CROWS_NEST);
        Assert.False(crow.dbManager.gameObject.activeSelf);
        Assert.Same(crow.layerFocusedApp, crow.crowsNest.transform.parent);

        // Opened as an overlay, the listbox manager sits on the focused overlay layer and leaves
        // the Crow's Nest open. ShutdownApps closes both and returns the overlay to layerOverlay.
        crow.OpenApp(crow.listboxManager, false, true);
        Assert.True(crow.crowsNest.gameObject.activeSelf);
        Assert.Same(crow.layerFocusedOverlay, crow.listboxManager.transform.parent);

        crow.ShutdownApps();
        Assert.False(crow.crowsNest.gameObject.activeSelf || crow.listboxManager.gameObject.activeSelf);
        Assert.Same(crow.layerOverlay, crow.listboxManager.transform.parent);
    }

    [Fact]
    public void LoadingADatabaseLinksAnagramsHooksAndInnerHooks()
    {
        // This list has no TA, GOD or DOGS, so lengths are 2, 3 and 4, and GOD cannot be found.
        Start("cat\nact\ntac\nscat\ncats\nat\ndog\n");
        WordDB db = LoadEnglish();

        Assert.True(db.active);
        Assert.Equal("Active", Shown("State"));
        Assert.Equal(new List<int> { 2, 3, 4 }, db.lengths);
        Word cat = db.FindWord("CAT");
        // CAT, ACT and TAC share one alphagram numbering 3 words. SCAT gives CAT a front S, CATS
        // gives it a back S, and CAT gives AT a front C.
        Assert.Equal(3, cat.linkedAlphagram.number);
        Assert.Same(cat.linkedAlphagram, db.FindWord("TAC").linkedAlphagram);
        Assert.Equal("S", cat.front);
        Assert.Equal("S", cat.back);
        Assert.Equal("C", db.FindWord("AT").front);
        // Dropping CAT's first letter leaves AT, which is a word, while dropping its last letter
        // leaves CA, which is not.
        Assert.True(cat.removeFront);
        Assert.False(cat.removeBack);
        Assert.Equal(1, db.FindWord("DOG").linkedAlphagram.number);
        Assert.Equal(1, cat.order);
        Assert.Null(db.FindWord("GOD"));
    }

    [Fact]
    public void ActiveDatabaseAndListboxSwitchAndReleasingTheListboxReturnsToTheDatabase()
    {
        Start();
        WordDB db = LoadEnglish();

        // Passing -1 clears the active database but leaves it loaded.
        crow.SetActiveDB(-1);
        Assert.Null(crow.activeDatabase);
        Assert.Equal("Loaded", Shown("State"));
        crow.SetActiveDB(db);
        Assert.True(db.active);

        // Making a listbox active deactivates the database, and releasing it restores that
        // database. If no database was active beforehand, none comes back.
        Listbox box = new Listbox();
        box.Add(db.FindWord("CAT"));
        crow.SetActiveListbox(box);
        Assert.False(db.active);
        Assert.Equal("Loaded", Shown("State"));
        crow.SetActiveListbox(null);
        Assert.Same(db, crow.activeDatabase);
        Assert.True(db.active);
        Assert.Null(crow.activeListbox);

        crow.SetActiveDB(-1);
        crow.SetActiveListbox(box);
        crow.SetActiveListbox(null);
        Assert.Null(crow.activeDatabase);
        Assert.False(db.active);
    }

    [Fact]
    public void SavingTheDatabaseShowsProgressAndKeepsAChangedStatAfterARestart()
    {
        Start();
        LoadEnglish().FindWord("CAT").quizzed = 3;

        // The progress title is shown as soon as SaveDB is called, and the dialog is hidden once
        // the save has run.
        crow.SaveDB();
        Assert.Equal("Saving Database English", Shown("ProgressTitle"));
        Wait();
        Assert.False(crow.progressDialog.gameObject.activeSelf);

        crow = Program.Start(data);
        Assert.Equal(3, LoadEnglish().FindWord("CAT").quizzed);
    }

    [Fact]
    public void ViewingAListboxOrAQuizShowsItsWordsAndResumeReturnsToThePausedQuiz()
    {
        Start();
        WordDB db = LoadEnglish();
        // Each added word brings its whole anagram set, so DOG and CAT make 5 words: DOG GOD CAT
        // ACT TAC.
        Listbox box = new Listbox();
        box.name = "box";
        box.Add(db.FindWord("DOG"));
        box.Add(db.FindWord("CAT"));

        crow.ViewListbox(box);
        Assert.Equal("Listbox box : 5 words", Shown("Title"));
        Assert.Equal("DOG GOD CAT ACT TAC", Shown("Words"));

        // The quick quiz follows the viewed listbox, giving two questions. View hides the quizzer
        // and lists the quiz's words, and Resume returns to question 2.
        crow.QuickQuiz();
        Wait();
        Click("Next");
        Click("View");
        Assert.False(crow.quizzer.gameObject.activeSelf);
        Assert.Equal("Quiz : 5 words", Shown("Title"));
        Click("Resume");
        Assert.False(crow.dbManager.gameObject.activeSelf);
        Assert.Equal("Question 2 of 2", Shown("Progress"));

        // Null returns the view to the active database's ten words.
        crow.ViewListbox(null);
        Assert.Equal("Database English : 10 words", Shown("Title"));
    }

    [Fact]
    public void SavingTheActiveListboxRewritesItsFile()
    {
        Start();
        LoadEnglish();
        SaveShownAs("box");
        Click("box");
        Click("Load");
        Wait();
        // The ten saved words come back in the order where AT is first, so this changes AT's
        // correct count.
        crow.activeListbox.words[0].correct = 7;

        Click("SaveActive");
        Wait();
        // Index 3 is the first word line after the three header lines, so it shows AT's correct
        // count as 7.
        Assert.StartsWith("AT_0_7_", File.ReadAllLines(data + "/Listboxes/box.txt")[3]);

        crow = Program.Start(data);
        Click("Listboxes");
        Click("box");
        Click("Load");
        Wait();
        Assert.Equal(7, crow.activeListbox.FindWord("AT").correct);
        Assert.Equal(10, crow.activeListbox.words.Count);
    }
}
