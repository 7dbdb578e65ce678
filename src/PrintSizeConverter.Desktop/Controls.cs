/*
 * Five hand-painted WinForms controls and two double-buffered panels, all coloured and lettered
 * from the shared Theme. SizePreview scales a list of shapes so the largest width and height fit,
 * draws the non-main shapes as dashed outlines and then fills the main shape, with optional width,
 * height and diagonal captions. TableView sizes column cells by weight, makes itself as tall as
 * its rows, and tracks the hovered row for highlighting, the cursor and the tooltip; clicks on
 * non-group rows raise RowClicked. NavList stacks fixed-height items, and a click sets
 * SelectedIndex, which repaints and raises SelectedChanged.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace PrintSizeConverter.Desktop;

/// <summary>
/// Custom-drawn preview that shows one or more sizes to scale.
/// </summary>
internal sealed class SizePreview : Control
{
    /// <summary>
    /// Only the ratios between shapes matter, because every shape is drawn with one scale taken
    /// from the largest width and the largest height. Main marks the shape that is filled and
    /// captioned, and Round draws an ellipse instead of a rectangle.
    /// </summary>
    public sealed record Shape(double Width, double Height, string Label, bool Main = false, bool Round = false);
    public List<Shape> Shapes { get; } = new();

    public SizePreview()
    {
        // All painting happens in OnPaint into an off-screen buffer, and ResizeRedraw repaints on
        // every resize because the scale depends on the control's size.
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        BackColor = Theme.Surface;
    }

    public bool Centered { get; set; }
    public string? WidthText { get; set; }
    public string? HeightText { get; set; }
    public string? DiagonalText { get; set; }

    /// <summary>
    /// Replaces the whole list and invalidates once, so the shapes are redrawn in a single paint.
    /// </summary>
    public void Set(params Shape[] shapes)
    {
        Shapes.Clear();
        Shapes.AddRange(shapes);
        Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        if (Shapes.Count == 0 || Width < 40 || Height < 40) return;

        // The margins leave room for the height caption on the left (34 px) and the width caption
        // below (30 px) only when that text is set, and 12 px otherwise.
        int left = HeightText is not null ? 34 : 12;
        int bottom = WidthText is not null ? 30 : 12;
        int right = 12;

        double maxW = Shapes.Max(s => s.Width), maxH = Shapes.Max(s => s.Height);
        // The smaller of the two ratios wins so that both extremes fit. For example, a 200×100 px
        // area with maxW 10 and maxH 4 gives min(20, 25) = 20 px per unit, so width is the limit.
        double scale = Math.Min((Width - left - right) / maxW, (Height - bottom - right) / maxH);
        // When Centered is set, the maxW×maxH box is centred in the free area; otherwise it sits
        // against the left margin and the bottom margin.
        float originX = Centered ? (float)((Width - left - right - maxW * scale) / 2 + left) : left;
        float bottomEdge = Centered ? (float)(Height - bottom - (Height - bottom - right - maxH * scale) / 2) : Height - bottom;

        // In centred mode each shape is centred inside the box; otherwise all shapes share the
        // bottom-left corner. For a box 200 px wide and a shape 100 px wide, centred x is originX
        // + 50. The 2 px minimum keeps tiny shapes visible.
        RectangleF Map(Shape s)
        {
            float w = (float)(s.Width * scale), h = (float)(s.Height * scale);
            float x = Centered ? originX + (float)((maxW * scale - w) / 2) : originX;
            float y = Centered ? bottomEdge - (float)((maxH * scale + h) / 2) : bottomEdge - h;
            return new RectangleF(x, y, Math.Max(2, w), Math.Max(2, h));
        }

        // Largest area first, so smaller outlines land on top of bigger ones; the main shape is
        // excluded here and painted last, over all of them.
        foreach (var s in Shapes.Where(s => !s.Main).OrderByDescending(s => s.Width * s.Height))
        {
            var r = Map(s);
            using var pen = new Pen(Color.FromArgb(150, Theme.TextMuted), 1.2f) { DashStyle = DashStyle.Dash };
            if (s.Round) g.DrawEllipse(pen, r);
            else g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
            // The label is drawn only when the outline has room for it, right-aligned 4 px inside
            // its top-right corner.
            if (r.Width > 40 && r.Height > 22)
                TextRenderer.DrawText(g, s.Label, Theme.Small,
                    new Point((int)r.Right - TextRenderer.MeasureText(s.Label, Theme.Small).Width - 4, (int)r.Y + 4),
                    Theme.TextMuted, TextFormatFlags.NoPadding);
        }

        // Only the first Main shape is drawn, and without one the method stops before any caption
        // is painted.
        var main = Shapes.FirstOrDefault(s => s.Main);
        if (main is null) return;
        var m = Map(main);
        using (var fill = new SolidBrush(Color.FromArgb(60, Theme.Accent)))
        using (var pen = new Pen(Theme.AccentLight, 2))
        {
            if (main.Round) { g.FillEllipse(fill, m); g.DrawEllipse(pen, m); }
            else using (var path = Theme.RoundedRect(m, 3)) { g.FillPath(fill, path); g.DrawPath(pen, path); }
        }

        // The diagonal caption replaces the main label: a dotted line runs from the bottom-left to
        // the top-right corner, with the text centred horizontally and ending 4 px above the
        // middle.
        if (DiagonalText is not null)
        {
            using var pen = new Pen(Color.FromArgb(160, Theme.AccentLight), 1.2f) { DashStyle = DashStyle.Dot };
            g.DrawLine(pen, m.Left, m.Bottom, m.Right, m.Top);
            var sz = TextRenderer.MeasureText(DiagonalText, Theme.BodyBold);
            TextRenderer.DrawText(g, DiagonalText, Theme.BodyBold,
                new Point((int)(m.X + m.Width / 2 - sz.Width / 2), (int)(m.Y + m.Height / 2 - sz.Height - 4)),
                Theme.Text, TextFormatFlags.NoPadding);
        }
        else if (m.Width > 60 && m.Height > 30)
        {
            TextRenderer.DrawText(g, main.Label, Theme.BodyBold, Rectangle.Round(m), Theme.Text,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        }

        // Centred in a band under the main shape that is at least 80 px wide, so short shapes
        // still fit the caption.
        if (WidthText is not null)
            TextRenderer.DrawText(g, WidthText, Theme.Small,
                new Rectangle((int)m.X, (int)m.Bottom + 6, Math.Max(80, (int)m.Width), 18),
                Theme.TextMuted, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding);

        if (HeightText is not null)
        {
            // Graphics.DrawString is used here because, unlike TextRenderer, it follows the world
            // transform. The saved state is restored afterwards so the translation, the rotation
            // and the text hint do not leak into later drawing.
            var state = g.Save();
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            var sz = g.MeasureString(HeightText, Theme.Small);
            // After the -90° rotation, the text's x axis points up and its y axis points right.
            // Starting half the text length below the shape's middle centres the caption
            // vertically, and drawing at y = -sz.Height puts it to the left of the origin, ending
            // 6 px from the shape.
            g.TranslateTransform(m.X - 6, m.Y + m.Height / 2 + sz.Width / 2);
            g.RotateTransform(-90);
            using var brush = new SolidBrush(Theme.TextMuted);
            g.DrawString(HeightText, Theme.Small, brush, 0, -sz.Height);
            g.Restore(state);
        }
    }
}

/// <summary>
/// Custom-drawn grid: a header, group rows, a highlighted row, quality badges and a tooltip for each row.
/// </summary>
internal sealed class TableView : Control
{
    /// <summary>
    /// Weight is a column's share of the total width. Numeric right-aligns the column, and when
    /// both font flags are set, Bold wins over Mono.
    /// </summary>
    public sealed record Column(string Header, float Weight, bool Numeric = false, bool Bold = false, bool Mono = false);

    /// <summary>
    /// Cells are matched to Columns by position. A group row shows only its first cell as a heading
    /// and is never highlighted or clicked. Badge turns the cell in BadgeColumn into a coloured
    /// pill.
    /// </summary>
    public sealed class Row(params string[] cells)
    {
        public string[] Cells { get; } = cells;
        public object? Tag { get; set; }
        public string? Tooltip { get; set; }
        public bool Highlight { get; set; }
        public bool IsGroup { get; set; }
        public Color? Badge { get; set; }
    }

    private readonly ToolTip _tip = new() { InitialDelay = 400 };
    private List<Row> _rows = new();
    /// <summary>
    /// Index into _rows, with -1 meaning no row is hovered.
    /// </summary>
    private int _hover = -1;

    public TableView()
    {
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        BackColor = Theme.Surface;
    }

    public List<Column> Columns { get; } = new();
    public bool ShowHeader { get; set; } = true;
    public int RowHeight { get; set; } = 30;
    public int BadgeColumn { get; set; } = -1;
    /// <summary>
    /// The header counts as one row; for example, 5 rows with a header at 30 px give 180 px.
    /// </summary>
    public int ContentHeight => (_rows.Count + (ShowHeader ? 1 : 0)) * RowHeight;

    /// <summary>A click on a row that is not a group heading.</summary>
    public event Action<Row, MouseEventArgs>? RowClicked;

    /// <summary>Shows the rows and makes the control as tall as they are.</summary>
    public void SetRows(IEnumerable<Row> rows)
    {
        // The hover index is reset because it may point at a row of the old list.
        _rows = rows.ToList();
        _hover = -1;
        // The control grows to fit every row, since it has no scrolling of its own.
        Height = ContentHeight;
        Invalidate();
    }

    private int RowAt(int y)
    {
        int top = ShowHeader ? RowHeight : 0;
        // Integer division maps y to a row: with a 30 px header, y = 95 gives 65 / 30 = 2. The
        // header and any point past the last row give -1.
        return y >= top && (y - top) / RowHeight < _rows.Count ? (y - top) / RowHeight : -1;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        int index = RowAt(e.Y);
        // Work is done only when the hovered row changes, so the tooltip and the repaint are not
        // reset on every pixel of movement.
        if (index == _hover) return;
        _hover = index;
        var row = index >= 0 ? _rows[index] : null;
        // The hand cursor appears only over clickable rows, though group rows still get their
        // tooltip.
        Cursor = row is { IsGroup: false } ? Cursors.Hand : Cursors.Default;
        _tip.SetToolTip(this, row?.Tooltip);
        Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        // Clears the hover so the highlight does not stay after the pointer leaves.
        _hover = -1;
        Invalidate();
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
        base.OnMouseClick(e);
        int index = RowAt(e.Y);
        if (index >= 0 && !_rows[index].IsGroup) RowClicked?.Invoke(_rows[index], e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        float total = Columns.Sum(c => c.Weight);
        // A zero total weight would make every cell width undefined, so nothing is drawn.
        if (total <= 0) return;

        // x comes from the weights of the columns before this one, inset by 10 px on each side.
        // With weights 2, 1, 1 and Width 400, column 1 spans 210–290.
        Rectangle Cell(int column, int y)
        {
            float before = Columns.Take(column).Sum(c => c.Weight);
            int x = (int)(Width * before / total);
            return new Rectangle(x + 10, y, (int)(Width * Columns[column].Weight / total) - 20, RowHeight);
        }

        const TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
        TextFormatFlags Align(Column c) => c.Numeric ? flags | TextFormatFlags.Right : flags;

        int top = 0;
        if (ShowHeader)
        {
            for (int c = 0; c < Columns.Count; c++)
                TextRenderer.DrawText(g, Columns[c].Header, Theme.Small, Cell(c, 0), Theme.TextMuted, Align(Columns[c]));
            using var line = new Pen(Color.FromArgb(40, Theme.Text));
            g.DrawLine(line, 0, RowHeight - 1, Width, RowHeight - 1);
            top = RowHeight;
        }

        for (int i = 0; i < _rows.Count; i++)
        {
            var row = _rows[i];
            int y = top + i * RowHeight;
            // Rows outside the clip rectangle are skipped, so a partial repaint draws only the
            // affected rows.
            if (y > e.ClipRectangle.Bottom || y + RowHeight < e.ClipRectangle.Top) continue;
            if (row.IsGroup)
            {
                TextRenderer.DrawText(g, row.Cells.FirstOrDefault(), Theme.BodyBold,
                    new Rectangle(10, y + 4, Width - 20, RowHeight - 4), Theme.AccentLight, flags);
                continue;
            }

            // Highlight (alpha 70) is stronger than hover (alpha 28) and wins when both apply.
            if (row.Highlight || i == _hover)
            {
                using var fill = new SolidBrush(Color.FromArgb(row.Highlight ? 70 : 28, Theme.Accent));
                using var path = Theme.RoundedRect(new RectangleF(2, y + 1, Width - 4, RowHeight - 2), 5);
                g.FillPath(fill, path);
            }

            // The loop stops at the shorter of the column and cell counts, so a short row leaves
            // its trailing columns empty.
            for (int c = 0; c < Columns.Count && c < row.Cells.Length; c++)
            {
                var column = Columns[c];
                var font = column.Bold ? Theme.BodyBold : column.Mono ? Theme.Mono : Theme.Body;
                // The pill is sized to the text plus 16 px by 6 px, centred vertically and placed
                // at the cell's left edge. A radius of half its height rounds its ends, and an
                // empty cell gets no pill.
                if (c == BadgeColumn && row.Badge is { } badge && row.Cells[c].Length > 0)
                {
                    var size = TextRenderer.MeasureText(row.Cells[c], Theme.Small);
                    var pill = new RectangleF(Cell(c, y).X, y + (RowHeight - size.Height - 6) / 2f, size.Width + 16, size.Height + 6);
                    using var fill = new SolidBrush(Color.FromArgb(60, badge));
                    using var path = Theme.RoundedRect(pill, pill.Height / 2);
                    g.FillPath(fill, path);
                    TextRenderer.DrawText(g, row.Cells[c], Theme.Small, Rectangle.Round(pill), badge,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                }
                else
                {
                    TextRenderer.DrawText(g, row.Cells[c], font, Cell(c, y), Theme.Text, Align(column));
                }
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The ToolTip is owned by this control and is released with it.
        if (disposing) _tip.Dispose();
        base.Dispose(disposing);
    }
}

/// <summary>The navigation rail: an icon and a name for each page; a click selects one.</summary>
internal sealed class NavList : Control
{
    /// <summary>
    /// Hit-testing in OnMouseClick and layout in OnPaint both use these constants, so they stay
    /// aligned.
    /// </summary>
    private const int ItemHeight = 46, Top0 = 14;
    private readonly List<(string Icon, string Text)> _items = new();
    /// <summary>
    /// Starts at 0, so the first item shows as selected before any click.
    /// </summary>
    private int _selected;

    public NavList()
    {
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        BackColor = Theme.Surface;
        Cursor = Cursors.Hand;
    }

    public event EventHandler? SelectedChanged;

    public int SelectedIndex
    {
        get => _selected;
        set
        {
            // Setting the current value does nothing and raises no event; the value is not
            // range-checked.
            if (value == _selected) return;
            _selected = value;
            Invalidate();
            SelectedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public void Add(string icon, string text)
    {
        _items.Add((icon, text));
        Invalidate();
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
        base.OnMouseClick(e);
        // For y = 70, (70 - 14) / 46 = 1, the second item. The y >= Top0 test is needed because
        // integer division truncates toward zero, so y = 5 would otherwise give 0 and select the
        // first item. The 6 px gap below an item counts as that item.
        int index = (e.Y - Top0) / ItemHeight;
        if (e.Y >= Top0 && index < _items.Count) SelectedIndex = index;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        for (int i = 0; i < _items.Count; i++)
        {
            // Each item has a 12 px margin on each side and a 6 px gap below it.
            var item = new Rectangle(12, Top0 + i * ItemHeight, Width - 24, ItemHeight - 6);
            bool selected = i == _selected;
            if (selected)
            {
                using var fill = new SolidBrush(Color.FromArgb(70, Theme.Accent));
                using var path = Theme.RoundedRect(item, 8);
                g.FillPath(fill, path);
                using var bar = new SolidBrush(Theme.AccentLight);
                // The accent bar on the left edge is inset 8 px from the top and bottom.
                g.FillRectangle(bar, item.X, item.Y + 8, 3, item.Height - 16);
            }
            var colour = selected ? Theme.AccentLight : Theme.TextMuted;
            // The icon is text drawn in a 28 px column; the name starts 52 px in and ends in an
            // ellipsis when it is too long.
            TextRenderer.DrawText(g, _items[i].Icon, Theme.Subtitle, new Rectangle(item.X + 14, item.Y, 28, item.Height), colour,
                TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding);
            TextRenderer.DrawText(g, _items[i].Text, selected ? Theme.BodyBold : Theme.Body,
                new Rectangle(item.X + 52, item.Y, item.Width - 60, item.Height), selected ? Theme.Text : Theme.TextMuted,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
        }
    }
}

/// <summary>The surface-coloured card the pages sit on.</summary>
internal sealed class CardPanel : Panel
{
    public CardPanel()
    {
        BackColor = Theme.Surface;
        DoubleBuffered = true;
    }
}

/// <summary>A panel that paints without flicker (the window's header).</summary>
internal sealed class DoubleBufferedPanel : Panel
{
    public DoubleBufferedPanel()
    {
        DoubleBuffered = true;
        // Invalidates the whole surface on resize rather than only the newly exposed strip.
        ResizeRedraw = true;
    }
}
