using System;
using System.Globalization;

namespace PrintSizeConverter
{
    /// <summary>Length units supported by the library.</summary>
    public enum LengthUnit
    {
        /// <summary>Millimeters, the library's canonical unit.</summary>
        Millimeters,
        Centimeters,
        Inches,
        /// <summary>PostScript points. Exactly 1/72 of an inch.</summary>
        Points,
        /// <summary>Typographic picas. Exactly 1/6 of an inch.</summary>
        Picas,
        /// <summary>Device pixels. Needs a resolution (DPI) to convert to physical length.</summary>
        Pixels
    }

    /// <summary>Conversions between the supported <see cref="LengthUnit"/>s.</summary>
    public static class Units
    {
        /// <summary>
        /// Exact by definition. Every conversion between units goes through millimeters.
        /// </summary>
        public const double MillimetersPerInch = 25.4;
        /// <summary>
        /// The DPI used when a caller passes none. At this DPI, 96 px is one inch, or 25.4 mm.
        /// </summary>
        public const double ScreenDpi = 96;

        /// <summary>Converts <paramref name="value"/> between units. <paramref name="dpi"/> is only used when an endpoint is pixels.</summary>
        public static double Convert(double value, LengthUnit from, LengthUnit to, double dpi = ScreenDpi)
        {
            // Same-unit calls return the value unchanged, without rounding noise and without
            // validating dpi. Convert(x, Pixels, Pixels, 0) therefore does not throw.
            if (from == to) return value;
            double millimeters = ToMillimeters(value, from, dpi);
            return FromMillimeters(millimeters, to, dpi);
        }

        /// <summary>Converts a length in <paramref name="unit"/> units to millimeters.</summary>
        public static double ToMillimeters(double value, LengthUnit unit, double dpi = ScreenDpi)
        {
            switch (unit)
            {
                case LengthUnit.Centimeters: return value * 10.0;
                case LengthUnit.Inches: return value * MillimetersPerInch;
                // 72 pt is one inch, so 72 pt gives 25.4 mm.
                case LengthUnit.Points: return value * MillimetersPerInch / 72.0;
                case LengthUnit.Picas: return value * MillimetersPerInch / 6.0;
                // For example, 300 px at 300 DPI gives 25.4 mm.
                case LengthUnit.Pixels: return value * MillimetersPerInch / CheckDpi(dpi);
                // Undeclared enum values also land here and are returned unchanged.
                default: return value; // Millimeters
            }
        }

        /// <summary>Converts a length in millimeters to <paramref name="unit"/> units.</summary>
        public static double FromMillimeters(double millimeters, LengthUnit unit, double dpi = ScreenDpi)
        {
            switch (unit)
            {
                case LengthUnit.Centimeters: return millimeters / 10.0;
                case LengthUnit.Inches: return millimeters / MillimetersPerInch;
                case LengthUnit.Points: return millimeters / MillimetersPerInch * 72.0;
                case LengthUnit.Picas: return millimeters / MillimetersPerInch * 6.0;
                case LengthUnit.Pixels: return millimeters / MillimetersPerInch * CheckDpi(dpi);
                default: return millimeters; // Millimeters
            }
        }

        /// <summary>Length expressed in pixels (rounded to the nearest whole pixel) for the given density.</summary>
        public static int ToPixels(double value, LengthUnit unit, double dpi)
        {
            // Rounds halves away from zero, so 2.5 px becomes 3 instead of 2. For example, A4's
            // 210 mm at 300 DPI is 2480.3 px, which becomes 2480.
            return (int) Math.Round(Convert(value, unit, LengthUnit.Pixels, dpi), MidpointRounding.AwayFromZero);
        }

        /// <summary>Short display suffix for a unit, e.g. "mm" or "in".</summary>
        public static string Symbol(LengthUnit unit)
        {
            switch (unit)
            {
                case LengthUnit.Centimeters: return "cm";
                case LengthUnit.Inches: return "in";
                case LengthUnit.Points: return "pt";
                case LengthUnit.Picas: return "pc";
                case LengthUnit.Pixels: return "px";
                default: return "mm";
            }
        }

