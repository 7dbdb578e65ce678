using System.Drawing;

namespace PrintSizeConverter.Desktop;

/// <summary>Converts a length between every unit.</summary>
internal sealed class UnitsPage : ToolPage
{
    private readonly TextBox _value;
    private readonly ComboBox _unit, _dpi;
    private readonly Label _error;
    private readonly TableView _table;

    public UnitsPage(MainForm host) : base(host, L.T("UnitsTitle"), L.T("UnitsSubtitle"))
    {
        var input = InputCard(380);
        const int L0 = 22;
        int y = 18;
        input.Controls.Add(At(Heading(L.T("ConvertLength")), L0, y));
        y += 34;
        input.Controls.Add(At(Caption(L.T("Value")), L0, y));
        input.Controls.Add(At(Caption(L.T("Unit")), L0 + 176, y));
        y += 18;
        _value = At(Theme.MakeTextBox(150, "1"), L0, y);
        _unit = Theme.MakeCombo(150);
        _unit.Location = new Point(L0 + 176, y + 2);
        foreach (var u in Units.All) _unit.Items.Add(UnitName(u));
        _unit.SelectedIndex = Array.IndexOf(Units.All, LengthUnit.Inches);
        y += 42;
        input.Controls.Add(At(Caption(L.T("Resolution")), L0, y));
        y += 18;
        _dpi = At(MakeDpiCombo(150, "96"), L0, y);
        Host.Tips.SetToolTip(_dpi, L.T("DpiTip"));
        y += 42;
        _error = At(Theme.MakeLabel("", Theme.Small, Theme.Danger), L0, y);
        input.Controls.AddRange([_value, _unit, _dpi, _error]);

        SelectOnFocus(_value);
        _value.TextChanged += (_, _) => Recalculate();
        _unit.SelectedIndexChanged += (_, _) => Recalculate();
        _dpi.TextChanged += (_, _) => Recalculate();

        var result = new CardPanel { Dock = DockStyle.Fill, AutoScroll = true };
        _table = new TableView { Location = new Point(18, 56) };
        _table.Columns.Add(new TableView.Column(L.T("ColUnit"), 1.2f));
        _table.Columns.Add(new TableView.Column(L.T("ColValue"), 1f, Numeric: true, Bold: true));
        _table.RowClicked += (row, _) => Host.Copy((string)row.Tag!);
        result.Controls.AddRange([At(Heading(L.T("InEveryUnit")), 22, 18), _table]);
        result.Resize += (_, _) => _table.Width = Math.Max(300, result.ClientSize.Width - 36);

        AddBody(result, Spacer(DockStyle.Left, 16), input);
        Recalculate();
    }

    private void Recalculate()
    {
        if (!TryRead(_value, out double value))
        {
            _error.Text = L.T("EnterLength");
            _table.SetRows([]);
            return;
        }
        _error.Text = "";
        var from = Units.All[Math.Max(0, _unit.SelectedIndex)];
        double dpi = ReadDpi(_dpi, Units.ScreenDpi);
        _table.SetRows(Units.All.Select(u =>
        {
            string converted = Units.Format(Units.Convert(value, from, u, dpi), u);
            return new TableView.Row(UnitName(u), converted) { Tag = converted, Highlight = u == from, Tooltip = L.T("ClickToCopy") };
        }));
    }
}
