using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Main window of a program whose settings another program changes while it runs: the receiving
/// side of Messaging. A name and a value arrive one character per message and are handed to
/// ProcessSettings.
/// </summary>
internal abstract class SettingsForm : EscapeForm
{
	// Registered messages, the same names as Messaging registers for this program
	int definePost, sendValues, defineName, setupValue, processAll;

	char[] name, value;

	protected SettingsForm(string name)
	{
		definePost = RegisterWindowMessage(name + "_DefinePost");
		sendValues = RegisterWindowMessage(name + "_SendValues");
		defineName = RegisterWindowMessage(name + "_DefineName");
		setupValue = RegisterWindowMessage(name + "_SetupValue");
		processAll = RegisterWindowMessage(name + "_ProcessAll");
	}

	protected virtual bool ProcessSettings(string name, string value)
	{
		return false;
	}

	/// <summary>
	/// Every accepted message replies non-zero, since Messaging takes a zero reply as a failure;
	/// ProcessAll replies non-zero only when the value was applied.
	/// </summary>
	protected override void WndProc(ref Message msg)
	{
		int message = msg.Msg;
		if (message == definePost)
			msg.Result = Handle;
		else if (message == sendValues)
		{
			name = new char[(int)msg.WParam];
			value = new char[(int)msg.LParam];
			msg.Result = (IntPtr)1;
		}
		else if (message == defineName || message == setupValue)
		{
			(message == defineName ? name : value)[(int)msg.WParam] = (char)(int)msg.LParam;
			msg.Result = (IntPtr)1;
		}
		else if (message == processAll)
			msg.Result = (IntPtr)(ProcessSettings(new string(name), new string(value)) ? 1 : 0);
		else
			base.WndProc(ref msg);
	}

	[DllImport("User32.dll")]
	static extern int RegisterWindowMessage(string name);
}
