/// <summary>Extensions of Long and Int to provide ordinal numbers for En, Hu, Ru, Pt, De</summary>
public static class NumberToOrdinal
{
    /// <summary>
    /// Matches the exact, case-sensitive code; any other code, including region forms such as
    /// "en-US", falls through to plain digits.
    /// </summary>
    public static string ToOrdinal(this long number, string languageCode = "en")
    {
        if (languageCode == "en")
        {
            return ToEnglishOrdinal(number);
        }
        else if (languageCode == "hu")
        {
            return ToHungarianOrdinal(number);
        }
        else if (languageCode == "ru")
        {
            return ToRussianOrdinal(number);
        }
        else if (languageCode == "pt")
        {
            return ToPortugeseOrdinal(number);
        }
        else if (languageCode == "de")
        {
            // German uses the same trailing-period form as Hungarian, so it reuses that formatter.
            return ToHungarianOrdinal(number);
        }
        return number.ToString();
    }

    public static string ToOrdinal(this int number, string languageCode = "en")
    {
        // Widening to long is lossless, so int values get identical output.
        return ((long)number).ToOrdinal(languageCode);
    }

    private static string ToEnglishOrdinal(long number)
    {
        // Negative numbers get no suffix.
        if (number < 0)
        {
            return number.ToString();
        }

        // The last two digits are checked first so that 11, 12 and 13 take "th": 112 gives rem 12
        // and returns "112th".
        long rem = number % 100;
        if (rem >= 11 && rem <= 13)
        {
            return number + "th";
        }

        // Otherwise the last digit picks the suffix: 23 gives 3 and "23rd", 40 gives 0 and "40th".
        rem = number % 10;
        switch (rem)
        {
            case 1: return number + "st";
            case 2: return number + "nd";
            case 3: return number + "rd";
            default: return number + "th";
        }
    }

    private static string ToHungarianOrdinal(long number)
    {
        return string.Format("{0}.", number);
    }

    private static string ToRussianOrdinal(long number)
    {
        return string.Format("{0}-й", number);
    }

    private static string ToPortugeseOrdinal(long number)
    {
        return string.Format("{0}ª", number);
    }
}
