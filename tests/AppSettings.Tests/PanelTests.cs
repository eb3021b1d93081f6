/*
 * Checks the side panels that the main window shows for a selected setting: a color panel for a
 * color value and a font panel for a font value. Each test opens a new temporary config in the one
 * shared main window, selects a row, drives the panel through its methods or buttons, and reads
 * the row's value text back through Ui.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

public class PanelTests
{
	[Fact]
	public void ColorPanelSetsTheColorOfAColorRow()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig("\t\t<add key=\"Title\" value=\"Hello\" />\n\t\t<add key=\"BackColor\" value=\"White\" />\n"));
			// The panel is a private field read through reflection; row 1 is BackColor, so
			// selecting it shows the panel set to White.
			ColorSelector colors = (ColorSelector)Ui.Field(Ui.Main, "colors");
			Ui.List.SelectedIndex = 1;
			Assert.True(colors.Visible);
			Assert.Equal(Color.White, colors.Color);

			colors.Color = Color.Red;
			colors.ApplyCurrentColor(colors.Color);
			Assert.Equal("Red", Ui.Value(1));
			Assert.Equal(Strings.GetString("Changed", 1), Ui.Status("Info"));

			// With the row deselected the panel stays, and a pick changes nothing.
			Ui.List.Items[1].Selected = false;
			Assert.True(colors.Visible);
			colors.ApplyCurrentColor(Color.Blue);
			Assert.Equal("Red", Ui.Value(1));

			// A double-click before any cell was selected (the click was a Ctrl+click) applies nothing.
			ColorSelector fresh = new ColorSelector();
			// Ui.Call invokes the protected handlers directly; the test passes only if neither
			// throws, because Run rethrows any exception.
			Ui.Call(fresh, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 0));
			Ui.Call(fresh, "OnDoubleClick", System.EventArgs.Empty);
			fresh.Dispose();

			Ui.List.SelectedIndex = 0;
			Assert.False(colors.Visible);
			Ui.Main.RestoreAll();
		});
	}

	[Fact]
	public void FontsPanelAppliesAndResetsTheFontOfAFontRow()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig("\t\t<add key=\"TextFont\" value=\"Arial, 9pt\" />\n"));
			FontSelector fonts = (FontSelector)Ui.Field(Ui.Main, "fonts");
			Ui.List.SelectedIndex = 0;
			Assert.True(fonts.Visible);

			Font font = new Font(FontFamily.GenericSerif, 12, FontStyle.Bold);
			fonts.Font = font;
			((Button)Ui.Field(fonts, "buttonApply")).PerformClick();
			Assert.Equal(ConvertService.ToString(fonts.Font), Ui.Value(0));
			Assert.Contains("12pt", Ui.Value(0));

			// A size that is no number keeps the size of the font last set.
			((TextBox)Ui.Field(fonts, "valueSize")).Text = "big";
			((Button)Ui.Field(fonts, "buttonApply")).PerformClick();
			Assert.Contains("12pt", Ui.Value(0));

			((TextBox)Ui.Field(fonts, "valueSize")).Text = "20";
			((Button)Ui.Field(fonts, "buttonReset")).PerformClick();
			// Reset returns to the font last applied, 12 points, so the 20 typed into the size box
			// is not used.
			Assert.Equal(12, fonts.Font.SizeInPoints);
			Ui.Main.RestoreAll();
		});
	}
}
