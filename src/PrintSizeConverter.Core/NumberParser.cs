using System;
using System.Globalization;

namespace PrintSizeConverter;

/// <summary>
/// Reads numbers the way people actually write them, whatever the culture.
///
/// <para>
/// A .NET decimal parser only understands the punctuation of the current
/// culture. A UK user writes <c>1,000.5</c>, a French one writes
/// <c>1.000,5</c>, and the same grouped integer "1,000" means a thousand in
/// en-GB and one in fr-FR. Callers that read user input should parse it with
/// this class instead. Plain numbers honour the culture; punctuation is
/// otherwise unambiguous (a comma is a decimal separator only where that is
/// the culture's convention).
/// </para>
/// </summary>
public static class NumberParser
{
    /// <summary>
    /// Parses with the current culture.
    /// </summary>
    public static double Parse(string text)
    {
        if (TryParse(text, out double value)) return value;
        throw new FormatException("Not a number: '" + text + "'.");
    }

    /// <summary>
    /// This uses the thread's culture, so "1,000" reads 1000 under en-GB and 1 under fr-FR.
    /// </summary>
    public static bool TryParse(string text, out double value)
        => TryParse(text, CultureInfo.CurrentCulture, out value);

    /// <summary>
    /// Parses a decimal number, accepting the grouping and decimal marks of
    /// the given culture, fractions ("2 1/2", "1/3", "½") and vulgar-fraction
    /// glyphs.
    ///
    /// <para>
    /// Someone who writes numbers the way their own culture does is
    /// understood without thinking about it. If you are typing with an
    /// English keyboard thousands are <c>1,000,000.5</c>; with a French one,
    /// <c>1.000.000,5</c>. Callers that read user input pass
    /// <c>CultureInfo.CurrentCulture</c> as <paramref name="culture"/>.
    /// </para>
    /// </summary>
    public static bool TryParse(string text, CultureInfo culture, out double value)
    {
        value = 0;
        // Null, empty and blank input fail, with value left at zero.
        if (string.IsNullOrWhiteSpace(text)) return false;

        // Trimming comes first so the sign check sees the first real character. The no-break
        // spaces become plain spaces that TryPlain drops as grouping, and U+2212 becomes '-'.
        string s = text.Trim()
                       .Replace('\u00A0', ' ')   // no-break space (French grouping)
                       .Replace('\u202F', ' ')   // narrow no-break space
                       .Replace('\u2212', '-');  // minus sign

        bool negative = s.StartsWith("-", StringComparison.Ordinal);
        // Only a leading sign counts, and it negates the whole part and the fraction together: "-2
        // 1/2" is -2.5, not -1.5.
        if (negative) s = s.Substring(1).TrimStart();

        // --- Vulgar-fraction glyphs on the end: "2½", "½", "5¾" ---

        double fraction = 0;
        // A glyph counts only as the last character. Once one is found, slash fractions are not
        // looked for.
        if (s.Length > 0 && TryVulgar(s[s.Length - 1], out double g))
        {
            fraction = g;
            s     = s.Substring(0, s.Length - 1).TrimEnd();
            // A glyph on its own needs no whole part and skips TryPlain.
            if (s.Length == 0) { value = negative ? -fraction : fraction; return true; }
        }
        else
        {
            // --- Slash fractions: "2/3", "2 1/3", "12/25" ---

            int slash = s.IndexOf('/');
            if (slash >= 0)
            {
                // The whole part is everything before the last space ahead of the slash: "2 1/3"
                // gives whole "2", numerator "1" and denominator "3". With no space, space is -1
                // and the numerator starts at 0.
                int space = s.LastIndexOf(' ', slash);

                string whole   = space >= 0 ? s.Substring(0, space) : "";
                string numText = s.Substring(space + 1, slash - space - 1);
                string denText = s.Substring(slash + 1);

                // NumberStyles.None takes digits only, so signs, grouping and a second slash
                // ("1/2/3") fail. A zero denominator fails too.
                if (!int.TryParse(numText.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int num) ||
                    !int.TryParse(denText.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int den) ||
                    den == 0)
                {
                    return false;
                }

                // Improper fractions are allowed: "5/2" is 2.5 and "12/25" is 0.48.
                fraction = (double)num / den;
                s     = whole.Trim();

                // The whole part still goes through TryPlain, which drops spaces, so "1 000 1/2"
                // reads 1000.5.
                if (s.Length == 0) { value = negative ? -fraction : fraction; return true; }
            }
        }

        if (!TryPlain(s, culture, out double plain)) return false;

        value = plain + fraction;
        if (negative) value = -value;

        // A plain part too large for a double comes back infinite and is refused here.
        return !double.IsNaN(value) && !double.IsInfinity(value);
    }

