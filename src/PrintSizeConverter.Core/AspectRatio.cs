using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PrintSizeConverter;

/// <summary>
/// Describes the shape of a printed area without saying how large it is.
///
/// <para>
/// An <c>AspectRatio</c> is defined only by the relationship of its sides,
/// so a 5:7 photo, a 30 × 42 cm print and an A3 poster can all have the same
/// aspect ratio while being quite different sizes of thing.
/// </para>
/// </summary>
public readonly struct AspectRatio : IEquatable<AspectRatio>
{
    public AspectRatio(double width, double height)
    {
        // The negated test also rejects NaN, which fails every comparison and would slip past a
        // plain "width <= 0" check.
        if (!(width > 0))  throw new ArgumentOutOfRangeException(nameof(width),  width,  "Width must be greater than zero.");
        if (!(height > 0)) throw new ArgumentOutOfRangeException(nameof(height), height, "Height must be greater than zero.");
        Width = width; Height = height;
    }

    public double Width  { get; }
    public double Height { get; }

    /// <summary>Width divided by height — the number most charts quote.</summary>
    public double Value => Width / Height;

    /// <summary>
    /// A square ratio counts as Landscape.
    /// </summary>
    public Orientation Orientation => Height > Width ? Orientation.Portrait : Orientation.Landscape;

    /// <summary>The aspect ratio implied by a size (any unit — only the ratio is kept).</summary>
    public static AspectRatio Of(int width, int height)
    {
        if (width  <= 0) throw new ArgumentOutOfRangeException(nameof(width),  width,  "Width must be greater than zero.");
        if (height <= 0) throw new ArgumentOutOfRangeException(nameof(height), height, "Height must be greater than zero.");

        // Both sides are positive, so the divisor is at least 1. For example, 1920 and 1080 share
        // 120, giving 16:9.
        int divisor = Gcd(width, height);
        return new AspectRatio(width / divisor, height / divisor);
    }

    public static AspectRatio Of(double width, double height)
    {
        // Keep the exact integer ratio when the inputs are whole, so
        // 1920:1080 comes out as 16:9 rather than 1.7777777777777777.
        if (Math.Abs(width  - Math.Round(width))  < 1e-9 &&
            Math.Abs(height - Math.Round(height)) < 1e-9 &&
            width  < int.MaxValue && height < int.MaxValue)
        {
            // Rounding before the cast stops 15.9999999999 from truncating to 15.
            return Of((int)Math.Round(width), (int)Math.Round(height));
        }

        // Fractional or very large inputs are kept unreduced, and the constructor still rejects
        // zero, negative and NaN.
        return new AspectRatio(width, height);
    }

    /// <summary>The same ratio turned the other way round — landscape becomes portrait.</summary>
    public AspectRatio Rotate() => new AspectRatio(Height, Width);

    /// <summary>How tall something is at a given width with this ratio.</summary>
    public double HeightFor(double width) => width * Height / Width;

    /// <summary>How wide something is at a given height with this ratio.</summary>
    public double WidthFor(double height) => height * Width / Height;

    /// <summary>
    /// Whether two ratios are the same within a relative tolerance.
    /// </summary>
    /// <param name="tolerance">
    /// Relative difference, as a fraction.
    /// </param>
    public bool IsCloseTo(AspectRatio other, double tolerance = 0.01)
    {
        double a = Value;
        double b = other.Value;
        return Math.Abs(a / b - 1.0) <= tolerance;
    }

    /// <summary>
    /// The named ratio in <see cref="CommonAspectRatio.All"/> most like this one.
    ///
    /// <para>
    /// The comparison is done on the logarithm of the ratio, so that a given
    /// percentage difference counts the same whether the object is tall and
    /// thin or short and wide.
    /// </para>
    /// </summary>
    public CommonAspectRatio Nearest()
    {
        // The catalogue is never empty, so First always succeeds. OrderBy is stable, so on an
        // exact tie the earlier catalogue entry wins.
        double value = Value;
        return CommonAspectRatio.All
                                 .OrderBy(r => Math.Abs(Math.Log(r.Ratio.Value / value)))
                                 .First();
    }

    /// <summary>
    /// A short human description, e.g. "16:9", "4:3", "≈ 3:2", "5:7".
    /// </summary>
    public string Describe()
    {
        foreach (CommonAspectRatio named in CommonAspectRatio.All)
        {
            // The match is on Value alone, so an unreduced 32:18 or 1920:1080 still names itself
            // "16:9". 3:4 and 4:3 are different entries.
            if (named.Ratio.Equals(this)) return named.Key;
        }

        // Not a named ratio, but still simple enough to state plainly — say
        // so rather than inventing "≈".
        if (IsSimple) return ToString();

        // For example, 40:27 (1.4815) is whole but above 32, so it is not simple. Its nearest
        // entry is 3:2, which is within 1.25%, so it gives "≈ 3:2". Beyond 2%, it falls back to
        // the value over 1.
        CommonAspectRatio nearest = Nearest();
        return nearest.Ratio.IsCloseTo(this, tolerance: 0.02)
             ? "≈ " + nearest.Key
             : Value.ToString("0.##", CultureInfo.InvariantCulture) + ":1";
    }

    /// <summary>
    /// Small whole numbers on both sides — "3:1", "21:9", "5:7" — or a
    /// ratio quoted over 1, which are exact and do not need naming.
    /// </summary>
    private bool IsSimple
    {
        get
        {
            if (Math.Abs(Width  - Math.Round(Width))  < 1e-9 &&
                Math.Abs(Height - Math.Round(Height)) < 1e-9)
            {
                // The limit of 32 keeps 32:9 simple.
                return Width <= 32 && Height <= 32;
            }

            // This needs exactly 1, as produced by parsing a single number such as "2.35".
            return Height == 1 && Width < 100;
        }
    }

    /// <summary>Parses "16:9", "4/3", "1:1", "2:1".</summary>
    public static AspectRatio Parse(string text)
    {
        if (TryParse(text, out AspectRatio ratio)) return ratio;
        throw new FormatException("Not an aspect ratio: '" + text + "'.");
    }

    public static bool TryParse(string text, out AspectRatio ratio)
    {
        // On failure the default has zero sides, so its Value is NaN. Use it only when true is
        // returned.
        ratio = default;
        if (string.IsNullOrWhiteSpace(text)) return false;

        // Because 'x', 'X' and '×' are separators, "1920x1080" parses. Empty pieces are dropped,
        // so "16::9" reads as 16:9 and "16:" reads as 16:1.
        string[] parts = text.Split(new[] { ':', '/', 'x', 'X', '×' },
                                    StringSplitOptions.RemoveEmptyEntries);

        // A single number is the width of a landscape ratio over 1 —
        // "2.35" means 2.35:1.
        if (parts.Length == 1)
        {
            if (!NumberParser.TryParse(parts[0], CultureInfo.InvariantCulture, out double single) || single <= 0)
                return false;

            ratio = new AspectRatio(single, 1);
            return true;
        }

        if (parts.Length != 2) return false;

        if (!NumberParser.TryParse(parts[0], CultureInfo.InvariantCulture, out double width)  ||
            !NumberParser.TryParse(parts[1], CultureInfo.InvariantCulture, out double height) ||
            width <= 0 || height <= 0)
        {
            return false;
        }

        // The ratio is not reduced here, so "1920:1080" keeps those sides for ToString.
        ratio = new AspectRatio(width, height);
        return true;
    }

    /// <summary>"16:9", "4:3" or "3:2".</summary>
    public override string ToString()
        => Width.ToString("0.##", CultureInfo.InvariantCulture) + ":" +
           Height.ToString("0.##", CultureInfo.InvariantCulture);

    /// <summary>
    /// Only width over height matters, so 2:1 equals 4:2.
    /// </summary>
    public bool Equals(AspectRatio other)
        => Math.Abs(Value - other.Value) < 1e-9;

    public override bool Equals(object obj) => obj is AspectRatio a && Equals(a);

    /// <summary>
    /// The hash is taken from the rounded Value, so that ratios equal by Value, like 4:2 and 2:1,
    /// share a hash.
    /// </summary>
    public override int GetHashCode() => Math.Round(Value, 9).GetHashCode();

    public static bool operator ==(AspectRatio a, AspectRatio b) => a.Equals(b);
    public static bool operator !=(AspectRatio a, AspectRatio b) => !a.Equals(b);

    private static int Gcd(int a, int b)
    {
        // This is Euclid's algorithm. It stays positive because both callers' inputs are checked
        // first.
        while (b != 0) { int t = a % b; a = b; b = t; }
        return a;
    }
}