        /// <summary>Human-readable name for a unit, e.g. "Millimeters". Same as <see cref="Enum.ToString()"/> on the member.</summary>
        public static string GetDisplayName(LengthUnit unit)
        {
            // An undefined enum value prints as its number.
            return unit.ToString();
        }

        /// <summary>The number of decimal places that makes sense to show when displaying a value in this unit.</summary>
        public static int SuggestedDecimals(LengthUnit unit)
        {
            switch (unit)
            {
                case LengthUnit.Millimeters:
                case LengthUnit.Points: return 1;
                case LengthUnit.Pixels: return 0;
                default: return 2;
            }
        }

        /// <summary>
        /// Formats a length for display using its suggested decimal-place count, culture-aware (comma or dot decimal separator).
        /// </summary>
        public static string Format(double value, LengthUnit unit, IFormatProvider provider = null)
        {
            return FormatNumber(value, SuggestedDecimals(unit), provider) + " " + Symbol(unit);
        }

        /// <summary>Formats a number with at most a given number of decimal places (rounded half away from zero), culture-aware.</summary>
        public static string FormatNumber(double value, int decimals, IFormatProvider provider = null)
        {
            // Math.Round throws for a negative digit count, so it is clamped to 0 here.
            if (decimals < 0) decimals = 0;
            double rounded = Math.Round(value, decimals, MidpointRounding.AwayFromZero);
            // -0.0 == 0.0 is true, so this stores positive zero. Otherwise -0.04 at 1 decimal
            // could print as "-0" on runtimes that keep the sign of zero.
            if (rounded == 0.0) rounded = 0.0; // collapse -0.0 to 0.0
            // Group separators are kept and trailing zeros are dropped. For example, 1234.5 with 2
            // decimals gives "1,234.5" in the invariant culture.
            string mask = decimals == 0 ? "#,0" : "#,0." + new string('#', decimals);
            // A null provider means the current culture, so the output differs between machines,
            // for example "1,234.5" or "1.234,5".
            return rounded.ToString(mask, provider ?? CultureInfo.CurrentCulture);
        }

        /// <summary>All units, in a stable order suitable for a dropdown.</summary>
        public static readonly LengthUnit[] All =
        {
            LengthUnit.Millimeters,
            LengthUnit.Centimeters,
            LengthUnit.Inches,
            LengthUnit.Points,
            LengthUnit.Picas,
            LengthUnit.Pixels,
        };

        /// <summary>Parses a unit name, e.g. "mm", "inches" (case-insensitive), or throws if unrecognized.</summary>
        public static LengthUnit ParseUnit(string text)
        {
            LengthUnit unit;
            if (TryParseUnit(text, out unit)) return unit;
            throw new ArgumentException("Unknown unit: '" + text + "'.", "text");
        }

        public static bool TryParseUnit(string text, out LengthUnit unit)
        {
            // On failure unit is still set to Millimeters, so callers must check the return value.
            unit = LengthUnit.Millimeters;
            if (text == null) return false;
            // Input is trimmed and lower-cased with the invariant culture, so " MM " matches. '"'
            // and the double-prime sign also mean inches.
            switch (text.Trim().ToLowerInvariant())
            {
                case "mm": case "millimeter": case "millimetre": case "millimeters": case "millimetres":
                    unit = LengthUnit.Millimeters; return true;
                case "cm": case "centimeter": case "centimetre": case "centimeters": case "centimetres":
                    unit = LengthUnit.Centimeters; return true;
                case "in": case "inch": case "inches": case "\"": case "″":
                    unit = LengthUnit.Inches; return true;
                case "pt": case "points": case "point":
                    unit = LengthUnit.Points; return true;
                case "pc": case "pica": case "picas":
                    unit = LengthUnit.Picas; return true;
                case "px": case "pixels": case "pixel":
                    unit = LengthUnit.Pixels; return true;
                default:
                    return false;
            }
        }

        private static double CheckDpi(double dpi)
        {
            // The negated test rejects zero, negatives and NaN. Infinity passes > 0 and is checked
            // on its own, because it would turn every pixel length into 0 mm.
            if (!(dpi > 0) || double.IsInfinity(dpi))
                throw new ArgumentOutOfRangeException("dpi", dpi, "The resolution (DPI) must be greater than zero.");
            return dpi;
        }
    }
}
