/*
 * Parsing helpers for values read from the saved XML files.
 */
public static class StringExtensions
{
    public static int TryParseInt(this string value, int defaultValue)
    {
        int result;
        return int.TryParse(value, out result) ? result : defaultValue;
    }
}
