namespace PrintSizeConverter;

/// <summary>The result of fitting an image onto a piece of paper.</summary>
public sealed class PrintFit
{
    internal PrintFit(PixelSize image, PhysicalSize page, FitMode mode, double dpi, double requiredDpi, PhysicalSize printed)
    {
        Image = image;
        Page = page;
        Mode = mode;
        Dpi = dpi;
        RequiredDpi = requiredDpi;
        PrintedSize = printed;
        // Quality is fixed at construction from the two dpi values.
        Quality = PrintCalculator.RateQuality(dpi, requiredDpi);
    }

    /// <summary>The image that was fitted.</summary>
    public PixelSize Image { get; }

    /// <summary>The printable area of the paper, in the image's orientation.</summary>
    public PhysicalSize Page { get; }

    public FitMode Mode { get; }

    /// <summary>
    /// The print resolution the image gets, in dots per inch.
    /// </summary>
    public double Dpi { get; }

    /// <summary>The dpi the image is judged against.</summary>
    public double RequiredDpi { get; }

    /// <summary>The size of the finished print.</summary>
    public PhysicalSize PrintedSize { get; }

    /// <summary>How good the result is, given <see cref="RequiredDpi"/>.</summary>
    public PrintQuality Quality { get; }

    /// <summary>The orientation of the print.</summary>
    public Orientation Orientation => Page.Orientation;
}

/// <summary>
/// Calculates print sizes, dpi and distances from pixel counts and print sizes.
/// </summary>
public static class PrintCalculator
{
    /// <summary>
    /// 300 dpi is the print industry's de&#32;facto standard for photos.
    /// </summary>
    public const double PhotoDpi = 300;

    /// <summary>
    /// 300 mm is the usual distance at which a print held in the hand is looked at.
    /// It is the default viewing distance.
    /// </summary>
    public const double HandheldDistanceMm = 300;

    /// <summary>The resolutions an image is commonly printed at, in dpi.</summary>
    public static readonly int[] CommonDpi = { 72, 96, 150, 200, 300, 600 };

    /// <summary>The exact print size an image has at the given resolution.</summary>
    public static PhysicalSize PrintSize(PixelSize image, double dpi) => image.ToPhysical(dpi);

    /// <summary>The number of pixels needed for an image to print at the given size and dpi.</summary>
    public static PixelSize PixelsNeeded(PhysicalSize size, double dpi) => size.ToPixels(dpi);

    /// <summary>
    /// The resolution an image gets when printed within the given size, as it stands.
    /// </summary>
    /// <remarks>
    /// The size is not rotated to the image's orientation; <see cref="Fit"/> does that.
    /// </remarks>
    public static double Dpi(PixelSize image, PhysicalSize size)
    {
        var width = size.Width(LengthUnit.Inches);
        var height = size.Height(LengthUnit.Inches);
        // The higher of the two resolutions keeps both sides inside the size. 3000 × 2000 px in 10
        // × 8 in gives 300 and 250, so 300 dpi and a 10 × 6.67 in print.
        return Math.Max(image.Width / width, image.Height / height);
    }

    /// <summary>
    /// How an image prints on a piece of paper.
    /// </summary>
    /// <param name="image">The image, in pixels.</param>
    /// <param name="page">The paper.</param>
    /// <param name="mode">How the image fits the paper.</param>
    /// <param name="marginMm">The margin to keep free on each side.</param>
    /// <param name="viewingDistanceMm">How far away the print is viewed.</param>
    public static PrintFit Fit(
        PixelSize image,
        PhysicalSize page,
        FitMode mode = FitMode.Fit,
        double marginMm = 0,
        double viewingDistanceMm = HandheldDistanceMm)
    {
        if (marginMm < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(marginMm), marginMm, "Margins can't be negative.");
        }

