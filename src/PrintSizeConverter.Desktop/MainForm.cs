/*
 * Builds the application window: a banner header with a language picker, a bottom status bar, a
 * left navigation rail and a content panel holding six page controls, of which only one is visible
 * at a time. Selecting a navigation entry calls ShowPage, which hides the current page and shows
 * and activates the new one. Pages call back through Tips, ShowStatus and Copy. Picking another
 * language saves it, sets LanguageChanged and closes the window. On closing, LastState and
 * LastBounds record the window placement, so a new window can be opened with the same placement.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PrintSizeConverter.Desktop;

/// <summary>Main window: full-bleed banner header, navigation rail and content pages.</summary>
public sealed class MainForm : Form
{
    /// <summary>
    /// Shared with every page through the Tips property, so all tooltips use the same 400 ms delay.
    /// </summary>
    private readonly ToolTip _tips = new() { InitialDelay = 400 };
    /// <summary>
    /// Works as a one-shot timer: ShowStatus restarts it and Tick stops it, so a message stays
    /// visible for 3 s after the most recent call.
    /// </summary>
    private readonly System.Windows.Forms.Timer _statusTimer = new() { Interval = 3000 };

    private Image? _banner;
    private Panel _header = null!;
    private Panel _left = null!;
    private Panel _content = null!;
    private Label _status = null!;
    private NavList _nav = null!;
    private readonly List<ToolPage> _pages = new();
    /// <summary>
    /// A value of -1 means no page has been shown yet, so the first ShowPage has nothing to hide.
    /// </summary>
    private int _current = -1;

    /// <summary>True when the user picked another language (the UI is rebuilt afterwards).</summary>
    public bool LanguageChanged { get; private set; }

    /// <summary>Last window placement, used to restore it after a language-driven rebuild.</summary>
    public Rectangle LastBounds { get; private set; }

    public FormWindowState LastState { get; private set; }

    internal ToolTip Tips => _tips;

    public MainForm()
    {
        Text = L.T("WindowTitle");
        var workArea = Screen.PrimaryScreen?.WorkingArea ?? new Rectangle(0, 0, 1600, 1000);
        // The window fits inside the work area with a margin. For example, a 1920x1040 work area
        // gives min(1380, 1860) by min(900, 1000), which is 1380x900.
        Size = new Size(Math.Min(1380, workArea.Width - 60), Math.Min(900, workArea.Height - 40));
        MinimumSize = new Size(1200, 740);
        StartPosition = FormStartPosition.CenterScreen;
        BackColor = Theme.Background;
        ForeColor = Theme.Text;
        Font = Theme.Body;
        DoubleBuffered = true;
        // If the icon file cannot be loaded, the default form icon is kept.
        Icon = Theme.LoadIcon("app.ico") ?? Icon;
        _banner = Theme.LoadImage("chameleon.jpg");

        BuildHeader();
        BuildStatus();
        BuildLeft();

        _content = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Background };
        _pages.Add(new PaperPage(this));
        _pages.Add(new ImagePage(this));
        _pages.Add(new UnitsPage(this));
        _pages.Add(new ScreenPage(this));
        _pages.Add(new RatioPage(this));
        _pages.Add(new SocialPage(this));
        foreach (var page in _pages)
        {
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            _content.Controls.Add(page);
        }

        // Docking is applied from the last-added control to the first. The header therefore claims
        // the full width at the top, the status bar the full width at the bottom, the rail sits
        // between them and the content panel fills the rest.
        Controls.Add(_content);
        Controls.Add(_left);
        Controls.Add(_status);
        Controls.Add(_header);

        // Once the timer elapses, the status bar returns to the default hint.
        _statusTimer.Tick += (_, _) => { _status.Text = L.T("StatusHint"); _statusTimer.Stop(); };
        _status.Text = L.T("StatusHint");

        _nav.SelectedChanged += (_, _) => ShowPage(_nav.SelectedIndex);
        ShowPage(0);
        FormClosing += (_, _) =>
        {
            // A minimized state is stored as Normal, so the rebuilt window never opens minimized.
            // RestoreBounds gives the normal-size rectangle while the window is maximized.
            LastState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
            LastBounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
        };
    }

    private void ShowPage(int index)
    {
        // Reselecting the current page does nothing, so Activate is not called again.
        if (index == _current) return;
        if (_current >= 0) _pages[_current].Visible = false;
        _current = index;
        _pages[index].Visible = true;
        _pages[index].Activate();
    }

    private void BuildHeader()
    {
        _header = new DoubleBufferedPanel { Dock = DockStyle.Top, Height = 104, BackColor = Theme.Background };
        _header.Paint += (_, e) =>
        {
            var g = e.Graphics;
            // Gradient fade so the banner merges into the page background.
            if (_banner is not null)
            {
                int height = _header.Height;
                // The banner is scaled to the header height and keeps its aspect ratio. For
                // example, a 1200x400 image at a height of 104 becomes 1200 * 0.26 = 312 px wide.
                int width = (int)(_banner.Width * ((double)height / _banner.Height));
                // The image is anchored to the right edge of the header.
                var img = new Rectangle(_header.Width - width, 0, width, height);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(_banner, img);
                // The fade covers the left 55% of the image, for example (int)(312 * 0.55) = 171
                // px.
                var fade = new Rectangle(img.X, 0, (int)(width * 0.55), height);
                // The brush rectangle reaches one pixel past each side of the filled strip. The
                // strip then starts in the solid background colour and ends fully transparent,
                // without the gradient wrapping at its edges.
                using var brush = new LinearGradientBrush(
                    new Rectangle(fade.X - 1, 0, fade.Width + 2, height),
                    Theme.Background, Color.FromArgb(0, Theme.Background), LinearGradientMode.Horizontal);
                g.FillRectangle(brush, fade);
            }
            // Draws a faint separator along the bottom row of the header, in white at alpha 26.
            using var line = new Pen(Color.FromArgb(26, 255, 255, 255));
            g.DrawLine(line, 0, _header.Height - 1, _header.Width, _header.Height - 1);
        };
        // The banner position depends on the header width, so the whole header is repainted on
        // every resize.
        _header.Resize += (_, _) => _header.Invalidate();

        var title = Theme.MakeLabel("PrintSizeConverter", Theme.Title, Theme.AccentLight);
        title.Location = new Point(22, 14);
        var tagline = Theme.MakeLabel(L.T("Tagline"), Theme.Subtitle, Theme.TextMuted);
        tagline.Location = new Point(26, 60);
        _header.Controls.Add(title);
        _header.Controls.Add(tagline);

        var language = Theme.MakeCombo(130);
        foreach (var (_, native) in L.Languages) language.Items.Add(native);
        // FindIndex returns -1 for an unknown current code, which leaves no item selected. The
        // index is set before the SelectedIndexChanged handler is attached, so this does not
        // trigger a save.
        language.SelectedIndex = Array.FindIndex(L.Languages, l => l.Code == L.Current);
        var languageLabel = Theme.MakeLabel(L.T("Language"), Theme.Small, Theme.TextMuted);
        _tips.SetToolTip(language, L.T("Language"));

        void PositionHeaderControls()
        {
            int bannerWidth = _banner is null
                ? 0
                : (int)(_banner.Width * ((double)_header.Height / _banner.Height));
            // The combo's right edge goes to the left of 72% of the banner, but never left of x =
            // 300. For example, a 1140 px header with a 312 px banner gives keepFree = 1140 - 224
            // = 916 and a combo x of 786.
            int keepFree = _header.Width - (int)(bannerWidth * 0.72);
            language.Location = new Point(Math.Max(300, keepFree - language.Width), 38);
            languageLabel.Location = new Point(language.Left - languageLabel.Width - 8, 42);
            // The tagline wraps before the language label, with a minimum of 200 px. A height of 0
            // leaves its height unlimited.
            tagline.MaximumSize = new Size(Math.Max(200, languageLabel.Left - tagline.Left - 24), 0);
        }
        _header.Resize += (_, _) => PositionHeaderControls();
        PositionHeaderControls();

        language.SelectedIndexChanged += (_, _) =>
        {
            string code = L.Languages[language.SelectedIndex].Code;
            if (code != L.Current)
            {
                L.Save(code);
                LanguageChanged = true;
                // Close is deferred until the combo's event has finished. Callers read
                // LanguageChanged to rebuild the UI.
                BeginInvoke(Close);
            }
        };
        _header.Controls.Add(languageLabel);
        _header.Controls.Add(language);
    }

    private void BuildStatus()
    {
        _status = new Label
        {
            Dock = DockStyle.Bottom,
            Height = 28,
            BackColor = Theme.Surface,
            ForeColor = Theme.TextMuted,
            Font = Theme.Small,
            TextAlign = ContentAlignment.MiddleLeft,
            Padding = new Padding(14, 0, 0, 0),
            UseMnemonic = false
        };
    }

    private void BuildLeft()
    {
        _left = new Panel { Dock = DockStyle.Left, Width = 240, BackColor = Theme.Surface };
        _nav = new NavList { Dock = DockStyle.Fill };
        _nav.Add("▭", L.T("NavPaper"));
        _nav.Add("▣", L.T("NavImage"));
        _nav.Add("⇄", L.T("NavUnits"));
        _nav.Add("▢", L.T("NavScreen"));
        _nav.Add("◫", L.T("NavRatio"));
        _nav.Add("♥", L.T("NavSocial"));

        var site = Theme.MakeLabel("zenravia.com", Theme.Small, Theme.TextMuted);
        // This footer label opens its address in the default browser through shell execution.
        site.Dock = DockStyle.Bottom;
        site.AutoSize = false;
        site.Height = 30;
        site.TextAlign = ContentAlignment.MiddleCenter;
        site.Cursor = Cursors.Hand;
        site.Click += (_, _) =>
        {
            // Any failure to start the browser is swallowed, so the click simply has no effect.
            try { Process.Start(new ProcessStartInfo("https://zenravia.com/") { UseShellExecute = true }); }
            catch { /* no browser available */ }
        };
        // The footer is added last, so it docks to the bottom first and the navigation list fills
        // the space above it.
        _left.Controls.Add(_nav);
        _left.Controls.Add(site);
    }

    internal void ShowStatus(string message)
    {
        _status.Text = message;
        // Stopping before starting resets the interval, so each new message gets the full 3 s.
        _statusTimer.Stop();
        _statusTimer.Start();
    }

    internal void Copy(string text)
    {
        // Clipboard.SetText throws on empty text or when the clipboard is unavailable. Either case
        // shows the failure message instead of the copied text.
        try { Clipboard.SetText(text); ShowStatus(L.T("Copied", text)); }
        catch { ShowStatus(L.T("CopyFailed")); }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // These objects are not in the Controls collection, so base.Dispose would not release
            // them.
            _banner?.Dispose();
            _tips.Dispose();
            _statusTimer.Dispose();
        }
        base.Dispose(disposing);
    }
}
