using System.Globalization;

namespace PrintSizeConverter.Desktop;

/// <summary>Base of the pages: the title and subtitle above the page's body, and the helpers the pages share.</summary>
internal abstract class ToolPage : UserControl
{
    private readonly Panel _body = new() { Dock = DockStyle.Fill, BackColor = Theme.Background };

    protected ToolPage(MainForm host, string title, string subtitle)
    {
        Host = host;
        BackColor = Theme.Background;
        ForeColor = Theme.Text;
        Padding = new Padding(24, 16, 24, 16);
        var header = new Panel { Dock = DockStyle.Top, Height = 66, BackColor = Theme.Background };
        header.Controls.Add(At(Theme.MakeLabel(title, Theme.Medium, Theme.Text), 0, 0));
        header.Controls.Add(At(Theme.MakeLabel(subtitle, Theme.Body, Theme.TextMuted), 2, 34));
        Controls.Add(_body);
        Controls.Add(header);
    }

    public MainForm Host { get; }

    /// <summary>Called when the page is shown: the first field takes the focus.</summary>
    public void Activate() => SelectNextControl(null, true, true, true, true);

    /// <summary>Docks the controls in the order given: the first one fills what the others leave.</summary>
    protected void AddBody(params Control[] controls) => _body.Controls.AddRange(controls);

    protected static CardPanel InputCard(int width) => new() { Dock = DockStyle.Left, Width = width, AutoScroll = true };

    protected static T At<T>(T control, int x, int y) where T : Control
    {
        control.Location = new Point(x, y);
        return control;
    }

    protected static Label Heading(string text) => Theme.MakeLabel(text, Theme.Subtitle, Theme.Text);

    protected static Label Caption(string text) => Theme.MakeLabel(text, Theme.Small, Theme.TextMuted);

    protected static Panel Spacer(DockStyle dock, int size) =>
        new() { Dock = dock, Width = size, Height = size, BackColor = Theme.Background };

    /// <summary>An editable drop-down of the common print resolutions.</summary>
    protected static ComboBox MakeDpiCombo(int width, string text)
    {
        var combo = Theme.MakeEditableCombo(width);
        foreach (int dpi in PrintCalculator.CommonDpi) combo.Items.Add(dpi.ToString(CultureInfo.CurrentCulture));
        combo.Text = text;
        return combo;
    }

    protected static double ReadDpi(ComboBox combo, double fallback) => TryRead(combo, out double dpi) ? dpi : fallback;

    /// <summary>A number greater than zero, written the way the user's culture writes it.</summary>
    protected static bool TryRead(Control control, out double value) =>
        NumberParser.TryParse(control.Text, CultureInfo.CurrentCulture, out value) && value > 0;

    /// <summary>A whole number greater than zero.</summary>
    protected static bool TryReadInt(TextBox box, out int value)
    {
        bool whole = TryRead(box, out double number) && number == Math.Floor(number) && number <= int.MaxValue;
        value = whole ? (int)number : 0;
        return whole;
    }

    protected static void SelectOnFocus(TextBox box) => box.Enter += (_, _) => box.BeginInvoke(new Action(box.SelectAll));

    protected static string N(double value, int decimals = 2) => Units.FormatNumber(value, decimals);

    protected static string Int(long value) => value.ToString("#,0", CultureInfo.CurrentCulture);

    protected static string Px(PixelSize size) => Int(size.Width) + " × " + Int(size.Height) + " px";

    protected static string Dims(PhysicalSize size, LengthUnit unit) => size.ToString(unit);

    protected static string UnitName(LengthUnit unit) => L.T("Unit" + unit);

    protected static string CategoryName(PaperCategory category) => L.T("Category" + category);

    protected static string QualityName(PrintQuality quality) => L.T("Quality" + quality);

    /// <summary>Shows a two-state button as on (accent) or off.</summary>
    protected static void StyleToggle(Button button, bool on)
    {
        button.BackColor = on ? Theme.Accent : Theme.Surface;
        button.ForeColor = on ? Theme.Text : Theme.TextMuted;
    }
}
