/*
 * Spells a numeric amount out in words, splitting it into a whole part and a two-digit hundredths
 * part and wrapping each part in affix text. ToString and FormatResult both pass the first operand
 * to FormatInWords. That method refills a word table and then calls ConvertNumber for each part.
 * ConvertNumber builds the words from the lowest digits upward through ConvertBelowHundred. Result
 * only checks the argument count and returns 0, so the words appear only through the text methods.
 */
using System;
using System.Collections.Generic;
using CalcEnginePlus;

/// <summary>
/// Writes the amount given by its first argument in words, with the hundredths as a fraction part.
/// </summary>
internal sealed class NumberToWordsOperator : Operator
{
    /// <summary>
    /// The affix fields are set once per instance, and those initialized to string.Empty add
    /// nothing to the text.
    /// </summary>
    private string prefix = ResourceStrings.io(1746005140);
    private string wholePrefix = string.Empty;
    private string wholeSuffix = string.Empty;
    private string separator = string.Empty;
    private string fractionPrefix = ResourceStrings.io(1746005175);
    private string fractionSuffix = ResourceStrings.io(1746005155);
    private string suffix = string.Empty;
    /// <summary>
    /// ConvertNumber and ConvertBelowHundred share this table, but it is filled only inside
    /// FormatInWords, so both depend on that method having run first.
    /// </summary>
    private Dictionary<long, string> words = new Dictionary<long, string>();

    public NumberToWordsOperator()
    {
        minArgs = 1L;
        maxArgs = 8L;
        precedence = 100;
    }

    public override double Result
    {
        get
        {
            if (!ClearErrorAndCheckArgCounts())
                return double.NaN;

            return 0d;
        }
    }

