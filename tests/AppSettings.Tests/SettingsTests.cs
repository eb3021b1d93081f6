/*
 * Plays the sending side of Messaging's protocol by handing registered "AppSettings_" window
 * messages straight to the main form's WndProc. It checks that a received setting is applied only
 * while ApplyValues is on. It also checks that Shift+F2 opens the program's own config.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

public class SettingsTests
{
	[DllImport("User32.dll")]
	static extern int RegisterWindowMessage(string name);

	/// <summary>
	/// One message of Messaging's protocol, delivered to the main window's WndProc.
	/// </summary>
	static IntPtr Deliver(string message, int wParam, int lParam)
	{
		// WndProc takes the message by ref, so the array is kept to read the written-back Result
		// after the reflective call.
		object[] args = { Message.Create(Ui.Main.Handle, RegisterWindowMessage("AppSettings_" + message), (IntPtr)wParam, (IntPtr)lParam) };
		Ui.Call(Ui.Main, "WndProc", args);
		return ((Message)args[0]).Result;
	}

	/// <summary>
	/// DefinePost must answer with the main handle, and SendValues announces both lengths. Each
	/// character then goes in its own message, with the index in wParam and the character in
	/// lParam. ProcessAll answers nonzero when the setting was applied; sending "True" takes 1 + 1
	/// + 13 + 4 + 1 = 20 messages.
	/// </summary>
	static IntPtr SendSetting(string name, string value)
	{
		Assert.Equal(Ui.Main.Handle, Deliver("DefinePost", 0, 0));
		Assert.NotEqual(IntPtr.Zero, Deliver("SendValues", name.Length, value.Length));
		for (int i = 0; i < name.Length; i++)
			Assert.NotEqual(IntPtr.Zero, Deliver("DefineName", i, name[i]));
		for (int i = 0; i < value.Length; i++)
			Assert.NotEqual(IntPtr.Zero, Deliver("SetupValue", i, value[i]));
		return Deliver("ProcessAll", 0, 0);
	}

	[Fact]
	public void SentSettingsApplyOnlyWhileApplyValuesIsOn()
	{
		Ui.Run(() =>
		{
			Assert.True(AppSettings.ApplyValues);
			Assert.NotEqual(IntPtr.Zero, SendSetting("ListGridLines", "True"));
			Assert.True(AppSettings.ListGridLines);
			Assert.True(Ui.List.GridLines);

			Assert.NotEqual(IntPtr.Zero, SendSetting("ApplyValues", "False"));
			// With ApplyValues off, ProcessAll answers zero and ListGridLines keeps its True.
			Assert.Equal(IntPtr.Zero, SendSetting("ListGridLines", "False"));
			Assert.True(AppSettings.ListGridLines);

			// ApplyValues must be restored first, or the following False for ListGridLines would
			// be ignored like the one above.
			SendSetting("ApplyValues", "True");
			SendSetting("ListGridLines", "False");
			Assert.False(Ui.List.GridLines);
		});
	}

	[Fact]
	public void ShiftF2OpensTheProgramsOwnSettings()
	{
		Ui.Run(() =>
		{
			Assert.True(Ui.Key(Keys.Shift | Keys.F2));
			// The rows now show the program's own settings, with spaced display names such as
			// "Apply values" and the value type in the third column.
			Assert.Equal(System.IO.Path.Combine(Paths.ApplicationPath, "AppSettings.exe.config"), MainForm.config.FileName);
			Assert.Equal("Apply values", Ui.List.Items[0].Text);
			Assert.Contains("Boolean", Ui.List.Items[0].SubItems[2].Text);
		});
	}
}
