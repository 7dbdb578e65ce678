/*
 * Builds a page with two linked calculators and a table of common aspect ratios. Typing a width
 * and height runs FindRatio, which shows the reduced ratio and a description. Changing the target
 * ratio or either new dimension runs ResizeToRatio, which fills in the other dimension from the
 * ratio. The _updating and _lastEditedHeight fields stop the code's own writes into the size boxes
 * from re-running the calculation or changing which side drives it. Clicking a table row puts its
 * ratio into the target box, and that box's TextChanged handler then runs ResizeToRatio.
 */
using System.Drawing;
using System.Globalization;

namespace PrintSizeConverter.Desktop;

internal sealed class RatioPage : ToolPage
{
    private readonly TextBox _width, _height;
    private readonly Label _ratio, _ratioSub;
    private readonly ComboBox _target;
    private readonly TextBox _newWidth, _newHeight;
    private readonly Label _resizeResult, _error;
    private readonly SizePreview _preview;
    private readonly TableView _common;
    /// <summary>
    /// True while ResizeToRatio writes into _newWidth or _newHeight; the box handlers check it so
    /// those writes don't start another calculation.
    /// </summary>
    private bool _updating;
    /// <summary>
    /// Records which size box the user typed in last: true means height drives width, false means
    /// width drives height. It starts false, so the default "1280" width drives at first.
    /// </summary>
    private bool _lastEditedHeight;

    public RatioPage(MainForm host) : base(host, L.T("RatioTitle"), L.T("RatioSubtitle"))
    {
        // ---- Find a ratio ----
        var find = InputCard(400);
        const int L0 = 22;
        // y is a running vertical cursor: each control is placed at y, then y moves down by the
        // row height, so inserting a row means shifting every offset below it.
        int y = 18;
        find.Controls.Add(At(Heading(L.T("FindRatio")), L0, y));
        y += 34;
        find.Controls.Add(At(Caption(L.T("Width")), L0, y));
        find.Controls.Add(At(Caption(L.T("Height")), L0 + 186, y));
        y += 18;
        _width = At(Theme.MakeTextBox(160, "1920"), L0, y);
        _height = At(Theme.MakeTextBox(160, "1080"), L0 + 186, y);
        find.Controls.Add(At(Theme.MakeLabel("×", Theme.Input, Theme.TextMuted), L0 + 166, y + 2));
        y += 40;
        _ratio = At(Theme.MakeLabel("", Theme.Big, Theme.AccentLight), L0 - 2, y);
        _ratio.Cursor = Cursors.Hand;
        _ratio.Click += (_, _) => Host.Copy(_ratio.Text);
        Host.Tips.SetToolTip(_ratio, L.T("ClickToCopy"));
        y += 46;
        _ratioSub = At(Theme.MakeLabel("", Theme.Small, Theme.TextMuted), L0, y);
        _ratioSub.MaximumSize = new Size(350, 0);

        // ---- Resize to a ratio ----
        y += 50;
        find.Controls.Add(At(Heading(L.T("Resize")), L0, y));
        y += 34;
        find.Controls.Add(At(Caption(L.T("Ratio")), L0, y));
        y += 18;
        _target = Theme.MakeEditableCombo(160);
        _target.Location = new Point(L0, y);
        // The combo lists every CommonAspectRatio key but stays editable, so any text that
        // AspectRatio.TryParse accepts also works.
        foreach (var entry in CommonAspectRatio.All) _target.Items.Add(entry.Key);
        _target.Text = "16:9";
        Host.Tips.SetToolTip(_target, L.T("RatioTip"));
        y += 40;
        find.Controls.Add(At(Caption(L.T("NewWidth")), L0, y));
        find.Controls.Add(At(Caption(L.T("NewHeight")), L0 + 186, y));
        y += 18;
        _newWidth = At(Theme.MakeTextBox(160, "1280"), L0, y);
        _newHeight = At(Theme.MakeTextBox(160, ""), L0 + 186, y);
        y += 40;
        _resizeResult = At(Theme.MakeLabel("", Theme.Medium, Theme.AccentLight), L0 - 2, y);
        _resizeResult.Cursor = Cursors.Hand;
        _resizeResult.Click += (_, _) => Host.Copy(_resizeResult.Text);
        Host.Tips.SetToolTip(_resizeResult, L.T("ClickToCopy"));
        y += 34;
        _error = At(Theme.MakeLabel("", Theme.Small, Theme.Danger), L0, y);
        y += 26;
        _preview = new SizePreview { Centered = true, Location = new Point(L0, y), Size = new Size(350, 170) };

        find.Controls.AddRange([_width, _height, _ratio, _ratioSub, _target, _newWidth, _newHeight,
            _resizeResult, _error, _preview]);

        foreach (var box in new[] { _width, _height, _newWidth, _newHeight }) SelectOnFocus(box);

        _width.TextChanged += (_, _) => FindRatio();
        _height.TextChanged += (_, _) => FindRatio();
        _target.TextChanged += (_, _) => ResizeToRatio();
        // Only a user edit changes the driving side; writes made while _updating is set are
        // ignored entirely, so the direction stays put.
        _newWidth.TextChanged += (_, _) => { if (!_updating) { _lastEditedHeight = false; ResizeToRatio(); } };
        _newHeight.TextChanged += (_, _) => { if (!_updating) { _lastEditedHeight = true; ResizeToRatio(); } };

        // ---- Common ratios ----
        var common = new CardPanel { Dock = DockStyle.Fill, AutoScroll = true };
        var head = At(Heading(L.T("CommonRatios")), 22, 18);
        var note = At(Theme.MakeLabel(L.T("CommonRatiosNote"), Theme.Small, Theme.TextMuted), 22, 44);

        _common = new TableView { RowHeight = 34, Location = new Point(18, 72) };
        _common.Columns.Add(new TableView.Column(L.T("ColRatio"), 0.6f, Bold: true));
        _common.Columns.Add(new TableView.Column(L.T("ColDecimal"), 0.5f, Numeric: true));
        _common.Columns.Add(new TableView.Column(L.T("ColExample"), 0.9f, Numeric: true));
        _common.Columns.Add(new TableView.Column(L.T("ColUse"), 3.0f));
        _common.SetRows(CommonAspectRatio.All.Select(c =>
        {
            // The example uses 1920 px as the reference for ratios of at least 1 and 1080 px
            // otherwise, then rounds the computed other side to whole pixels.
            int px = c.Ratio.Value >= 1 ? 1920 : 1080;
            string example = Int(px) + " × " + Int((long)Math.Round(c.Ratio.HeightFor(px)));
            return new TableView.Row(c.Key, c.Ratio.Value.ToString("0.###", CultureInfo.CurrentCulture),
                example, L.T("Ratio" + RatioKey(c.Key)))
            { Tag = c.Key, Tooltip = L.T("UseRatioTip") };
        }));
        _common.RowClicked += (row, _) =>
        {
            // Setting Text raises _target.TextChanged, so ResizeToRatio recomputes straight away.
            _target.Text = (string)row.Tag!;
            Host.ShowStatus(L.T("RatioChosen", (string)row.Tag!));
        };
        common.Controls.AddRange([head, note, _common]);

        // Keeps the table 36 px narrower than the card, an 18 px margin on each side to match its
        // X of 18, and never narrower than 300 px.
        common.Resize += (_, _) => _common.Width = Math.Max(300, common.ClientSize.Width - 36);

        AddBody(common, Spacer(DockStyle.Left, 16), find);
        // Both calculations run once so the labels show results for the default values before any
        // input.
        FindRatio();
        ResizeToRatio();
    }

