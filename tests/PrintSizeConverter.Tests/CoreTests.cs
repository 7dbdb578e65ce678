using System.Globalization;

namespace PrintSizeConverter.Tests;

public class NumberParserTests
{
    private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-GB");
    private static readonly CultureInfo French = CultureInfo.GetCultureInfo("fr-FR");

    [Theory]
    [InlineData("1,000.5", "en-GB", 1000.5)]
    [InlineData("1.000,5", "en-GB", 1000.5)]
    [InlineData("1,5", "en-GB", 1.5)]
    [InlineData("1,000", "en-GB", 1000)]
    [InlineData("1,000", "fr-FR", 1)]
    [InlineData("1 000", "fr-FR", 1000)]
    [InlineData("1.000.000", "fr-FR", 1000000)]
    [InlineData("2 1/2", "en-GB", 2.5)]
    [InlineData("2½", "en-GB", 2.5)]
    [InlineData("−3", "en-GB", -3)]
    public void ReadsGroupingDecimalsFractionsAndSign(string text, string culture, double expected)
    {
        Assert.True(NumberParser.TryParse(text, CultureInfo.GetCultureInfo(culture), out double value));
        Assert.Equal(expected, value, 9);
    }

    [Fact]
    public void ReadsBareFractions()
    {
        Assert.True(NumberParser.TryParse("1/3", English, out double third));
        Assert.Equal(1.0 / 3, third, 9);
        Assert.True(NumberParser.TryParse("½", French, out double half));
        Assert.Equal(0.5, half);
    }

    [Theory]
    [InlineData("abc")]
    [InlineData("1/0")]
    [InlineData("")]
    public void RefusesTextThatIsNoNumber(string text) => Assert.False(NumberParser.TryParse(text, English, out _));
}

public class UnitsTests
{
    [Fact]
    public void ConvertsBetweenLengthsAndToPixels()
    {
        Assert.Equal(72, Units.Convert(25.4, LengthUnit.Millimeters, LengthUnit.Points), 9);
        Assert.Equal(6, Units.Convert(1, LengthUnit.Inches, LengthUnit.Picas), 9);
        Assert.Equal(2.54, Units.Convert(300, LengthUnit.Pixels, LengthUnit.Centimeters, 300), 9);
        Assert.Equal(2480, Units.ToPixels(210, LengthUnit.Millimeters, 300));
        Assert.Throws<ArgumentOutOfRangeException>(() => Units.Convert(1, LengthUnit.Inches, LengthUnit.Pixels, 0));
    }

    [Fact]
    public void ParsesUnitNamesAndSymbols()
    {
        Assert.Equal(LengthUnit.Millimeters, Units.ParseUnit(" Millimetres "));
        Assert.Equal(LengthUnit.Inches, Units.ParseUnit("″"));
        Assert.True(Units.TryParseUnit("px", out var pixels));
        Assert.Equal(LengthUnit.Pixels, pixels);
        Assert.False(Units.TryParseUnit("furlong", out _));
        Assert.Throws<ArgumentException>(() => Units.ParseUnit("furlong"));
    }

    [Fact]
    public void FormatsHalfAwayFromZeroWithoutNegativeZero()
    {
        Assert.Equal("0.13", Units.FormatNumber(0.125, 2, CultureInfo.InvariantCulture));
        Assert.Equal("0", Units.FormatNumber(-0.004, 2, CultureInfo.InvariantCulture));
        Assert.Equal("1,234.6 mm", Units.Format(1234.56, LengthUnit.Millimeters, CultureInfo.InvariantCulture));
    }
}

public class SizeTests
{
    [Fact]
    public void InTurnsToTheOrientationAndLeavesSquaresAlone()
    {
        var a4 = new PhysicalSize(210, 297);
        Assert.Equal(new PhysicalSize(297, 210), a4.In(Orientation.Landscape));
        Assert.Equal(a4, a4.In(Orientation.Portrait));
        var square = new PhysicalSize(100, 100);
        Assert.Equal(square, square.In(Orientation.Landscape));
    }

    [Fact]
    public void ToPixelsRoundsToWholePixels() =>
        Assert.Equal(new PixelSize(2480, 3508), new PhysicalSize(210, 297).ToPixels(300));

    [Fact]
    public void PixelSizeParsesWrittenSizes()
    {
        Assert.True(PixelSize.TryParse("1920x1080", out var hd));
        Assert.Equal(new PixelSize(1920, 1080), hd);
        Assert.True(PixelSize.TryParse("1920 by 1080 px", out var spelled));
        Assert.Equal(hd, spelled);
        Assert.False(PixelSize.TryParse("0x5", out _));
        Assert.False(PixelSize.TryParse("abc", out _));
    }
}

public class AspectRatioTests
{
    [Fact]
    public void OfReducesToLowestTerms() => Assert.Equal("16:9", AspectRatio.Of(1920, 1080).ToString());

    [Fact]
    public void DescribeNamesSimplifiesApproximatesOrQuotesOverOne()
    {
        Assert.Equal("1:1.414", new AspectRatio(1, Math.Sqrt(2)).Describe());
        Assert.Equal("5:7", AspectRatio.Of(5, 7).Describe());
        Assert.Equal("≈ 16:9", AspectRatio.Of(1366, 768).Describe());
        Assert.Equal("1.2:1", AspectRatio.Of(1200.5, 1000.5).Describe());
    }

