using System;
using System.Globalization;

namespace PrintSizeConverter
{
    /// <summary>
    /// A physical size: a width and a height in millimeters (the canonical unit of this library).
    /// 
    /// Always display-agnostic: it only describes how big something is on paper, screen-independent. To get a pixel size for a
    /// particular output resolution, call <see cref="ToPixels(double)"/> with the DPI you plan to print or export at.
    /// 
    /// To convert to another unit, call <see cref="Width(LengthUnit, double)"/> and <see cref="Height(LengthUnit, double)"/>.
    /// </summary>
    public readonly struct PhysicalSize : IEquatable<PhysicalSize>
    {
        /// <summary>Creates a physical size from millimeters. Both dimensions must be greater than zero.</summary>
        public PhysicalSize(double widthMm, double heightMm)
        {
            // Written as !(x > 0) so that NaN is rejected along with zero and negatives, because
            // every comparison with NaN is false. Positive infinity still passes.
            if (!(widthMm > 0)) throw new ArgumentOutOfRangeException("widthMm", widthMm, "Width must be greater than zero.");
            if (!(heightMm > 0)) throw new ArgumentOutOfRangeException("heightMm", heightMm, "Height must be greater than zero.");

            WidthMm = widthMm;
            HeightMm = heightMm;
        }

        /// <summary>Creates a physical size from dimensions expressed in any supported unit.</summary>
        /// <param name="dpi">Used only when <paramref name="unit"/> is <see cref="LengthUnit.Pixels"/>.</param>
        public static PhysicalSize From(double width, double height, LengthUnit unit, double dpi = Units.ScreenDpi)
        {
            // Only the Pixels case reads dpi, so a bad dpi throws only for Pixels. For example, 96
            // px at the default 96 DPI gives 25.4 mm.
            return new PhysicalSize(Units.ToMillimeters(width, unit, dpi), Units.ToMillimeters(height, unit, dpi));
        }

        /// <summary>Width in millimeters. Same as <see cref="Width(LengthUnit, double)"/> with <see cref="LengthUnit.Millimeters"/>.</summary>
        public double WidthMm { get; }

        /// <summary>Height in millimeters. Same as <see cref="Height(LengthUnit, double)"/> with <see cref="LengthUnit.Millimeters"/>.</summary>
        public double HeightMm { get; }

        /// <summary>The width expressed in <paramref name="unit"/>. <paramref name="dpi"/> only matters for pixels.</summary>
        public double Width(LengthUnit unit, double dpi = Units.ScreenDpi)
        {
            return Units.FromMillimeters(WidthMm, unit, dpi);
        }

        /// <summary>The height expressed in <paramref name="unit"/>. <paramref name="dpi"/> only matters for pixels.</summary>
        public double Height(LengthUnit unit, double dpi = Units.ScreenDpi)
        {
            return Units.FromMillimeters(HeightMm, unit, dpi);
        }

        /// <summary>Whether this size is wider than it is tall. A square is reported as <see cref="Orientation.Portrait"/>.</summary>
        public Orientation Orientation
        {
            // The >= makes a square Portrait. In() depends on this when it decides whether to
            // rotate.
            get { return HeightMm >= WidthMm ? Orientation.Portrait : Orientation.Landscape; }
        }

        /// <summary>This size turned 90 degrees (its width and height swapped).</summary>
        public PhysicalSize Rotate()
        {
            return new PhysicalSize(HeightMm, WidthMm);
        }

        /// <summary>This size, rotated if needed so that it ends up in <paramref name="orientation"/>. A square is left untouched.</summary>
        public PhysicalSize In(Orientation orientation)
        {
            // This is an exact comparison, unlike the 1e-9 tolerance in Equals, so a near-square
            // is still rotated. Rotating an exact square would only rebuild the same value.
            bool fits = Orientation == orientation || WidthMm == HeightMm;
            return fits ? this : Rotate();
        }

        /// <summary>Area in square millimeters.</summary>
        public double AreaMm2 { get { return WidthMm * HeightMm; } }

        /// <summary>Diagonal length in millimeters.</summary>
        public double DiagonalMm { get { return Math.Sqrt(WidthMm * WidthMm + HeightMm * HeightMm); } }

        /// <summary>
        /// The pixel size of this physical size for the given resolution, rounded to the nearest whole pixel (each dimension
        /// of at least one pixel).
        /// </summary>
        /// <param name="dpi">The resolution, in dots (pixels) per inch.</param>
        public PixelSize ToPixels(double dpi)
        {
            // Math.Max keeps tiny sizes from rounding to 0 px, which the PixelSize constructor
            // rejects. For example, 0.1 mm at 96 DPI is 0.378 px, which rounds to 0 and becomes 1.
            return new PixelSize(Math.Max(1, Units.ToPixels(WidthMm, LengthUnit.Millimeters, dpi)),
                                 Math.Max(1, Units.ToPixels(HeightMm, LengthUnit.Millimeters, dpi)));
        }

        /// <summary>
        /// The decimal count comes from the unit, and a null provider means the current culture.
        /// For example, 210 × 297 mm in inches gives "8.27 × 11.69 in".
        /// </summary>
        public string ToString(LengthUnit unit, double dpi = Units.ScreenDpi, IFormatProvider provider = null)
        {
            int decimals = Units.SuggestedDecimals(unit);
            return Units.FormatNumber(Width(unit, dpi), decimals, provider) + " × " +
                   Units.FormatNumber(Height(unit, dpi), decimals, provider) + " " + Units.Symbol(unit);
        }

        public override string ToString()
        {
            // The invariant culture makes the text the same on every machine, and the "#,0.#" mask
            // drops trailing zeros. For example, A4 gives "210 × 297 mm".
            return ToString(LengthUnit.Millimeters, Units.ScreenDpi, CultureInfo.InvariantCulture);
        }

        public bool Equals(PhysicalSize other)
        {
            // The 1e-9 mm tolerance lets values that went through unit conversions compare equal.
            // Because of the tolerance, equality is not transitive.
            return Math.Abs(WidthMm - other.WidthMm) < 1e-9 && Math.Abs(HeightMm - other.HeightMm) < 1e-9;
        }
        public override bool Equals(object obj) { return obj is PhysicalSize && Equals((PhysicalSize) obj); }
        /// <summary>
        /// * binds tighter than ^, so this computes (w * 397) ^ h on the values rounded to 6
        /// decimals.
        /// </summary>
        public override int GetHashCode() { return Math.Round(WidthMm, 6).GetHashCode() * 397 ^ Math.Round(HeightMm, 6).GetHashCode(); }
        public static bool operator ==(PhysicalSize a, PhysicalSize b) { return a.Equals(b); }
        public static bool operator !=(PhysicalSize a, PhysicalSize b) { return !a.Equals(b); }
    }