    /// <summary>
    /// Turns a ratio key into text usable inside a localisation key; for example "16:9" becomes
    /// "16x9" and "1.85:1" becomes "1_85x1". FindRatio and the table both look up "Ratio" plus this
    /// text.
    /// </summary>
    internal static string RatioKey(string key) => key.Replace(':', 'x').Replace('.', '_');

    private void FindRatio()
    {
        // If either box fails to read as an integer, a dash and a prompt replace the result.
        if (!TryReadInt(_width, out int w) || !TryReadInt(_height, out int h))
        {
            _ratio.Text = "—";
            _ratioSub.Text = L.T("EnterPixels");
            return;
        }
        var ratio = AspectRatio.Of(w, h);
        string described = ratio.Describe();
        // Describe() prefixes approximate ratios with "≈". The big label drops that marker;
        // instead, the sub-label below shows the exact ratio when the marker was present.
        _ratio.Text = described.TrimStart('≈', ' ');

        var nearest = ratio.Nearest();
        // Builds the decimal value (at most four decimals), the orientation and, on a second line,
        // the use text of the nearest common ratio.
        _ratioSub.Text = (described.StartsWith("≈", StringComparison.Ordinal)
            ? L.T("ExactRatio", ratio.ToString()) + "  ·  " : "")
            + ratio.Value.ToString("0.####", CultureInfo.CurrentCulture) + " : 1  ·  "
            + (ratio.Orientation == Orientation.Portrait ? L.T("Portrait") : L.T("Landscape"))
            + "\n" + L.T("Ratio" + RatioKey(nearest.Key));
    }

    private void ResizeToRatio()
    {
        // Guards against re-entry, because _target.TextChanged calls this method without checking
        // _updating itself.
        if (_updating) return;
        if (!AspectRatio.TryParse(_target.Text, out var ratio))
        {
            _error.Text = L.T("EnterRatio");
            _resizeResult.Text = "—";
            _preview.Set(Array.Empty<SizePreview.Shape>());
            return;
        }
        _error.Text = "";
        // Set before writing to the other box and cleared in finally, so an early return or
        // exception still resets it; a flag left set would make every later edit be ignored.
        _updating = true;
        try
        {
            double newWidth, newHeight;
            // Only the side the user last edited is read. If it doesn't parse, the else branch
            // shows just the ratio's shape and leaves the other box untouched.
            if (_lastEditedHeight && TryRead(_newHeight, out newHeight))
            {
                newWidth = ratio.WidthFor(newHeight);
                _newWidth.Text = N(newWidth);
            }
            else if (!_lastEditedHeight && TryRead(_newWidth, out newWidth))
            {
                newHeight = ratio.HeightFor(newWidth);
                _newHeight.Text = N(newHeight);
            }
            else
            {
                _resizeResult.Text = "—";
                _preview.Set([new SizePreview.Shape(ratio.Width, ratio.Height, ratio.ToString(), true, false)]);
                return;
            }
            // For example, ratio 16:9 with new width 1280 gives height 1280 × 9 / 16 = 720 and
            // shows "1280 × 720".
            _resizeResult.Text = N(newWidth) + " × " + N(newHeight);
            _preview.Set([new SizePreview.Shape(ratio.Width, ratio.Height, ratio.ToString(), true, false)]);
        }
        finally { _updating = false; }
    }
}
