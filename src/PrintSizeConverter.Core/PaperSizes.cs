/*
 * Holds a fixed catalogue of named print sizes in millimetres and answers lookups against it,
 * either by name or by measured dimensions. Build fills the list once, and BuildIndex derives a
 * name lookup from it, so catalogue order decides which paper owns a name that two papers share.
 * Find and TryFind reduce the query with the same Key function used for catalogue names, so
 * spacing, case and words such as "paper" or "size" make no difference. Match and Nearest convert
 * the given dimensions to millimetres and rank every paper by Error, breaking ties by category
 * value.
 */
namespace PrintSizeConverter;

/// <summary>
/// The catalogue of common print sizes, grouped by the kind of paper they come from.
/// </summary>
/// <remarks>
/// All dimensions are the trimmed size, which is the size you get in your hand.
/// Add printer margins and cutting bleed on top of these numbers.
/// </remarks>
public static class PaperSizes
{
    /// <summary>
    /// The catalogue is built on the first read of All and the same list is returned afterwards.
    /// </summary>
    private static readonly Lazy<IReadOnlyList<PaperSize>> Catalog = new(Build);
    /// <summary>
    /// BuildIndex enumerates All, so the first name lookup also forces the catalogue to be built if
    /// nothing has read it yet.
    /// </summary>
    private static readonly Lazy<Dictionary<string, PaperSize>> Index = new(BuildIndex);

    /// <summary>Every known paper size, grouped by category.</summary>
    public static IReadOnlyList<PaperSize> All => Catalog.Value;

    /// <summary>The categories, in display order.</summary>
    public static IReadOnlyList<PaperCategory> Categories { get; } =
        (PaperCategory[])Enum.GetValues(typeof(PaperCategory));

    /// <summary>The papers in one category.</summary>
    public static IReadOnlyList<PaperSize> InCategory(PaperCategory category) =>
        All.Where(p => p.Category == category).ToList();

    /// <summary>A human readable name for a category.</summary>
    public static string GetDisplayName(PaperCategory category) => category switch
    {
        PaperCategory.IsoA => "ISO A series",
        PaperCategory.NorthAmerican => "North American",
        PaperCategory.IsoB => "ISO B series",
        PaperCategory.Envelope => "Envelopes",
        PaperCategory.Photo => "Photo prints",
        PaperCategory.Card => "Cards",
        PaperCategory.Ansi => "ANSI (engineering)",
        PaperCategory.Architectural => "Architectural",
        _ => "JIS B series (Japan)",
    };

    /// <summary>Find a paper size by name. Case, spaces and the word "paper" are ignored.</summary>
    /// <exception cref="ArgumentException">No paper has that name.</exception>
    public static PaperSize Find(string name)
    {
        // All the name handling happens in TryFind; Find only turns a false result into an
        // exception.
        if (TryFind(name, out var paper))
        {
            return paper;
        }

        // Reached for a null, blank or unrecognised name alike, since TryFind reports all three as
        // false.
        throw new ArgumentException($"Unknown paper size: '{name}'.", nameof(name));
    }

    /// <inheritdoc cref="Find(string)"/>
    /// <returns><see langword="true"/> if the paper is known.</returns>
    public static bool TryFind(string name, out PaperSize paper)
    {
        // The out parameter must be assigned on every path, so a caller that ignores a false
        // result gets null despite the non-nullable type.
        paper = null!;
        // Checked before Key is called, because Key calls Trim on the name and would fail on null.
        if (string.IsNullOrWhiteSpace(name))
        {
            return false;
        }

        // The query goes through the same Key as the catalogue names, so " A4 paper " and "a4"
        // both become "a4" and find the same entry.
        if (!Index.Value.TryGetValue(Key(name), out var found))
        {
            return false;
        }

        paper = found;
        return true;
    }

    /// <summary>
    /// Every paper size that is within <paramref name="toleranceMm"/> of the given dimensions.
    /// The closest one comes first.
    /// </summary>
    /// <remarks>
    /// A size matches in either orientation — portrait or landscape.
    /// </remarks>
    public static IReadOnlyList<PaperSize> Match(
        double width,
        double height,
        LengthUnit unit,
        double toleranceMm = 2,
        double dpi = Units.ScreenDpi) =>
        All
        .Select(p => (Paper: p, Error: Error(p.Size, Units.ToMillimeters(width, unit, dpi), Units.ToMillimeters(height, unit, dpi))))
        .Where(x => x.Error <= toleranceMm)
        .OrderBy(x => x.Error)
        .ThenBy(x => x.Paper.Category)
        .Select(x => x.Paper)
        .ToList();