        // The paper is turned to the image's orientation first, so a landscape image is measured
        // against a landscape sheet.
        var paper = page.In(image.Orientation);
        // The margin comes off both sides: 10 mm on A4 leaves 190 × 277 mm.
        var w = paper.WidthMm - 2 * marginMm;
        var h = paper.HeightMm - 2 * marginMm;
        // Margins that use up a side are rejected, for example 55 mm on each side of a 105 mm wide
        // sheet.
        if (w <= 0 || h <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(marginMm), marginMm, "The margins are larger than the page.");
        }

        var printable = new PhysicalSize(w, h);
        var dpiH = image.Width / printable.Width(LengthUnit.Inches);
        var dpiV = image.Height / printable.Height(LengthUnit.Inches);

        // Fit shows the whole image, so it takes the higher of the two resolutions. Any other
        // mode covers the paper, so it takes the lower one.
        var dpi = mode == FitMode.Fit ? Math.Max(dpiH, dpiV) : Math.Min(dpiH, dpiV);

        // The required dpi comes from the viewing distance, so the same dpi can rate differently.
        // Page is the printable area, not the sheet.
        return new PrintFit(image, printable, mode, dpi, RecommendedDpi(viewingDistanceMm), image.ToPhysical(dpi));
    }

    /// <summary>The image fitted onto each of the given papers.</summary>
    public static IReadOnlyList<(PaperSize Paper, PrintFit Fit)> FitAll(
        PixelSize image,
        IEnumerable<PaperSize> papers,
        FitMode mode = FitMode.Fit,
        double marginMm = 0,
        double viewingDistanceMm = HandheldDistanceMm) =>
        papers.Select(p => (p, Fit(image, p.Size, mode, marginMm, viewingDistanceMm))).ToList();

    /// <summary>The biggest print an image can make without dropping below the given dpi.</summary>
    public static PhysicalSize MaxPrintSize(PixelSize image, double minimumDpi = PhotoDpi) =>
        image.ToPhysical(minimumDpi);

    /// <summary>
    /// The lowest dpi that looks good at the given viewing distance, for a person with normal vision.
    /// </summary>
    /// <remarks>
    /// The human eye resolves about one arcminute.
    /// The distance is an assumption about how the print is used, not a fact about it.
    /// At 300 mm that is about 291 dpi.
    ///
    /// The result is capped at <see cref="PhotoDpi"/>.
    /// </remarks>
    public static double RecommendedDpi(double viewingDistanceMm)
    {
        // Written as !(x > 0) so that NaN is rejected as well as zero and negatives.
        if (!(viewingDistanceMm > 0))
        {
            throw new ArgumentOutOfRangeException(nameof(viewingDistanceMm), viewingDistanceMm, "The viewing distance must be greater than zero.");
        }

        // One arcminute in radians.
        const double oneArcminute = 0.0002908882086657216; // π / 180 / 60
        var theta = Math.Tan(oneArcminute);
        // The smallest visible detail is distance × tan(θ): 300 mm × 0.000290888 ≈ 0.0873 mm, and
        // 25.4 / 0.0873 ≈ 291 dpi. At 600 mm it is about 146 dpi.
        var calculated = Units.MillimetersPerInch / (viewingDistanceMm * theta);
        // Closer than about 291 mm the result would pass 300, so it is capped; 150 mm would need
        // about 582.
        return Math.Min(PhotoDpi, calculated);
    }

    /// <summary>
    /// A guess at how far away a print of this size is viewed: never closer than 300 mm,
    /// but at least as far away as the print's diagonal.
    /// </summary>
    public static double TypicalViewingDistanceMm(PhysicalSize print) =>
        Math.Max(HandheldDistanceMm, print.DiagonalMm);

    /// <summary>
    /// How good a print at <paramref name="dpi"/> dots per inch is,
    /// when <paramref name="requiredDpi"/> is what counts as good.
    /// </summary>
    public static PrintQuality RateQuality(double dpi, double requiredDpi = PhotoDpi)
    {
        // Zero, negative or NaN requirements fall back to 300 rather than dividing by zero.
        if (!(requiredDpi > 0))
        {
            requiredDpi = PhotoDpi;
        }

        var ratio = dpi / requiredDpi;
        // The 0.995 lets 298.5 dpi count as excellent against 300.
        if (ratio >= 0.995)
        {
            return PrintQuality.Excellent;
        }

        // Against 300 dpi, 200 and above is Good, 150 and above is Fair, and anything lower is
        // Poor.
        if (ratio >= 2.0 / 3)
        {
            return PrintQuality.Good;
        }

        return ratio >= 0.5 ? PrintQuality.Fair : PrintQuality.Poor;
    }
}
