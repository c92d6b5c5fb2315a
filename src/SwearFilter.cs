using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class handles checking entered names for curse words
/// </summary>
public class SwearFilter
{
    /// <summary>
    /// Separator characters removed by StripCharacters so that words split with dashes or
    /// underscores still match.
    /// </summary>
    private List<string> m_insertChars = new List<string>();
    private List<string> m_insertDigits = new List<string>();

    /// <summary>
    /// Each list is filled from localized strings and is matched by substring, so a list entry also
    /// catches longer words that contain it.
    /// </summary>
    private List<string> m_swearNouns = new List<string>();
    private List<string> m_swearExpletives = new List<string>();
    private List<string> m_swearAdjectives = new List<string>();
    private List<string> m_swearParticiples = new List<string>();

    private string[] m_PirateNouns =
    {
        "seadog",
        "booty",
        "buccaneer",
        "kraken",
        "landlubber",
        "scurvy",
        "bilge",
        "peasant",
        "heartie",
        "knave",
        "scallywag"
    };
    private string[] m_PirateExpletives =
    {
        "avast",
        "arrgh",
        "yarrr",
    };
    private string[] m_PirateAdjectives =
    {
        "planky",
        "salty",
        "briny",
        "barmy",
        "dotty"
    };
    private string[] m_PirateVerbs =
    {
        "plundering",
        "pillaging",
        "sinking",
        "bilging",
        "rascally",
        "blasted",
        "hornswoggling"
    };

    // these are words that should be sanctioned -- they're okay to not be remapped and sent back
    private List<string> m_swearSanctioned = new List<string>();

    /// <summary>
    /// Sanctioned words are loaded like the others but are only consulted after a match, to let a
    /// whole word containing a listed term pass unchanged.
    /// </summary>
    public SwearFilter()
    {
        // populate the swearwords
        PopulateInitialSwearwordList(m_swearNouns, "NOUN");
        PopulateInitialSwearwordList(m_swearAdjectives, "ADJECTIVE");
        PopulateInitialSwearwordList(m_swearExpletives, "EXPLETIVE");
        PopulateInitialSwearwordList(m_swearParticiples, "PARTICIPLE");
        PopulateInitialSwearwordList(m_swearSanctioned, "SANCTIONED");

        // Spaces are not in this list; they are only removed when StripCharacters is asked for
        // them.
        m_insertChars.Add("-");
        m_insertChars.Add("_");

        m_insertDigits.Add("1");
        m_insertDigits.Add("2");
        m_insertDigits.Add("3");
        m_insertDigits.Add("4");
        m_insertDigits.Add("5");
        m_insertDigits.Add("6");
        m_insertDigits.Add("7");
        m_insertDigits.Add("8");
        m_insertDigits.Add("9");
        m_insertDigits.Add("0");
    }

