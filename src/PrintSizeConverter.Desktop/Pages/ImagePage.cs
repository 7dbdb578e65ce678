/*
 * Builds a page that converts an image's pixel size into print sizes and a print size into the
 * pixels it needs, plus a table of how the image lands on common papers. The constructor lays out
 * controls by hand and hooks every text box and combo to Recalculate. Recalculate rereads all the
 * inputs each time and rewrites every output label and table row from scratch, so the fields hold
 * no state between runs. The constructor calls it once at the end so the outputs are filled before
 * the user types anything.
 */
using System.Globalization;

namespace PrintSizeConverter.Desktop;

/// <summary>What will this image look like on paper, and does it have the pixels?</summary>
internal sealed class ImagePage : ToolPage
{
    /// <summary>
    /// Order matters: Recalculate inserts a group header whenever a paper's category differs from
    /// the previous entry's, so entries of one category must stay together. Each name is passed to
    /// PaperSizes.Find.
    /// </summary>
    private static readonly string[] Papers =
    [
        "A6", "A5", "A4", "A3", "A2", "A1", "A0", // Common paper sizes: ISO, US, and popular photo sizes.
        "Letter", "Legal", "Tabloid",
        "10 × 15 cm", "4 × 6 in", "13 × 18 cm", "5 × 7 in", "8 × 10 in",
        "20 × 30 cm", "30 × 40 cm", "40 × 50 cm", "50 × 70 cm", "24 × 36 in",
    ];

    /// <summary>
    /// The _unit and _needUnit combos list these units in this order, and their SelectedIndex is
    /// used as an index into this array.
    /// </summary>
    private static readonly LengthUnit[] OutputUnits = [LengthUnit.Centimeters, LengthUnit.Inches, LengthUnit.Millimeters];

    private readonly TextBox _width;
    private readonly TextBox _height;
    private readonly ComboBox _dpi;
    private readonly ComboBox _unit;
    private readonly Label _printSize;
    private readonly Label _printSub;
    private readonly Label _maxSharp;
    private readonly Label _maxGood;
    private readonly Label _error;
    private readonly TextBox _needWidth;
    private readonly TextBox _needHeight;
    private readonly ComboBox _needUnit;
    private readonly Label _needResult;
    private readonly Label _needSub;
    /// <summary>
    /// In _fit, index 1 means Fill and any other index means Fit. In _distance, items map by index
    /// to the distances chosen in Recalculate.
    /// </summary>
    private readonly ComboBox _fit, _distance;
    private readonly TextBox _margin;
    private readonly TableView _table;

