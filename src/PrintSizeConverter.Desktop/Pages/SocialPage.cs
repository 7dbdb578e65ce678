using System.Drawing;

namespace PrintSizeConverter.Desktop;

/// <summary>The social-media size catalogue, filtered by platform and format, with a preview of the chosen size.</summary>
internal sealed class SocialPage : ToolPage
{
    /// <summary>
    /// Combo item i + 1 maps to Formats[i], so this order must match the items added at 635.
    /// </summary>
    private static readonly SocialFormat[] Formats = (SocialFormat[])Enum.GetValues(typeof(SocialFormat));

    private readonly ComboBox _platform, _format;
    private readonly TableView _list;
    private readonly CardPanel _detail;
    private readonly Label _name, _meta, _size, _note, _empty;
    private readonly SizePreview _preview;
    /// <summary>
    /// This needs a non-empty catalogue, because indexing an empty one throws during construction.
    /// </summary>
    private SocialMediaSize? _selected = SocialMediaSizes.All[0];

    public SocialPage(MainForm host) : base(host, L.T("SocialTitle"), L.T("SocialSubtitle", SocialMediaSizes.LastChecked))
    {
        // ----- filters -----
        var toolbar = new Panel { Dock = DockStyle.Top, Height = 46, BackColor = Theme.Background };
        var platformLabel = At(Caption(L.T("Platform")), 0, 13);
        _platform = Theme.MakeCombo(190);
        _platform.Location = new Point(platformLabel.Right + 8, 6);
        _platform.Items.Add(L.T("AllPlatforms"));
        foreach (var p in SocialMediaSizes.Platforms) _platform.Items.Add(p);
        _platform.SelectedIndex = 0;
        var formatLabel = At(Caption(L.T("Format")), _platform.Right + 18, 13);
        _format = Theme.MakeCombo(220);
        _format.Location = new Point(formatLabel.Right + 8, 6);
        _format.Items.Add(L.T("AllFormats"));
        foreach (var f in Formats) _format.Items.Add(SocialMediaSizes.GetDisplayName(f));
        _format.SelectedIndex = 0;
        _platform.SelectedIndexChanged += (_, _) => FillList();
        _format.SelectedIndexChanged += (_, _) => FillList();
        toolbar.Controls.AddRange([platformLabel, _platform, formatLabel, _format]);

        // ----- list -----
        var listCard = new CardPanel { Dock = DockStyle.Left, Width = 400, Padding = new Padding(4, 8, 4, 8) };
        var listScroll = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Theme.Surface };
        _list = new TableView { ShowHeader = false, RowHeight = 32, Location = new Point(0, 0) };
        _list.Columns.Add(new TableView.Column("", 1.2f, false, true));
        _list.Columns.Add(new TableView.Column("", 1.2f, true));
        _list.Columns.Add(new TableView.Column("", 0.8f, true));
        // The list is rebuilt so the highlight follows the click; FillList also refreshes the
        // detail.
        _list.RowClicked += (row, _) => { _selected = (SocialMediaSize)row.Tag!; FillList(); };
        listScroll.Controls.Add(_list);
        listScroll.Resize += (_, _) => _list.Width = listScroll.ClientSize.Width;
        listCard.Controls.Add(listScroll);

        // ----- detail -----
        _detail = new CardPanel { Dock = DockStyle.Fill, AutoScroll = true };
        _name = At(Theme.MakeLabel("", Theme.Big, Theme.Text), 22, 16);
        _meta = At(Theme.MakeLabel("", Theme.Body, Theme.TextMuted), 24, 60);
        _size = At(Theme.MakeLabel("", Theme.Medium, Theme.AccentLight), 22, 88);
        _size.Cursor = Cursors.Hand;
        _size.Click += (_, _) => Host.Copy(_size.Text);
        Host.Tips.SetToolTip(_size, L.T("ClickToCopy"));
        _note = At(Theme.MakeWrapLabel("", 400), 24, 126);
        _empty = At(Theme.MakeLabel(L.T("NoSocialSizes"), Theme.Body, Theme.TextMuted), 24, 20);
        _preview = new SizePreview { Centered = true };
        _detail.Controls.AddRange([_name, _meta, _size, _note, _empty, _preview]);
        _detail.Resize += (_, _) => LayoutDetail();

        AddBody(_detail, Spacer(DockStyle.Left, 16), listCard, Spacer(DockStyle.Top, 8), toolbar);
        // FillList ends with ShowDetail, so no separate call is needed.
        FillList();
    }

    private void FillList()
    {
        // Index 0 is "All platforms", so a platform name is read only for a real selection.
        var sizes = _platform.SelectedIndex > 0 ? SocialMediaSizes.For((string)_platform.SelectedItem) : SocialMediaSizes.All;
        if (_format.SelectedIndex > 0)
            sizes = sizes.Intersect(SocialMediaSizes.WithFormat(Formats[_format.SelectedIndex - 1])).ToList();
        // The current choice survives filtering only if still listed; otherwise the first listed
        // size is chosen, or null when nothing matches, which shows _empty.
        if (_selected is null || !sizes.Contains(_selected)) _selected = sizes.FirstOrDefault();

        var rows = new List<TableView.Row>();
        // GroupBy keeps platforms in the order they first appear in sizes.
        foreach (var platform in sizes.GroupBy(s => s.Platform))
        {
            rows.Add(new TableView.Row(platform.Key) { IsGroup = true });
            foreach (var s in platform)
                rows.Add(new TableView.Row(s.Name, Px(s.Size), s.AspectRatio.Describe())
                {
                    Tag = s, Highlight = s == _selected, Tooltip = s.Note
                });
        }
        _list.SetRows(rows);
        ShowDetail();
    }

    private void ShowDetail()
    {
        var s = _selected;
        _empty.Visible = s is null;
        foreach (Control c in new Control[] { _name, _meta, _size, _note, _preview }) c.Visible = s is not null;
        if (s is null) return;

        _name.Text = s.Name;
        _meta.Text = s.Platform + "  ·  " + L.T("RatioShort", s.AspectRatio.Describe());
        _size.Text = Px(s.Size);
        _note.Text = s.Note ?? "";
        _preview.WidthText = Int(s.Size.Width) + " px";
        _preview.HeightText = Int(s.Size.Height) + " px";
        _preview.Set(new SizePreview.Shape(s.Size.Width, s.Size.Height, s.Name, true, s.Format == SocialFormat.ProfilePicture));
        LayoutDetail();
    }

    private void LayoutDetail()
    {
        int width = _detail.ClientSize.Width;
        if (width < 200) return;
        // The note is measured at the wrapped width before _note.Bottom is read, so the preview
        // starts below its real height.
        _note.Size = TextRenderer.MeasureText(_note.Text, _note.Font, new Size(width - 48, 0), TextFormatFlags.WordBreak);
        // When there is no note, the preview sits directly under the size label.
        int top = (_note.Text.Length > 0 ? _note.Bottom : _size.Bottom) + 16;
        // The preview fills the rest of the card but is at least 240 px tall.
        _preview.Bounds = new Rectangle(22, top, width - 44, Math.Max(240, _detail.ClientSize.Height - top - 20));
    }
}