    // ------------------------------------------------------------------
    // Plain numbers, in the style the culture uses for grouping and
    // decimals, with unambiguous slips tolerated.
    // ------------------------------------------------------------------

    private static bool TryPlain(string s, CultureInfo culture, out double value)
    {
        value = 0;
        // Spaces and both apostrophe forms are grouping marks and are dropped wherever they occur:
        // "1 000" and "1'000" are both 1000.
        s     = s.Replace(" ", "").Replace("'", "").Replace("’", "");
        if (s.Length == 0) return false;

        foreach (char c in s)
        {
            // Signs, exponents and letters are refused here. Only digits, dots and commas reach
            // the rules below.
            if (!char.IsDigit(c) && c != '.' && c != ',') return false;
        }

        int lastDot   = s.LastIndexOf('.');
        int lastComma = s.LastIndexOf(',');

        string canonical;

        if (lastDot >= 0 && lastComma >= 0)
        {
            // Both present: the last one is the decimal separator.

            char groupChar = lastDot > lastComma ? ',' : '.';
            // Whatever the culture, "1.000,5" drops the dot and turns the comma into a point
            // (1000.5), and "1,000.5" drops the comma (1000.5).
            canonical = s.Replace(groupChar.ToString(), "");
            if (lastComma > lastDot) canonical = canonical.Replace(',', '.');
        }
        else if (lastComma >= 0)
        {
            // A single comma before exactly three digits groups, unless the culture's decimal mark
            // is a comma. Any other single comma is decimal: "1,5" and "1,50" are both 1.5.
            int commaCount = s.Split(',').Length - 1;
            bool triplet   = s.Length - lastComma - 1 == 3;

            if (commaCount > 1)
                canonical = s.Replace(",", "");          // 24,652,400 — group
            else if (triplet && culture.NumberFormat.NumberDecimalSeparator != ",")
                canonical = s.Replace(",", "");          // 1,000 where , groups
            else
                canonical = s.Replace(',', '.');         // 1,5 or 1,500
        }
        else if (lastDot >= 0 && s.Split('.').Length - 1 > 1)
        {
            // Two or more dots can only be grouping.
            canonical = s.Replace(".", "");              // 1.000.000 — group
        }
        else if (lastDot >= 0 &&
                 s.Length - lastDot - 1 == 3 &&
                 culture.NumberFormat.NumberDecimalSeparator == "," &&
                 culture.NumberFormat.NumberGroupSeparator == ".")
        {
            // A single dot before three digits groups only under a comma-decimal, dot-group
            // culture such as de-DE, where "1.000" is 1000. Elsewhere it is 1.
            canonical = s.Replace(".", ""); // 1.000 under comma-decimal, dot-group
        }
        else
        {
            canonical = s;
        }

        // Every path above leaves at most one '.', and nothing else but digits, so only a decimal
        // point is allowed.
        return double.TryParse(canonical,
                               NumberStyles.AllowDecimalPoint,
                               CultureInfo.InvariantCulture,
                               out value);
    }

    /// <summary>Glyphs like ½ (1/2) and ⅝ (5/8) parse as fractions.</summary>
    private static bool TryVulgar(char c, out double value)
    {
        // Only these nine glyphs are fractions. ⅓ and ⅔ are not exact in binary.
        switch (c)
        {
            case '½':  value = 1.0 / 2;  return true;
            case '¼':  value = 1.0 / 4;  return true;
            case '¾':  value = 3.0 / 4;  return true;
            case '⅛':  value = 1.0 / 8;  return true;
            case '⅜':  value = 3.0 / 8;  return true;
            case '⅝':  value = 5.0 / 8;  return true;
            case '⅞':  value = 7.0 / 8;  return true;
            case '⅓':  value = 1.0 / 3;  return true;
            case '⅔':  value = 2.0 / 3;  return true;
            default:   value = 0;        return false;
        }
    }
}