    /// <summary>The single closest paper size.</summary>
    public static PaperSize Nearest(double width, double height, LengthUnit unit, double dpi = Units.ScreenDpi) =>
        All.OrderBy(p => Error(p.Size, Units.ToMillimeters(width, unit, dpi), Units.ToMillimeters(height, unit, dpi)))
           .ThenBy(p => p.Category)
           .First();

    /// <summary>
    /// A size is close if its width and its height are close, in either orientation.
    /// </summary>
    private static double Error(PhysicalSize size, double w, double h)
    {
        // Error is the worse of the two side differences, not their sum. For example, Letter given
        // as 8.5 × 11 in is 215.9 × 279.4 mm; against A4 (210 × 297) that is max(5.9, 17.6) = 17.6
        // mm, well outside Match's default 2 mm tolerance.
        var portrait = Math.Max(Math.Abs(size.WidthMm - w), Math.Abs(size.HeightMm - h));
        // The same comparison with the input's sides swapped, so an A4 page measured as 297 × 210
        // gives 0 here while the portrait comparison gives 87.
        var landscape = Math.Max(Math.Abs(size.WidthMm - h), Math.Abs(size.HeightMm - w));
        // Taking the better orientation means the order of width and height never affects Match or
        // Nearest. This matters for the cards, some of which are listed wider than tall.
        return Math.Min(portrait, landscape);
    }

    /// <summary>Lower case letters and digits only: <c>"A4 paper"</c> becomes <c>"a4"</c>.</summary>
    private static string Key(string name)
    {
        // The replacements run in order, and "inches" must come before "inch": the other way
        // round, "inches" would become "ines". For example, "8.5 × 11 Inches" becomes "8.5 x 11
        // in" and then "8.5x11in", because the filter keeps only letters, digits, '.' and '#'.
        // "No. 9" becomes "no.9".
        return new string(name.Trim().ToLowerInvariant()
            .Replace("paper", "")
            .Replace("size", "")
            .Replace("format", "")
            .Replace("×", "x")
            .Replace("″", "in")
            .Replace("\"", "in")
            .Replace("inches", "in")
            .Replace("inch", "in")
            .Where(c => char.IsLetterOrDigit(c) || c is '.' or '#')
            .ToArray());
    }

