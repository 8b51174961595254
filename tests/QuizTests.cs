/*
 * Drives the quizzer through the scene the way a user would. Each test starts on a word list,
 * loads English, begins a quick or listbox quiz, types answers and clicks buttons. It then checks
 * the shown texts and the per-word stats. Each Wait lets the coroutines started by a click run to
 * their end before the next assertion.
 */
using Xunit;

/// <summary>
/// Quizzes drawn from the active word list and run by the quizzer.
/// </summary>
public class QuizTests : SceneTest
{
    [Fact]
    public void AQuickQuizIsDrawnFromTheActiveWordListAndRunToItsResult()
    {
        // The alphagrams ACT, DGO and EMU are all different, so each question has exactly one
        // answer, hence "0 of 1 anagrams".
        Start("cat\ndog\nemu\n");
        LoadEnglish();

        crow.QuickQuiz();
        Wait();
        Assert.Equal(3, crow.activeQuiz.numQuestions);
        Assert.Equal("Question 1 of 3", Shown("Progress"));
        Word first = crow.activeQuiz.questions[0].words[0];
        Assert.Equal(first.alphagram, Shown("Alphagram"));
        Assert.Equal("0 of 1 anagrams :", Shown("Found"));

        // A wrong guess is echoed in upper case and leaves the question open.
        Type("Answer", "xyz");
        Click("Submit");
        Assert.Equal("XYZ is not an answer", Shown("Feedback"));
        // The answer typed in lower case is still accepted, and finding the only anagram advances
        // to question 2 at once.
        Type("Answer", first.word.ToLower());
        Click("Submit");
        Assert.Equal(first.word + " found", Shown("Feedback"));
        Assert.Equal("Question 2 of 3", Shown("Progress"));
        // A found word gets correct 1 and an "O" in lastString.
        Assert.Equal(1, first.correct);
        Assert.Equal("O", first.lastString);

        // Skipping question 2 unanswered marks its word quizzed and wrong, with an "X".
        Click("Next");
        Word second = crow.activeQuiz.questions[1].words[0];
        Assert.Equal(1, second.wrong);
        Assert.Equal(1, second.quizzed);
        Assert.Equal("X", second.lastString);
        // Skipping the last question ends the quiz with 1 of the 3 words found.
        Click("Next");
        Assert.Equal("Result", Shown("Progress"));
        Assert.Equal("1 / 3 words found", Shown("Alphagram"));

        Click("Again");
        Wait();
        Assert.Equal("Question 1 of 3", Shown("Progress"));
    }

    [Fact]
    public void FindingEveryAnswerMovesOnToTheNextQuestion()
    {
        // DOG and GOD share alphagram DGO, so this quick quiz has one question with two answers.
        Start("dog\ngod\n");
        LoadEnglish();

        crow.QuickQuiz();
        Wait();
        Type("Answer", "dog");
        Click("Submit");
        // A repeated answer is refused and counts nothing, so the question stays open until GOD is
        // found.
        Type("Answer", "dog");
        Click("Submit");
        Assert.Equal("DOG was found already", Shown("Feedback"));
        Type("Answer", "god");
        Click("Submit");
        Assert.Equal("Result", Shown("Progress"));
        Assert.Equal("2 / 2 words found", Shown("Alphagram"));
    }

    [Fact]
    public void ListboxQuickQuizzesThatListboxAfterViewingAnother()
    {
        // Two word/alphagram pairs make a listbox that yields one question, since both words share
        // DGO.
        WriteListbox("small", "DOG", "DGO_2", "GOD", "DGO_2");
        Start();
        LoadEnglish();
        // Saves the ten words shown for the database as a listbox and views it first, so the next
        // quick quiz must not pick it.
        SaveShownAs("all");
        Click("all");
        Click("Load");
        Wait();
        Assert.Equal("Listbox all : 10 words", Shown("Title"));

        Click("Listboxes");
        Click("small");
        Click("Quick");
        Wait();
        Assert.Equal("small", crow.activeListbox.name);
        Assert.Equal(1, crow.activeQuiz.numQuestions);
        Assert.Equal("DGO", Shown("Alphagram"));
    }

    [Fact]
    public void ListboxQuizTakesItsNumberOfQuestionsFromTheSettings()
    {
        Start();
        LoadEnglish();
        SaveShownAs("all");
        Click("all");
        Click("Quiz");
        Wait();

        // Non-numeric input fills the second Warning text; 0 starts no quiz, leaving activeQuiz
        // null.
        Type("NumQuestions", "abc");
        Click("Start");
        Assert.Equal("The number of questions must be a number above 0.", Shown("Warning", 2));
        Type("NumQuestions", "0");
        Click("Start");
        Assert.Null(crow.activeQuiz);
        Type("NumQuestions", "3");
        Click("Start");
        Wait();
        Assert.Equal("all", crow.activeListbox.name);
        Assert.Equal("Question 1 of 3", Shown("Progress"));
    }
}
