/*
 * Checks saving. Ctrl+S writes only the changed value, keeps the rest of the text and clears the
 * counts. Shift+F12 writes a copy with pending values and comments while the open file keeps them
 * unapplied. Ctrl+Shift+S saves under a new name, adding .config after ".exe", and makes that file
 * current. Opening another file with pending changes asks first: Cancel keeps them and No drops
 * them.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// The rows carry a same-line comment, a blank line and a comment on its own line, so the save
	/// tests can see that these survive.
	/// </summary>
	const string rows = "\t\t<add key=\"A\" value=\"1\" /><!-- first -->\n\n\t\t<!-- alone -->\n\t\t<add key=\"B\" value=\"2\" />\n";

	[Fact]
	public void SaveWritesTheChangedValuesAndKeepsTheRest()
	{
		string path = Ui.WriteConfig(rows);
		string before = File.ReadAllText(path);
		Ui.Run(() =>
		{
			Ui.Open(path);
			Ui.Edit(0, "10");
			Assert.True(Ui.Key(Keys.Control | Keys.S));
			Assert.Equal(Strings.GetString("Applied", 0), Ui.Status("Plus"));
			Assert.Equal(Strings.GetString("Changed", 0), Ui.Status("Info"));
		});
		// The whole text is compared, so any change besides this value fails the test.
		Assert.Equal(before.Replace("value=\"1\"", "value=\"10\""), File.ReadAllText(path));
	}

	[Fact]
	public void SaveCopyWritesPendingValuesAndTheDocumentKeepsThemUnapplied()
	{
		string path = Ui.WriteConfig(rows);
		string copy = Path.Combine(Path.GetDirectoryName(path), "Copy.config");
		Ui.Run(() =>
		{
			Ui.Open(path);
			Ui.Edit(1, "20");
			Ui.Answer(() => Ui.Key(Keys.Shift | Keys.F12), Ui.FileName(copy));
			Assert.Equal(Strings.GetString("Changed", 1), Ui.Status("Info"));
			Assert.True(Ui.Main.CanRestoreAll);
			Assert.EndsWith("[Test.exe.config]", Ui.Main.Text);
		});
		Assert.Contains("value=\"20\"", File.ReadAllText(copy));
		Assert.Contains("<!-- alone -->", File.ReadAllText(copy));
		Assert.DoesNotContain("value=\"20\"", File.ReadAllText(path));
	}

	[Fact]
	public void SaveAsWritesTheNewFileAndMakesItCurrent()
	{
		string path = Ui.WriteConfig(rows);
		string other = Path.Combine(Path.GetDirectoryName(path), "Other.exe");
		Ui.Run(() =>
		{
			Ui.Open(path);
			Ui.Answer(() => Ui.Key(Keys.Control | Keys.Shift | Keys.S), Ui.FileName(other));
			Assert.EndsWith("[Other.exe.config]", Ui.Main.Text);
			// The name "Other.exe" typed into the dialog is stored with ".config" added.
			Assert.Equal(other + ".config", MainForm.config.FileName);
		});
		Assert.Equal(File.ReadAllText(path), File.ReadAllText(other + ".config"));
	}

	[Fact]
	public void UnsavedChangesAreAskedForBeforeAnotherFileAndCancelKeepsThem()
	{
		string other = Ui.WriteConfig("\t\t<add key=\"Other\" value=\"1\" />\n");
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig(rows));
			Ui.Edit(0, "10");
			Ui.Answer(() => Ui.Key(Keys.Control | Keys.O), Ui.FileName(other), Ui.Reply(DialogResult.Cancel));
			Assert.Equal("10", Ui.Value(0));

			Ui.Answer(() => Ui.Key(Keys.Control | Keys.O), Ui.FileName(other), Ui.Reply(DialogResult.No));
			// After No, the other file's single row "Other" is shown.
			Assert.Equal("Other", Ui.List.Items[0].Text);
		});
	}
}
