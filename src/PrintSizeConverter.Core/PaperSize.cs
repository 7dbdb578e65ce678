using System;
using System.Collections.Generic;
using System.Globalization;

namespace PrintSizeConverter;

/// <summary>
/// A named paper format with its nominal size.
/// </summary>
public sealed class PaperSize
{
    /// <summary>
    /// Width and height arrive in millimetres whatever NativeUnit says. NativeUnit only chooses the
    /// unit Dimensions shows.
    /// </summary>
    internal PaperSize(string name, PaperCategory category,
                       double widthMm, double heightMm,
                       LengthUnit nativeUnit, string usage,
                       params string[] aliases)
    {
        Name       = name;
        Category   = category;
        Size       = new PhysicalSize(widthMm, heightMm);
        NativeUnit = nativeUnit;
        Usage      = usage;
        Aliases    = aliases;
    }

    /// <summary>The canonical name, e.g. "Letter" or "A4".</summary>
    public string              Name       { get; }
    public PaperCategory       Category   { get; }

    /// <summary>The size, stored in millimetres.</summary>
    public PhysicalSize        Size       { get; }

    /// <summary>The unit the format is conventionally quoted in.</summary>
    public LengthUnit          NativeUnit { get; }
    public string              Usage      { get; }
    public IReadOnlyList<string> Aliases  { get; }

    /// <summary>Width in millimetres.</summary>
    public double WidthMm  => Size.WidthMm;

    /// <summary>Height in millimetres.</summary>
    public double HeightMm => Size.HeightMm;

    /// <summary>The size with the given orientation.</summary>
    public PhysicalSize In(Orientation orientation) => Size.In(orientation);

    /// <summary>The size converted to pixels at the specified resolution.</summary>
    public PixelSize ToPixels(double dpi) => Size.ToPixels(dpi);

    /// <summary>"8.5 × 11 in" or "210 × 297 mm".</summary>
    public string Dimensions(IFormatProvider provider = null)
        => Size.ToString(NativeUnit, Units.ScreenDpi, provider);

    /// <summary>
    /// The invariant culture keeps this text the same on every machine, unlike Dimensions, which
    /// takes the caller's provider.
    /// </summary>
    public override string ToString()
        => $"{Name} ({Dimensions(CultureInfo.InvariantCulture)})";
}
