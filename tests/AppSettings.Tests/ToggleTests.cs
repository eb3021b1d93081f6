/*
 * Checks three ways of switching boolean settings. Toolbar toggle buttons and Ctrl keys switch the
 * same settings, and a context-menu check item and Alt keys switch others. ShowEnums decides
 * whether a "one from" row gets an enum editor. Every switch is undone before the loop moves on,
 * so the settings end as they began.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class ToggleTests
{
	static ToolBarButton Button(string name)
	{
		// A button is found by the setting name stored in its Tag, and First throws if no button
		// carries that name.
		return ((ToolBar)Ui.Field(Ui.Main, "toolBar")).Buttons.Cast<ToolBarButton>().First(button => (string)button.Tag == name);
	}

	[Fact]
	public void ToolbarCheckButtonsAndCtrlKeysSwitchTheSameSettings()
	{
		Ui.Run(() =>
		{
			ToolBar toolBar = (ToolBar)Ui.Field(Ui.Main, "toolBar");
			string[] names = { "SaveChanged", "ValidateNew", "FormatColor", "IsHtmlColor", "ColorPanel", "FontsPanel" };
			Keys[] keys = { Keys.Control | Keys.N, Keys.Control | Keys.V, Keys.Shift | Keys.Control | Keys.V, Keys.Control | Keys.H, Keys.Control | Keys.C, Keys.Control | Keys.F };
			for (int i = 0; i < names.Length; i++)
			{
				ToolBarButton button = Button(names[i]);
				Assert.Equal(ToolBarButtonStyle.ToggleButton, button.Style);
				bool value = (bool)AppSettings.GetField(names[i]);
				Assert.Equal(value, button.Pushed);

				Assert.True(Ui.Key(keys[i]));
				Assert.Equal(!value, (bool)AppSettings.GetField(names[i]));
				Assert.Equal(!value, button.Pushed);
				// The status line shows the name in Common.ModifyName's display form, then ": "
				// and the new value, for example ": False".
				Assert.Equal(Common.ModifyName(names[i], true, true, true) + ": " + !value, Ui.Status("Text"));

				// Setting Pushed before raising OnButtonClick imitates the state change of a real
				// click, and the setting is expected to follow the button back to its old value.
				button.Pushed = value;
				Ui.Call(toolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(button));
				Assert.Equal(value, (bool)AppSettings.GetField(names[i]));
			}
		});
	}

	[Fact]
	public void MenuCheckItemsAndAltKeysSwitchTheirSettings()
	{
		Ui.Run(() =>
		{
			ContextMenu menu = Ui.List.ContextMenu;
			MenuItemEx copyColors = menu.MenuItems.Cast<MenuItemEx>().First(item => item.Name == "CopyColors");
			bool copy = AppSettings.CopyColors;
			// Checked is compared only after OnPopup, since the test expects the check mark to
			// match the setting once the menu pops up.
			Ui.Call(menu, "OnPopup", System.EventArgs.Empty);
			Assert.Equal(copy, copyColors.Checked);
			copyColors.PerformClick();
			Assert.Equal(!copy, AppSettings.CopyColors);
			Ui.Call(menu, "OnPopup", System.EventArgs.Empty);
			Assert.Equal(!copy, copyColors.Checked);
			// The second click restores CopyColors for the loop below.
			copyColors.PerformClick();

			string[] names = { "MovingKeys", "FolderBrowser", "RelativePaths", "SendValues", "OnlyInInner", "ForFontsAlso", "ShowEnums", "ShowSymbols" };
			Keys[] keys = { Keys.M, Keys.F, Keys.R, Keys.P, Keys.I, Keys.O, Keys.E, Keys.S };
			for (int i = 0; i < names.Length; i++)
			{
				bool value = (bool)AppSettings.GetField(names[i]);
				Assert.True(Ui.Key(Keys.Alt | keys[i]));
				Assert.Equal(!value, (bool)AppSettings.GetField(names[i]));
				Ui.Key(Keys.Alt | keys[i]);
				Assert.Equal(value, (bool)AppSettings.GetField(names[i]));
			}
			// Messaging.OnlySupported must follow OnlyInInner after each Alt+I, in both
			// directions.
			Ui.Key(Keys.Alt | Keys.I);
			Assert.Equal(AppSettings.OnlyInInner, Messaging.OnlySupported);
			Ui.Key(Keys.Alt | Keys.I);
			Assert.Equal(AppSettings.OnlyInInner, Messaging.OnlySupported);
		});
	}

	[Fact]
	public void ShowEnumsDecidesTheEditorOfAOneFromRow()
	{
		Ui.Run(() =>
		{
			// The "one from:" comment lists the values that make this row an enum row.
			Ui.Open(Ui.WriteConfig("\t\t<add key=\"Mode\" value=\"Fast\" /><!-- one from: Fast, Slow -->\n"));
			Ui.List.SelectedIndex = 0;
			Assert.True(Ui.List.CurrentIsEnum);
			// Alt+E switches ShowEnums, and CurrentIsEnum flips with it each time.
			Ui.Key(Keys.Alt | Keys.E);
			Assert.False(Ui.List.CurrentIsEnum);
			Ui.Key(Keys.Alt | Keys.E);
			Assert.True(Ui.List.CurrentIsEnum);
		});
	}
}
