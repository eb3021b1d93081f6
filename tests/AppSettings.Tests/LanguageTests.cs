/*
 * Checks that switching language relabels everything at once. Ctrl+2 selects English and Ctrl+1
 * Russian, and each switch changes the first column header, the Copy colors menu item and the
 * first toolbar tooltip, and rewrites the Info status. The English item in the Language submenu
 * acts like its key.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class LanguageTests
{
	[Fact]
	public void CtrlDigitsRelabelMenuColumnsAndTooltips()
	{
		Ui.Run(() =>
		{
			ToolBar toolBar = (ToolBar)Ui.Field(Ui.Main, "toolBar");
			MenuItemEx copyColors = Ui.List.ContextMenu.MenuItems.Cast<MenuItemEx>().First(item => item.Name == "CopyColors");

			Assert.True(Ui.Key(Keys.Control | Keys.D2));
			Assert.Equal("English", Strings.Language);
			Assert.Equal("Name", Ui.List.Columns[0].Text);
			Assert.Equal("Copy colors", copyColors.Text);
			// The toolbar shows the tip passed through Strings.GetShownTip, not the raw ToolTips
			// entry.
			Assert.Equal(Strings.GetShownTip("Open file (Ctrl + O)"), toolBar.Buttons[0].ToolTipText);

			Assert.True(Ui.Key(Keys.Control | Keys.D1));
			Assert.Equal("Russian", Strings.Language);
			Assert.Equal(StringsRussian.Name, Ui.List.Columns[0].Text);
			Assert.Equal(StringsRussian.CopyColors, copyColors.Text);
			Assert.Equal(Strings.GetShownTip(StringsRussian.ToolTips[0]), toolBar.Buttons[0].ToolTipText);
			Assert.Equal(string.Format(StringsRussian.Changed, 0), Ui.Status("Info"));

			MenuItemEx language = Ui.List.ContextMenu.MenuItems.Cast<MenuItemEx>().First(item => item.Name == "Language");
			language.MenuItems.Cast<MenuItemEx>().First(item => item.Name == "English").PerformClick();
			Assert.Equal("Name", Ui.List.Columns[0].Text);
		});
	}
}
