/*
 * Collects a question count and starts a quiz. StartupCall resets the field to 20 and clears the
 * warning. Start checks the count and passes a profile to wordCrow.GenerateQuiz. QuickQuiz gives
 * the same default count without using the screen.
 */
using UnityEngine;
using TMPro;

public class QuizSettings : App
{
    public const int DEFAULT_QUESTIONS = 20;

    private GUIObject quizOptions;
    private TMP_InputField numQuestionsInput;
    private TextMeshProUGUI warningText;

    /// <summary>
    /// The profile of a quiz started without settings.
    /// </summary>
    public QuizSettingsProfile QuickQuiz()
    {
        QuizSettingsProfile prof = new QuizSettingsProfile();
        prof.numQuestions = DEFAULT_QUESTIONS;
        return prof;
    }

    public override void StartupCall()
    {
        base.StartupCall();
        numQuestionsInput.text = DEFAULT_QUESTIONS.ToString();
        warningText.SetText("");
    }

    public override void ButtonClicked(string str)
    {
        switch (str)
        {
            case "Start":
                int num;
                // Only whole numbers above 0 pass. Input such as "0", "-3" or "ten" shows the
                // warning and starts nothing.
                if (int.TryParse(numQuestionsInput.text, out num) && num > 0)
                {
                    QuizSettingsProfile prof = new QuizSettingsProfile();
                    prof.numQuestions = num;
                    wordCrow.GenerateQuiz(prof);
                }
                else
                {
                    warningText.SetText("The number of questions must be a number above 0.");
                }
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
            if (obj.name == "QuizOptions")
            {
                quizOptions = obj;
                // rects[1] is the NumQuestions field and texts[0] the warning.
                numQuestionsInput = quizOptions.rects[1].GetComponent<TMP_InputField>();
                warningText = quizOptions.texts[0];
                quizOptions.SendClicksTo(this);
            }
        }
    }
}
