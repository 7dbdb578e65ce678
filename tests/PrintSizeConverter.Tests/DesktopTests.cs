using System.Drawing;
using System.Globalization;
using System.Reflection;
using PrintSizeConverter.Desktop;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrintSizeConverter.Tests;

/// <summary>Each job through the real MainForm and its pages, shown on the display (run under xvfb-run).</summary>
public sealed class DesktopTests : IDisposable
{
    private static readonly string ChoiceFile =
        (string)typeof(L).GetField("_choiceFile", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;

    private readonly string? _savedChoice = File.Exists(ChoiceFile) ? File.ReadAllText(ChoiceFile) : null;
    private readonly MainForm _form;

    public DesktopTests()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-GB");
        L.Save("en");
        _form = new MainForm();
        _form.Show();
    }

    public void Dispose()
    {
        _form.Dispose();
        if (_savedChoice is null) File.Delete(ChoiceFile);
        else File.WriteAllText(ChoiceFile, _savedChoice);
    }

    private static T Get<T>(object owner, string field) =>
        (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(owner)!;

    private TPage Open<TPage>() where TPage : ToolPage
    {
        var pages = Get<List<ToolPage>>(_form, "_pages");
        Get<NavList>(_form, "_nav").SelectedIndex = pages.FindIndex(p => p is TPage);
        return (TPage)pages.Single(p => p is TPage);
    }

    private static List<TableView.Row> Rows(TableView table) => Get<List<TableView.Row>>(table, "_rows");

    private static void Click(Control control, int y) =>
        typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(control, [new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0)]);

    private static void ClickRow(TableView table, Func<TableView.Row, bool> which) =>
        Click(table, (Rows(table).FindIndex(r => which(r)) + (table.ShowHeader ? 1 : 0)) * table.RowHeight + 5);

    private static string Status(MainForm form) => Get<Label>(form, "_status").Text;

    [Fact]
    public void StartShowsSixPagesThePaperPageAndTheHint()
    {
        var pages = Get<List<ToolPage>>(_form, "_pages");
        Assert.Equal(6, pages.Count);
        Assert.True(pages[0] is PaperPage && pages[0].Visible);
        Assert.Equal("Click a result or a table row to copy it.", Status(_form));
        Click(Get<NavList>(_form, "_nav"), 14 + 2 * 46 + 20);
        Assert.True(pages[2] is UnitsPage && pages[2].Visible && !pages[0].Visible);
    }

    [Fact]
    public void PaperSearchFilterPickOrientationAndPixels()
    {
        var page = Open<PaperPage>();
        var list = Get<TableView>(page, "_list");
        Get<ComboBox>(page, "_category").SelectedIndex = 1 + (int)PaperCategory.Envelope;
        Assert.All(Rows(list), r => Assert.Equal(PaperCategory.Envelope, ((PaperSize)r.Tag!).Category));
        Get<ComboBox>(page, "_category").SelectedIndex = 0;
        Get<TextBox>(page, "_search").Text = "US Letter";
        Assert.Equal(new[] { "Letter" }, Rows(list).Where(r => !r.IsGroup).Select(r => r.Cells[0]));

        ClickRow(list, r => r.Cells[0] == "Letter");
        Get<Button>(page, "_landscape").PerformClick();
        Get<ComboBox>(page, "_dpi").Text = "150";
        Assert.Equal("Letter", Get<Label>(page, "_name").Text);
        var values = Rows(Get<TableView>(page, "_values"));
        Assert.Equal("279.4 mm", values[0].Cells[1]);
        Assert.Equal(new[] { "Pixels at 150 DPI", "1,650 px", "1,275 px" }, values.Last().Cells);
    }

    [Fact]
    public void ImagePrintSizePixelsNeededAndPapers()
    {
        var page = Open<ImagePage>();
        var table = Get<TableView>(page, "_table");
        string[] Paper(string name) => Rows(table).Single(r => r.Cells[0] == name).Cells;
        Assert.Equal("33.87 × 25.4 cm", Get<Label>(page, "_printSize").Text);
        Assert.Equal("2,362 × 3,543 px", Get<Label>(page, "_needResult").Text);
        Assert.Equal(new[] { "363", "Excellent" }, Paper("A4").Skip(2).Take(2));

        Get<ComboBox>(page, "_fit").SelectedIndex = 1;
        Assert.Equal("342", Paper("A4")[2]);
        Get<TextBox>(page, "_margin").Text = "60";
        Assert.Equal("Margins larger than the page", Paper("A6")[4]);

        Get<TextBox>(page, "_width").Text = "";
        Assert.Equal("Enter a width and a height in whole pixels.", Get<Label>(page, "_error").Text);
        Assert.Empty(Rows(table));
    }

