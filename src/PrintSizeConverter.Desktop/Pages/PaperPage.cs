/*
 * Shows a paper-size browser. A toolbar offers a search box, a category filter, a DPI combo and
 * portrait/landscape toggles. A grouped list on the left is rebuilt by FillList, and a detail card
 * is rebuilt by ShowDetail. Search and category changes refill the list, while DPI and orientation
 * changes redraw the detail. Selecting a row does both, keeping the list's scroll position. The
 * detail shows a scaled preview against A4 and Letter, the size in several units, and a resolution
 * sweep. Clicking a row in either table copies its text through the host. ShowDetail always
 * finishes with LayoutDetail, because positions depend on the tables' content heights.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace PrintSizeConverter.Desktop;

/// <summary>Paper-size explorer: searchable category list and a polished size card
/// (scaled preview + conversion table + pixel density).</summary>
internal sealed class PaperPage : ToolPage
{
    private readonly TextBox _search;
    private readonly ComboBox _category;
    private readonly ComboBox _dpi;
    private readonly Button _portrait, _landscape;
    private readonly TableView _list;
    private readonly Panel _listScroll;
    private readonly CardPanel _detail;
    private readonly Label _name, _meta;
    private readonly SizePreview _preview;
    private readonly Label _valuesTitle;
    private readonly TableView _values;
    private readonly Label _dpiTitle;
    private readonly TableView _dpiTable;

    /// <summary>
    /// The page starts on A4. Select replaces this value, and FillList highlights the matching row.
    /// </summary>
    private PaperSize _selected = PaperSizes.Find("A4");
    /// <summary>
    /// False means portrait. The choice applies only to non-square sizes.
    /// </summary>
    private bool _landscapeChosen;

    public PaperPage(MainForm host) : base(host, L.T("PaperTitle"), L.T("PaperSubtitle"))
    {
        // ----- toolbar -----
        var toolbar = new Panel { Dock = DockStyle.Top, Height = 46, BackColor = Theme.Background };
        _search = Theme.MakeTextBox(200);
        _search.Location = new Point(0, 6);
        // Every keystroke rebuilds the list and scrolls it back to the top.
        _search.TextChanged += (_, _) => FillList();
        host.Tips.SetToolTip(_search, L.T("PaperSearchTip"));

        _category = Theme.MakeCombo(190);
        _category.Location = new Point(_search.Right + 14, 9);
        _category.DropDownWidth = 240;
        // Index 0 is "all sizes", so category k sits at combo index k + 1. FillList relies on this
        // offset.
        _category.Items.Add(L.T("AllSizes"));
        foreach (var c in PaperSizes.Categories) _category.Items.Add(CategoryName(c));
        _category.SelectedIndex = 0;
        _category.SelectedIndexChanged += (_, _) => FillList();

        // Each toolbar control is placed just right of the previous one, so changing one width
        // shifts everything after it.
        var dpiLabel = At(Caption(L.T("Resolution")), _category.Right + 16, 13);
        _dpi = MakeDpiCombo(90, "300");
        _dpi.Location = new Point(dpiLabel.Right + 8, 6);
        // Any text change, typed or picked from the list, redraws the detail at the new DPI.
        _dpi.TextChanged += (_, _) => ShowDetail();
        host.Tips.SetToolTip(_dpi, L.T("DpiTip"));

        _portrait = Theme.MakeButton(L.T("Portrait"), false);
        _landscape = Theme.MakeButton(L.T("Landscape"), false);
        _portrait.Width = Theme.FitWidth(_portrait, 90);
        _landscape.Width = Theme.FitWidth(_landscape, 90);
        _portrait.Location = new Point(_dpi.Right + 18, 7);
        _landscape.Location = new Point(_portrait.Right + 6, 7);
        _portrait.Click += (_, _) => SetOrientation(false);
        _landscape.Click += (_, _) => SetOrientation(true);
        toolbar.Controls.AddRange(new Control[] { _search, _category, dpiLabel, _dpi, _portrait, _landscape });

        // ----- left list -----
        var listCard = new CardPanel { Dock = DockStyle.Left, Width = 360, Padding = new Padding(4, 8, 4, 8) };
        _listScroll = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Theme.Surface };
        _list = new TableView { ShowHeader = false, RowHeight = 32, Location = new Point(0, 0) };
        _list.Columns.Add(new TableView.Column("", 1.1f, false, true));
        _list.Columns.Add(new TableView.Column("", 1.3f, true));
        // Group header rows carry no PaperSize tag, so clicks on them are ignored.
        _list.RowClicked += (row, _) => { if (row.Tag is PaperSize p) Select(p); };
        _listScroll.Controls.Add(_list);
        // The list's width follows the visible width of its scroll panel.
        _listScroll.Resize += (_, _) => _list.Width = _listScroll.ClientSize.Width;
        listCard.Controls.Add(_listScroll);

        // ----- detail -----
        _detail = new CardPanel { Dock = DockStyle.Fill, AutoScroll = true };
        _name = At(Theme.MakeLabel("", Theme.Big, Theme.Text), 22, 16);
        _meta = At(Theme.MakeLabel("", Theme.Body, Theme.TextMuted), 24, 60);
        _preview = new SizePreview();
        _valuesTitle = Heading(L.T("PaperInUnits"));
        _values = new TableView();
        _values.Columns.Add(new TableView.Column(L.T("ColUnit"), 1.2f, false));
        _values.Columns.Add(new TableView.Column(L.T("ColWidth"), 1f));
        _values.Columns.Add(new TableView.Column(L.T("ColHeight"), 1f));
        // Each row's Tag holds the text that is copied to the clipboard.
        _values.RowClicked += (row, _) => Host.Copy((string)row.Tag!);
        _dpiTitle = Heading(L.T("PaperPixels"));
        _dpiTable = new TableView();
        _dpiTable.Columns.Add(new TableView.Column(L.T("ColResolution"), 1f, false));
        _dpiTable.Columns.Add(new TableView.Column(L.T("ColPixels"), 1.4f, true, true));
        _dpiTable.Columns.Add(new TableView.Column(L.T("ColMegapixels"), 0.8f));
        _dpiTable.RowClicked += (row, _) => Host.Copy((string)row.Tag!);
        _detail.Controls.AddRange(new Control[] { _name, _meta, _preview, _valuesTitle, _values, _dpiTitle, _dpiTable });
        _detail.Resize += (_, _) => LayoutDetail();

        AddBody(new Control[]
        {
            _detail,
            Spacer(DockStyle.Left, 16),
            listCard,
            Spacer(DockStyle.Top, 8),
            toolbar
        });

        // The initial toggle styles match the default portrait choice (_landscapeChosen is false).
        StyleToggle(_portrait, true);
        StyleToggle(_landscape, false);
        FillList();
        ShowDetail();
    }

    private void SetOrientation(bool landscape)
    {
        _landscapeChosen = landscape;
        StyleToggle(_portrait, !landscape);
        StyleToggle(_landscape, landscape);
        ShowDetail();
    }

    private void Select(PaperSize paper)
    {
        _selected = paper;
        // The list is rebuilt only to move the highlight. Keeping the scroll position stops the
        // list from jumping back to the top.
        FillList(keepScroll: true);   // keep the list steady while browsing rows
        ShowDetail();
    }

    private void FillList(bool keepScroll = false)
    {
        string query = _search.Text.Trim();
        // The cast compares the enum's integer value, so combo index k + 1 must correspond to the
        // category whose value is k.
        int filter = _category.SelectedIndex - 1; // -1 = all
        var rows = new List<TableView.Row>();
        foreach (var category in PaperSizes.Categories)
        {
            if (filter >= 0 && (int)category != filter) continue;
            var sizes = PaperSizes.InCategory(category).Where(p => Matches(p, query)).ToList();
            // A category with no matching sizes is skipped entirely, including its group header.
            if (sizes.Count == 0) continue;
            // Group headers appear only in the "all sizes" view.
            if (filter < 0) rows.Add(new TableView.Row(CategoryName(category)) { IsGroup = true });
            foreach (var p in sizes)
                rows.Add(new TableView.Row(p.Name, p.Dimensions(CultureInfo.CurrentCulture))
                {
                    Tag = p,
                    Highlight = p == _selected,
                    Tooltip = p.Usage
                });
        }
        // The offset is read before SetRows replaces the rows. The AutoScrollPosition getter
        // reports negative offsets while the setter expects positive ones, hence the negation.
        var scroll = _listScroll.AutoScrollPosition;
        _list.SetRows(rows);
        if (keepScroll) _listScroll.AutoScrollPosition = new Point(-scroll.X, -scroll.Y);
        else _listScroll.AutoScrollPosition = Point.Empty;
    }

    /// <summary>Matches a query against the name, aliases, dimensions and usage.</summary>
    private static bool Matches(PaperSize p, string query)
    {
        // An empty query matches every size.
        if (query.Length == 0) return true;
        if (PaperSizes.TryFind(query, out var exact) && exact == p) return true;
        // Spaces are removed and case is ignored before the substring checks, so a query of "a 4"
        // matches "A4".
        string q = query.Replace(" ", "").ToLowerInvariant();
        if (p.Name.Replace(" ", "").ToLowerInvariant().Contains(q)) return true;
        if (p.Aliases.Any(a => a.Replace(" ", "").ToLowerInvariant().Contains(q))) return true;
        // Dimensions are formatted with the invariant culture, so a query using "." as the decimal
        // separator matches in every locale.
        if (p.Dimensions(CultureInfo.InvariantCulture).Replace(" ", "").ToLowerInvariant().Contains(q)) return true;
        // The usage text is matched case-insensitively but with its spaces kept.
        return p.Usage.ToLowerInvariant().Contains(query.ToLowerInvariant());
    }

    private void ShowDetail()
    {
        // PhotoDpi is passed as the fallback used when the combo text cannot serve as a DPI.
        double dpi = ReadDpi(_dpi, PrintCalculator.PhotoDpi);
        Orientation o = _landscapeChosen ? Orientation.Landscape : Orientation.Portrait;
        // Square sizes are used as stored, since orientation cannot change them.
        var size = _selected.Size.WidthMm == _selected.Size.HeightMm ? _selected.Size : _selected.In(o);

        _name.Text = _selected.Name;
        var ratio = AspectRatio.Of(size.WidthMm, size.HeightMm);
        _meta.Text = $"{CategoryName(_selected.Category)}  ·  {_selected.Usage}  ·  " +
            L.T("RatioShort", ratio.Describe());

        // Companion standards keep the same orientation for a like-for-like comparison.
        var shapes = new List<SizePreview.Shape>
        {
            new(size.WidthMm, size.HeightMm, _selected.Name, true)
        };
        foreach (string n in new[] { "A4", "Letter" })
        {
            var c = PaperSizes.Find(n);
            // A companion standard is left out when it is the selection itself, so it is not drawn
            // twice.
            if (c == _selected) continue;
            var cs = c.In(size.Orientation);
            shapes.Add(new SizePreview.Shape(cs.WidthMm, cs.HeightMm, n, false));
        }
        // The preview's dimension labels use the paper's native unit.
        _preview.WidthText = Units.Format(size.Width(_selected.NativeUnit), _selected.NativeUnit);
        _preview.HeightText = Units.Format(size.Height(_selected.NativeUnit), _selected.NativeUnit);
        _preview.Set(shapes.ToArray());

        // Size in every unit.
        var allUnits = new[] { LengthUnit.Millimeters, LengthUnit.Centimeters, LengthUnit.Inches, LengthUnit.Points, LengthUnit.Pixels };
        var unitRows = allUnits.Select(u => new TableView.Row(
            UnitName(u),
            Units.FormatNumber(size.Width(u), Units.SuggestedDecimals(u), null) + " " + Units.Symbol(u),
            Units.FormatNumber(size.Height(u), Units.SuggestedDecimals(u), null) + " " + Units.Symbol(u))
        {
            Tag = Dims(size, u),
            Highlight = u == _selected.NativeUnit,
            Tooltip = L.T("ClickToCopy")
        }).ToList();
        // An extra row gives the pixel size at the DPI currently chosen.
        var px = size.ToPixels(dpi);
        unitRows.Add(new TableView.Row(L.T("PixelsAt", N(dpi, 1)), Int(px.Width) + " px", Int(px.Height) + " px")
        {
            Tag = Px(px), Tooltip = L.T("ClickToCopy")
        });
        _values.SetRows(unitRows);

        // Resolution sweep, including standard print and screen densities.
        var densities = PrintCalculator.CommonDpi.Select(d => (double)d).ToList();
        // A custom DPI is added once and the list is then sorted, so the sweep always contains the
        // current value. For example, 250 falls between the common values around it.
        if (!densities.Contains(dpi)) densities.Add(dpi);
        _dpiTable.SetRows(densities.OrderBy(d => d).Select(d =>
        {
            var p = size.ToPixels(d);
            // The print-quality label is checked first, and the screen label is applied to any
            // value up to ScreenDpi.
            return new TableView.Row(N(d, 1) + " DPI" +
                    (d == PrintCalculator.PhotoDpi ? "  ·  " + L.T("PrintQualityLabel") :
                     d <= Units.ScreenDpi ? "  ·  " + L.T("ScreenLabel") : ""),
                    Px(p), N(p.Megapixels, 1) + " MP")
            { Tag = Px(p), Highlight = d == dpi, Tooltip = L.T("ClickToCopy") };
        }));
        // Layout runs after the rows are set, because the table heights come from ContentHeight.
        LayoutDetail();
    }

    /// <summary>Places the title block, preview, values and resolution sweep.</summary>
    private void LayoutDetail()
    {
        int width = _detail.ClientSize.Width;
        // Below 200 px the card is too narrow, so the previous layout is kept.
        if (width < 200) return;
        // Caps the width of the meta label so it wraps. Everything below is positioned from its
        // bottom edge.
        _meta.MaximumSize = new Size(width - 48, 0);

        int top = _meta.Bottom + 14;
        bool split = width >= 760;
        const int pad = 22;

        if (split)
        {
            // For example, a width of 1000 gives details = 934 * 45 / 100 = 420. The preview then
            // occupies x 22–442, and the tables start at 464 and are 514 px wide.
            int details = (width - pad * 3) * 45 / 100;
            int previewW = pad * 2 + details;
            int col = width - previewW - pad;
            _valuesTitle.Location = new Point(previewW + 4, top);
            _values.Bounds = new Rectangle(previewW, _valuesTitle.Bottom + 6, col, _values.ContentHeight);
            _dpiTitle.Location = new Point(previewW + 4, _values.Bottom + 14);
            _dpiTable.Bounds = new Rectangle(previewW, _dpiTitle.Bottom + 6, col, _dpiTable.ContentHeight);
            // The preview is placed last because its height matches the span of the tables, with a
            // minimum of 260 px.
            int previewH = Math.Max(260, _dpiTable.Bottom - top);
            _preview.Bounds = new Rectangle(pad, top, details, previewH);
        }
        else
        {
            // In the narrow layout, a 280 px preview is stacked above the two tables at full
            // width.
            _preview.Bounds = new Rectangle(pad, top, width - pad * 2, 280);
            _valuesTitle.Location = new Point(pad + 4, _preview.Bottom + 14);
            _values.Bounds = new Rectangle(pad, _valuesTitle.Bottom + 6, width - pad * 2, _values.ContentHeight);
            _dpiTitle.Location = new Point(pad + 4, _values.Bottom + 14);
            _dpiTable.Bounds = new Rectangle(pad, _dpiTitle.Bottom + 6, width - pad * 2, _dpiTable.ContentHeight);
        }
    }
}
