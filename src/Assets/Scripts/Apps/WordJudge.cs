/*
 * Tells whether typed words are all valid. Judge breaks the input into upper-case words and asks
 * wordCrow.CheckWord about them together. It then writes the words followed by " : valid" or " :
 * not valid". StartupCall clears the verdict.
 */
using UnityEngine;
using TMPro;

public class WordJudge : App
{
    public const string LETTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    private GUIObject judge;
    private TMP_InputField wordsInput;

    public override void StartupCall()
    {
        base.StartupCall();
        judge.texts[0].SetText("");
    }

    /// <summary>
    /// Judges the words typed, split at anything that is not a letter, together; none typed is not valid.
    /// </summary>
    public void Judge()
    {
        // Example: "cat dog" becomes "CAT,DOG" before StripSeparator and splits into CAT and DOG.
        // Empty pieces are dropped, so doubled separators add no words.
        string[] words = Utility.StripSeparator(wordsInput.text.ToUpper().Replace(' ', ','), LETTERS, ',').Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        // The length test comes first, so empty input is never sent to CheckWord.
        judge.texts[0].SetText(string.Join(" ", words) + (words.Length > 0 && wordCrow.CheckWord(words) ? " : valid" : " : not valid"));
    }

    public override void ButtonClicked(string str)
    {
        switch (str)
        {
            case "Judge":
                Judge();
                break;
            case "Back":
                ShutdownCall();
                break;
        }
    }

    public override void AssignObjects()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            GUIObject obj = objects[i];
            if (obj.name == "Judge")
            {
                judge = obj;
                wordsInput = judge.rects[1].GetComponent<TMP_InputField>();
                judge.SendClicksTo(this);
            }
        }
    }
}
