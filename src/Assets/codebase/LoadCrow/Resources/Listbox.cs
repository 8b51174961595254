/*
 * Holds a user-built list of words and their alphagrams, with score and rank statistics. The Add
 * methods copy dictionary words and give each copy the next running index. Each copied word is
 * linked to a copied alphagram in both directions, and the words, wordStrings, alphas and
 * alphaStrings lists and the condensed lookup are updated together. The string-based Add rebuilds
 * the same links from saved text. Stats and ranks round-trip as underscore-separated strings
 * through SaveStats/LoadStats and SaveRanks/LoadRanks.
 */
using System;
using System.Collections.Generic;

public class Listbox
{
    public const int NUM_RANKS = 10;
    public string name; // For user-created listboxes & challenges
    public DateTime timestamp; // For user-created listboxes & challenges
    public List<Word> words; // Words belonging to user-created listboxes & challenges
    public List<Alphagram> alphas; // Alphagrams belonging to user-created listboxes & challenges
    public List<string> wordStrings; // Strings only (for contain checks), for user-created listboxes & challenges
    public List<string> alphaStrings; // Strings only (for contain checks, for user-created listboxes & challenges
    public WordAlphaListCondensed alphaList;
    public bool loaded; // If listbox is active
    /// <summary>
    /// In this class it is incremented on every words.Add and reset by Clear, so a word's wordIndex
    /// matches its position in words; runningAlphaCount does the same for alphas and listIndex.
    /// </summary>
    public int runningWordCount;
    public int runningAlphaCount;
    public int correctAnswers; // Nominal base value for multipliers
    public int correctRank; // Ranks for correct answers
    public int wrongAnswers; // Nominal base value for multipliers
    public int wrongRank; // Ranks for wrong answers
    public int hours; // Nominal base value for multipliers
    public int score; // Current score
    public int scorezero; // Base score (requires reset)
    public int[] ranks; // 0-4 (100p, 250p, 1k, 2.5k, 10k), 5-7 (time played), 8 (correct rate), 9 (wrong rate)

    public int listboxIndex;
    public bool resetScore = false;

    public Listbox()
    {
        words = new List<Word>();
        alphas = new List<Alphagram>();
        wordStrings = new List<string>();
        alphaStrings = new List<string>();
        alphaList = new WordAlphaListCondensed();
        loaded = false;
        ranks = new int[NUM_RANKS];

        runningWordCount = 0;
        runningAlphaCount = 0;
        DefaultValues();
    }

    /// <summary>
    /// The loop gives ranks 0 to 7 the values 72, 96, 120 and so on up to 240. It also computes
    /// slots 8 and 9, which are then overwritten with 360 and 480. Every stat starts at 1 rather
    /// than 0.
    /// </summary>
    public void DefaultValues()
    {
        for (int i = 0; i < NUM_RANKS; i++)
            ranks[i] = 72 + 24 * i;
        ranks[8] = 360;
        ranks[9] = 480;
        correctAnswers = 1;
        correctRank = 1;
        wrongAnswers = 1;
        wrongRank = 1;
        hours = 1;
        score = 1;
        scorezero = 1;
    }

