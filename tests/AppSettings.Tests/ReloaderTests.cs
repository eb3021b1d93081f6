/*
 * Runs AS_Reloader.exe under mono on a copy of the program's config named Sample.exe.config, with
 * LargeFonts set opposite to what the current default font implies. It then checks that only that
 * line changes, to the detected value. A default font taller than 13 pixels counts as large.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class ReloaderTests
{
	[Fact]
	public void ReloaderWritesTheDetectedFontClassAndKeepsTheRest()
	{
		string folder = Path.GetDirectoryName(Ui.WriteConfig(""));
		string program = AppDomain.CurrentDomain.BaseDirectory;
		bool large = Control.DefaultFont.Height > 13;
		string line = "<add key=\"LargeFonts\" value=\"{0}\" />";
		string original = File.ReadAllText(Path.Combine(program, "AppSettings.exe.config"));
		Assert.Contains(string.Format(line, "False"), original);
		original = original.Replace(string.Format(line, "False"), string.Format(line, !large));
		File.WriteAllText(Path.Combine(folder, "Sample.exe.config"), original);

		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(program, "AS_Reloader.exe") + "\" Sample");
		start.WorkingDirectory = folder;
		start.UseShellExecute = false;
		start.RedirectStandardError = start.RedirectStandardOutput = true;
		using (Process reloader = Process.Start(start))
		{
			// Reading stderr to its end keeps the child from blocking on a full pipe before the
			// wait.
			reloader.StandardError.ReadToEnd();
			Assert.True(reloader.WaitForExit(60000));
		}
		Assert.Equal(original.Replace(string.Format(line, !large), string.Format(line, large)),
			File.ReadAllText(Path.Combine(folder, "Sample.exe.config")));
	}
}
