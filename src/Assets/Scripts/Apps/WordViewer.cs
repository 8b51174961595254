/*
 * Shows one word's details in an overlay. DisplayWord opens this app through wordCrow and fills in
 * the word, alphagram, hooks and quiz stats. Keep copies the edited definition back onto the same
 * Word object, and Close shuts the app.
 */
using UnityEngine;
using TMPro;

public class WordViewer : App
{
    private GUIObject wordView;
    private TMP_InputField definitionInput;
    private GameObject keepButton; // buttons[0] of WordView
    private Word word;

    /// <summary>
    /// Shows the word's data on the overlay layer; its definition can be kept only when editing is allowed.
    /// </summary>
    public void DisplayWord(Word w, bool editAllowed)
    {
        word = w;
        wordCrow.OpenApp(this, false, true);

        wordView.texts[0].SetText(word.word);
        wordView.texts[1].SetText(word.alphagram);
        // Example: front "S", word TARE and back "D" give "S [TARE] D".
        wordView.texts[2].SetText(word.front + " [" + word.word + "] " + word.back);
        wordView.texts[3].SetText("Seen " + word.quizzed + ", Right " + word.correct + ", Wrong " + word.wrong
            + ", Score " + word.score + ", Rank " + word.rank + ", Last " + word.lastString);
        definitionInput.text = word.definition;
        // When Keep is hidden, the definition can be edited but never saved.
        keepButton.SetActive(editAllowed);
    }

    public override void ButtonClicked(string str)
    {
        switch (str)
        {
            case "Keep":
                // This writes to the shared Word object, so every list holding that word sees the
                // new definition.
                word.definition = definitionInput.text;
                break;
            case "Close":
                ShutdownCall();
                break;
        }
    }

    public override void AssignObjects()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            GUIObject obj = objects[i];
            if (obj.name == "WordView")
            {
                wordView = obj;
                definitionInput = wordView.rects[1].GetComponent<TMP_InputField>();
                wordView.SendClicksTo(this);
                keepButton = wordView.buttons[0].gameObject;
            }
        }
    }
}
