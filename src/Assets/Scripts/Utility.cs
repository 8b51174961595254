/*
 * Static helpers for a Unity word-quiz game. They cover letter-class constants and per-letter
 * point values, string filtering and sorting into alphagrams, a wildcard pattern parser and its
 * matcher, multiset letter containment, UI rect fitting and hit-testing, coroutine fades and
 * moves, and time formatting. PreparePatternMatch must run on a SearchFilter before PatternMatch,
 * because the matcher reads only the token list it leaves in filter.patternMatch. The only state
 * kept between calls is the static score table and the value cached on each Word.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Utility: MonoBehaviour {
    public const string NUMBERS_RANGE = "0123456789-";
    public const string NUMBERS = "0123456789";
    public const string VOWELS = "AEIOU";
    /// <summary>
    /// VOWELS, LIGHT_CONSONANTS and HEAVY_CONSONANTS are disjoint and together hold all 26 letters
    /// (5 + 7 + 14). POWER_TILES is a subset of the heavy set.
    /// </summary>
    public const string LIGHT_CONSONANTS = "DGLNRST";
    public const string HEAVY_CONSONANTS = "BCFHMPVWYKJXQZ";
    public const string POWER_TILES = "KJXQZ";

    /// <summary>
    /// Indexed by letter minus 'A', so index 16 ('Q') and index 25 ('Z') are both 10.
    /// </summary>
    public static int[] ENGLISH_SCRABBLE_VALUES = new int[26] {
        1, 3, 3, 2, 1, 4, 2, 4, 1, 8, 5, 1, 3,
		1, 1, 3, 10, 1, 1, 1, 1, 4, 4, 8, 4, 10
    };

    /// <summary>
    /// The scale is the smaller screen-to-rect ratio, so the rect fits on screen with its aspect
    /// kept. With stretch set, the leftover gap is added back to sizeDelta in unscaled units.
    /// Example: a 1000x500 rect on a 2000x1500 screen gets scale 2 and a scaled size of 2000x1000.
    /// It then needs (1500-1000)/2 = 250 more height, so sizeDelta becomes 1000x750, which is
    /// 2000x1500 on screen.
    /// </summary>
    public static void ResizeBG(RectTransform resizer, bool stretch) {
        float originalWidth = resizer.sizeDelta.x;
        float originalHeight = resizer.sizeDelta.y;
        float width = Screen.width;
        float height = Screen.height;

        float scale = 1;
        float wRatio = width / originalWidth;
        float hRatio = height / originalHeight;
        scale = Mathf.Min(wRatio,hRatio);
        resizer.localScale = new Vector3(scale, scale, scale);

        if (stretch) {
            float neededHeight = 0f;
            float neededWidth = 0f;

            originalWidth *= scale;
            originalHeight *= scale;
            if (originalHeight < height) {
                neededHeight = (height - originalHeight)/scale;
            }
            if (originalWidth < width) {
                neededWidth = (width - originalWidth)/scale;
            }
            if (neededHeight != 0 || neededWidth != 0) {
                Vector2 siz = resizer.sizeDelta;
                siz.x += neededWidth;
                siz.y += neededHeight;
                resizer.sizeDelta = siz;
                Debug.Log(siz);
            }
        }	
    }

    /// <summary>
    /// Keeps only the characters found in chkString, in their original order. Strip("A-1b2",
    /// NUMBERS) gives "12", and no match gives "".
    /// </summary>
    public static string Strip(string inputStr, string chkString) {
        string s = "";

        for (int i = 0; i < inputStr.Length; i++) {
            if (chkString.Contains(inputStr[i])) {
                s += inputStr[i].ToString();
            }
        }

        return s;
    }

    /// <summary>
    /// Spaces are dropped outright, even if chkString contains one, and every other character not
    /// in chkString becomes sep. Example: ("12 a3", NUMBERS, ',') gives "12,3".
    /// </summary>
    public static string StripSeparator(string inputStr, string chkString, char sep) {
        string s = "";

        for (int i = 0; i < inputStr.Length; i++) {
			if (inputStr[i] != ' ') {
				if (chkString.Contains(inputStr[i])) {
					s += inputStr[i].ToString();
				}
				else {
					s += sep.ToString();
				}
			}
        }

        return s;
    }

    /// <summary>
    /// Sorts characters by code point, so uppercase letters come before lowercase, then drops
    /// newlines. "STAR\n" gives "ARST".
    /// </summary>
    public static string Alphagram(string str) {
        List<char> list = new List<char>();
        list.AddRange(str.ToCharArray());
        list.Sort();

        string alpha = "";
        int i;
        for (i=0;i<list.Count;i++) {
			if (list[i] != '\n') {
				alpha += list[i].ToString();
			}
        }

        return alpha;
    }

	/// <summary>
	/// The second number of each entry equals that letter's value in ENGLISH_SCRABBLE_VALUES. The
	/// third numbers sum to 100 across the 27 entries, two of them for '?'.
	/// </summary>
	public static Tilebag EnglishTilebag() {
        Tilebag tilebag = new Tilebag("English");
        tilebag.AddTileInfo("A",1,9);
        tilebag.AddTileInfo("B",3,2);
        tilebag.AddTileInfo("C",3,2);
        tilebag.AddTileInfo("D",2,4);
        tilebag.AddTileInfo("E",1,12);
        tilebag.AddTileInfo("F",4,2);
        tilebag.AddTileInfo("G",2,3);
        tilebag.AddTileInfo("H",4,2);
        tilebag.AddTileInfo("I",1,9);
        tilebag.AddTileInfo("J",8,1);
        tilebag.AddTileInfo("K",5,1);
        tilebag.AddTileInfo("L",1,4);
        tilebag.AddTileInfo("M",3,2);
        tilebag.AddTileInfo("N",1,6);
        tilebag.AddTileInfo("O",1,8);
        tilebag.AddTileInfo("P",3,2);
        tilebag.AddTileInfo("Q",10,1);
        tilebag.AddTileInfo("R",1,6);
        tilebag.AddTileInfo("S",1,4);
        tilebag.AddTileInfo("T",1,6);
        tilebag.AddTileInfo("U",1,4);
        tilebag.AddTileInfo("V",4,2);
        tilebag.AddTileInfo("W",4,2);
        tilebag.AddTileInfo("X",8,1);
        tilebag.AddTileInfo("Y",4,2);
        tilebag.AddTileInfo("Z",10,1);
        tilebag.AddTileInfo("?",0,2);
        return tilebag;
    }

    /// <summary>
    /// Returns whole hours rounded down, and 0 when current is not after previous. A span of 2.9
    /// hours gives 2.
    /// </summary>
    public static int HoursPassed(System.DateTime current, System.DateTime previous) {
        System.TimeSpan span = current.Subtract(previous);
        double diff = span.TotalHours;
        if (diff > 0) {
            return Mathf.FloorToInt((float)diff);
        }
        return 0;
    }

    public static Question GenerateQuestion(Alphagram alpha) {
        Question question = new Question(alpha);
        question.words.AddRange(alpha.linkedWords);
        question.numAnagrams = question.words.Count;
        return question;
    }
	
	/// <summary>
	/// Turns the input into tokens: literal runs, runs of '?', and single '*'. It also sets
	/// minLength to the count of non-'*' characters, and maxLength to -1 if any '*' appears, else
	/// to minLength. Example: "A?*?B??" gives ["A","?","*","?","B","??"] with minLength 6 and
	/// maxLength -1. An empty pattern gives no tokens and 0/0.
	/// </summary>
	public static void PreparePatternMatch(SearchFilter filter) {
		string pattern = filter.input;
		if (filter.patternMatch == null) {  // create a new list
			filter.patternMatch = new List<string>();
		}
		else {  // clear out any existing list
			filter.patternMatch.Clear();
		}
		filter.minLength = 0;
		filter.maxLength = 0;

		// parse the input pattern
		int i,len = pattern.Length;
		char c;
		string match = "";
		bool lastAsterik = false;
		bool lastQuestion = false;
		for (i=0;i<len;i++) {
			c = pattern[i];
			
			if (c == '*') {
				// A run of consecutive '*' adds just one token, because later ones only reset
				// match.
				if (!lastAsterik) {
					// add the previous comparison to the list if it exists
					if (match.Length > 0) {
						filter.patternMatch.Add(match);
					}
					filter.patternMatch.Add("*");
					lastAsterik = true;
					lastQuestion = false;

					filter.maxLength = -1;
				}
				match = "";
			} else if (c == '?') {
				if (!lastQuestion) {
					// add the previous comparison to the list if it exists
					if (match.Length > 0) {
						filter.patternMatch.Add(match);
					}
					match = "?";
				}
				else {	// merge into current one
					match += "?";
				}

				filter.minLength++;
				lastQuestion = true;
				lastAsterik = false;
			}
			else {
				// A letter after '?' closes the '?' run, so letters and '?' never share a token.
				if (lastQuestion && match.Length > 0) {
					filter.patternMatch.Add(match);
					match = "";
				}
				// add character to compare
				match += c.ToString();
				lastAsterik = false;
				lastQuestion = false;
				filter.minLength++;
			}
		}

		// Final character compare exists - add it to the list
		if (match.Length > 0) {
			filter.patternMatch.Add(match);
		}

		if (filter.maxLength == 0) filter.maxLength = filter.minLength;
	}

	// returns whether the input word matches the pattern
	public static bool PatternMatch(SearchFilter filter, string word, int start = 0) {
		int i;
		string match = "";
		int idx, len, skip = 0, asterik = 0;
		int cnt = filter.patternMatch.Count;
		for (i=start;i<cnt;i++) {
			match = filter.patternMatch[i];
			// check the beginning to see if asterik or question mark which require special consideration
			if (match[0] == '*') {
				asterik = -1;
			}
			else if (match[0] == '?') {
				skip += match.Length;
				// check whether asterik or not for last question mark
				if (i == cnt - 1) {
					if (asterik < 0) {
						if (word.Length < skip) return false;
					}
					else if (word.Length != skip) return false;
				}
			}
			else {
				// regular character match    
				if (asterik < 0 && i < cnt - 1) {  // after an asterik, try the rest of the pattern after each place of the characters
					// Each occurrence at or after skip is tried in turn, so a later placement can
					// still succeed when an earlier one fails. Min keeps the start index within
					// the word, since IndexOf throws on a start past the end.
					for (idx = word.IndexOf(match, System.Math.Min(skip, word.Length)); idx >= 0; idx = word.IndexOf(match, idx + 1)) {
						if (PatternMatch(filter, word.Substring(idx + match.Length), i + 1)) return true;
					}
					return false;
				}
				// The last literal after a '*' is searched from the end, because it must finish
				// the word.
				idx = (i == cnt - 1 && asterik < 0) ? word.LastIndexOf(match) : word.IndexOf(match, System.Math.Min(skip, word.Length));   // find the first match after the skipped letters, the last letters at the end
				if (idx >= 0) {
					// The last token, when it is a literal, must end exactly at the end of the
					// word.
					if (i == cnt - 1 && idx + match.Length != word.Length) return false;
					if (asterik < 0) {
						if (idx < skip) return false;
					}
					else if (idx != skip) return false;
					len = idx + match.Length;
					// Later tokens are matched only against the text after this literal, so skip
					// and asterik restart at zero.
					word = word.Substring(len);  // remove from the word
					skip = 0;
					asterik = 0;
				}
				else {  // character not found
					return false;
				}
			}
		}
		
		// Running out of tokens counts as a match, so a trailing '*' accepts any remainder.
		return true;
	}

    /// <summary>
    /// Multiset test in which each character of match uses up one copy from word.
    /// Contains("LETTER","TEE") is true, but "LLE" is false because LETTER has only one L.
    /// </summary>
    public static bool Contains(string word, string match) {
        // also does not consider '?' characters for blanks
        if (match.Length > word.Length) {
            return false;
        }
        List<char> charlist = new List<char>();
        charlist.AddRange(word.ToCharArray());
        int i;
        for (i=0;i<match.Length;i++) {
            int n = charlist.IndexOf(match[i]);
            if (n >= 0) {
                charlist.RemoveAt(n);
            }
            else {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A negative value means not yet computed. The sum is stored on the Word and returned from
    /// then on, even if the word text changes. Characters outside 'A' to 'Z', such as '?' or
    /// lowercase letters, add 0.
    /// </summary>
    public static int EnglishScrabbleWordValue(Word word) {
        if (word.value < 0) {
            word.value = 0;
            int i;
            for (i=0;i<word.word.Length;i++) {
                char c = word.word[i];
                if (c >= 'A' && c <= 'Z') {
                    word.value += ENGLISH_SCRABBLE_VALUES[(int)c - (int)'A'];
                }
            }
        }
        return word.value;
    }

    public static int NumberOfVowels(string word) {
        int i;
        int count = 0;

        for (i=0;i<word.Length;i++) {
            if (VOWELS.Contains(word[i])) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts every non-vowel character, so '?' or digits also count as consonants.
    /// </summary>
    public static int NumberOfConsonants(string word) {
        return word.Length - NumberOfVowels(word);
    }

    public static int NumberOfLightConsonants(string word) {
        int i;
        int count = 0;

        for (i=0;i<word.Length;i++) {
            if (LIGHT_CONSONANTS.Contains(word[i])) {
                count++;
            }
        }
        return count;
    }

    public static int NumberOfHeavyConsonants(string word) {
        int i;
        int count = 0;

        for (i=0;i<word.Length;i++) {
            if (HEAVY_CONSONANTS.Contains(word[i])) {
                count++;
            }
        }
        return count;
    }

    public static int NumberOfPowerTiles(string word) {
        int i;
        int count = 0;

        for (i=0;i<word.Length;i++) {
            if (POWER_TILES.Contains(word[i])) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Maps by offset from KeyCode.A, relying on the letter key codes running A to Z in order. Any
    /// other key gives '?'.
    /// </summary>
    public static char KeyCodeToLetterChar(KeyCode code) {
        int a = (int)KeyCode.A;
        int z = (int)KeyCode.Z;
        int c = (int)code;
        if (c >= a && c <= z) {
            return (char)((int)'A' + (c - a));
        }
        return '?';
    }

    /// <summary>
    /// Only uppercase 'A' to 'Z' map to a key. Lowercase letters and other characters give
    /// KeyCode.None.
    /// </summary>
    public static KeyCode LetterCharToKeyCode(char c) {
        int a = (int)'A';
        int z = (int)'Z';
        int k = (int)c;
        if (k >= a && k <= z) {
            return (KeyCode)((int)KeyCode.A + (k - a));
        }
        return KeyCode.None;

    }
    
    /// <summary>
    /// Uses sizeDelta as the width and height and places the edges around the world position by
    /// pivot, with edges inclusive. Position (100,100), size 200x100 and pivot (0.5,0.5) cover x
    /// from 0 to 200 and y from 50 to 150.
    /// </summary>
    public static bool Inside(Vector2 pos, RectTransform parent) {
        Vector2 origin = parent.pivot;
        Vector2 d = parent.position;
        Vector2 size = parent.sizeDelta;
        if (pos.x >= d.x - size.x * origin.x && pos.x <= d.x + size.x * (1f - origin.x) &&
            pos.y >= d.y - size.y * origin.y && pos.y <= d.y + size.y * (1f - origin.y)) {
            return true;
        }
        return false;
    }

    public static bool Inside(Vector2 pos, RectTransform parent, RectTransform offset) {
        Vector2 origin = parent.pivot;
        Vector2 d = parent.position;
        // Shifts the tested centre by the offset's anchored position plus its size times its
        // pivot, before the same bounds test.
        d.x += offset.anchoredPosition.x + offset.sizeDelta.x*offset.pivot.x;
        d.y += offset.anchoredPosition.y + offset.sizeDelta.y*offset.pivot.y;
        Vector2 size = parent.sizeDelta;
        if (pos.x >= d.x - size.x * origin.x && pos.x <= d.x + size.x * (1f - origin.x) &&
            pos.y >= d.y - size.y * origin.y && pos.y <= d.y + size.y * (1f - origin.y)) {
            return true;
        }
        return false;
    }

    public static void SetAlpha(Image img, float a) {
        Color c = img.color;
        c.a = a;
        img.color = c;
    }

    public static void SetAlpha(TextMeshProUGUI txt, float a) {
        Color c = txt.color;
        c.a = a;
        txt.color = c;
    }

    /// <summary>
    /// Alpha rises by speed per second, so 0 to 1 at speed 1 takes about one second, clamped at
    /// alp. If the alpha already starts at or above alp, nothing changes and it waits one frame.
    /// </summary>
    public static IEnumerator Fadein(Image image, float alp = 1, float speed = 1) {
        Color c = image.color;
        while (c.a < alp) {
            c.a += speed * Time.deltaTime;
            if (c.a >= alp) {
                c.a = alp;
            }
            image.color = c;
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// The mirror of Fadein: alpha falls by speed per second and stops exactly at alp.
    /// </summary>
    public static IEnumerator Fadeout(Image image, float alp = 0, float speed = 1) {
        Color c = image.color;
        while (c.a > alp) {
            c.a -= speed * Time.deltaTime;
            if (c.a <= alp) {
                c.a = alp;
            }
            image.color = c;
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// The velocity is the distance times speed, over a duration of 1/speed seconds, so speed 2
    /// finishes in 0.5 s. The final frame snaps to target, which removes drift from uneven frame
    /// times.
    /// </summary>
    public static IEnumerator MoveTo(RectTransform rect, Vector2 target, float speed = 1) {
        Vector2 pos = rect.anchoredPosition;
        float movex = target.x - pos.x;
        float movey = target.y - pos.y;

        movex *= speed;
        movey *= speed;

        float time = 1/speed;
        while (time > 0) {
            pos.x += movex * Time.deltaTime;
            pos.y += movey * Time.deltaTime;
            time -= Time.deltaTime;
            if (time <= 0) {
                pos.x = target.x;
                pos.y = target.y;
            }
            rect.anchoredPosition = pos;
            yield return null;
        }
        yield return null;
    }

	/// <summary>
	/// Minutes are not capped at 60. 3700 gives "61:40", and -125.7 gives "-02:05". Any negative
	/// under a second, such as -0.5, gives "-00:00".
	/// </summary>
	public static string SecondsToTime(float sec) {
		int sign = 1;
		if (sec < 0) {
			sign = -1;
			sec = Mathf.Abs(sec);
		}
		int minutes = Mathf.FloorToInt(sec/60.0f);
		int seconds = Mathf.FloorToInt(sec - minutes*60);
		if (sign == -1) {
			return "-" + AddZeros(minutes,2) + ":" + AddZeros(seconds,2);
		}
		return AddZeros(minutes,2) + ":" + AddZeros(seconds,2);
	}

	// Convert an int to a string with minimum zeros at the left
	public static string AddZeros(int number, int length) {
		string num = number.ToString();
		while(num.Length < length)
			num = "0" + num;

		return num;
	}
}
