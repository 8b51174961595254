using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The databases in the data folder: each folder under Databases/ is one, each .txt file in it a group of words.
/// </summary>
public class Wordbank : MonoBehaviour
{
    public List<WordDB> databases = new List<WordDB>();
    private WordDB usedDB; // The database to return to when a listbox is released

    /// <summary>
    /// Finds the databases by name, none of them loaded.
    /// </summary>
    public void StartCall()
    {
        databases.Clear();
        string[] folders = Directory.GetDirectories(Application.persistentDataPath + WordCrow.DATABASES_FOLDER);
        System.Array.Sort(folders);
        for (int i = 0; i < folders.Length; i++)
            databases.Add(new WordDB(Path.GetFileName(folders[i])));
    }

    public WordDB GetDatabase(int i)
    {
        return databases[i];
    }

    /// <summary>
    /// Reads the files of a database once, and links its words for the search and the quizzes.
    /// </summary>
    public IEnumerator LoadDatabase(int index)
    {
        WordDB db = databases[index];
        if (db.lists.Count > 0)
            yield break;

        int step = 10000;
        int count = 0;
        string[] files = Directory.GetFiles(Application.persistentDataPath + WordCrow.DATABASES_FOLDER + db.name, "*.txt");
        System.Array.Sort(files);
        for (int f = 0; f < files.Length; f++)
        {
            WordlistGroup group = new WordlistGroup();
            group.path = files[f];
            db.lists.Add(group);
            string[] lines = File.ReadAllLines(files[f]);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length <= 0)
                    continue;
                Word word = new Word(lines[i], 0, null);
                if (db.wordTable.ContainsKey(word.word))
                    continue;
                db.wordTable[word.word] = word;

                Wordlist list = group.lists.Find(l => l.length == word.word.Length);
                if (list == null)
                {
                    list = new Wordlist();
                    list.length = word.word.Length;
                    group.lists.Add(list);
                    if (!db.lengths.Contains(list.length))
                        db.lengths.Add(list.length);
                }
                list.words.Add(word);
                word.order = list.words.Count;

                if (++count % step == 0)
                    yield return null;
            }
            group.lists.Sort((a, b) => a.length.CompareTo(b.length));
        }
        db.lengths.Sort();

        // Link every word to its anagrams and hooks
        Dictionary<string, Alphagram> alphas = new Dictionary<string, Alphagram>();
        count = 0;
        foreach (Word word in db.wordTable.Values)
        {
            Alphagram a;
            if (!alphas.TryGetValue(word.alphagram, out a))
            {
                a = new Alphagram(word.alphagram);
                a.listIndex = alphas.Count;
                alphas[word.alphagram] = a;
            }
            word.wordIndex = count++;
            word.linkedAlphagram = a;
            a.linkedWords.Add(word);
            a.words.Add(word.word);
            a.wordIndices.Add(word.wordIndex);
            a.number = a.linkedWords.Count;

            int len = word.word.Length;
            Word inner = len > 1 ? db.FindWord(word.word.Substring(1)) : null;
            word.removeFront = inner != null;
            if (inner != null)
                inner.front += word.word[0];
            inner = len > 1 ? db.FindWord(word.word.Substring(0, len - 1)) : null;
            word.removeBack = inner != null;
            if (inner != null)
                inner.back += word.word[len - 1];

            if (count % step == 0)
                yield return null;
        }
    }

    /// <summary>
    /// Writes each group of the database back to its file.
    /// </summary>
    public IEnumerator SaveDatabase(WordDB db)
    {
        for (int g = 0; g < db.lists.Count; g++)
        {
            List<string> lines = new List<string>();
            foreach (Wordlist list in db.lists[g].lists)
                foreach (Word word in list.words)
                    lines.Add(word.SaveString());
            File.WriteAllLines(db.lists[g].path, lines);
            yield return null;
        }
    }

    /// <summary>
    /// Sets the database in use aside while a listbox is active.
    /// </summary>
    public void NotUsing()
    {
        for (int i = 0; i < databases.Count; i++)
        {
            if (databases[i].active)
            {
                usedDB = databases[i];
                usedDB.active = false;
            }
        }
    }

    /// <summary>
    /// The database to return to when the listbox is released, null if none; handed back once.
    /// </summary>
    public WordDB GetActiveDB()
    {
        WordDB db = usedDB;
        usedDB = null;
        return db;
    }
}
