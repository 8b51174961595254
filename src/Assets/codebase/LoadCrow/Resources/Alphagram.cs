using System.Collections.Generic;

public class Alphagram
{
    public string alpha = "";
    public int number; // Number of anagrams
    public List<Word> linkedWords;
    public List<string> words;
    public List<int> wordIndices;
    public int listIndex;

    /// <summary>
    /// A copy of the alphagram with empty lists, to be filled by the caller.
    /// </summary>
    public Alphagram(Alphagram a) : this(a.alpha)
    {
        number = a.number;
        listIndex = a.listIndex;
    }

    /// <summary>
    /// Reads a line written by GetSaveString.
    /// </summary>
    public Alphagram(string line)
    {
        string[] split = line.Split('_');
        alpha = split[0];
        if (split.Length > 1)
            number = int.Parse(split[1]);
        linkedWords = new List<Word>();
        words = new List<string>();
        wordIndices = new List<int>();
    }

    public string GetSaveString()
    {
        return alpha + '_' + number;
    }
}

/// <summary>
/// A listbox's look-up of its words by word and its alphagrams by alpha.
/// </summary>
public class WordAlphaListCondensed
{
    private Dictionary<string, Word> words = new Dictionary<string, Word>();
    private Dictionary<string, Alphagram> alphas = new Dictionary<string, Alphagram>();

    public void Add(Word word)
    {
        words[word.word] = word;
    }

    public void Add(Alphagram alpha)
    {
        alphas[alpha.alpha] = alpha;
    }

    public Word Find(string word)
    {
        Word w;
        words.TryGetValue(word, out w);
        return w;
    }

    public Alphagram FindAlpha(string alpha)
    {
        Alphagram a;
        alphas.TryGetValue(alpha, out a);
        return a;
    }
}
