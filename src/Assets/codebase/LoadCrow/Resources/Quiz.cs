/*
 * Holds quiz data. A Quiz grows by one Question for each AddQuestion call, built from an alphagram
 * by Utility.GenerateQuestion. QuizSettingsProfile carries the requested question count.
 */
using System.Collections.Generic;

public class Quiz
{
    public List<Question> questions = new List<Question>();
    public int numQuestions;

    public void AddQuestion(Alphagram alpha)
    {
        questions.Add(Utility.GenerateQuestion(alpha));
        numQuestions = questions.Count;
    }
}

public class Question
{
    public Alphagram alphagram;
    public List<Word> words = new List<Word>(); // The answers
    public int numAnagrams;

    public Question(Alphagram alpha)
    {
        alphagram = alpha;
    }
}

public class QuizSettingsProfile
{
    public int numQuestions;
}