    public ImagePage(MainForm host)
        : base(host, L.T("ImageTitle"), L.T("ImageSubtitle"))
    {
        // Positions follow a running y in pixels, so inserting a row means shifting every later
        // offset in the card.
        var input = InputCard(410);
        var x = 22;
        var y = 18;

        // Size in pixels.
        input.Controls.Add(At(Heading(L.T("YourImage")), x, y));
        y += 34;
        input.Controls.Add(At(Caption(L.T("WidthPx")), x, y));
        input.Controls.Add(At(Caption(L.T("HeightPx")), x + 190, y));
        y += 18;
        _width = At(Theme.MakeTextBox(160, "4000"), x, y);
        _height = At(Theme.MakeTextBox(160, "3000"), x + 190, y);
        // The × sits in the 30-pixel gap between the two 160-pixel boxes: 166 is 160 plus a
        // 6-pixel inset.
        input.Controls.Add(At(Theme.MakeLabel("×", Theme.Input, Theme.TextMuted), x + 166, y + 2));
        y += 40;

        // Resolution and output unit.
        input.Controls.Add(At(Caption(L.T("Resolution")), x, y));
        input.Controls.Add(At(Caption(L.T("ShowIn")), x + 190, y));
        y += 18;
        _dpi = At(MakeDpiCombo(160, "300"), x, y);
        _unit = Theme.MakeCombo(160);
        _unit.Location = new Point(x + 190, y + 2);
        foreach (var u in OutputUnits) _unit.Items.Add(UnitName(u));
        _unit.SelectedIndex = 0;
        Host.Tips.SetToolTip(_dpi, L.T("DpiTip"));
        y += 46;

        // Output.
        _error = At(Theme.MakeLabel("", Theme.Small, Theme.Danger), x, y - 8);
        input.Controls.Add(At(Caption(L.T("PrintSizeAt")), x, y + 6));
        y += 24;
        _printSize = At(Theme.MakeLabel("", Theme.Medium, Theme.AccentLight), x - 2, y);
        _printSize.Cursor = Cursors.Hand;
        // Clicking the result copies its text through the host.
        _printSize.Click += (_, _) => Host.Copy(_printSize.Text);
        Host.Tips.SetToolTip(_printSize, L.T("ClickToCopy"));
        y += 34;
        _printSub = At(Theme.MakeLabel("", Theme.Small, Theme.TextMuted), x, y);
        y += 26;
        _maxSharp = At(Theme.MakeLabel("", Theme.Body, Theme.Text), x, y);
        y += 22;
        _maxGood = At(Theme.MakeLabel("", Theme.Body, Theme.Text), x, y);
        y += 40;

        // Pixels needed for a print size.
        input.Controls.Add(At(Heading(L.T("PixelsNeeded")), x, y));
        y += 34;
        input.Controls.Add(At(Caption(L.T("PrintWidth")), x, y));
        input.Controls.Add(At(Caption(L.T("PrintHeight")), x + 130, y));
        input.Controls.Add(At(Caption(L.T("Unit")), x + 260, y));
        y += 18;
        _needWidth = At(Theme.MakeTextBox(110, N(20)), x, y);
        _needHeight = At(Theme.MakeTextBox(110, N(30)), x + 130, y);
        _needUnit = Theme.MakeCombo(106);
        _needUnit.Location = new Point(x + 260, y + 2);
        foreach (var u in OutputUnits) _needUnit.Items.Add(Units.Symbol(u));
        _needUnit.SelectedIndex = 0;
        y += 42;
        _needResult = At(Theme.MakeLabel("", Theme.Medium, Theme.AccentLight), x - 2, y);
        _needResult.Cursor = Cursors.Hand;
        _needResult.Click += (_, _) => Host.Copy(_needResult.Text);
        Host.Tips.SetToolTip(_needResult, L.T("ClickToCopy"));
        y += 34;
        _needSub = At(Theme.MakeLabel("", Theme.Small, Theme.TextMuted), x, y);
        y += 30;

        input.Controls.Add(At(new Panel { Size = new Size(1, 1) }, x, y));
        // The inputs and outputs are created earlier but only appear once they are added here.
        input.Controls.AddRange([_width, _height, _dpi, _unit, _error, _printSize, _printSub, _maxSharp, _maxGood,
            _needWidth, _needHeight, _needUnit, _needResult, _needSub]);

        // Each keystroke in these boxes triggers a full recalculation.
        foreach (var box in new[] { _width, _height, _needWidth, _needHeight })
        {
            box.TextChanged += (_, _) => Recalculate();
            SelectOnFocus(box);
        }
        _dpi.TextChanged += (_, _) => Recalculate();
        _unit.SelectedIndexChanged += (_, _) => Recalculate();
        _needUnit.SelectedIndexChanged += (_, _) => Recalculate();

        // ---- Papers ----
        var papers = new CardPanel { Dock = DockStyle.Fill };
        var head = new Panel { Dock = DockStyle.Top, Height = 150, BackColor = Theme.Surface };
        head.Controls.Add(At(Heading(L.T("OnPaper")), 18, 16));
        var sub = At(Theme.MakeLabel(L.T("OnPaperSubtitle"), Theme.Small, Theme.TextMuted), 18, 42);
        head.Controls.Add(sub);

        const int hx = 18, hy = 74;
        _fit = Theme.MakeCombo(190);
        _fit.DropDownWidth = 260;
        _fit.Items.Add(L.T("FitWhole"));
        _fit.Items.Add(L.T("FillPage"));
        _fit.SelectedIndex = 0;
        _fit.Location = new Point(hx, hy + 2);
        Host.Tips.SetToolTip(_fit, L.T("FitTip"));

        var marginLabel = At(Caption(L.T("MarginMm")), hx + 204, hy + 7);
        _margin = Theme.MakeTextBox(56, "0");
        _margin.Location = new Point(marginLabel.Right + 6, hy);
        SelectOnFocus(_margin);

        _distance = Theme.MakeCombo(330);
        _distance.DropDownWidth = 380;
        _distance.Items.Add(L.T("DistanceTypical"));
        _distance.Items.Add(L.T("DistanceHand"));
        // Items 2, 3 and 4 stand for 1, 2 and 5 metres, matching the switch cases in Recalculate,
        // so the two must change together.
        foreach (var metres in new[] { 1, 2, 5 }) _distance.Items.Add(L.T("DistanceMeters", metres));
        _distance.SelectedIndex = 0;
        _distance.Location = new Point(hx, hy + 40);
        Host.Tips.SetToolTip(_distance, L.T("DistanceTip"));

        head.Controls.AddRange([_fit, marginLabel, _margin, _distance]);
        // The subtitle wraps to the card width, and the fields move below it.
        head.Resize += (_, _) =>
        {
            sub.MaximumSize = new Size(Math.Max(200, head.Width - 36), 0);
            var topy = sub.Bottom + 12;
            _fit.Top = topy + 2;
            marginLabel.Top = topy + 7;
            _margin.Top = topy;
            _distance.Top = topy + 40;
            head.Height = _distance.Bottom + 12;
        };
        _fit.SelectedIndexChanged += (_, _) => Recalculate();
        _distance.SelectedIndexChanged += (_, _) => Recalculate();
        _margin.TextChanged += (_, _) => Recalculate();

        // Own scrolling viewport for the grid.
        var tableViewport = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Theme.Surface, Padding = new Padding(4, 0, 4, 8) };

