/*
 * Checks value cells whose font comes from another row through a "used font:" comment. Alt+V
 * toggles SetValuesFont, which moves Symbol's value between its own 9pt and ListFont's 12pt.
 * Shift+Ctrl+F and L jump from the using row to the font row and back, and Shift+Ctrl+C brings in
 * the font row's new size.
 */
using System.Windows.Forms;
using Xunit;

public class FontLinkTests
{
	[Fact]
	public void ValueFontsFollowTheirUsedFontRows()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig(
				"\t\t<add key=\"ListFont\" value=\"Arial, 12pt\" />\n" +
				"\t\t<add key=\"Symbol\" value=\"A\" /><!-- used font: ListFont -->\n"));
			ListViewItem.ListViewSubItem symbol = Ui.List.Items[1].SubItems[1];
			Assert.False(AppSettings.SetValuesFont);
			Assert.Equal(9, symbol.Font.SizeInPoints);

			Assert.True(Ui.Key(Keys.Alt | Keys.V));
			Assert.Equal(12, symbol.Font.SizeInPoints);

			// With no current row the keys change nothing, and the program's handler takes the error.
			Assert.Equal(-1, Ui.List.SelectedIndex);
			foreach (Keys key in new[] { Keys.F, Keys.L, Keys.C })
				Assert.True(Ui.Key(Keys.Shift | Keys.Control | key));
			Assert.Equal(-1, Ui.List.SelectedIndex);
			Assert.Equal(12, symbol.Font.SizeInPoints);

			Ui.List.SelectedIndex = 1;
			Assert.True(Ui.Key(Keys.Shift | Keys.Control | Keys.F));
			// Shift+Ctrl+F moves from Symbol to row 0, the ListFont row it names.
			Assert.Equal(0, Ui.List.SelectedIndex);
			Ui.Key(Keys.Shift | Keys.Control | Keys.L);
			Assert.Equal(1, Ui.List.SelectedIndex);

			Ui.Edit(0, "Arial, 14pt");
			Ui.List.SelectedIndex = 1;
			Ui.Key(Keys.Shift | Keys.Control | Keys.C);
			Assert.Equal(14, symbol.Font.SizeInPoints);

			Ui.Key(Keys.Alt | Keys.V);
			Assert.Equal(9, symbol.Font.SizeInPoints);
			Ui.Main.RestoreAll();
		});
	}
}