    /// <summary>
    /// The name or alias to the paper, so that <c>"A4"</c>, <c>"a4 paper"</c> and
    /// <c>"A4 size"</c> all find the same one. Later papers never take a name
    /// that an earlier one already uses.
    /// </summary>
    private static Dictionary<string, PaperSize> BuildIndex()
    {
        // Ordinal comparison is enough because every key has already been lower-cased by Key.
        var index = new Dictionary<string, PaperSize>(StringComparer.Ordinal);
        // Papers are visited in catalogue order, which is what lets an earlier paper keep a name
        // that a later one also lists.
        foreach (var paper in All)
        {
            // A paper's own name is added before its aliases, so it claims its key first.
            foreach (var name in new[] { paper.Name }.Concat(paper.Aliases))
            {
                var key = Key(name);
                // Keys that reduce to nothing are skipped, and a key already present keeps its
                // first owner. So "20x30" finds the 20 × 30 cm print, not the 20 × 30 in one
                // listed after it.
                if (key.Length > 0 && !index.ContainsKey(key))
                {
                    index[key] = paper;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// The order of the calls below is the order of All and of InCategory results, and it decides
    /// which paper owns a shared name in the index.
    /// </summary>
    private static IReadOnlyList<PaperSize> Build()
    {
        var list = new List<PaperSize>();

        // The three helpers hand over millimetres, together with the unit the size was written in.
        void Mm(string name, PaperCategory category, double w, double h, string usage, string[] aliases) =>
            list.Add(new PaperSize(name, category, w, h, LengthUnit.Millimeters, usage, aliases));

        // Centimetres are scaled by ten, so 10 × 15 cm is stored as 100 × 150 mm.
        void Cm(string name, PaperCategory category, double w, double h, string usage, string[] aliases) =>
            list.Add(new PaperSize(name, category, w * 10, h * 10, LengthUnit.Centimeters, usage, aliases));

        // Inches are scaled by MillimetersPerInch, so 8.5 × 11 in is stored as 215.9 × 279.4 mm.
        void In(string name, PaperCategory category, double w, double h, string usage, string[] aliases) =>
            list.Add(new PaperSize(name, category, w * Units.MillimetersPerInch, h * Units.MillimetersPerInch, LengthUnit.Inches, usage, aliases));

        // ISO A series (ISO 216). Each A size is half the one above it.

        foreach (var (n, w, h, use) in new[]
        {
            ("A0",  841,  1189, "Large posters, technical drawings"),
            ("A1",  594,  841,  "Posters, flip charts"),
            ("A2",  420,  594,  "Posters, drawings"),
            ("A3",  297,  420,  "Drawings, diagrams, small posters"),
            ("A4",  210,  297,  "Letters, documents, office printing"),
            ("A5",  148,  210,  "Notebooks, flyers, booklets"),
            ("A6",  105,  148,  "Postcards, pocket notebooks"),
            ("A7",  74,   105,  "Small flyers, labels"),
            ("A8",  52,   74,   "Tickets, small cards"),
            ("A9",  37,   52,   "Small labels"),
            ("A10", 26,   37,   "Stamps, tiny labels"),
        })
        {
            // The A sizes get no aliases, so "A4" is found only through its name key "a4".
            Mm(n, PaperCategory.IsoA, w, h, use, Array.Empty<string>());
        }

        // North American, in inches.
        In("Letter", PaperCategory.NorthAmerican, 8.5, 11, "Standard office paper in the US, Canada and Mexico", new[] { "US Letter", "Letter US", "8.5x11", "8.5x11in" });
        // "8.5x14" reduces to itself and finds Legal; "Legal size" reduces to "legal".
        In("Legal", PaperCategory.NorthAmerican, 8.5, 14, "Contracts and legal documents", new[] { "US Legal", "8.5x14" });
        // "Ledger" is an alias for the same portrait sheet, since Error matches either orientation
        // anyway.
        In("Tabloid", PaperCategory.NorthAmerican, 11, 17, "Newsletters, small posters; called Ledger in landscape", new[] { "Ledger", "11x17", "11x17in" });
        // The alias "Monarch" reduces to "monarch", which is distinct from "monarchenvelope", so a
        // bare "Monarch" finds Executive.
        In("Executive", PaperCategory.NorthAmerican, 7.25, 10.5, "Personal stationery, memo pads", new[] { "Monarch" });
        In("Half Letter", PaperCategory.NorthAmerican, 5.5, 8.5, "Booklets, planners, invoices", new[] { "Statement", "Memo" });
        In("Junior Legal", PaperCategory.NorthAmerican, 5, 8, "Notepads, index-card style notes", Array.Empty<string>());
        In("Government Letter", PaperCategory.NorthAmerican, 8, 10.5, "Children's writing paper, older US government forms", Array.Empty<string>());
        // "Foolscap (US)" reduces to "foolscapus" because the brackets and the space are dropped.
        In("Government Legal", PaperCategory.NorthAmerican, 8.5, 13, "Legal paper in Latin America and the Philippines", new[] { "Folio", "Oficio", "Foolscap (US)" });

        // ISO B series (ISO 216).
        foreach (var (n, w, h, use) in new[]
        {
            ("B0",  1000, 1414, "Large posters"),
            ("B1",  707,  1000, "Posters"),
            ("B2",  500,  707,  "Posters"),
            ("B3",  353,  500,  "Posters"),
            ("B4",  250,  353,  "Newspapers, posters"),
            ("B5",  176,  250,  "Books, magazines"),
            ("B6",  125,  176,  "Paperback books"),
            ("B7",  88,   125,  "Passports (125 × 88 mm)"),
            ("B8",  62,   88,   "Playing cards"),
            ("B9",  44,   62,   "Small cards"),
            ("B10", 31,   44,   "Stamps"),
        })
        {
            // Each B size also gets the key "isob4" and so on, next to its plain name key "b4".
            Mm(n, PaperCategory.IsoB, w, h, use, new[] { "ISO " + n });
        }

        // Envelopes, in millimetres.
        Mm("DL", PaperCategory.Envelope, 110, 220, "Envelope for A4 folded in three", new[] { "DL envelope" });
        // The C sizes share no keys with other papers, so "C4" and "C4 envelope" both find this
        // entry.
        Mm("C4", PaperCategory.Envelope, 229, 324, "Envelope for an unfolded A4 sheet", new[] { "C4 envelope" });
        Mm("C5", PaperCategory.Envelope, 162, 229, "Envelope for A5, or A4 folded once", new[] { "C5 envelope" });
        Mm("C6", PaperCategory.Envelope, 114, 162, "Envelope for A6, or A4 folded twice", new[] { "C6 envelope" });
        Mm("C3", PaperCategory.Envelope, 324, 458, "Envelope for an unfolded A3 sheet", new[] { "C3 envelope" });
        Mm("C7", PaperCategory.Envelope, 81, 114, "Small envelopes for cards", new[] { "C7 envelope" });
        // This entry has the same dimensions as ISO B4, so Match returns both at zero error and
        // orders them by category. "B4" alone still finds the ISO sheet.
        Mm("B4 envelope", PaperCategory.Envelope, 250, 353, "Envelope for C4 envelopes and thick documents", Array.Empty<string>());
        Mm("B5 envelope", PaperCategory.Envelope, 176, 250, "Envelope for C5 envelopes, catalogs", Array.Empty<string>());
        Mm("B6 envelope", PaperCategory.Envelope, 125, 176, "Envelope for C6 envelopes, cards", Array.Empty<string>());

        // North American envelopes, in inches.
        In("#10 envelope", PaperCategory.Envelope, 4.125, 9.5, "Standard business envelope in North America (Letter folded in three)", new[] { "No. 10", "#10", "Commercial 10" });
        // '#' and '.' survive Key, so "#9" and "No. 9" stay distinct keys.
        In("#9 envelope", PaperCategory.Envelope, 3.875, 8.875, "Reply envelope that fits inside a #10", new[] { "No. 9", "#9" });
        // The slash is dropped, so "No. 6 3/4" reduces to "no.634".
        In("#6¾ envelope", PaperCategory.Envelope, 3.625, 6.5, "Personal letters and payments", new[] { "No. 6 3/4", "6 3/4 envelope" });
        In("Monarch envelope", PaperCategory.Envelope, 3.875, 7.5, "Personal stationery", Array.Empty<string>());
        // The bracketed "(US)" is kept as letters, giving "a7envelopeus", so this entry never
        // takes the ISO "a7" key.
        In("A7 envelope (US)", PaperCategory.Envelope, 5.25, 7.25, "Invitations and 5×7 in cards", Array.Empty<string>());
        In("A2 envelope (US)", PaperCategory.Envelope, 4.375, 5.75, "Note cards, RSVP cards", Array.Empty<string>());

        // Photo prints. 1 cm is 10 mm and 1 in is 25.4 mm.
        Cm("10 × 15 cm", PaperCategory.Photo, 10, 15, "Standard photo print in Europe", new[] { "10x15", "10x15cm" });
        // The name and the alias "4x6in" reduce to the same key; the second is skipped, since the
        // key is already taken.
        In("4 × 6 in", PaperCategory.Photo, 4, 6, "Standard photo print, postcards", new[] { "4x6", "4x6in" });
        Cm("13 × 18 cm", PaperCategory.Photo, 13, 18, "Photo print, framed photos", new[] { "13x18", "13x18cm" });
        In("5 × 7 in", PaperCategory.Photo, 5, 7, "Framed photos, greeting cards", new[] { "5x7", "5x7in" });
        Cm("15 × 20 cm", PaperCategory.Photo, 15, 20, "Enlargements", new[] { "15x20", "15x20cm" });
        In("8 × 10 in", PaperCategory.Photo, 8, 10, "Portraits, framed photos", new[] { "8x10", "8x10in" });
        Cm("20 × 30 cm", PaperCategory.Photo, 20, 30, "Enlargements, wall photos", new[] { "20x30", "20x30cm" });
        In("8 × 12 in", PaperCategory.Photo, 8, 12, "Enlargements in the 3:2 camera ratio", new[] { "8x12", "8x12in" });
        In("11 × 14 in", PaperCategory.Photo, 11, 14, "Wall photos", new[] { "11x14", "11x14in" });
        Cm("30 × 40 cm", PaperCategory.Photo, 30, 40, "Wall photos, small posters", new[] { "30x40", "30x40cm" });
        In("12 × 18 in", PaperCategory.Photo, 12, 18, "Posters in the 3:2 camera ratio", new[] { "12x18", "12x18in" });
        In("16 × 20 in", PaperCategory.Photo, 16, 20, "Posters, gallery prints", new[] { "16x20", "16x20in" });
        Cm("40 × 50 cm", PaperCategory.Photo, 40, 50, "Posters, canvas prints", new[] { "40x50", "40x50cm" });
        Cm("50 × 70 cm", PaperCategory.Photo, 50, 70, "Large posters, canvas prints", new[] { "50x70", "50x70cm" });
        // The alias "20x30" is already owned by the 20 × 30 cm print, so only "20x30in" and the
        // full name reach this entry.
        In("20 × 30 in", PaperCategory.Photo, 20, 30, "Large posters", new[] { "20x30", "20x30in" });
        In("24 × 36 in", PaperCategory.Photo, 24, 36, "Movie and large posters", new[] { "24x36", "24x36in" });

        // Cards.
        Mm("Business card (EU)", PaperCategory.Card, 85, 55, "Business cards in most of Europe", new[] { "Business card" });
        In("Business card (US)", PaperCategory.Card, 3.5, 2, "Business cards in the US and Canada", new[] { "US business card" });
        // Hyphens and slashes are dropped, so "ID-1" reduces to "id1".
        Mm("ID-1 / credit card", PaperCategory.Card, 85.6, 53.98, "Credit cards, ID cards, driving licences (ISO/IEC 7810)", new[] { "Credit card", "ID-1", "ID card" });
        Mm("Business card (Japan)", PaperCategory.Card, 91, 55, "Business cards in Japan (meishi)", new[] { "Meishi" });
        // The width and height are given landscape; Error compares both orientations, so matching
        // is unaffected.
        In("Index card 3 × 5 in", PaperCategory.Card, 5, 3, "Index and recipe cards", new[] { "3x5", "Index card" });
        // This entry shares its dimensions with the 4 × 6 in photo print, and "4x6" already
        // belongs to that print.
        In("Index card 4 × 6 in", PaperCategory.Card, 6, 4, "Index cards, postcards", Array.Empty<string>());
        In("Index card 5 × 8 in", PaperCategory.Card, 8, 5, "Large index cards", new[] { "5x8" });

        // ANSI, in inches.
        In("ANSI A", PaperCategory.Ansi, 8.5, 11, "Same as Letter", Array.Empty<string>());
        // This entry has the same dimensions as Tabloid, so a Match on 11 × 17 in returns both,
        // ordered by category.
        In("ANSI B", PaperCategory.Ansi, 11, 17, "Same as Tabloid / Ledger", Array.Empty<string>());
        In("ANSI C", PaperCategory.Ansi, 17, 22, "Engineering drawings", Array.Empty<string>());
        In("ANSI D", PaperCategory.Ansi, 22, 34, "Engineering drawings", Array.Empty<string>());
        In("ANSI E", PaperCategory.Ansi, 34, 44, "Large engineering drawings", Array.Empty<string>());

        // Architectural, in inches.
        In("Arch A", PaperCategory.Architectural, 9, 12, "Architectural sketches", new[] { "Arch 1" });
        In("Arch B", PaperCategory.Architectural, 12, 18, "Architectural drawings", new[] { "Arch 2" });
        In("Arch C", PaperCategory.Architectural, 18, 24, "Architectural drawings, posters", new[] { "Arch 3" });
        // 24 × 36 in is also a photo entry above, so both match these dimensions at zero error.
        In("Arch D", PaperCategory.Architectural, 24, 36, "Architectural plans, posters", new[] { "Arch 4" });
        In("Arch E1", PaperCategory.Architectural, 30, 42, "Architectural plans", new[] { "Arch 5" });
        In("Arch E", PaperCategory.Architectural, 36, 48, "Large architectural plans", new[] { "Arch 6" });

        // JIS B series (Japan), rounded the way the standard lists them.
        foreach (var (n, w, h, use) in new[]
        {
            ("JIS B0",  1030, 1456, "Large posters"),
            ("JIS B1",  728,  1030, "Posters"),
            ("JIS B2",  515,  728,  "Posters"),
            ("JIS B3",  364,  515,  "Posters"),
            ("JIS B4",  257,  364,  "Newspapers, documents in Japan"),
            ("JIS B5",  182,  257,  "Notebooks, magazines in Japan"),
            ("JIS B6",  128,  182,  "Books"),
            ("JIS B7",  91,   128,  "Small notebooks"),
            ("JIS B8",  64,   91,   "Small cards"),
            ("JIS B9",  45,   64,   "Labels"),
            ("JIS B10", 32,   45,   "Stamps"),
        })
        {
            // Names like "JIS B4" reduce to "jisb4", so a bare "B4" never finds a JIS size.
            Mm(n, PaperCategory.JisB, w, h, use, Array.Empty<string>());
        }

        // The list always has entries, which Nearest relies on when it calls First.
        return list;
    }
}
