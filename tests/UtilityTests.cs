/*
 * Calls Utility's static helpers directly, with no scene started. It checks letter handling,
 * pattern matching, Scrabble values and letter counts, the English tilebag and question building.
 * It also checks layout and hit tests, fade and move coroutines stepped by PlayerLoop, key-code
 * conversion and time formatting.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Utility's word, screen and time helpers.
/// </summary>
public class UtilityTests
{
    [Fact]
    public void WordHelpers()
    {
        // The letters are sorted: CATS gives ACST.
        Assert.Equal("ACST", Utility.Alphagram("CATS"));
        // Strip keeps only the characters in the given set, so A1B2 keeps 12. In the next case the
        // space is dropped and the comma comes out as the given separator '.'.
        Assert.Equal("12", Utility.Strip("A1B2", Utility.NUMBERS));
        Assert.Equal("CATDOG.EMU", Utility.StripSeparator("CAT DOG,EMU", WordJudge.LETTERS, '.'));
        // Letters are counted with their repeats: SAT fits in CATS in any order, but CC needs two
        // C's where CAT has one.
        Assert.True(Utility.Contains("CATS", "SAT"));
        Assert.False(Utility.Contains("CAT", "CC"));

        SearchFilter filter = new SearchFilter();
        // The pattern is split into one token per character. The minimum length counts the three
        // non-star tokens, and a star makes the maximum -1.
        filter.input = "C?T*";
        Utility.PreparePatternMatch(filter);
        Assert.Equal(new string[] { "C", "?", "T", "*" }, filter.patternMatch);
        Assert.Equal(3, filter.minLength);
        Assert.Equal(-1, filter.maxLength);
        Assert.True(Utility.PatternMatch(filter, "CATS"));
        // The match is anchored at the start, so SCAT fails C?T* although it contains CAT.
        Assert.False(Utility.PatternMatch(filter, "SCAT"));
        // Each row is a pattern, then words that must match, with its last word one that must not
        // match.
        foreach (string[] row in new string[][] { new[] { "?A", "AA", "AT" }, new[] { "C*T", "CHAT", "CATS" }, new[] { "*ING", "SKIING", "KINGS" }, new[] { "C???A", "CHINA", "CAT" },
            new[] { "*E?", "BEES", "BED", "TREE", "BEST" }, new[] { "*A?T", "APART", "APAT" }, new[] { "*AT?", "CATATS", "CATAT" }, new[] { "*A?T*", "ABBAST", "ABBAT" }, new[] { "*A*T", "APART", "TAP" } })
        {
            filter.input = row[0];
            Utility.PreparePatternMatch(filter);
            for (int j = 1; j < row.Length - 1; j++) Assert.True(Utility.PatternMatch(filter, row[j]), row[0] + " " + row[j]);
            Assert.False(Utility.PatternMatch(filter, row[row.Length - 1]), row[0]);
        }

        // QUIZ scores 10+1+1+10 = 22, and the call also stores the value on the word.
        Word quiz = new Word("quiz", 0, null);
        Assert.Equal(22, Utility.EnglishScrabbleWordValue(quiz));
        Assert.Equal(22, quiz.value);
        Assert.Equal(2, Utility.NumberOfVowels("QUIZ"));
        Assert.Equal(2, Utility.NumberOfConsonants("QUIZ"));
        Assert.Equal(3, Utility.NumberOfLightConsonants("DOGS"));
        Assert.Equal(2, Utility.NumberOfHeavyConsonants("QUIZ"));
        Assert.Equal(2, Utility.NumberOfPowerTiles("QUIZ"));

        Tilebag bag = Utility.EnglishTilebag();
        Assert.Equal("English", bag.name);
        Assert.Equal(27, bag.counts.Count);
        Assert.Equal(12, bag.counts["E"]);
        Assert.Equal(10, bag.values["Q"]);

        // Two words added with the same alphagram share one linkedAlphagram, and the question
        // lists them in the order they were added.
        Listbox box = new Listbox();
        box.Add("DOG", "DGO", 0);
        box.Add("GOD", "DGO", 0);
        Question question = Utility.GenerateQuestion(box.words[0].linkedAlphagram);
        Assert.Equal(2, question.numAnagrams);
        Assert.Equal("GOD", question.words[1].word);
    }

    [Fact]
    public void ScreenAndTimeHelpers()
    {
        // Resets the loop's clock so the timed coroutines below start from zero.
        PlayerLoop.Reset();
        RectTransform rect = (RectTransform)new GameObject("rect").transform;
        rect.sizeDelta = new Vector2(960, 1080);
        // From 960x1080 the background comes out 1920 wide at scale 1.
        Utility.ResizeBG(rect, true);
        Assert.Equal(1f, rect.localScale.x);
        Assert.Equal(1920f, rect.sizeDelta.x);

        rect.sizeDelta = new Vector2(50, 50);
        rect.anchoredPosition = new Vector2(100, 100);
        // The rect is 50 by 50 around (100,100), so the hit test is checked just inside and just
        // outside its edge: (110,90) is inside, while (130,100) lies past the half-width of 25.
        Assert.True(Utility.Inside(new Vector2(110, 90), rect));
        Assert.False(Utility.Inside(new Vector2(130, 100), rect));

        // GUIObject is added only as a component that can run the coroutines.
        GUIObject runner = rect.gameObject.AddComponent<GUIObject>();
        Image image = rect.gameObject.AddComponent<Image>();
        Utility.SetAlpha(image, 0f);
        TextMeshProUGUI text = rect.gameObject.AddComponent<TextMeshProUGUI>();
        Utility.SetAlpha(text, 0.25f);
        Assert.Equal(0.25f, text.color.a);
        // After half a second the fade-in has already reached full alpha. The move from x 100 to 0
        // stands at 45, not the linear midpoint of 50, and it lands on 0 once its second has
        // passed.
        runner.StartCoroutine(Utility.Fadein(image, 1, 2));
        runner.StartCoroutine(Utility.MoveTo(rect, new Vector2(0, 0), 1));
        PlayerLoop.Run(0.5f);
        Assert.Equal(1f, image.color.a);
        Assert.Equal(45f, rect.anchoredPosition.x, 2);
        PlayerLoop.Run(0.6f);
        Assert.Equal(0f, rect.anchoredPosition.x);
        runner.StartCoroutine(Utility.Fadeout(image, 0.5f));
        PlayerLoop.Run(1);
        Assert.Equal(0.5f, image.color.a);

        // Only upper-case letters convert: any other key gives '?', and 'a' gives KeyCode.None.
        Assert.Equal('C', Utility.KeyCodeToLetterChar(KeyCode.C));
        Assert.Equal('?', Utility.KeyCodeToLetterChar(KeyCode.None));
        Assert.Equal(KeyCode.Z, Utility.LetterCharToKeyCode('Z'));
        Assert.Equal(KeyCode.None, Utility.LetterCharToKeyCode('a'));

        DateTime now = DateTime.Now;
        // Partial hours are dropped (5.5 gives 5), and a time in the future counts as 0.
        // SecondsToTime keeps the sign of a negative input, and AddZeros pads to the given width.
        Assert.Equal(5, Utility.HoursPassed(now, now.AddHours(-5.5)));
        Assert.Equal(0, Utility.HoursPassed(now, now.AddHours(1)));
        Assert.Equal("02:05", Utility.SecondsToTime(125));
        Assert.Equal("-01:05", Utility.SecondsToTime(-65));
        Assert.Equal("007", Utility.AddZeros(7, 3));
    }
}
