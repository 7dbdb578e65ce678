/*
 * Computes pixel density and related physical figures for a screen from its pixel resolution and
 * diagonal. A preset dropdown, two pixel boxes and an editable diagonal combo feed Recalculate.
 * Recalculate reads them, gets the figures from Screens.Calculate and fills a large PPI label, a
 * table of copyable results and a scaled preview. SyncPreset keeps the dropdown in step with the
 * typed resolution, and _settingPreset stops the handlers reacting while one control writes into
 * another. LayoutResults puts the table and preview side by side or stacks them, depending on the
 * card width.
 */
using System.Drawing;
using System.Globalization;

namespace PrintSizeConverter.Desktop;

internal sealed class ScreenPage : ToolPage
{
    private readonly ComboBox _preset, _diagonal;
    private readonly TextBox _width, _height;
    private readonly Label _error, _ppi, _ppiSub;
    private readonly TableView _table;
    private readonly SizePreview _preview;
    private readonly CardPanel _resultCard;
    /// <summary>
    /// True while the code itself writes preset values into the boxes or moves the dropdown, so the
    /// resulting change events don't start extra recalculations.
    /// </summary>
    private bool _settingPreset;

    public ScreenPage(MainForm host) : base(host, L.T("ScreenTitle"), L.T("ScreenSubtitle"))
    {
        var input = InputCard(380);
        const int L0 = 22;
        int y = 18;

        input.Controls.Add(At(Heading(L.T("YourScreen")), L0, y));
        y += 34;

        input.Controls.Add(At(Caption(L.T("ResolutionPreset")), L0, y));
        y += 18;
        _preset = Theme.MakeCombo(332);
        _preset.Location = new Point(L0, y);
        // Index 0 is "Custom", so every preset sits at its Screens.Resolutions index plus one; the
        // selection handler and SyncPreset both rely on this offset.
        _preset.Items.Add(L.T("Custom"));
        foreach (var res in Screens.Resolutions)
            _preset.Items.Add($"{res.Name}  ·  {res.Size}");
        y += 42;

        input.Controls.Add(At(Caption(L.T("WidthPx")), L0, y));
        input.Controls.Add(At(Caption(L.T("HeightPx")), L0 + 176, y));
        y += 18;
        _width = At(Theme.MakeTextBox(150, "2560"), L0, y);
        _height = At(Theme.MakeTextBox(150, "1440"), L0 + 176, y);
        input.Controls.Add(At(Theme.MakeLabel("×", Theme.Input, Theme.TextMuted), L0 + 155, y + 2));
        y += 42;

        input.Controls.Add(At(Caption(L.T("DiagonalInches")), L0, y));
        y += 18;
        _diagonal = Theme.MakeEditableCombo(150);
        _diagonal.Location = new Point(L0, y);
        foreach (var d in Screens.CommonDiagonals)
            _diagonal.Items.Add(d.ToString(CultureInfo.CurrentCulture));
        _diagonal.Text = 27.0.ToString(CultureInfo.CurrentCulture);
        Host.Tips.SetToolTip(_diagonal, L.T("DiagonalTip"));
        y += 42;

        _error = At(Theme.MakeLabel("", Theme.Small, Theme.Danger), L0, y);
        y += 22;
        var help = Theme.MakeWrapLabel(L.T("ScreenHelp"), 332);
        help.Location = new Point(L0, y);

        input.Controls.AddRange([_preset, _width, _height, _diagonal, _error, help]);

        _preset.SelectedIndexChanged += (_, _) =>
        {
            // "Custom" (index 0) or no selection (-1) leaves the boxes unchanged.
            if (_preset.SelectedIndex <= 0) return;
            var res = Screens.Resolutions[_preset.SelectedIndex - 1];
            // Both boxes are written under the flag, so Recalculate runs once after both hold the
            // new pair rather than once with a mixed width and height.
            _settingPreset = true;
            _width.Text = res.Size.Width.ToString(CultureInfo.InvariantCulture);
            _height.Text = res.Size.Height.ToString(CultureInfo.InvariantCulture);
            _settingPreset = false;
            Recalculate();
        };
        foreach (var box in new[] { _width, _height })
        {
            SelectOnFocus(box);
            box.TextChanged += (_, _) => { if (!_settingPreset) Recalculate(); };
        }
        // The diagonal doesn't affect the preset, so its handler needs no flag.
        _diagonal.TextChanged += (_, _) => Recalculate();

        _resultCard = new CardPanel { Dock = DockStyle.Fill, AutoScroll = true };
        var head = At(Caption(L.T("PixelDensity")), 22, 18);
        _ppi = At(Theme.MakeLabel("", Theme.Big, Theme.AccentLight), 20, 36);
        _ppi.Cursor = Cursors.Hand;
        _ppi.Click += (_, _) => Host.Copy(_ppi.Text);
        Host.Tips.SetToolTip(_ppi, L.T("ClickToCopy"));
        _ppiSub = At(Theme.MakeLabel("", Theme.Small, Theme.TextMuted), 22, 82);
        _table = new TableView();
        _table.Columns.Add(new TableView.Column(L.T("ColMeasure"), 1.3f));
        _table.Columns.Add(new TableView.Column(L.T("ColValue"), 1.2f, Numeric: true, Bold: true));
        // Each row's Tag holds its displayed value (see R), so clicking a row copies that text.
        _table.RowClicked += (row, _) => Host.Copy((string)row.Tag!);

        _preview = new SizePreview { Centered = true };
        _resultCard.Controls.AddRange([head, _ppi, _ppiSub, _table, _preview]);
        _resultCard.Resize += (_, _) => LayoutResults();

        AddBody(_resultCard, Spacer(DockStyle.Left, 16), input);
        // Selects the preset that matches the default 2560 × 1440 before the first calculation.
        SyncPreset();
        Recalculate();
    }