    [Fact]
    public void TryParseReadsColonsSlashesAndSingleNumbers()
    {
        Assert.True(AspectRatio.TryParse("16:9", out var wide));
        Assert.Equal(16.0 / 9, wide.Value, 9);
        Assert.True(AspectRatio.TryParse("4/3", out var classic));
        Assert.Equal(4.0 / 3, classic.Value, 9);
        Assert.True(AspectRatio.TryParse("2.35", out var cinema));
        Assert.Equal(2.35, cinema.Value, 9);
        Assert.False(AspectRatio.TryParse("16:0", out _));
        Assert.False(AspectRatio.TryParse("wide", out _));
    }

    [Fact]
    public void NearestComparesOnTheLogOfTheRatio() => Assert.Equal("21:9", new AspectRatio(2.39, 1).Nearest().Key);
}

public class PaperSizesTests
{
    [Fact]
    public void FindsByNameAndAlias()
    {
        Assert.Equal("A4", PaperSizes.Find("a4 paper").Name);
        Assert.Equal("Letter", PaperSizes.Find("US Letter").Name);
        Assert.Equal("#10 envelope", PaperSizes.Find("#10").Name);
        Assert.Throws<ArgumentException>(() => PaperSizes.Find("A11"));
    }

    [Fact]
    public void MatchFindsSheetsInEitherOrientationClosestFirst()
    {
        var matches = PaperSizes.Match(11, 8.5, LengthUnit.Inches);
        Assert.Equal(new[] { "Letter", "ANSI A" }, matches.Select(p => p.Name));
        Assert.Equal(new[] { "ID-1 / credit card", "Business card (EU)" },
            PaperSizes.Match(54, 85.6, LengthUnit.Millimeters).Select(p => p.Name));
        Assert.Single(PaperSizes.Match(54, 85.6, LengthUnit.Millimeters, toleranceMm: 0.5));
        Assert.Equal("A4", PaperSizes.Nearest(21, 29.6, LengthUnit.Centimeters).Name);
    }
}

public class PrintCalculatorTests
{
    private static readonly PixelSize Landscape = new(3000, 2000);

    [Fact]
    public void FitTakesTheHigherDpiAndFillTheLowerOnThePageTurnedToTheImage()
    {
        var page = new PhysicalSize(254, 381); // 10 × 15 in, portrait
        var wide = new PixelSize(3000, 1000);
        var fit = PrintCalculator.Fit(wide, page, FitMode.Fit);
        Assert.Equal(Orientation.Landscape, fit.Orientation);
        Assert.Equal(200, fit.Dpi, 6);
        Assert.Equal(100, PrintCalculator.Fit(wide, page, FitMode.Fill).Dpi, 6);
        Assert.Equal(300, PrintCalculator.Dpi(wide, page), 6); // as it stands: 10 × 3.3 in fits in 10 × 15 in
    }

    [Fact]
    public void MarginsShrinkThePrintableAreaAndMayNotExceedThePage()
    {
        var fit = PrintCalculator.Fit(Landscape, new PhysicalSize(254, 381), FitMode.Fill, marginMm: 12.7);
        Assert.Equal(new PhysicalSize(355.6, 228.6), fit.Page);
        Assert.Throws<ArgumentOutOfRangeException>(() => PrintCalculator.Fit(Landscape, new PhysicalSize(100, 150), marginMm: 50));
    }

    [Fact]
    public void RecommendedDpiFollowsDistanceAndIsCapped()
    {
        Assert.Equal(291, PrintCalculator.RecommendedDpi(300), 0);
        Assert.Equal(300, PrintCalculator.RecommendedDpi(100));
        Assert.Throws<ArgumentOutOfRangeException>(() => PrintCalculator.RecommendedDpi(0));
    }

    [Theory]
    [InlineData(299, PrintQuality.Excellent)]
    [InlineData(200, PrintQuality.Good)]
    [InlineData(150, PrintQuality.Fair)]
    [InlineData(149, PrintQuality.Poor)]
    public void RateQualityAtEachThreshold(double dpi, PrintQuality expected) =>
        Assert.Equal(expected, PrintCalculator.RateQuality(dpi, 300));
}

public class ScreensTests
{
    [Fact]
    public void CalculatesDensityAndSize()
    {
        var info = Screens.Calculate(new PixelSize(2560, 1440), 27);
        Assert.Equal(108.8, info.Ppi, 1);
        Assert.Equal(597.7, info.Size.WidthMm, 1);
        Assert.Throws<ArgumentOutOfRangeException>(() => Screens.Calculate(new PixelSize(2560, 1440), 0));
    }

    [Fact]
    public void DiagonalForPpiIsTheInverse() =>
        Assert.Equal(27, Screens.DiagonalForPpi(new PixelSize(2560, 1440), Screens.Calculate(new PixelSize(2560, 1440), 27).Ppi), 9);

    [Fact]
    public void FindResolutionAlsoMatchesRotatedSizes()
    {
        Assert.Equal("Full HD", Screens.FindResolution(new PixelSize(1080, 1920))?.Name);
        Assert.Null(Screens.FindResolution(new PixelSize(1000, 1000)));
    }
}

public class SocialMediaSizesTests
{
    [Fact]
    public void PlatformsKeepTheCatalogueOrder() =>
        Assert.Equal(new[] { "Facebook", "YouTube", "Instagram", "TikTok", "Pinterest", "X", "LinkedIn", "Threads", SocialMediaSizes.WebPlatform },
            SocialMediaSizes.Platforms);

    [Fact]
    public void ForIgnoresCaseAndWithFormatCrossesPlatforms()
    {
        Assert.Equal(6, SocialMediaSizes.For("instagram").Count);
        Assert.Equal(new[] { "Facebook", "YouTube", "Pinterest", "X", "LinkedIn" },
            SocialMediaSizes.WithFormat(SocialFormat.Cover).Select(s => s.Platform));
    }
}
