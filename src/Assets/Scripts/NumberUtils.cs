using System.Globalization;

public class NumberUtils
{
    /// <summary>
    /// The number with its thousands grouped: 1000000 -> "1,000,000".
    /// </summary>
    public static string FormatNumber(long number)
    {
        // The invariant culture keeps the comma separator on every device locale. Zero prints as
        // "0", and -1234 prints as "-1,234".
        return number.ToString("#,0", CultureInfo.InvariantCulture);
    }
}