/// <summary>A named aspect ratio, with the formats and surfaces it belongs to.</summary>
public sealed class CommonAspectRatio
{
    private CommonAspectRatio(string key, AspectRatio ratio, string usage)
    {
        Key   = key;
        Ratio = ratio;
        Usage = usage;
    }

    /// <summary>The name, e.g. "16:9" or "1.91:1".</summary>
    public string Key { get; }

    public AspectRatio Ratio { get; }
    public string      Usage { get; }

    public override string ToString() => Key;

    /// <summary>
    /// The list is built once, on first access to All. Its order decides ties in Nearest and the
    /// first match in Describe.
    /// </summary>
    private static readonly Lazy<IReadOnlyList<CommonAspectRatio>> Catalog = new Lazy<IReadOnlyList<CommonAspectRatio>>(() =>
    new[]
    {
        Make(1, 1,    "Square: social media posts, profile pictures"),
        Make(16, 9,   "Widescreen: HD and 4K video, TV, monitors, presentations"),
        Make(4, 3,    "Classic TV and monitors, tablets, compact cameras"),
        Make(3, 2,    "35 mm film and most DSLR / mirrorless photos, 4×6 in prints"),
        Make(4, 5,    "Portrait social media posts, 8×10 in prints"),
        Make(9, 16,   "Vertical video: stories, reels, short videos"),
        Make(2, 3,    "Portrait photos, pins"),
        Make(3, 4,    "Portrait tablets and phone photos, profile grids"),
        Make(5, 4,    "Older monitors, large-format photo prints"),
        Make(16, 10,  "Laptop and office monitors (1920 × 1200)"),
        new CommonAspectRatio("1.91:1", new AspectRatio(1.91, 1), "Link previews and landscape social posts (1200 × 630)"),
        Make(2, 1,    "Wide headers, panoramas, some phone screens"),
        Make(21, 9,   "Ultrawide monitors and cinema (≈ 2.33:1 to 2.4:1)"),
        Make(32, 9,   "Super-ultrawide monitors"),
        Make(3, 1,    "Profile headers and banners"),
        new CommonAspectRatio("1:1.414", new AspectRatio(1, Math.Sqrt(2)), "ISO paper: A4, A3, A5… (every A size has this ratio)"),
    });

    /// <summary>Every ratio the catalogue knows by name.</summary>
    public static IReadOnlyList<CommonAspectRatio> All => Catalog.Value;

    private static CommonAspectRatio Make(int w, int h, string usage)
        => new CommonAspectRatio(w.ToString(CultureInfo.InvariantCulture) + ":" +
                                 h.ToString(CultureInfo.InvariantCulture),
                                 new AspectRatio(w, h), usage);
}
