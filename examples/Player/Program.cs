// The start: plays Unity's part for WordCrow. It builds the scene, runs the player loop, then reads typed
// lines until its input ends:
//   click NAME [N]   clicks the N-th active button named NAME (or labelled NAME)
//   type NAME TEXT   fills the active input field NAME
//   wait SECONDS     runs the frames of that many seconds
//   show             prints what the active apps show
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: Player <data folder>");
            Environment.Exit(2);
        }
        Start(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = Run(line);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
    }

    /// <summary>The data folder is Application.persistentDataPath; the cache folder stands beside it.</summary>
    public static WordCrow Start(string dataFolder)
    {
        Application.persistentDataPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(dataFolder));
        Application.temporaryCachePath = Application.persistentDataPath + "-cache";
        Directory.CreateDirectory(Application.persistentDataPath);
        WordCrow crow = Scene.Build();
        PlayerLoop.Frame();
        return crow;
    }

    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        switch (words[0])
        {
            case "click":
                int n;
                if (words.Length > 2 && int.TryParse(words[words.Length - 1], out n))
                    return Click(string.Join(" ", words, 1, words.Length - 2), n);
                return Click(string.Join(" ", words, 1, words.Length - 1), 1);
            case "type":
                return Type(words[1], string.Join(" ", words, 2, words.Length - 2));
            case "wait":
                PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "";
            case "show":
                return Show();
        }
        return "unknown command: " + line;
    }

    public static string Click(string name, int n = 1)
    {
        Button[] found = Scene.root.GetComponentsInChildren<Button>()
            .Where(b => b.name == name || b.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).FirstOrDefault() == name).ToArray();
        if (n < 1 || n > found.Length)
            return "no active button " + name + (n > 1 ? " " + n : "");
        found[n - 1].onClick.Invoke();
        return "";
    }

    public static string Type(string name, string text)
    {
        TMP_InputField field = Scene.root.GetComponentsInChildren<TMP_InputField>().FirstOrDefault(f => f.name == name);
        if (field == null)
            return "no active input field " + name;
        field.text = text;
        return "";
    }

    /// <summary>The texts, input fields and buttons of the active apps, by name.</summary>
    public static string Show()
    {
        string str = "";
        foreach (App app in Scene.root.GetComponentsInChildren<App>())
        {
            str += "== " + app.name + "\n";
            foreach (Component c in app.GetComponentsInChildren<Component>())
            {
                if (c is TextMeshProUGUI && ((TextMeshProUGUI)c).text.Length > 0)
                    str += "  " + c.name + ": " + ((TextMeshProUGUI)c).text.Replace("\n", " ") + "\n";
                else if (c is TMP_InputField)
                    str += "  " + c.name + " [" + ((TMP_InputField)c).text + "]\n";
                else if (c is Button)
                    str += "  <" + c.name + ">\n";
            }
        }
        return str.TrimEnd();
    }
}
