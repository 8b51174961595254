using System.Collections.Generic;

public enum SearchFilterCommand
{
    Anagram, Subanagram, Pattern, Contains, Length, Value, NumAnagrams, Vowels, Consonants, LightConsonants, HeavyConsonants,
    Order, FrontHook, BackHook, FrontInner, BackInner, Seen, Right, Wrong, Score, Rank, Last, Definition, Tag
}

public enum SearchFilterOperator
{
    Equal, Less, LessEqual, More, MoreEqual, Range
}

/// <summary>
/// One condition of a search: a command, its operator and numbers or its input, negated by not.
/// </summary>
public class SearchFilter
{
    public SearchFilterCommand command;
    public SearchFilterOperator opcode;
    public bool not;
    public string input = "";
    public int firstNumber;
    public int secondNumber;
    public List<string> patternMatch; // Set by Utility.PreparePatternMatch
    public int minLength;
    public int maxLength;
}

/// <summary>
/// Filters that a word must all pass; a word is found when it passes any group.
/// </summary>
public class SearchFilterGroup
{
    public List<SearchFilter> filters = new List<SearchFilter>();
    public List<int> validLengths = new List<int>();
}
