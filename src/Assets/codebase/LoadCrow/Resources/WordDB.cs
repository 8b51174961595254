using System.Collections.Generic;

/// <summary>
/// A word database: a folder of word files, each file a group of wordlists, one per word length.
/// </summary>
public class WordDB
{
    public string name;
    public bool active;
    public List<Word> fullWordList = new List<Word>(); // Filled by WordCrow.FindWordsCRT
    public List<WordlistGroup> lists = new List<WordlistGroup>();
    public List<int> lengths = new List<int>(); // Word lengths present
    public Dictionary<string, Word> wordTable = new Dictionary<string, Word>();

    public WordDB(string name)
    {
        this.name = name;
    }

    public Word FindWord(string str)
    {
        Word w;
        wordTable.TryGetValue(str, out w);
        return w;
    }
}

/// <summary>
/// The words of one file of a database, by length.
/// </summary>
public class WordlistGroup
{
    public string path;
    public List<Wordlist> lists = new List<Wordlist>();
}

public class Wordlist
{
    public List<Word> words = new List<Word>();
    public int length;
}