        // BadgeColumn 3 is the quality column, counting paper, size, DPI and quality from 0.
        _table = new TableView { BadgeColumn = 3 };
        _table.Columns.Add(new TableView.Column(L.T("ColPaper"), 1.1f, false, true));
        _table.Columns.Add(new TableView.Column(L.T("ColSize"), 1.3f));
        _table.Columns.Add(new TableView.Column("DPI", 0.6f, Mono: true));
        _table.Columns.Add(new TableView.Column(L.T("ColQuality"), 1.0f));
        _table.Columns.Add(new TableView.Column(L.T("ColPrinted"), 1.4f, Mono: true));
        // Every paper row has a string Tag, and a click copies it.
        _table.RowClicked += (row, _) => Host.Copy((string)row.Tag!);
        tableViewport.Controls.Add(_table);
        // Subtracting 8 matches the viewport's 4-pixel left and right padding.
        tableViewport.Resize += (_, _) => _table.Width = tableViewport.ClientSize.Width - 8;
        _table.Location = new Point(4, 0);

        papers.Controls.Add(tableViewport);
        // The header is added after the Fill viewport so Windows Forms docks it at the top first
        // and the viewport fills what is left. Reversing the order would let the viewport cover
        // the header.
        papers.Controls.Add(head);

        AddBody(papers, Spacer(DockStyle.Left, 16), input);

