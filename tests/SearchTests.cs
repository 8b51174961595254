/*
 * Runs the WordCrow.FindWordsCRT coroutine over the default ten-word database and compares the
 * words it finds with the expected list. Only CAT is given quiz stats, a definition and a tag, so
 * every stat, definition or tag filter expects CAT alone. Each array passed to Find becomes one
 * filter group. The found words are joined in ordinal order, so the result does not depend on
 * search order.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using C = SearchFilterCommand;
using O = SearchFilterOperator;

/// <summary>
/// WordCrow.FindWordsCRT over the test database, CAT given stats.
/// </summary>
public class SearchTests : SceneTest
{
    /// <summary>
    /// Filled in the constructor, which xUnit runs for each test, so each test gets a new data
    /// folder and freshly loaded words.
    /// </summary>
    private WordDB db;

    /// <summary>
    /// These values are set only on CAT. For example, Seen 2, Right above 0, Wrong at least 1,
    /// Score at least 5, Rank 1 to 2, and Last containing X each match it alone.
    /// </summary>
    public SearchTests()
    {
        Start();
        db = LoadEnglish();
        Word cat = db.FindWord("CAT");
        cat.quizzed = 2;
        cat.correct = 1;
        cat.wrong = 1;
        cat.score = 5;
        cat.rank = 1;
        cat.lastString = "OX";
        cat.definition = "a feline";
        cat.tags = "pet";
    }

    /// <summary>
    /// Each params array becomes one SearchFilterGroup holding its filters. The half-second Wait
    /// lets the coroutine fill the results list before it is read.
    /// </summary>
    private string Find(params SearchFilter[][] groups)
    {
        List<Word> results = new List<Word>();
        List<SearchFilterGroup> list = new List<SearchFilterGroup>();
        foreach (SearchFilter[] filters in groups)
        {
            list.Add(new SearchFilterGroup());
            list[list.Count - 1].filters.AddRange(filters);
        }
        crow.StartCoroutine(crow.FindWordsCRT(db, results, list));
        Wait(0.5f);
        // The ordinal sort gives a fixed order: for example, ACT comes before CAT and TAC.
        return string.Join(" ", results.Select(w => w.word).OrderBy(w => w, System.StringComparer.Ordinal));
    }

    /// <summary>
    /// Sets every filter field by hand, with no parsing of user input.
    /// </summary>
    private static SearchFilter F(C command, O opcode, int first, int second, string input, bool not)
    {
        SearchFilter filter = new SearchFilter();
        filter.command = command;
        filter.opcode = opcode;
        filter.firstNumber = first;
        filter.secondNumber = second;
        filter.input = input;
        filter.not = not;
        return filter;
    }

    /// <summary>
    /// Each row gives a command, operator, two numbers, input, the not flag and the expected words.
    /// As worked examples over the ten words: the not flag inverts a match, so not-anagram-of-ACT
    /// leaves the other seven words. Length Range 3..3 includes both ends. Value 5 matches CAT
    /// (3+1+1) and DOG (2+1+2) with their anagrams. NumAnagrams 1 matches only DOGS, whose
    /// alphagram has no other word. FrontHook S gives CAT because SCAT exists, and BackHook S gives
    /// CAT and DOG through CATS and DOGS.
    /// </summary>
    [Theory]
    [InlineData(C.Anagram, O.Equal, 0, 0, "ACT", false, "ACT CAT TAC")]
    [InlineData(C.Anagram, O.Equal, 0, 0, "ACT", true, "AT CATS DOG DOGS GOD SCAT TA")]
    [InlineData(C.Subanagram, O.Equal, 0, 0, "TAC", false, "ACT AT CAT TA TAC")]
    [InlineData(C.Pattern, O.Equal, 0, 0, "?AT", false, "CAT")]
    [InlineData(C.Pattern, O.Equal, 0, 0, "D*", false, "DOG DOGS")]
    [InlineData(C.Pattern, O.Equal, 0, 0, "C*T", false, "CAT")]
    [InlineData(C.Pattern, O.Equal, 0, 0, "*S", false, "CATS DOGS")]
    [InlineData(C.Pattern, O.Equal, 0, 0, "C?T", true, "ACT AT CATS DOG DOGS GOD SCAT TA TAC")]
    [InlineData(C.Contains, O.Equal, 0, 0, "GS", false, "DOGS")]
    [InlineData(C.Length, O.Equal, 2, 0, "", false, "AT TA")]
    [InlineData(C.Length, O.Equal, 3, 0, "", true, "AT CATS DOGS SCAT TA")]
    [InlineData(C.Length, O.Less, 3, 0, "", false, "AT TA")]
    [InlineData(C.Length, O.LessEqual, 3, 0, "", true, "CATS DOGS SCAT")]
    [InlineData(C.Length, O.More, 3, 0, "", false, "CATS DOGS SCAT")]
    [InlineData(C.Length, O.MoreEqual, 3, 0, "", true, "AT TA")]
    [InlineData(C.Length, O.Range, 3, 3, "", false, "ACT CAT DOG GOD TAC")]
    [InlineData(C.Value, O.Equal, 5, 0, "", false, "ACT CAT DOG GOD TAC")]
    [InlineData(C.NumAnagrams, O.Equal, 1, 0, "", false, "DOGS")]
    [InlineData(C.Vowels, O.More, 1, 0, "", false, "")]
    [InlineData(C.Consonants, O.Equal, 3, 0, "", false, "CATS DOGS SCAT")]
    [InlineData(C.LightConsonants, O.Equal, 2, 0, "", false, "CATS DOG GOD SCAT")]
    [InlineData(C.HeavyConsonants, O.Equal, 1, 0, "", false, "ACT CAT CATS SCAT TAC")]
    [InlineData(C.Order, O.Equal, 1, 0, "", false, "AT CAT SCAT")]
    [InlineData(C.FrontHook, O.Equal, 0, 0, "S", false, "CAT")]
    [InlineData(C.BackHook, O.Equal, 0, 0, "S", false, "CAT DOG")]
    [InlineData(C.FrontInner, O.Equal, 0, 0, "Y", false, "CAT SCAT")]
    [InlineData(C.BackInner, O.Equal, 0, 0, "", true, "CATS DOGS TAC")]
    [InlineData(C.Seen, O.Equal, 2, 0, "", false, "CAT")]
    [InlineData(C.Right, O.More, 0, 0, "", false, "CAT")]
    [InlineData(C.Wrong, O.MoreEqual, 1, 0, "", false, "CAT")]
    [InlineData(C.Score, O.LessEqual, 4, 0, "", true, "CAT")]
    [InlineData(C.Score, O.MoreEqual, 5, 0, "", false, "CAT")]
    [InlineData(C.Rank, O.Range, 1, 2, "", false, "CAT")]
    [InlineData(C.Last, O.Equal, 0, 0, "X", false, "CAT")]
    [InlineData(C.Definition, O.Equal, 0, 0, "feline", false, "CAT")]
    [InlineData(C.Tag, O.Equal, 0, 0, "pet", false, "CAT")]
    public void EachFilterFindsItsWords(C command, O opcode, int first, int second, string input, bool not, string expected)
    {
        // Each row is tested alone, as one group holding one filter.
        Assert.Equal(expected, Find(new SearchFilter[] { F(command, opcode, first, second, input, not) }));
    }

    /// <summary>
    /// Within a group every filter must match, while groups combine so that a match in any group is
    /// enough.
    /// </summary>
    [Fact]
    public void AWordPassesAllFiltersOfAGroupAndAnyGroup()
    {
        SearchFilter[] both = new SearchFilter[] { F(C.Anagram, O.Equal, 0, 0, "ACT", false), F(C.FrontHook, O.Equal, 0, 0, "S", false) };
        // Anagram of ACT and front hook S leave only CAT, whose hook makes SCAT.
        Assert.Equal("CAT", Find(both));
        SearchFilter length3 = F(C.Length, O.Equal, 3, 0, "", false);
        // Length 3 without the pattern C?T drops CAT from the five three-letter words.
        Assert.Equal("ACT DOG GOD TAC", Find(new SearchFilter[] { length3, F(C.Pattern, O.Equal, 0, 0, "C?T", true) }));
        Assert.Equal("CAT", Find(new SearchFilter[] { length3, F(C.Pattern, O.Equal, 0, 0, "C?T", false) }));
        Assert.Equal("ACT", Find(new SearchFilter[] { F(C.Anagram, O.Equal, 0, 0, "ACT", false), F(C.Pattern, O.Equal, 0, 0, "?CT", false) }));
        // Two groups add up: ACT CAT TAC from the first group and AT TA from the second.
        Assert.Equal("ACT AT CAT TA TAC", Find(new SearchFilter[] { F(C.Anagram, O.Equal, 0, 0, "ACT", false) },
            new SearchFilter[] { F(C.Length, O.Equal, 2, 0, "", false) }));
    }

    /// <summary>
    /// Running the full search twice must not duplicate entries; fullWordList stays at 10.
    /// </summary>
    [Fact]
    public void TheWholeDatabaseIsListedOnce()
    {
        crow.StartCoroutine(crow.FindWordsCRT(db));
        Wait(0.5f);
        crow.StartCoroutine(crow.FindWordsCRT(db));
        Wait(0.5f);
        Assert.Equal(10, db.fullWordList.Count);
        List<Word> results = new List<Word>();
        // There is no Wait here, so with null filters all ten words are already in results when
        // StartCoroutine returns.
        crow.StartCoroutine(crow.FindWordsCRT(db, results, null));
        Assert.Equal(10, results.Count);
    }
}
