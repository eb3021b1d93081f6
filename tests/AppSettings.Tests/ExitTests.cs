/*
 * Covers leaving the program. The .config association writes an "Open_with_AppSettings" shell
 * command that quotes the program path and "%l", and removes the key again when AssociateIt is
 * false. With pending changes, Alt+F4 asks first: Cancel keeps the program running and writes no
 * preferences, while No closes without saving values but writes preferences, which InitProgram
 * reads back.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

public class ExitTests
{
	[Fact]
	public void AssociationIsWrittenAndRemoved()
	{
		string command = Path.Combine(Program.GetExtensionName(".config"), "shell", "Open_with_AppSettings", "command");
		try
		{
			AppSettings.AssociateIt = true;
			Program.AssociateIt();
			using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(command))
				Assert.Equal("\"" + Paths.FullProgramPath + "\" \"%l\"", key.GetValue(null));
		}
		finally
		{
			AppSettings.AssociateIt = false;
			Program.AssociateIt();
		}
		Assert.Null(Registry.ClassesRoot.OpenSubKey(command));
	}

	[Fact]
	public void AltF4AsksForChangesThenSavesPreferencesThatTheNextStartReads()
	{
		string path = Ui.WriteConfig("\t\t<add key=\"A\" value=\"1\" />\n");
		Ui.Run(() =>
		{
			Ui.Open(path);
			Ui.Edit(0, "2");
			Ui.Answer(() => Ui.Key(Keys.Alt | Keys.F4), Ui.Reply(DialogResult.Cancel));
			Assert.False(Program.IsClosing);
			Assert.False(File.Exists(Paths.PreferencesPath));

			Ui.Key(Keys.Control | Keys.N);
			Assert.False(AppSettings.SaveChanged);
			Ui.Key(Keys.Control | Keys.D3);
			Ui.Answer(() => Ui.Key(Keys.Alt | Keys.F4), Ui.Reply(DialogResult.No));
			Assert.True(Program.IsClosing);
			Assert.True(File.Exists(Paths.PreferencesPath));
			// Answering No left the file with its original value.
			Assert.Contains("value=\"1\"", File.ReadAllText(path));

			// The next start reads them back.
			AppSettings.SaveChanged = true;
			// These are set to other values first, so the asserts below can pass only by reading
			// the saved preferences.
			Strings.Language = "English";
			MainForm.config = new Config();
			Paths.FirstTime = false;
			Assert.True(MainForm.InitProgram());
			Assert.False(AppSettings.SaveChanged);
			Assert.Equal("French", Strings.Language);
			Assert.Equal(path, MainForm.config.FileName);
		});
	}
}
