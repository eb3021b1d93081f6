using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Restarts a program whose font class differs from the one in its config: waits until the
/// program has ended, writes the detected class as LargeFonts into "name.exe.config" in the
/// current folder and starts "name.exe" again.
/// </summary>
internal static class Reloader
{
	[STAThread]
	public static void Main(string[] args)
	{
		string name = args[0];

		while (Process.GetProcessesByName(name).Length > 0)
			Thread.Sleep(100);

		// The same rule as the program's: a default font above 13 pixels is the large class.
		SetLargeFonts(name + ".exe.config", Control.DefaultFont.Height > 13);

		Process.Start(name + ".exe");
	}

	/// <summary>
	/// Only the LargeFonts value changes (the key is added when missing); whitespace, comments and
	/// the other keys stay as they were. A file that cannot be read or written is left alone.
	/// </summary>
	static void SetLargeFonts(string path, bool largeFonts)
	{
		try
		{
			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.Load(path);

			XmlElement appSettings = document.DocumentElement["appSettings"];

			XmlElement element = (XmlElement)appSettings.SelectSingleNode("add[@key='LargeFonts']");
			if (element == null)
			{
				element = (XmlElement)appSettings.AppendChild(document.CreateElement("add"));
				element.SetAttribute("key", "LargeFonts");
			}
			element.SetAttribute("value", largeFonts.ToString());

			document.Save(path);
		}
		catch { }
	}
}
