using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace PrintSizeConverter.Desktop;

/// <summary>
/// Custom-drawn preview that shows one or more sizes to scale.
/// </summary>
internal sealed class SizePreview : Control
{
    public sealed record Shape(double Width, double Height, string Label, bool Main = false, bool Round = false);
    public List<Shape> Shapes { get; } = new();

    public SizePreview()
    {
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        BackColor = Theme.Surface;
    }

    public bool Centered { get; set; }
    public string? WidthText { get; set; }
    public string? HeightText { get; set; }
    public string? DiagonalText { get; set; }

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

        int left = HeightText is not null ? 34 : 12;
        int bottom = WidthText is not null ? 30 : 12;
        int right = 12;

        double maxW = Shapes.Max(s => s.Width), maxH = Shapes.Max(s => s.Height);
        double scale = Math.Min((Width - left - right) / maxW, (Height - bottom - right) / maxH);
        float originX = Centered ? (float)((Width - left - right - maxW * scale) / 2 + left) : left;
        float bottomEdge = Centered ? (float)(Height - bottom - (Height - bottom - right - maxH * scale) / 2) : Height - bottom;

        RectangleF Map(Shape s)
        {
            float w = (float)(s.Width * scale), h = (float)(s.Height * scale);
            float x = Centered ? originX + (float)((maxW * scale - w) / 2) : originX;
            float y = Centered ? bottomEdge - (float)((maxH * scale + h) / 2) : bottomEdge - h;
            return new RectangleF(x, y, Math.Max(2, w), Math.Max(2, h));
        }

        foreach (var s in Shapes.Where(s => !s.Main).OrderByDescending(s => s.Width * s.Height))
        {
            var r = Map(s);
            using var pen = new Pen(Color.FromArgb(150, Theme.TextMuted), 1.2f) { DashStyle = DashStyle.Dash };
            if (s.Round) g.DrawEllipse(pen, r);
            else g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
            if (r.Width > 40 && r.Height > 22)
                TextRenderer.DrawText(g, s.Label, Theme.Small,
                    new Point((int)r.Right - TextRenderer.MeasureText(s.Label, Theme.Small).Width - 4, (int)r.Y + 4),
                    Theme.TextMuted, TextFormatFlags.NoPadding);
        }

        var main = Shapes.FirstOrDefault(s => s.Main);
        if (main is null) return;
        var m = Map(main);
        using (var fill = new SolidBrush(Color.FromArgb(60, Theme.Accent)))
        using (var pen = new Pen(Theme.AccentLight, 2))
        {
            if (main.Round) { g.FillEllipse(fill, m); g.DrawEllipse(pen, m); }
            else using (var path = Theme.RoundedRect(m, 3)) { g.FillPath(fill, path); g.DrawPath(pen, path); }
        }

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

        if (WidthText is not null)
            TextRenderer.DrawText(g, WidthText, Theme.Small,
                new Rectangle((int)m.X, (int)m.Bottom + 6, Math.Max(80, (int)m.Width), 18),
                Theme.TextMuted, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding);

        if (HeightText is not null)
        {
            var state = g.Save();
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            var sz = g.MeasureString(HeightText, Theme.Small);
            g.TranslateTransform(m.X - 6, m.Y + m.Height / 2 + sz.Width / 2);
            g.RotateTransform(-90);
            using var brush = new SolidBrush(Theme.TextMuted);
            g.DrawString(HeightText, Theme.Small, brush, 0, -sz.Height);
            g.Restore(state);
        }
    }
}
