namespace PrintSizeConverter;

/// <summary>What a monitor, TV or tablet shows.</summary>
public sealed class ScreenInfo
{
    /// <summary>
    /// This assumes a positive, finite diagonal, which Calculate checks.
    /// </summary>
    internal ScreenInfo(PixelSize resolution, double diagonalInches)
    {
        Resolution = resolution;
        DiagonalInches = diagonalInches;

        // Widening to double before multiplying keeps the squares from overflowing int. 1920 ×
        // 1080 gives a diagonal of about 2202.9 px.
        var hyp = Math.Sqrt((double)resolution.Width * resolution.Width + (double)resolution.Height * resolution.Height);

        // On a 24 in screen that is about 91.8 ppi.
        Ppi = hyp / diagonalInches;

        // Each side is its pixel count divided by the pixel density, in inches,
        // times an inch's worth of millimetres.
        Size = new PhysicalSize(
            resolution.Width / Ppi * Units.MillimetersPerInch,
            resolution.Height / Ppi * Units.MillimetersPerInch);
    }

    /// <summary>The screen's resolution, in pixels.</summary>
    public PixelSize Resolution { get; }

    /// <summary>The screen's diagonal size, in inches. This is what monitors are sold by.</summary>
    public double DiagonalInches { get; }

    /// <summary>The screen's pixel density, pixels per inch.</summary>
    public double Ppi { get; }

    /// <summary>The size of the picture area, in millimetres.</summary>
    public PhysicalSize Size { get; }

    /// <summary>The size of one pixel, in millimetres.</summary>
    public double DotPitchMm => Units.MillimetersPerInch / Ppi;

    /// <summary>The resolution's width-to-height aspect ratio.</summary>
    public AspectRatio AspectRatio => Resolution.AspectRatio;

    /// <summary>The area of the picture, in square centimetres.</summary>
    public double AreaCm2 => Size.AreaMm2 / 100;

    /// <summary>
    /// A guess at how far away the screen has to be before its single pixels can no longer
    /// be told apart, for a person with normal vision (one arcminute).
    /// </summary>
    /// <remarks>
    /// Sitting further away means the eye can't tell the pixels apart and everything
    /// just looks smoother, which is why a 4K TV is a sensible buy at 3 m
    /// and a waste at 60 cm.
    /// </remarks>
    public double PixelsInvisibleBeyondMm => Units.MillimetersPerInch / (Ppi * Math.Tan(0.0002908882086657216));

    /// <summary>
    /// The display scaling the screen's density suggests: its ppi relative to 96,
    /// rounded to the nearest 25&#160;% and kept between 100 and 300&#160;%.
    /// </summary>
    public int SuggestedScalingPercent =>
        Math.Max(100, Math.Min(300, (int)Math.Round(Ppi / Units.ScreenDpi * 100 / 25.0, MidpointRounding.AwayFromZero) * 25));
}

/// <summary>A common named resolution.</summary>
public sealed class ScreenResolution
{
    internal ScreenResolution(string name, int width, int height, string usage)
    {
        Name = name;
        Size = new PixelSize(width, height);
        Usage = usage;
    }

    /// <summary>Its common name.</summary>
    public string Name { get; }

    public PixelSize Size { get; }

    /// <summary>What it is used for.</summary>
    public string Usage { get; }

    public override string ToString() => $"{Name} ({Size})";
}

/// <summary>Screen resolutions and sizes.</summary>
public static class Screens
{
    /// <summary>
    /// Array order matters, because FindResolution returns the first match.
    /// </summary>
    private static readonly Lazy<IReadOnlyList<ScreenResolution>> Catalog = new(() => new[]
    {
        new ScreenResolution("Full HD", 1920, 1080, "Most common monitor, laptop and TV resolution (1080p)"),
        new ScreenResolution("HD", 1366, 768, "Budget laptops"),
        new ScreenResolution("QHD", 2560, 1440, "27-inch monitors, gaming (1440p)"),
        new ScreenResolution("4K UHD", 3840, 2160, "TVs, 27–32-inch monitors (2160p)"),
        new ScreenResolution("HD 720p", 1280, 720, "Small TVs, video"),
        new ScreenResolution("WUXGA", 1920, 1200, "16:10 laptops and office monitors"),
        new ScreenResolution("HD+", 1600, 900, "Laptops"),
        new ScreenResolution("WXGA+", 1440, 900, "Older 16:10 laptops and monitors"),
        new ScreenResolution("WQXGA", 2560, 1600, "16:10 laptops and tablets"),
        new ScreenResolution("UWQHD", 3440, 1440, "34-inch ultrawide monitors"),
        new ScreenResolution("WSXGA+", 1680, 1050, "Older 16:10 monitors"),
        new ScreenResolution("SXGA", 1280, 1024, "Older 5:4 office monitors"),
        new ScreenResolution("XGA", 1024, 768, "Projectors, older 4:3 screens"),
        new ScreenResolution("UW-FHD", 2560, 1080, "29-inch ultrawide monitors"),
        new ScreenResolution("3K", 2880, 1800, "High-resolution 16:10 laptops"),
        new ScreenResolution("DQHD", 5120, 1440, "49-inch super-ultrawide monitors"),
        new ScreenResolution("5K", 5120, 2880, "27-inch high-resolution monitors"),
        new ScreenResolution("DCI 4K", 4096, 2160, "Cinema projection, professional video"),
        new ScreenResolution("8K UHD", 7680, 4320, "Large TVs"),
    });

    /// <summary>Common screen resolutions, from 720p to 8K and the old 4:3 ones.</summary>
    public static IReadOnlyList<ScreenResolution> Resolutions => Catalog.Value;

    /// <summary>The diagonal sizes screens are sold in, in inches.</summary>
    public static readonly double[] CommonDiagonals = { 10.1, 11, 13.3, 14, 15.6, 16, 17.3, 21.5, 24, 27, 32, 34, 43, 49, 55, 65, 75 };

    /// <summary>What a screen with this resolution and diagonal shows.</summary>
    /// <exception cref="ArgumentOutOfRangeException">If the diagonal is not greater than zero.</exception>
    public static ScreenInfo Calculate(PixelSize resolution, double diagonalInches)
    {
        // Zero, negative, NaN and infinite diagonals are refused. Infinity would give a ppi of
        // zero and, with it, infinite sizes.
        if (!(diagonalInches > 0) || double.IsInfinity(diagonalInches))
        {
            throw new ArgumentOutOfRangeException(nameof(diagonalInches), diagonalInches, "The diagonal must be greater than zero.");
        }

        return new ScreenInfo(resolution, diagonalInches);
    }

    /// <summary>The diagonal a screen's resolution needs to reach a pixel density, in inches.</summary>
    public static double DiagonalForPpi(PixelSize resolution, double ppi)
    {
        // Zero, negative and NaN densities are refused.
        if (!(ppi > 0))
        {
            throw new ArgumentOutOfRangeException(nameof(ppi), ppi, "PPI must be greater than zero.");
        }

        var hyp = Math.Sqrt((double)resolution.Width * resolution.Width + (double)resolution.Height * resolution.Height);
        // 1920 × 1080 at 92 ppi needs about 23.9 in.
        return hyp / ppi;
    }

    /// <summary>The common resolution that matches a pixel count, or <c>null</c> if none does.</summary>
    public static ScreenResolution FindResolution(PixelSize size) =>
        Resolutions.FirstOrDefault(r => r.Size == size || r.Size == size.Rotate());
}