    public override string ToString()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1746005086);

        return FormatInWords(operandList[0]);
    }

    public override string ToStringWithEscapedTags()
    {
        return ToString();
    }

    public override string FormatResult()
    {
        if (operandList.Count == 0)
            return ResourceStrings.io(1746005086);

        return FormatInWords(operandList[0]);
    }

    private string FormatInWords(Operand operand)
    {
        string text;
        double value = operand.Result;
        if (double.IsNaN(value))
            return operand.ErrorMessage;

        // Clear is needed because Dictionary.Add throws on a key that already exists, and the
        // table is refilled on every call.
        words.Clear();
        // Key 0 maps to empty text, so a zero part, or the units of a round ten such as 40, adds
        // no word.
        words.Add(0L, string.Empty);
        words.Add(1L, ResourceStrings.io(1746005119));
        words.Add(2L, ResourceStrings.io(1746005109));
        words.Add(3L, ResourceStrings.io(1746005091));
        words.Add(4L, ResourceStrings.io(1746005023));
        words.Add(5L, ResourceStrings.io(1746005012));
        words.Add(6L, ResourceStrings.io(1746004993));
        words.Add(7L, ResourceStrings.io(1746005055));
        words.Add(8L, ResourceStrings.io(1746005035));
        words.Add(9L, ResourceStrings.io(1746005031));
        words.Add(10L, ResourceStrings.io(1746005468));
        words.Add(11L, ResourceStrings.io(1746005450));
        words.Add(12L, ResourceStrings.io(1746005445));
        words.Add(13L, ResourceStrings.io(1746005488));
        words.Add(14L, ResourceStrings.io(1746005473));
        words.Add(15L, ResourceStrings.io(1746005394));
        words.Add(16L, ResourceStrings.io(1746005388));
        words.Add(17L, ResourceStrings.io(1746005438));
        words.Add(18L, ResourceStrings.io(1746005422));
        words.Add(19L, ResourceStrings.io(1746005343));
        words.Add(20L, ResourceStrings.io(1746005320));
        words.Add(30L, ResourceStrings.io(1746005371));
        words.Add(40L, ResourceStrings.io(1746005366));
        words.Add(50L, ResourceStrings.io(1746005346));
        words.Add(60L, ResourceStrings.io(1746005278));
        words.Add(70L, ResourceStrings.io(1746005258));
        words.Add(80L, ResourceStrings.io(1746005252));
        words.Add(90L, ResourceStrings.io(1746005303));
        words.Add(100L, ResourceStrings.io(1746005282));
        words.Add(1000L, ResourceStrings.io(1746005724));
        words.Add(1000000L, ResourceStrings.io(1746005709));

        text = prefix;
        // A negative amount is made positive, and an extra piece of text is appended right after
        // the prefix.
        if (value < 0d)
        {
            value *= -1d;
            text += ResourceStrings.io(1746005759);
        }

        long whole = (long)Math.Floor(value);
        // The hundredths are the fraction scaled by 100 and rounded: 3.25 gives whole 3 and
        // hundredths 325 - 300 = 25.
        long hundredths = (long)Math.Round(value * 100d - whole * 100L);
        string wholeWords = ConvertNumber(whole);
        string fractionWords = ConvertNumber(hundredths);

        // A part whose words are blank, such as a whole amount of zero, is skipped together with
        // its affixes. The separator is added either way.
        if (!wholeWords.Trim().Equals(string.Empty))
        {
            text += wholePrefix;
            text += wholeWords;
            text += wholeSuffix;
        }

        text += separator;

        if (!fractionWords.Trim().Equals(string.Empty))
        {
            text += fractionPrefix;
            text += fractionWords;
            text += fractionSuffix;
        }

        text += suffix;
        return text;
    }

    private string ConvertNumber(long number)
    {
        string text;
        long belowHundred = number % 100L;
        long belowThousand = number % 1000L;
        long belowHundredThousand = number % 100000L;
        long belowMillion = number % 1000000L;

        // The text starts from the last two digits, and each higher group is put in front of it.
        // For 1234, 34 becomes the words for 30 and 4. Then hundreds (1200 % 1000) / 100 = 2 is
        // prefixed, followed by thousands (1234 - 234) / 1000 = 1.
        text = ConvertBelowHundred(number);

        long hundreds = (number - belowHundred) % 1000L / 100L;
        if (hundreds > 0L)
            text = words[hundreds] + ResourceStrings.io(1746005738) + words[100L] + ResourceStrings.io(1746005175) + text;

        long thousands = (belowMillion - belowMillion % 1000L) / 1000L;
        if (thousands > 0L)
        {
            // The joining text after the thousands word depends on whether the last three digits
            // are below 100, as with 1050 compared with 1234.
            if (belowThousand < 100L)
                text = ConvertBelowHundred(thousands) + ResourceStrings.io(1746005738) + words[1000L] + ResourceStrings.io(1746005175) + text;
            else
                text = ConvertBelowHundred(thousands) + ResourceStrings.io(1746005738) + words[1000L] + ResourceStrings.io(1745993837) + text;
        }

        // The thousands block words only its last two digits through ConvertBelowHundred. For
        // 250000 it gives the words for 50 thousand, and this block then prefixes the hundreds
        // word for 2.
        long hundredThousands = (belowMillion - belowMillion % 100000L) / 100000L;
        if (hundredThousands > 0L)
        {
            if (belowHundredThousand > 1000L)
                text = ConvertBelowHundred(hundredThousands) + ResourceStrings.io(1746005738) + words[100L] + ResourceStrings.io(1746005175) + text;
            else
                text = ConvertBelowHundred(hundredThousands) + ResourceStrings.io(1746005738) + words[100L] + text;
        }

        long millions = (number - number % 1000000L) / 1000000L;
        if (millions > 0L)
        {
            if (belowMillion < 100L)
                text = ConvertBelowHundred(millions) + ResourceStrings.io(1746005738) + words[1000000L] + ResourceStrings.io(1746005175) + text;
            else
                text = ConvertBelowHundred(millions) + ResourceStrings.io(1746005738) + words[1000000L] + ResourceStrings.io(1745993837) + text;
        }

        long hundredMillions = (number - number % 100000000L) / 100000000L;
        if (hundredMillions > 0L)
            text = ConvertBelowHundred(hundredMillions) + ResourceStrings.io(1746005738) + words[100L] + ResourceStrings.io(1746005175) + text;

        return text;
    }

    private string ConvertBelowHundred(long number)
    {
        long rest = number % 100L;
        // Only the last two digits are used. Values 0 to 19 have their own entries, and 20 to 99
        // join a tens word and a units word, so 47 looks up 40 and 7.
        if (rest < 20L)
            return words[rest];

        long tens = rest - rest % 10L;
        long units = rest % 10L;
        return words[tens] + ResourceStrings.io(1746005738) + words[units];
    }
}
