public class Word
{
    public string word = "";
    public string alphagram = "";
    public Alphagram linkedAlphagram;
    public int value = -1; // Computed by Utility.EnglishScrabbleWordValue while negative
    public int order; // Place in its wordlist
    public string front = ""; // Front hooks
    public string back = ""; // Back hooks
    public bool removeFront; // The word less its first letter is a word
    public bool removeBack; // The word less its last letter is a word
    public int quizzed;
    public int correct;
    public int wrong;
    public int score;
    public int rank;
    public string lastString = ""; // Results of the last answers, newest last
    public string definition = "";
    public string tags = "";
    public int wordIndex;

    public Word(Word w)
    {
        word = w.word;
        alphagram = w.alphagram;
        value = w.value;
        order = w.order;
        front = w.front;
        back = w.back;
        removeFront = w.removeFront;
        removeBack = w.removeBack;
        quizzed = w.quizzed;
        correct = w.correct;
        wrong = w.wrong;
        score = w.score;
        rank = w.rank;
        lastString = w.lastString;
        definition = w.definition;
        tags = w.tags;
        wordIndex = w.wordIndex;
    }

    /// <summary>
    /// Reads a line written by SaveString, or a line holding just the word.
    /// </summary>
    /// <param name="hoursPassed">hours since the listbox was saved</param>
    /// <param name="box">the listbox whose score settings apply, or null</param>
    public Word(string line, int hoursPassed, Listbox box)
    {
        string[] split = line.Split(new char[] { '_' }, 9); // The definition is last and may hold '_'
        word = split[0].Trim().ToUpper();
        alphagram = Utility.Alphagram(word);
        if (split.Length >= 9)
        {
            quizzed = int.Parse(split[1]);
            correct = int.Parse(split[2]);
            wrong = int.Parse(split[3]);
            score = int.Parse(split[4]);
            rank = int.Parse(split[5]);
            lastString = split[6];
            tags = split[7];
            definition = split[8];
        }

        if (box != null)
        {
            // The score grows by the listbox's score for every period of its hours
            if (box.hours > 0)
                score += box.score * (hoursPassed / box.hours);
            rank = 0;
            for (int i = 0; i < Listbox.NUM_RANKS; i++)
                if (score >= box.ranks[i])
                    rank++;
        }
    }

    public string SaveString()
    {
        char delim = '_';
        return word + delim + quizzed + delim + correct + delim + wrong + delim + score + delim + rank
            + delim + lastString + delim + tags + delim + definition;
    }

    /// <summary>
    /// A listbox keeps the same fields as a database.
    /// </summary>
    public string SaveStringListbox()
    {
        return SaveString();
    }
}