    /// <summary>An image or screen size, in pixels. <see cref="PhysicalSize.ToPixels(double)"/> converts a physical size into this.</summary>
    public readonly struct PixelSize : IEquatable<PixelSize>
    {
        /// <summary>Creates a pixel size. Both dimensions must be at least 1.</summary>
        public PixelSize(int width, int height)
        {
            // Zero and negatives are both rejected. PhysicalSize.ToPixels clamps to 1 so that it
            // never reaches this throw.
            if (width <= 0) throw new ArgumentOutOfRangeException("width", width, "Width must be at least 1 pixel.");
            if (height <= 0) throw new ArgumentOutOfRangeException("height", height, "Height must be at least 1 pixel.");

            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>Total pixel count.</summary>
        public long Count { get { return (long) Width * Height; } }

        /// <summary><see cref="Count"/> expressed in megapixels.</summary>
        public double Megapixels { get { return Count / 1e6; } }

        /// <summary>Whether this size is wider than it is tall. A square is reported as <see cref="Orientation.Portrait"/>.</summary>
        public Orientation Orientation { get { return Height < Width ? Orientation.Landscape : Orientation.Portrait; } }

        /// <summary>This size turned 90 degrees (its width and height swapped).</summary>
        public PixelSize Rotate()
        {
            return new PixelSize(Height, Width);
        }

        /// <summary>The aspect ratio of this size.</summary>
        public AspectRatio AspectRatio { get { return AspectRatio.Of(Width, Height); } }

        /// <summary>
        /// The physical size of this pixel count at the given resolution.
        /// </summary>
        /// <param name="dpi">The resolution, in dots (pixels) per inch.</param>
        public PhysicalSize ToPhysical(double dpi)
        {
            // Pixels are divided by dpi and multiplied by 25.4. For example, 3000 px at 300 DPI is
            // 254 mm. A dpi that is not positive and finite throws inside Units.
            return new PhysicalSize(Units.ToMillimeters(Width, LengthUnit.Pixels, dpi),
                                    Units.ToMillimeters(Height, LengthUnit.Pixels, dpi));
        }
        
        /// <summary>
        /// Accepts forms such as "1920x1080", "1920 × 1080", "1920 by 1080 px" and "1920,1080". The
        /// text must contain exactly two numbers, so "1,920 x 1,080" splits into four parts and
        /// fails.
        /// </summary>
        public static bool TryParse(string text, out PixelSize size)
        {
            // On failure the result is default(PixelSize), which is 0 × 0 because the
            // constructor's checks never run for default.
            size = default(PixelSize);
            
            if (string.IsNullOrWhiteSpace(text)) return false;
            
            // Lower-casing comes first so that "PX", "BY" and "X" are matched too. "px" is removed
            // before splitting so that "1920px" leaves only digits.
            string[] parts = text.ToLowerInvariant().Replace("px", "").Replace("by", "x")
                               .Split(new[] {'x', '×', '*', ',', ' '}, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2) return false;

            int w, h;
            // NumberStyles.None rejects signs, spaces, separators and decimals. The <= 0 test
            // therefore only catches "0".
            if (!int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out w)
                || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out h)
                || w <= 0 || h <= 0) return false;

            size = new PixelSize(w, h);
            return true;
        }

        public override string ToString()
        {
            // Unlike Units.FormatNumber, this uses no group separators, so 1920 prints as "1920".
            return Width.ToString(CultureInfo.InvariantCulture) + " × " + Height.ToString(CultureInfo.InvariantCulture);
        }

        public bool Equals(PixelSize other) { return Width == other.Width && Height == other.Height; }
        public override bool Equals(object obj) { return obj is PixelSize && Equals((PixelSize) obj); }
        public override int GetHashCode() { return Width * 397 ^ Height; }
        public static bool operator ==(PixelSize a, PixelSize b) { return a.Equals(b); }
        public static bool operator !=(PixelSize a, PixelSize b) { return !a.Equals(b); }
    }
}