    [Fact]
    public void UnitsConvertsIntoEveryUnitAndRefusesBadInput()
    {
        var page = Open<UnitsPage>();
        var table = Get<TableView>(page, "_table");
        Get<TextBox>(page, "_value").Text = "2½";
        Assert.Equal(new[] { "63.5 mm", "6.35 cm", "2.5 in", "180 pt", "15 pc", "240 px" }, Rows(table).Select(r => r.Cells[1]));
        Get<ComboBox>(page, "_dpi").Text = "300";
        Assert.Equal("750 px", Rows(table).Last().Cells[1]);

        Get<TextBox>(page, "_value").Text = "210";
        Get<ComboBox>(page, "_unit").SelectedIndex = 0;
        Assert.Equal("8.27 in", Rows(table)[2].Cells[1]);
        Assert.True(Rows(table)[0].Highlight);

        Get<TextBox>(page, "_value").Text = "0";
        Assert.Equal("Enter a length greater than zero.", Get<Label>(page, "_error").Text);
        Assert.Empty(Rows(table));
    }

    [Fact]
    public void ScreenPresetGivesTheDensityAndABadDiagonalTheMessage()
    {
        var page = Open<ScreenPage>();
        Get<ComboBox>(page, "_preset").SelectedIndex = 1;
        Get<ComboBox>(page, "_diagonal").Text = "24";
        Assert.Equal("1920", Get<TextBox>(page, "_width").Text);
        Assert.Equal("91.8 PPI", Get<Label>(page, "_ppi").Text);

        Get<ComboBox>(page, "_diagonal").Text = "0";
        Assert.Equal("Enter the pixels in whole numbers and a diagonal in inches.", Get<Label>(page, "_error").Text);
        Assert.Equal("—", Get<Label>(page, "_ppi").Text);
    }

    [Fact]
    public void RatioFindsResizesAndTakesACommonRatio()
    {
        var page = Open<RatioPage>();
        Get<TextBox>(page, "_width").Text = "1366";
        Get<TextBox>(page, "_height").Text = "768";
        Assert.Equal("16:9", Get<Label>(page, "_ratio").Text);
        Assert.StartsWith("Exactly 683:384", Get<Label>(page, "_ratioSub").Text);

        Get<ComboBox>(page, "_target").Text = "4:3";
        Get<TextBox>(page, "_newWidth").Text = "800";
        Assert.Equal("600", Get<TextBox>(page, "_newHeight").Text);
        Get<TextBox>(page, "_newHeight").Text = "300";
        Assert.Equal("400", Get<TextBox>(page, "_newWidth").Text);

        ClickRow(Get<TableView>(page, "_common"), r => (string)r.Tag! == "21:9");
        Assert.Equal("21:9", Get<ComboBox>(page, "_target").Text);
        Assert.Equal("700 × 300", Get<Label>(page, "_resizeResult").Text);
    }

    [Fact]
    public void SocialFiltersSelectsAndPreviews()
    {
        var page = Open<SocialPage>();
        var list = Get<TableView>(page, "_list");
        var platform = Get<ComboBox>(page, "_platform");
        var format = Get<ComboBox>(page, "_format");
        platform.SelectedItem = "Instagram";
        Assert.Equal(6, Rows(list).Count(r => !r.IsGroup));
        ClickRow(list, r => r.Cells[0] == "Story");
        Assert.Equal("1,080 × 1,920 px", Get<Label>(page, "_size").Text);
        Assert.Contains("9:16", Get<Label>(page, "_meta").Text);
        ClickRow(list, r => r.Cells[0] == "Profile picture");
        Assert.True(Get<SizePreview>(page, "_preview").Shapes.Single().Round);

        platform.SelectedIndex = 0;
        format.SelectedItem = "Cover / banner";
        Assert.Equal(5, Rows(list).Count(r => !r.IsGroup));
        platform.SelectedItem = "X";
        format.SelectedItem = "Pin";
        Assert.Empty(Rows(list));
        Assert.True(Get<Label>(page, "_empty").Visible);
    }

    [Fact]
    public void LanguageSwitchClosesAndReopensInFrenchWhereTheWindowWas()
    {
        var bounds = new Rectangle(40, 30, 1250, 780);
        _form.Bounds = bounds;
        Get<Panel>(_form, "_header").Controls.OfType<ComboBox>().Single().SelectedIndex = 1;
        Application.DoEvents();
        Assert.True(_form.LanguageChanged);
        Assert.False(_form.Visible);
        Assert.Equal(bounds, _form.LastBounds);
        Assert.Equal("fr", File.ReadAllText(ChoiceFile));

        using var reopened = new MainForm();
        Assert.Equal("Cliquez sur un résultat ou une ligne de tableau pour le copier.", Status(reopened));
        reopened.Show();
        Get<Panel>(reopened, "_header").Controls.OfType<ComboBox>().Single().SelectedIndex = 0;
        Assert.Equal("en", L.Current);
    }

    [Fact]
    public void ClickingAResultCopiesItAndSaysSo()
    {
        var page = Open<UnitsPage>();
        ClickRow(Get<TableView>(page, "_table"), r => r.Cells[0] == "Millimeters");
        Assert.Equal("Copied: 25.4 mm", Status(_form));
        Assert.Equal("25.4 mm", Clipboard.GetText());
    }
}