    /// <summary>
    /// Copies a dictionary word, and possibly its anagram siblings, into this list. For example,
    /// take an alphagram AET holding EAT, TEA and ATE. Add(TEA) with flush, when none of them is
    /// present, creates one alphagram copy and three word copies with consecutive wordIndex values.
    /// With flush false, only TEA is added, under a new or an existing AET copy.
    /// </summary>
    public void Add(Word word, bool flush = true)
    {
        Word w = null;
        Alphagram a;
        Alphagram original = word.linkedAlphagram;
        // This branch checks for nothing already present, so adding the same single-word alphagram
        // twice produces two separate copies.
        if (original.number == 1)
        {
            w = new Word(word);
            w.wordIndex = runningWordCount;
            runningWordCount++;
            wordStrings.Add(w.word);
            words.Add(w);
            alphaList.Add(w);
            a = new Alphagram(original);
            a.listIndex = runningAlphaCount;
            runningAlphaCount++;
            alphaStrings.Add(a.alpha);
            alphas.Add(a);
            alphaList.Add(a);
            w.linkedAlphagram = a;
            a.linkedWords.Add(w);
            a.words.Add(w.word);
            a.wordIndices.Add(w.wordIndex);
            // number is recounted after each append, so it ends equal to the number of words
            // linked to the copy.
            a.number = a.words.Count;
        } // 1 word in alpha - always jamble
        else
        {
            if (flush)
            {
                // With flush, a word that is already present adds nothing at all, not even missing
                // siblings.
                if (alphaList.Find(word.word) == null) // Jamble, but only if word isn't contained
                {
                    a = new Alphagram(original);
                    a.listIndex = runningAlphaCount;
                    runningAlphaCount++;
                    alphaStrings.Add(a.alpha);
                    alphas.Add(a);
                    alphaList.Add(a);
                    // Iterates the original alphagram's linked words, so every anagram of the
                    // given word is added, including the word itself.
                    for (int i = 0; i < original.linkedWords.Count; i++)
                    {
                        w = new Word(original.linkedWords[i]);
                        w.wordIndex = runningWordCount;
                        runningWordCount++;
                        wordStrings.Add(w.word);
                        words.Add(w);
                        alphaList.Add(w);
                        w.linkedAlphagram = a;
                        a.linkedWords.Add(w);
                        a.words.Add(w.word);
                        a.wordIndices.Add(w.wordIndex);
                        a.number = a.words.Count;
                    }
                }
            }
            else // Only add new word, no jamble
            {
                // Reusing the alphagram copy found by its string lets words added one at a time
                // without flush share one alphagram entry.
                a = alphaList.FindAlpha(word.alphagram);
                if (a == null)
                {
                    a = new Alphagram(original);
                    a.listIndex = runningAlphaCount;
                    runningAlphaCount++;
                    alphaStrings.Add(a.alpha);
                    alphas.Add(a);
                    alphaList.Add(a);
                }
                w = new Word(word);
                w.wordIndex = runningWordCount;
                runningWordCount++;
                wordStrings.Add(w.word);
                words.Add(w);
                alphaList.Add(w);
                w.linkedAlphagram = a;
                a.linkedWords.Add(w);
                a.words.Add(w.word);
                a.wordIndices.Add(w.wordIndex);
                a.number = a.words.Count;
            }
        }
    }

    /// <summary>
    /// Works like Add, except that it first rejects a word the list already contains and returns
    /// false. It returns true whenever anything was added. In the flush branch no second presence
    /// check is needed, because the early return already covered the given word.
    /// </summary>
    public bool AddWithCheck(Word word, bool flush = true)
    {
        if (alphaList.Find(word.word) != null)
            return false;

        Word w = null;
        Alphagram a;
        Alphagram original = word.linkedAlphagram;
        if (original.number == 1)
        {
            w = new Word(word);
            w.wordIndex = runningWordCount;
            runningWordCount++;
            wordStrings.Add(w.word);
            words.Add(w);
            alphaList.Add(w);
            a = new Alphagram(original);
            a.listIndex = runningAlphaCount;
            runningAlphaCount++;
            alphaStrings.Add(a.alpha);
            alphas.Add(a);
            alphaList.Add(a);
            w.linkedAlphagram = a;
            a.linkedWords.Add(w);
            a.words.Add(w.word);
            a.wordIndices.Add(w.wordIndex);
            a.number = a.linkedWords.Count;
        } // 1 word in alpha - always jamble
        else
        {
            if (flush)
            {
                a = new Alphagram(original);
                a.listIndex = runningAlphaCount;
                runningAlphaCount++;
                alphaStrings.Add(a.alpha);
                alphas.Add(a);
                alphaList.Add(a);
                for (int i = 0; i < original.linkedWords.Count; i++)
                {
                    w = new Word(original.linkedWords[i]);
                    w.wordIndex = runningWordCount;
                    runningWordCount++;
                    wordStrings.Add(w.word);
                    words.Add(w);
                    alphaList.Add(w);
                    w.linkedAlphagram = a;
                    a.linkedWords.Add(w);
                    a.words.Add(w.word);
                    a.wordIndices.Add(w.wordIndex);
                    a.number = a.linkedWords.Count;
                }
            }
            else
            {
                a = alphaList.FindAlpha(word.alphagram);
                if (a == null)
                {
                    a = new Alphagram(original);
                    a.listIndex = runningAlphaCount;
                    runningAlphaCount++;
                    alphaStrings.Add(a.alpha);
                    alphas.Add(a);
                    alphaList.Add(a);
                }
                w = new Word(word);
                w.wordIndex = runningWordCount;
                runningWordCount++;
                wordStrings.Add(w.word);
                words.Add(w);
                alphaList.Add(w);
                w.linkedAlphagram = a;
                a.linkedWords.Add(w);
                a.words.Add(w.word);
                a.wordIndices.Add(w.wordIndex);
                a.number = a.linkedWords.Count;
            }
        }

        return true;
    }

