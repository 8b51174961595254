/*
 * Runs a quiz one alphagram at a time. RunQuiz resets the counters and shows the first question.
 * Each submitted word is checked against the current question's answers. NextQuestion marks the
 * unfound answers wrong and advances, so a question ends when all its words are found or when Next
 * is pressed. Each answer's quizzed count and lastString are updated here, along with either its
 * correct or its wrong count. After the last question the box shows the total found out of all
 * answers.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Quizzer : App
{
    public const char WRONG_CHAR = 'X';

    private GUIObject questionBox;
    private TMP_InputField answerInput;

    private Quiz quiz;
    private int questionIndex;
    /// <summary>
    /// This is cleared between questions, so each word is counted once per question.
    /// </summary>
    private List<Word> found; // Answers found for the current question
    private int totalFound;
    /// <summary>
    /// This counts the answers of finished questions only; it is added to in NextQuestion.
    /// </summary>
    private int totalWords;

    public void RunQuiz(Quiz q, QuizSettingsProfile prof)
    {
        quiz = q;
        questionIndex = 0;
        totalFound = 0;
        totalWords = 0;
        found = new List<Word>();
        // Clears any feedback left from an earlier quiz.
        questionBox.texts[3].SetText("");
        ShowQuestion();
    }

    /// <summary>
    /// Hides the quiz, or shows it again where it stopped.
    /// </summary>
    public void Pause(bool b)
    {
        Active(!b);
    }

    private void ShowQuestion()
    {
        answerInput.text = "";
        // Past the last question the result replaces the question, for example "7 / 12 words
        // found".
        if (questionIndex >= quiz.questions.Count)
        {
            questionBox.texts[0].SetText("Result");
            questionBox.texts[1].SetText(totalFound + " / " + totalWords + " words found");
            questionBox.texts[2].SetText("");
            return;
        }

        Question question = quiz.questions[questionIndex];
        // Example: one of three found gives "1 of 3 anagrams : STARE".
        string str = found.Count + " of " + question.numAnagrams + " anagrams :";
        for (int i = 0; i < found.Count; i++)
            str += " " + found[i].word;
        questionBox.texts[0].SetText("Question " + (questionIndex + 1) + " of " + quiz.questions.Count);
        questionBox.texts[1].SetText(question.alphagram.alpha);
        questionBox.texts[2].SetText(str);
    }

    /// <summary>
    /// Checks the typed answer against the question's words.
    /// </summary>
    public void Answer()
    {
        if (questionIndex >= quiz.questions.Count)
            return;

        Question question = quiz.questions[questionIndex];
        // Trimming and upper-casing let " stare" match STARE; after that the comparison is exact.
        string answer = answerInput.text.Trim().ToUpper();
        Word word = question.words.Find(w => w.word == answer);
        if (word == null)
        {
            questionBox.texts[3].SetText(answer + " is not an answer");
        }
        else if (found.Contains(word))
        {
            // A repeated answer changes no counts.
            questionBox.texts[3].SetText(answer + " was found already");
        }
        else
        {
            found.Add(word);
            word.quizzed++;
            word.correct++;
            word.lastString += WordCrow.TICK_CHAR;
            totalFound++;
            questionBox.texts[3].SetText(answer + " found");
        }

        // Finding the last answer moves on at once. For example, the third of three found calls
        // NextQuestion, which scores nothing more as wrong.
        if (found.Count >= question.words.Count)
            NextQuestion();
        else
            ShowQuestion();
    }

    /// <summary>
    /// Marks the words not found as wrong and moves on to the next question.
    /// </summary>
    public void NextQuestion()
    {
        // Guards extra Next clicks once the result is shown.
        if (questionIndex >= quiz.questions.Count)
            return;

        Question question = quiz.questions[questionIndex];
        for (int i = 0; i < question.words.Count; i++)
        {
            Word word = question.words[i];
            // Found words were already counted in Answer, so only the rest get a wrong mark and an
            // X.
            if (!found.Contains(word))
            {
                word.quizzed++;
                word.wrong++;
                word.lastString += WRONG_CHAR;
            }
        }
        totalWords += question.words.Count;
        found.Clear();
        questionIndex++;
        ShowQuestion();
    }

    public override void ButtonClicked(string str)
    {
        switch (str)
        {
            case "Submit":
                Answer();
                break;
            case "Next":
                NextQuestion();
                break;
            case "View":
                // The quizzer is hidden, not reset, so it can resume at the same question.
                Pause(true);
                wordCrow.ViewQuiz(quiz);
                break;
            case "Again":
                wordCrow.RegenerateQuiz();
                break;
        }
    }

    public override void AssignObjects()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            GUIObject obj = objects[i];
            if (obj.name == "Question")
            {
                questionBox = obj;
                answerInput = questionBox.rects[1].GetComponent<TMP_InputField>();
                questionBox.SendClicksTo(this);
            }
        }
    }
}