    private void PopulateInitialSwearwordList(List<string> list, string swearTypeName)
    {
        // Keys follow the pattern SWEAR_<TYPE>_COUNT for the count and SWEAR_<TYPE>_NNN for each
        // word, zero padded to three digits, e.g. SWEAR_NOUN_007 for index 7.
        string countKey = "SWEAR_" + swearTypeName + "_COUNT";
        // A list that already holds words is left alone, so calling this twice does not add
        // duplicates.
        if (list.Count == 0)
        {
            int numWordKeys = 0;
            string word = string.Empty;
            // If the count string does not parse as an integer the list stays empty and that
            // category never matches.
            if (int.TryParse(LocalizationManager.Instance.GetString(countKey), out numWordKeys))
            {
                for (int i = 0; i < numWordKeys; ++i)
                {
                    word = LocalizationManager.Instance.GetString("SWEAR_" + swearTypeName + 
                                                                  "_" + i.ToString().PadLeft(3, '0'));
                    // Missing or empty entries are skipped, so gaps in the numbering only shorten
                    // the list.
                    if (string.IsNullOrEmpty(word) == false)
                    {
                        list.Add(word);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Expects input that is already lower-cased; the lists are compared with a case-sensitive
    /// Contains.
    /// </summary>
    private bool DoChecksOnWord(string loweredInput)
    {
        foreach (string curse in m_swearNouns)
        {
            if (loweredInput.Contains(curse))
            {
                return true;
            }
        }
        foreach (string curse in m_swearExpletives)
        {
            if (loweredInput.Contains(curse))
            {
                return true;
            }
        }
        foreach (string curse in m_swearAdjectives)
        {
            if (loweredInput.Contains(curse))
            {
                return true;
            }
        }
        foreach (string curse in m_swearParticiples)
        {
            if (loweredInput.Contains(curse))
            {
                return true;
            }
        }
        return false;
    }

    private string StripCharacters(string word, bool andNumbers = true, bool andSpaces = false)
    {
        // strip off any fancy business
        foreach (string lexical in m_insertChars)
        {
            word = word.Replace(lexical, string.Empty);
        }
        // what about the numbers
        if (andNumbers)
        {
            foreach (string lexicalNum in m_insertDigits)
            {
                word = word.Replace(lexicalNum, string.Empty);
            }
        }
        // what about the spaces
        if (andSpaces)
        {
            word = word.Replace(" ", string.Empty);
        }

        return word;
    }

    /// <summary>
    /// Tries progressively more aggressive stripping and returns the first variant that matches,
    /// stripped the same way but keeping the caller's capitalisation; returns an empty string when
    /// nothing matches.
    /// </summary>
    private string FindFirstBadVersion(string input)
    {
        string loweredInput = input.ToLower();
        string stripped = loweredInput;

        // An unstripped match is returned as is, so Piratize runs again on identical text.
        if (DoChecksOnWord(loweredInput))
            return input;

        // ok. did it have funny characters on the ends?
        // in fact, it may have them throughout
        stripped = StripCharacters(loweredInput, true, false);
        if (DoChecksOnWord(stripped))
        {
            // send back the stripped word
            return StripCharacters(input, true, false);
        }

        // how about we get rid of the spaces on this one
        stripped = StripCharacters(loweredInput, true, true);
        if (DoChecksOnWord(stripped))
        {
            return StripCharacters(input, true, true);
        }

        // start over
        // supposed that they didn't use funny characters, maybe they used numbers
        stripped = StripCharacters(loweredInput, false, false);
        if (DoChecksOnWord(stripped))
        {
            return StripCharacters(input, false, false);
        }

        stripped = StripCharacters(loweredInput, false, true);
        if (DoChecksOnWord(stripped))
        {
            return StripCharacters(input, false, true);
        }

        return string.Empty;
    }

    /// <summary>
    /// Recursion stops at depth 3: Piratize increments loopCount and returns the input once it
    /// exceeds 3, so at most three passes run.
    /// </summary>
    public string Piratize(string input, int loopCount = 0)
    {
        // after 3 iteratations return
        loopCount++;
        if (loopCount > 3)
            return input;

        string originalInput = input;
        // The word count caps the total number of swaps across all four categories, which bounds
        // the rescanning done by SwapWords.
        int numWordsInString = GetNumWords(input);
        int numSwaps = 0;

        // ok, lets first create a list of bad words in this 
        string loweredInput = input.ToLower();

        // Order matters: nouns are swapped first, and later categories only see what earlier swaps
        // left behind, sharing the same swap budget.
        SwapWords(m_swearNouns, m_PirateNouns, ref input, ref loweredInput, numWordsInString, ref numSwaps);
        SwapWords(m_swearExpletives, m_PirateExpletives, ref input, ref loweredInput, numWordsInString, ref numSwaps);
        SwapWords(m_swearAdjectives, m_PirateAdjectives, ref input, ref loweredInput, numWordsInString, ref numSwaps);
        SwapWords(m_swearParticiples, m_PirateVerbs, ref input, ref loweredInput, numWordsInString, ref numSwaps);

        // Here's the tricksy bit
        // Consider the following: BADWORD::GOODWORDS<space>
        // In the loops, the enumerator might encounter BADWORD
        // Then, BADWORD::GOODWORDS are swapped
        // Essentially, we have <space>GOODWORD<space>BADWORDPIECE<space>GOODWORD<space>
        // if BADWORDPIECE is in a LIST OF BAD WORDS to begin with,it will pass the filter
        // So, if the swear filter passed it in the first place, just call the function on this aggregate piece again!
        if (input == originalInput)
        {
            // we did NOT alter the input
            // find the first offensive version of this word. It might not be an exact
            // word that we can swap on the main word list (for example, does not find the next smallest version
            // of word that was found again
            string badVersion = FindFirstBadVersion(input);
            if (badVersion != string.Empty)
            {
                // The stripped variant is piratized in place of the original, so separators and
                // digits removed here do not come back in the result.
                return Piratize(badVersion, loopCount);
            }
        }

        return input;
    }

    /// <summary>
    /// Replaces the whole whitespace-delimited word containing each match, not just the matched
    /// part; both strings are updated through ref so later calls see the changes.
    /// </summary>
    private string SwapWords(List<string> searchWords, string[] replaceWords, ref string input, 
                             ref string loweredInput, int wordCount, ref int numSwaps)
    {
        for (int i = 0; (i < searchWords.Count && numSwaps < wordCount); ++i)
        {
            string badWord = searchWords[i];
            // Only the first occurrence is handled per pass; the index is stepped back below to
            // rescan the same bad word.
            int indexOfBadWord = loweredInput.IndexOf(badWord);
            if (indexOfBadWord != -1)
            {
                // ok, so find the start and the end of this word
                int indexOfFirstChar = indexOfBadWord;
                // Walks left from the match to the preceding whitespace or the start of the
                // string.
                for (int c = indexOfFirstChar; c >= 0; --c)
                {
                    // The index is valid in input as well as loweredInput because ToLower leaves
                    // the length unchanged here.
                    if (char.IsWhiteSpace(input[c]))
                    {
                        indexOfFirstChar = c + 1;
                        break;
                    }
                    else if (c == 0)
                    {
                        indexOfFirstChar = c;
                        break;
                    }
                }

                // next find the first instance after of whitepsace
                int indexOfLastChar = indexOfBadWord + badWord.Length;
                // When the match ends at the string end this loop does not run and indexOfLastChar
                // is already input.Length.
                for (int c = indexOfLastChar; c < input.Length; ++c)
                {
                    if (char.IsWhiteSpace(input[c]))
                    {
                        indexOfLastChar = c;
                        break;
                    }
                    else if (c == input.Length - 1)
                    {
                        indexOfLastChar = c + 1;
                        break;
                    }
                }

                int count = indexOfLastChar - indexOfFirstChar;
                string foundBadWord = input.Substring(indexOfFirstChar, count);

                // ok, is this possibly a sanctioned word? should we remove it completely?
                bool safeWord = false;
                string loweredBadWord = foundBadWord.ToLower();
                for (int k = 0; k < m_swearSanctioned.Count; ++k)
                {
                    // Sanctioned entries must equal the full lower-cased word, so a sanctioned
                    // word with extra characters attached is still replaced.
                    if (m_swearSanctioned[k] == loweredBadWord)
                    {
                        safeWord = true;
                        break;
                    }
                }

                if (!safeWord)
                {
                    // Range with int arguments excludes the upper bound, so the index is always
                    // within the array.
                    int indexPirateWord = UnityEngine.Random.Range(0, replaceWords.Length);
                    var pirateWord = replaceWords[indexPirateWord];

                    char[] pirateAssWord = new char[pirateWord.Length];
                    int copyDexIndex = 0;
                    // copy over the first part, including capitalisation
                    for (int i2 = 0; i2 < foundBadWord.Length && (i2 < pirateAssWord.Length); ++i2)
                    {
                        if (char.IsUpper(foundBadWord[i2]))
                        {
                            pirateAssWord[i2] = char.ToUpper(pirateWord[i2]);
                        }
                        else
                        {
                            pirateAssWord[i2] = pirateWord[i2];
                        }
                        copyDexIndex = i2 + 1;
                    }

                    // next we copy the rest
                    for (int i3 = copyDexIndex; i3 < pirateWord.Length; ++i3)
                    {
                        pirateAssWord[i3] = pirateWord[i3];
                    }

                    // then continue
                    // note, with this method, because i'm stupid, there might be a name
                    // with some repeated characters -- in which case we probably do want to strip all the 
                    // special characters -- this will only butt up against the safeword functionality -- 
                    // and it might be that we don't want to do that, because we want to keep the censored parts

                    input = input.Remove(indexOfFirstChar, count);
                    // The pirate word may differ in length from the removed word; indices are
                    // recomputed on the next search because loweredInput is rebuilt.
                    input = input.Insert(indexOfFirstChar, new string(pirateAssWord));
                    loweredInput = input.ToLower();
                    ++numSwaps;

                    // check if the bad word exaaaists afterwards, then we need to do this on the same
                    // word again!
                    if (loweredInput.IndexOf(badWord) != -1)
                    {
                        // Stepping back makes the for-loop revisit this same bad word while copies
                        // remain, still bounded by numSwaps.
                        --i;
                    }
                }
                else
                {
                    // kill this swearword by replacing them with a whitespace
                    // then look for the bad word again in the lowered input, and decrement if we find 
                    var lowerInputChars = loweredInput.ToCharArray();
                    for (int c = indexOfFirstChar; c < (indexOfFirstChar + count); ++c)
                    {
                        // Sanctioned words are blanked only in loweredInput so they are not found
                        // again, while input keeps them.
                        lowerInputChars[c] = ' ';
                    }

                    loweredInput = new string(lowerInputChars);

                    // check if the bad word exaaaists afterwards, then we need to do this on the same
                    // word again!
                    if (loweredInput.IndexOf(badWord) != -1)
                    {
                        // No swap is counted for a sanctioned word, so this rescan is bounded by
                        // the number of remaining occurrences.
                        --i;
                    }
                }
            }
        }

        return input;
    }

    private int GetNumWords(string input)
    {

        // Only plain spaces separate words here, while SwapWords also treats tabs and other
        // whitespace as boundaries.
        return input.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Length;
    }
}