    /// <summary>
    /// Rebuilds one saved word from its text. The word is always added. Its alphagram is looked up
    /// by string and created only when absent, so saved words that share an alphagram end up under
    /// one entry.
    /// </summary>
    public void Add(string word, string alpha, int hoursPassed)
    {
        Word w = new Word(word, hoursPassed, this);
        Alphagram a = new Alphagram(alpha);

        w.wordIndex = runningWordCount;
        runningWordCount++;
        wordStrings.Add(w.word);
        words.Add(w);
        alphaList.Add(w);
        Alphagram original = alphaList.FindAlpha(a.alpha);
        if (original == null)
        {
            original = a;
            original.listIndex = runningAlphaCount;
            runningAlphaCount++;
            alphaStrings.Add(original.alpha);
            alphas.Add(original);
            alphaList.Add(original);
            // A new alphagram's word lists are emptied so that it holds only the words added
            // through this method.
            original.linkedWords.Clear();
            original.words.Clear();
            original.wordIndices.Clear();
        } // New blanked-out alpha

        w.linkedAlphagram = original;
        original.linkedWords.Add(w);
        original.words.Add(w.word);
        original.wordIndices.Add(w.wordIndex);
        original.number = original.linkedWords.Count;
    }

    /// <summary>
    /// Expects at least eight fields in SaveStats order, for example "3_1_2_1_5_120_1_False". With
    /// fewer fields, indexing split throws. A non-numeric or non-boolean field makes int.Parse or
    /// bool.Parse throw. Extra fields are ignored.
    /// </summary>
    public void LoadStats(string str)
    {
        string[] split = str.Split('_');
        int ind = 0;
        correctAnswers = int.Parse(split[ind]);
        ind++;
        correctRank = int.Parse(split[ind]);
        ind++;
        wrongAnswers = int.Parse(split[ind]);
        ind++;
        wrongRank = int.Parse(split[ind]);
        ind++;
        hours = int.Parse(split[ind]);
        ind++;
        score = int.Parse(split[ind]);
        ind++;
        scorezero = int.Parse(split[ind]);
        ind++;
        resetScore = bool.Parse(split[ind]);
        ind++;
    }

    /// <summary>
    /// Fills ranks from the left, so "10_20_30" sets ranks 0 to 2 and leaves 3 to 9 at their
    /// current values. Entries beyond NUM_RANKS are ignored, and a non-numeric entry throws.
    /// </summary>
    public void LoadRanks(string str)
    {
        string[] split = str.Split('_');
        int i;
        int len = split.Length;
        for (i = 0; i < NUM_RANKS; i++)
            if (i < len)
                ranks[i] = int.Parse(split[i]);
    }

    /// <summary>
    /// The field order here must match LoadStats. resetScore is written through bool.ToString as
    /// True or False, which bool.Parse reads back.
    /// </summary>
    public string SaveStats()
    {
        char delim = '_';
        return correctAnswers.ToString() + delim + correctRank.ToString() + delim + wrongAnswers.ToString() + delim + wrongRank.ToString() + delim + hours.ToString() + delim + score.ToString()
            + delim + scorezero.ToString() + delim + resetScore.ToString();
    }

    /// <summary>
    /// Writes all NUM_RANKS values joined by underscores, the format LoadRanks reads.
    /// </summary>
    public string SaveRanks()
    {
        string str;
        char delim = '_';
        str = ranks[0].ToString();
        for (int i = 1; i < NUM_RANKS; i++)
            str += delim + ranks[i].ToString();
        return str;
    }

    /// <summary>
    /// Looks the word up by its string in the condensed list; the other methods here treat a null
    /// result as absent.
    /// </summary>
    public Word FindWord(string str)
    {
        return alphaList.Find(str);
    }

    /// <summary>
    /// Empties the contents and restarts both running indices at 0, but keeps name, timestamp,
    /// stats and ranks. The condensed lookup is replaced with a new instance rather than emptied.
    /// </summary>
    public void Clear()
    {
        words.Clear();
        alphas.Clear();
        wordStrings.Clear();
        alphaStrings.Clear();
        alphaList = new WordAlphaListCondensed();
        loaded = false;
        runningWordCount = 0;
        runningAlphaCount = 0;
    }
}