        Recalculate();
    }

    /// <summary>
    /// Math.Max turns a SelectedIndex of -1 (no selection) into the first unit.
    /// </summary>
    private LengthUnit OutputUnit => OutputUnits[Math.Max(0, _unit.SelectedIndex)];

    private void Recalculate()
    {
        // PrintCalculator.PhotoDpi is passed as the fallback DPI.
        var dpi = ReadDpi(_dpi, PrintCalculator.PhotoDpi);
        var output = OutputUnit;
        var needUnit = OutputUnits[Math.Max(0, _needUnit.SelectedIndex)];

        // Pixels needed for the requested print size.
        if (TryRead(_needWidth, out var wantedWidth) && TryRead(_needHeight, out var wantedHeight))
        {
            var needed = PhysicalSize.From(wantedWidth, wantedHeight, needUnit).ToPixels(dpi);
            _needResult.Text = Px(needed);
            _needSub.Text = L.T("NeedSub", N(dpi), N(needed.Megapixels));
        }
        else
        {
            _needResult.Text = "—";
            _needSub.Text = L.T("EnterSize");
        }

        // If either pixel field is unreadable, the other outputs are blanked and the table is
        // emptied.
        if (!TryReadInt(_width, out var pixelWidth) || !TryReadInt(_height, out var pixelHeight))
        {
            _error.Text = L.T("EnterPixels");
            _printSize.Text = "—";
            _printSub.Text = _maxSharp.Text = _maxGood.Text = "";
            _table.SetRows([]);
            return;
        }

        _error.Text = "";
        var pixels = new PixelSize(pixelWidth, pixelHeight);
        // For example, 4000 × 3000 px at 300 DPI gives 13.33 × 10 in, which is 33.87 × 25.4 cm.
        var size = pixels.ToPhysical(dpi);
        _printSize.Text = Dims(size, output);
        _printSub.Text = L.T("PrintSub", N(dpi), N(pixels.Megapixels), pixels.AspectRatio.Describe());

        // The sharp limit uses PhotoDpi and the good limit uses a fixed 200 DPI, so the second
        // size is always the larger of the two.
        _maxSharp.Text = L.T("MaxSharp", Dims(PrintCalculator.MaxPrintSize(pixels, PrintCalculator.PhotoDpi), output));
        _maxGood.Text = L.T("MaxGood", Dims(PrintCalculator.MaxPrintSize(pixels, 200), output));

        var fitMode = _fit.SelectedIndex == 1 ? FitMode.Fill : FitMode.Fit;
        // An unparsable or negative margin counts as 0 mm.
        var margin = NumberParser.TryParse(_margin.Text, out var marginMm) && marginMm >= 0 ? marginMm : 0;
        var rows = new List<TableView.Row>();
        // Starting from null means the first paper always opens a group header.
        PaperCategory? lastCategory = null;
        foreach (var name in Papers)
        {
            var paper = PaperSizes.Find(name);
            if (paper.Category != lastCategory)
            {
                lastCategory = paper.Category;
                rows.Add(new TableView.Row([CategoryName(paper.Category)]) { IsGroup = true });
            }

            // Case 0 scales the distance to the paper's size. Index 4, and any other value
            // including -1, falls to 5 m.
            var viewingMm = _distance.SelectedIndex switch
            {
                0 => PrintCalculator.TypicalViewingDistanceMm(paper.Size),
                1 => PrintCalculator.HandheldDistanceMm,
                2 => 1000.0, // 1, 2 or 5 metres
                3 => 2000.0,
                _ => 5000.0,
            };

            PrintFit fit;
            // When the margins leave no room, the row shows a dash for DPI, an empty quality and a
            // message. Its Tag is the paper name, so a click copies the name.
            try { fit = PrintCalculator.Fit(pixels, paper.Size, fitMode, margin, viewingMm); }
            catch (ArgumentOutOfRangeException) // The margins leave no room for the photo.
            {
                rows.Add(new TableView.Row([paper.Name, paper.Dimensions(CultureInfo.CurrentCulture), "—", "", L.T("MarginTooBig")]) { Tag = paper.Name });
                continue;
            }

            var quality = QualityName(fit.Quality);
            var fitted = Dims(fit.PrintedSize, output);
            // The Tag is the clipboard text, for example "A4: 300 DPI (" plus the quality name and
            // ")". The tooltip divides the viewing distance by 10 to show it in cm, so 1000 mm
            // shows as 100.
            rows.Add(new TableView.Row([paper.Name, paper.Dimensions(CultureInfo.CurrentCulture), N(fit.Dpi, 0), quality, fitted])
            {
                Badge = Theme.QualityColor(fit.Quality),
                Tag = $"{paper.Name}: {N(fit.Dpi, 0)} DPI ({quality})",
                Tooltip = L.T("NeededAt", N(fit.RequiredDpi, 0), N(viewingMm / 10, 0)),
            });
        }
        // The whole row list is replaced on every recalculation.
        _table.SetRows(rows);
    }
}