    /// <summary>Selects the matching dropdown item, or "Custom" when unrecognised.</summary>
    private void SyncPreset()
    {
        // If either size can't be read, the dropdown is left as it is.
        if (!TryReadInt(_width, out int w) || !TryReadInt(_height, out int h)) return;
        var match = Screens.FindResolution(new PixelSize(w, h));
        // Converts the match to a dropdown index: its position in Screens.Resolutions plus one for
        // the leading "Custom" item. No match selects "Custom".
        int index = match is null ? 0 : Screens.Resolutions.ToList().IndexOf(match) + 1;
        // Assigns only when the index differs, so repeated calls for the same resolution raise no
        // SelectedIndexChanged.
        if (_preset.SelectedIndex != index)
        {
            _settingPreset = true;
            _preset.SelectedIndex = index;
            _settingPreset = false;
        }
    }

    private void Recalculate()
    {
        // A diagonal over 1000 inches counts as invalid, like an unparseable value, and the whole
        // result area is cleared.
        if (!TryReadInt(_width, out int pw) || !TryReadInt(_height, out int ph)
            || !TryRead(_diagonal, out double diagonal) || diagonal > 1000)
        {
            _error.Text = L.T("EnterScreen");
            _ppi.Text = "—";
            _ppiSub.Text = "";
            _table.SetRows(Array.Empty<TableView.Row>());
            _preview.Set(Array.Empty<SizePreview.Shape>());
            return;
        }
        _error.Text = "";
        // A typed resolution that matches a preset selects it in the dropdown; anything else
        // switches the dropdown to "Custom".
        SyncPreset();

        var info = Screens.Calculate(new PixelSize(pw, ph), diagonal);
        string VisibleSizeIn(LengthUnit u) => Dims(info.Size, u);

        _ppi.Text = N(info.Ppi, 1) + " PPI";
        var named = Screens.FindResolution(info.Resolution);
        _ppiSub.Text = L.T("PpiSub", N(diagonal),
            (named is null ? "" : named.Name + " · ") + info.Resolution.ToString(),
            info.AspectRatio.Describe());

        // Row order matters: the lines after the list replace entries 6 and 7 by index to add
        // tooltips, so adding or removing a row above them changes which rows get those tooltips.
        var rows = new List<TableView.Row>
        {
            R(L.T("VisibleSize"), VisibleSizeIn(LengthUnit.Centimeters)),
            R(L.T("VisibleSize"), VisibleSizeIn(LengthUnit.Inches)),
            R(L.T("Diagonal"), N(diagonal * 2.54, 1) + " cm  ·  " + N(diagonal) + " in"),
            R(L.T("DotPitch"), N(info.DotPitchMm, 3) + " mm"),
            R(L.T("AspectRatio"), info.AspectRatio.Describe()),
            R(L.T("TotalPixels"), Int(info.Resolution.Count) + "  ·  " + N(info.Resolution.Megapixels, 1) + " MP"),
            R(L.T("PixelsInvisible"), N(info.PixelsInvisibleBeyondMm / 10, 0) + " cm  ·  " + N(info.PixelsInvisibleBeyondMm / Units.MillimetersPerInch, 0) + " in"),
            R(L.T("Scaling"), info.SuggestedScalingPercent + " %"),
            R(L.T("ScreenArea"), N(info.AreaCm2, 0) + " cm²"),
        };
        // The rows are rebuilt because the tooltip is set through an initializer; Tag is carried
        // over so a click still copies the value.
        rows[6] = new TableView.Row(rows[6].Cells) { Tag = rows[6].Tag, Tooltip = L.T("PixelsInvisibleTip") };
        rows[7] = new TableView.Row(rows[7].Cells) { Tag = rows[7].Tag, Tooltip = L.T("ScalingTip") };
        _table.SetRows(rows);

        _preview.DiagonalText = N(diagonal) + "″";
        _preview.WidthText = Dims(info.Size, LengthUnit.Centimeters);
        // The preview shows only the diagonal and width captions; the height caption is cleared.
        _preview.HeightText = null;
        _preview.Set([new SizePreview.Shape(info.Size.WidthMm, info.Size.HeightMm, info.Resolution.ToString(), true)]);
        // Layout runs again because the table's ContentHeight depends on the row count.
        LayoutResults();
    }

    /// <summary>
    /// Each result row's Tag holds its value text, which the table's click handler copies.
    /// </summary>
    private TableView.Row R(string label, string value) => new(label, value)
    { Tag = value, Tooltip = L.T("ClickToCopy") };

    private void LayoutResults()
    {
        int w = _resultCard.ClientSize.Width;
        int h = _resultCard.ClientSize.Height;
        // Below 200 px of width, layout is skipped and the previous bounds remain.
        if (w < 200) return;
        if (w >= 820)
        {
            // Side-by-side layout with 18 px margins around and between: for w = 900, half = 423,
            // so the table spans x 18 to 441 and the preview spans x 459 to 882.
            int half = (w - 54) / 2;
            _table.Bounds = new Rectangle(18, 110, half, _table.ContentHeight);
            // The preview is at least as tall as the table's bottom minus 20; otherwise its height
            // is capped at 420 px or the card height minus 40.
            _preview.Bounds = new Rectangle(half + 36, 20, w - half - 54, Math.Max(_table.Bottom - 20, Math.Min(420, h - 40)));
        }
        else
        {
            // Narrow layout stacks the preview 12 px below the table, at a fixed height of 260 px.
            _table.Bounds = new Rectangle(18, 110, w - 36, _table.ContentHeight);
            _preview.Bounds = new Rectangle(18, _table.Bottom + 12, w - 36, 260);
        }
    }
}
