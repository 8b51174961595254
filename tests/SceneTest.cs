using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts WordCrow through the start's scene on a data folder of its own, with one database "English".
/// </summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// The tests rely on this list: 10 words, with CAT, ACT and TAC sharing an alphagram, DOG and
    /// GOD sharing one, and SCAT and CATS hooking CAT.
    /// </summary>
    public const string WORDS = "cat\nact\ntac\nscat\ncats\nat\nta\ndog\ngod\ndogs\n";
    /// <summary>
    /// Each test instance gets a new folder. The app's backup goes beside it in data + "-cache".
    /// </summary>
    protected string data = Path.Combine(Path.GetTempPath(), "wordcrow-" + Guid.NewGuid().ToString("N"));
    protected WordCrow crow;

    protected WordCrow Start(string words = WORDS)
    {
        Directory.CreateDirectory(data + "/Databases/English");
        File.WriteAllText(data + "/Databases/English/words.txt", words);
        crow = Program.Start(data);
        return crow;
    }

    protected void Wait(float seconds = 1)
    {
        // Runs the player loop for this many seconds, so coroutines and timers advance.
        PlayerLoop.Run(seconds);
    }

    protected void Click(string name, int n = 1)
    {
        // Program.Click returns "" on success, or a message saying why the click failed.
        Assert.Equal("", Program.Click(name, n));
    }

    protected void Type(string name, string text)
    {
        Assert.Equal("", Program.Type(name, text));
    }

    /// <summary>The text of the n-th active text named name, null if none.</summary>
    protected string Shown(string name, int n = 1)
    {
        // n counts from 1. The result is null when fewer than n such texts are active.
        return Scene.root.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.name == name).Select(t => t.text).Skip(n - 1).FirstOrDefault();
    }

    protected WordDB LoadEnglish()
    {
        // Clicking the database bar loads English. The wait lets the load finish.
        Click("DBBar");
        Wait();
        return crow.activeDatabase;
    }

    /// <summary>The shown words saved as a listbox from the Listbox Manager.</summary>
    protected void SaveShownAs(string name)
    {
        Click("Listboxes");
        Type("SaveName", name);
        Click("Save");
        Wait();
    }

    /// <summary>A listbox file with the default stats and ranks, its lines a word and its alphagram each.</summary>
    protected void WriteListbox(string name, params string[] lines)
    {
        Directory.CreateDirectory(data + "/Listboxes");
        // The word count line is half the given lines; for example, 4 lines give "2".
        File.WriteAllLines(data + "/Listboxes/" + name + ".txt", new string[] { "1_1_1_1_1_1_1_False", "72", (lines.Length / 2).ToString() }.Concat(lines));
    }

    public void Dispose()
    {
        // The "-cache" backup folder is removed as well.
        foreach (string dir in new string[] { data, data + "-cache" })
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
    }
}
