/*
 * Writes listbox files into the data folder before Start, then runs the Listbox Manager by clicks
 * and typing and checks the screen, the files left behind and the loaded Listbox. Saves, loads and
 * settings are followed by Wait before files or the display are checked. A listbox file here holds
 * header lines ahead of alternating word and alphagram lines, the word lines in Word.SaveString's
 * form.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The Listbox Manager's screens, run by clicks and typing.
/// </summary>
public class ListboxTests : SceneTest
{
    private void OpenManager()
    {
        Click("Menu");
        Click("Listbox Manager");
    }

    [Fact]
    public void SavedListboxesAreListedWithTheirTimesAndABarIsSelected()
    {
        WriteListbox("a", "DOG", "DGO_1");
        WriteListbox("b", "CAT", "ACT_1");
        Start();
        OpenManager();

        // The listing order isn't fixed: b is whichever row shows b, 1 or 2, and a sits at 3 - b,
        // so if b is first, a is second.
        int b = Shown("Listbox", 1) == "b" ? 1 : 2;
        Assert.Equal("a", Shown("Listbox", 3 - b));
        // Each row's time is the file's last access time in the default ToString form.
        Assert.Equal(File.GetLastAccessTime(data + "/Listboxes/b.txt").ToString(), Shown("Time", b));
        // Load appears only after a listbox is picked; picking one also puts its name in SaveName.
        Assert.DoesNotContain("<Load>", Program.Show());
        Click("b");
        Assert.Contains("<Load>", Program.Show());
        Assert.Contains("SaveName [b]", Program.Show());
    }

    [Fact]
    public void AWordListIsSavedAsAListboxAndOverwrittenOnlyOnASecondSave()
    {
        Start();
        LoadEnglish();
        Click("Listboxes");
        Click("Save");
        Assert.Equal("Name cannot be empty.", Shown("Warning"));
        Type("SaveName", "my_box");
        Click("Save");
        Wait();
        // The underscore typed in my_box is dropped from the saved name.
        Assert.Equal("mybox", Shown("Listbox"));
        // Ten words give 23 lines: three ahead of them plus two per word.
        Assert.Equal(3 + 2 * 10, File.ReadAllLines(data + "/Listboxes/mybox.txt").Length);

        Click("Save");
        // A second save over an existing name only warns; the next click overwrites.
        Assert.StartsWith("Warning: this will overwrite", Shown("Warning"));
        Click("Save");
        Wait();
        Click("mybox");
        Click("Load");
        Wait();
        Assert.Equal("Listbox mybox : 10 words", Shown("Title"));
        Listbox box = crow.activeListbox;
        Assert.Equal(10, box.wordStrings.Count);
        Assert.Equal(box.alphas.Count, box.alphaStrings.Count);
        // After loading, word indices run from 0 in order, and each alphagram's listIndex is its
        // place in the list.
        Assert.Equal(9, box.words[9].wordIndex);
        Assert.Equal(box.alphas.Count - 1, box.alphas[box.alphas.Count - 1].listIndex);
    }

    [Fact]
    public void LoadingAListboxReadsItsFileAndRaisesScoresForTheHoursPassed()
    {
        // The first two lines are then replaced and the write time set five hours back, so loading
        // raises DOG's score from 10.
        WriteListbox("old", "DOG_1_1_0_10_0_O__a canine", "DGO_2", "GOD", "DGO_2");
        string path = data + "/Listboxes/old.txt";
        string[] lines = File.ReadAllLines(path);
        lines[0] = "1_1_1_1_2_30_1_False";
        lines[1] = "10_20_40_50_60_70_80_90_100_110";
        File.WriteAllLines(path, lines);
        File.SetLastWriteTime(path, DateTime.Now.AddHours(-5));
        // The file gone_1 is listed as gone, a path that doesn't exist, so loading it warns, drops
        // the entry and leaves no gone.txt behind.
        WriteListbox("gone_1", "CAT", "ACT_1");
        Start();
        OpenManager();
        Click("gone");
        Click("Load");
        Wait();
        Assert.True(crow.listboxManager.gameObject.activeSelf);
        Assert.StartsWith("The filepath of this listbox does not seem to exist", Shown("Warning"));
        Assert.Equal("old", Shown("Listbox"));
        Assert.Null(Shown("Listbox", 2));
        Assert.Null(crow.activeListbox);
        Assert.False(File.Exists(data + "/Listboxes/gone.txt"));
        Click("old");
        Click("Load");
        Wait();

        Assert.Equal("Listbox old : 2 words", Shown("Title"));
        Assert.Equal("DOG GOD", Shown("Words"));
        Word dog = crow.activeListbox.FindWord("DOG");
        Assert.Equal("a canine", dog.definition);
        Assert.Equal(1, dog.correct);
        // 70 is 10 + 30 × (5 / 2): integer division in Word's constructor leaves two whole periods
        // of two hours. Rank 6 counts the ranks at or below 70: 10, 20, 40, 50, 60 and 70.
        Assert.Equal(70, dog.score);
        Assert.Equal(6, dog.rank);
        // Words sharing an alphagram share one Alphagram object, its number counting both.
        Assert.Same(dog.linkedAlphagram, crow.activeListbox.FindWord("GOD").linkedAlphagram);
        Assert.Equal(2, dog.linkedAlphagram.number);
    }

    [Fact]
    public void AListboxIsRenamedUnlessTheNameIsInUse()
    {
        WriteListbox("a", "DOG", "DGO_1");
        WriteListbox("b", "CAT", "ACT_1");
        Start();
        OpenManager();
        Click("a");

        Type("SaveName", "b");
        Click("Rename");
        Assert.Equal("This name is already in use. Can't rename to that, sorry", Shown("Warning"));
        Type("SaveName", "c");
        Click("Rename");
        Assert.Equal("a succesfully renamed to c", Shown("Warning"));
        Assert.False(File.Exists(data + "/Listboxes/a.txt"));
        Assert.True(File.Exists(data + "/Listboxes/c.txt"));
        Assert.Contains("c", new string[] { Shown("Listbox", 1), Shown("Listbox", 2) });
    }

    [Fact]
    public void AListboxIsDeletedOnlyByClicksWithinTheTimer()
    {
        WriteListbox("a", "DOG", "DGO_1");
        Start();
        OpenManager();
        Click("a");

        // Clicks on either side of the 1.5-second wait don't add up to a delete; the file goes
        // only after the later run of clicks with no wait between them.
        Click("Delete");
        Click("Delete");
        Wait(1.5f);
        Click("Delete");
        Assert.True(File.Exists(data + "/Listboxes/a.txt"));
        Click("Delete");
        Click("Delete");
        Assert.False(File.Exists(data + "/Listboxes/a.txt"));
        Assert.Null(Shown("Listbox"));
    }

    [Fact]
    public void SettingsAreShownRevertedWhenEmptyOrNegativeAndSaved()
    {
        WriteListbox("a", "DOG", "DGO_1");
        WriteListbox("gone", "CAT", "ACT_1");
        Start();
        OpenManager();
        // The file is deleted after the listbox is picked, so opening its settings warns and drops
        // it from the listing.
        Click("gone");
        File.Delete(data + "/Listboxes/gone.txt");
        Click("Settings");
        Wait();
        Assert.Equal("Listbox Manager", Shown("Title"));
        Assert.StartsWith("The filepath of this listbox does not seem to exist", Shown("Warning"));
        Assert.Null(Shown("Listbox", 2));
        Click("a");
        Click("Settings");
        Wait();
        Assert.Equal("Listbox Settings - a", Shown("Title"));

        // Empty, a lone minus sign, a value past int's range and a negative number are all refused
        // and revert to their old values, while the valid 5 is kept.
        Type("correct_correct", "5");
        Type("score_hour", "");
        Type("wrong_wrong", "-");
        Type("score_score", "99999999999");
        Type("RankInput", "-3");
        // A second input shares the name RankInput, so it is reached directly.
        TMPro.TMP_InputField rank2 = Array.FindAll(Scene.root.GetComponentsInChildren<TMPro.TMP_InputField>(), f => f.name == "RankInput")[1];
        rank2.text = "-";
        Click("SettingsSave");
        Assert.StartsWith("Please make sure all inputs", Shown("SettingsWarning"));
        Assert.Equal("1", FieldText("score_hour"));
        Assert.Equal("1", FieldText("wrong_wrong"));
        Assert.Equal("1", FieldText("score_score"));
        Assert.Equal("72", FieldText("RankInput"));
        Assert.Equal("96", rank2.text);

        Click("Noyes");
        GUIObject noyes = Array.Find(crow.listboxManager.GetComponentsInChildren<GUIObject>(), g => g.name == "Noyes");
        Assert.Equal("Yes", noyes.texts[0].text);
        Assert.Equal(DBManager.YES_BUTTON, noyes.images[0].color);
        // With the inputs now valid and Noyes set to Yes, the settings line holds the typed 5, the
        // reverted and untouched 1s, and True.
        Click("SettingsSave");
        Wait();
        Assert.Equal("5_1_1_1_1_1_1_True", File.ReadAllLines(data + "/Listboxes/a.txt")[0]);
        Click("SettingsBack");
        Assert.Equal("a", Shown("Listbox"));
    }

    private string FieldText(string name)
    {
        return Array.Find(Scene.root.GetComponentsInChildren<TMPro.TMP_InputField>(), f => f.name == name).text;
    }

    [Fact]
    public void WordsAreAddedToAListboxWithoutRepeatsButNotFromItself()
    {
        WriteListbox("small", "DOG", "DGO_2", "GOD", "DGO_2");
        Start();
        LoadEnglish();
        Click("Listboxes");
        Click("small");
        Click("Add");
        Wait();
        // Adding the ten database words to a box holding DOG and GOD still gives ten words, 23
        // lines, so no word is repeated.
        Assert.Equal(3 + 2 * 10, File.ReadAllLines(data + "/Listboxes/small.txt").Length);

        Click("Load");
        Wait();
        Assert.Equal("Listbox small : 10 words", Shown("Title"));
        Click("Listboxes");
        Click("small");
        // Once small is the active listbox, adding to it from itself is refused with a warning.
        Click("Add");
        Assert.Equal("A listbox can't really have words added from itself...", Shown("Warning"));
    }
}
