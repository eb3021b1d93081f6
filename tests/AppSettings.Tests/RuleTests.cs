/*
 * Unit checks for the rules behind the editor: color parsing and writing under the html or RGB
 * switch, font and boolean shapes, readable names and code lists, where comments attach and which
 * type a row gets on loading, the binary preferences file, removable-drive paths, save extensions,
 * message switches, setting fields by name, sorting and toolbar separators. Tests that change
 * program-wide static switches put them back in finally blocks, because later tests read the same
 * state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class ConvertServiceTests
{
	[Fact]
	public void ColorsParseByTheChosenFormatAndStrictRefusesTheOther()
	{
		bool html = AppSettings.IsHtmlColor;
		try
		{
			AppSettings.IsHtmlColor = true;
			// In strict mode names and the chosen html format parse. The RGB form "1, 2, 3" parses
			// only without strict, as the next lines show.
			Assert.Equal(Color.Red, ConvertService.ParseColor("Red", true));
			Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ConvertService.ParseColor("#FF0000", true).ToArgb());
			Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), ConvertService.ParseColor("1, 2, 3").ToArgb());
			Assert.ThrowsAny<Exception>(() => ConvertService.ParseColor("NoColour", true));

			AppSettings.IsHtmlColor = false;
			// With RGB chosen, strict mode takes "1, 2, 3", and non-strict mode still reads the
			// html form.
			Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), ConvertService.ParseColor("1, 2, 3", true).ToArgb());
			Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ConvertService.ParseColor("#FF0000").ToArgb());
			Assert.False(ConvertService.CanParseColor("NoColour", false));
		}
		finally { AppSettings.IsHtmlColor = html; }
	}

	[Fact]
	public void ColorsAreWrittenByNameKnownNameOrFormat()
	{
		bool html = AppSettings.IsHtmlColor;
		try
		{
			AppSettings.IsHtmlColor = true;
			// Known and system colors are written by name. Other colors use the chosen format: (1,
			// 2, 3) becomes "#010203" with two hex digits per channel, or "1, 2, 3".
			Assert.Equal("Red", ConvertService.ToString(Color.Red));
			Assert.Equal("Control", ConvertService.ToString(SystemColors.Control));
			Assert.Equal("#010203", ConvertService.ToString(Color.FromArgb(1, 2, 3)));
			AppSettings.IsHtmlColor = false;
			Assert.Equal("1, 2, 3", ConvertService.ToString(Color.FromArgb(1, 2, 3)));
		}
		finally { AppSettings.IsHtmlColor = html; }
	}

	[Fact]
	public void FontShapeAndBooleanFallback()
	{
		Assert.True(ConvertService.CanParseFont("Arial, 9pt"));
		Assert.True(ConvertService.CanParseFont("Arial, 9.5pt, style=Bold"));
		// A font needs a name, a comma and a number before pt, with an optional style. "Arial 9pt"
		// has no comma and "Arial, pt" has no size.
		Assert.False(ConvertService.CanParseFont("Arial 9pt"));
		Assert.False(ConvertService.CanParseFont("Arial, pt"));

		Assert.True(ConvertService.ParseBoolean("TRUE"));
		// Booleans are read in any case, with surrounding spaces ignored, and only true and false
		// count, so "yes" and "1" fail.
		Assert.False(ConvertService.ParseBoolean(" false "));
		Assert.ThrowsAny<Exception>(() => ConvertService.ParseBoolean("yes"));
		Assert.False(ConvertService.CanParseBoolean("1"));
	}
}

public class CommonTests
{
	[Fact]
	public void NamesAreMadeReadable()
	{
		Assert.Equal("Max value width", Common.ModifyName("MaxValueWidth", true, true, true));
		// With the last argument false, later words keep their capital. Digits split off as words,
		// an all-capital run such as HTML stays joined to the next word, and underscores become
		// spaces.
		Assert.Equal("Max Value", Common.ModifyName("MaxValue", true, true, false));
		Assert.Equal("Item 2 size", Common.ModifyName("Item2Size", true, true, true));
		Assert.Equal("HTMLColor", Common.ModifyName("HTMLColor", true, true, true));
		Assert.Equal("data path", Common.ModifyName("data_path", true, true, true));
	}

	[Fact]
	public void CodesFileBesideTheConfigReplacesWords()
	{
		string path = Ui.WriteConfig("", "Codes.exe.config");
		// In a list named after the config: lines starting with ';' and blank lines are skipped, a
		// tab or a comma parts the code from its word, and the trailing '|' does not reach the
		// result. "max" matches "Max", and "Step" has no code, so it is unchanged.
		File.WriteAllLines(Path.Combine(Path.GetDirectoryName(path), "Codes.list"), new[] { "; a comment", "max\tMaximum", "", "min,Minimum|" });
		try
		{
			Common.ModifyForFilePath = path;
			Assert.True(Common.ModifyForCodes);
			Assert.Equal("Maximum count", Common.ModifyName("MaxCount", true, true, true));
			Assert.Equal("Minimum size", Common.ModifyName("MinSize", true, true, true));
			Assert.Equal("Step", Common.ModifyName("Step", true, true, true));

			// A config with no list beside it turns ModifyForCodes off.
			Common.ModifyForFilePath = Ui.WriteConfig("", "None.exe.config");
			Assert.False(Common.ModifyForCodes);
		}
		finally { Common.ModifyForCodes = false; }
	}
}

public class XmlListViewTests
{
	[Fact]
	public void CommentsGoToTheirRows()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig(
				"\t\t<add key=\"A\" value=\"1\" /><!-- same line -->\n" +
				"\t\t<add key=\"B\" value=\"2\" />\n\t\t<!-- next line -->\n" +
				"\t\t<add key=\"C\" value=\"3\" />\n\n" +
				"\t\t<!-- after a blank line -->\n\t\t<add key=\"D\" value=\"4\" />\n"));
			string[] comments = Ui.List.Items.Cast<ListViewItem>().Select(item => item.SubItems[2].Text.Trim()).ToArray();
			// A comment on the same line or on the next line goes to the row above. After a blank
			// line it goes to the row below instead, so C gets none.
			Assert.Equal(new[] { "same line", "next line", "", "after a blank line" }, comments);
		});
	}

	[Fact]
	public void TypesAreDetectedInOrder()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig(
				"\t\t<add key=\"Flag\" value=\"True\" />\n\t\t<add key=\"BorderColor\" value=\"Red\" />\n" +
				"\t\t<add key=\"WindowSize\" value=\"10, 20\" />\n\t\t<add key=\"TextFont\" value=\"Arial, 9pt\" />\n" +
				"\t\t<add key=\"Mode\" value=\"Slow\" /><!-- one from: Fast, Slow -->\n\t\t<add key=\"DataFolder\" value=\"data\" />\n" +
				"\t\t<add key=\"Digits\" value=\"12\" /><!-- Symbols -->\n\t\t<add key=\"Count\" value=\"12\" />\n" +
				"\t\t<add key=\"Ratio\" value=\"1.5\" />\n\t\t<add key=\"Title\" value=\"Red\" />\n"));
			// "Red" under BorderColor is a Color but under Title stays a String, so the key name
			// counts as well as the value. "12" with a "Symbols" comment stays a String.
			string[] types = { "Boolean", "Color", "Size", "Font", "Enum", "Folder", "String", "Integer", "Single", "String" };
			for (int i = 0; i < types.Length; i++)
			{
				Ui.List.SelectedIndex = i;
				Assert.Equal(types[i], Ui.Field(Ui.List, "itemType").ToString());
			}
		});
	}
}

public class ConfigTests
{
	[Fact]
	public void PreferencesRoundTripAndAnotherVersionLeavesTheDefaults()
	{
		string path = Path.Combine(Path.GetDirectoryName(Ui.WriteConfig("")), "Test.cfg");
		Config config = new Config();
		config.FileName = "/data/a.config";
		config.MenuLightFrom = 7;
		config.SaveChanged = false;
		config.MenuBaseColor = Color.FromArgb(1, 2, 3);
		config.Save(path);

		Config loaded = new Config();
		loaded.Load(path);
		Assert.Equal("/data/a.config", loaded.FileName);
		Assert.Equal(7, loaded.MenuLightFrom);
		Assert.False(loaded.SaveChanged);
		Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), loaded.MenuBaseColor.ToArgb());

		byte[] bytes = File.ReadAllBytes(path);
		// Changing the first byte makes the file read as another version. Load then keeps every
		// default: empty FileName, MenuLightFrom 120 and SaveChanged true.
		bytes[0] = 2;
		File.WriteAllBytes(path, bytes);
		Config other = new Config();
		other.Load(path);
		Assert.Equal("", other.FileName);
		Assert.Equal(120, other.MenuLightFrom);
		Assert.True(other.SaveChanged);
	}
}

public class MainFormRuleTests
{
	[Fact]
	public void RemovableDrivePathsAreStoredWithR()
	{
		string applicationPath = Paths.ApplicationPath, fileName = MainForm.config.FileName;
		bool inRemovable = AppSettings.InRemovable;
		try
		{
			Paths.ApplicationPath = "/media/stick/App";
			MainForm.config.FileName = "/media/stick/cfg/a.config";
			MainForm.config.InitialDirectory = "cfg";
			AppSettings.InRemovable = false;
			Ui.Call(typeof(MainForm), "ForSaveLoadConfig", false);
			Assert.Equal("/media/stick/cfg/a.config", MainForm.config.FileName);

			// Only with InRemovable set is a path on the program's drive stored with a leading
			// 'R'. InitialDirectory stays "cfg" either way.
			AppSettings.InRemovable = true;
			Ui.Call(typeof(MainForm), "ForSaveLoadConfig", false);
			Assert.Equal('R', MainForm.config.FileName[0]);
			Assert.Equal("cfg", MainForm.config.InitialDirectory);
		}
		finally
		{
			Paths.ApplicationPath = applicationPath;
			MainForm.config.FileName = fileName;
			MainForm.config.InitialDirectory = "";
			AppSettings.InRemovable = inRemovable;
		}
	}

	[Fact]
	public void SavedNamesGetTheConfigExtension()
	{
		using (SaveFileDialog dialog = new SaveFileDialog())
		{
			string[] names = { "app", "app.exe", "app.txt", "app.config" };
			// With the config filter, ".config" is added to "app"; "app.exe" gains ".config" even
			// under All files, while "app.txt" is kept as typed.
			int[] filters = { 1, 2, 2, 1 };
			string[] saved = { "app.config", "app.exe.config", "app.txt", "app.config" };
			for (int i = 0; i < names.Length; i++)
			{
				dialog.Filter = "Config files|*.config|All files|*.*";
				dialog.FileName = names[i];
				dialog.FilterIndex = filters[i];
				Ui.Call(typeof(MainForm), "TestForExtension", dialog);
				Assert.Equal(saved[i], Path.GetFileName(dialog.FileName));
			}
		}
	}
}

public class MessagingTests
{
	[Fact]
	public void WhatIsSentDependsOnNameListAndSwitches()
	{
		try
		{
			Messaging.OnlySupported = true;
			Messaging.ForFontsAlso = false;
			Messaging.MessageName = "Sudoku";
			// "Sudoku" is a supported name. Its "-LF" form sends only when ForFontsAlso is on, an
			// unknown name sends only once OnlySupported is off.
			Assert.True(Messaging.SendMessages);
			Messaging.MessageName = "Sudoku-LF";
			Assert.False(Messaging.SendMessages);
			Messaging.ForFontsAlso = true;
			Assert.True(Messaging.SendMessages);
			Messaging.MessageName = "Unknown-SF";
			Assert.False(Messaging.SendMessages);
			Messaging.OnlySupported = false;
			Assert.True(Messaging.SendMessages);
		}
		finally
		{
			Messaging.OnlySupported = AppSettings.OnlyInInner;
			Messaging.ForFontsAlso = AppSettings.ForFontsAlso;
		}
	}
}

public class AppSettingsTests
{
	[Fact]
	public void ValuesSetByTypeAndABadOneKeepsTheField()
	{
		DataIn folder = AppSettings.SavingFolder;
		int step = AppSettings.MovingStep;
		try
		{
			AppSettings.SetValue("SavingFolder", "appdata");
			Assert.Equal(DataIn.AppData, AppSettings.SavingFolder);
			// A value that does not parse keeps the field's old value. Names and enum values match
			// in any case ("appdata", "movingstep"), and an unknown field name raises nothing.
			AppSettings.SetValue("MovingStep", "twenty");
			Assert.Equal(step, AppSettings.MovingStep);
			AppSettings.SetValue("movingstep", "20");
			Assert.Equal(20, AppSettings.MovingStep);
			AppSettings.SetValue("NoSuchField", "1");
		}
		finally
		{
			AppSettings.SavingFolder = folder;
			AppSettings.MovingStep = step;
		}
		// Every "data" in the text becomes {0}.
		Assert.Equal(" ({0})", AppSettings.GetFormat(" (data)"));
		Assert.Equal("{0}: {0}", AppSettings.GetFormat("data: data"));
	}
}

public class ToolBarTests
{
	[Fact]
	public void LastColumnSortsByLoadOrder()
	{
		LVComparer comparer = new LVComparer();
		ListViewItemEx first = new ListViewItemEx("b", 0), second = new ListViewItemEx("a", 1);
		first.SubItems.Add("z");
		second.SubItems.Add("z");
		comparer.Column = 1;
		// Both last-column texts are "z", so load order decides and index 0 comes first. Column 0
		// compares "b" with "a", and Ascending false reverses that.
		Assert.True(comparer.Compare(first, second) < 0);
		comparer.Column = 0;
		Assert.True(comparer.Compare(first, second) > 0);
		comparer.Ascending = false;
		Assert.True(comparer.Compare(first, second) < 0);
		// Shift+click on the Name header sorts by column -1; a sort also compares an item with itself.
		comparer.Column = -1;
		Assert.Equal(0, comparer.Compare(first, first));
	}

	[Fact]
	public void SeparatorsStandOnlyBetweenVisibleGroups()
	{
		Ui.Run(() =>
		{
			ToolBarEx toolBar = new ToolBarEx();
			// ShowButtons has one flag per named button: A, B, C, D, E. The two empty names after
			// A give one separator, and with C and D hidden only one separator stands between B
			// and E.
			toolBar.ButtonNames = new[] { "A", "", "", "B", "", "C", "D", "", "E" };
			toolBar.ShowButtons = new[] { true, true, false, false, true };
			toolBar.CreateButtons();
			string shown = string.Join(" ", toolBar.Buttons.Cast<ToolBarButton>()
				.Select(button => button.Style == ToolBarButtonStyle.Separator ? "|" : button.Visible ? (string)button.Tag : "-"));
			Assert.Equal("A | B | - - E", shown);
			toolBar.Dispose();
		});
	}
}
