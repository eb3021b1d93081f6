/*
 * Starts the program. It takes the file to open from the command line or the registry and restarts
 * through an external reloader when the detected font mode differs from the saved one. When there
 * is no file, it brings an already running window forward instead of starting a second one. It
 * then initializes MainForm, applies the file association, wires shutdown and exception handlers
 * and runs the message loop. Helpers manage the .config association in the registry, build
 * captions, and open web and mail links fetched once from the network.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

internal static class Program
{
	public const string ProgramName = "AppSettings";

	static string filePath, fileTitle;


	public static bool IsClosing, LargeFonts, PrevWindows;

	public static MainForm MainForm;

	public static string FontsSuffix
	{
		get { return LargeFonts ? "-LF" : "-SF"; }
	}
	/// <summary>
	/// Small fonts on a 1920 by 1080 screen give -SF_1920x1080.
	/// </summary>
	public static string WholeSuffix
	{
		get
		{
			Size size = SystemInformation.PrimaryMonitorSize;
			return FontsSuffix + '_' + size.Width + 'x' + size.Height;
		}
	}

	public static int[] CustomColors = new int[] { 0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF,
										    0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF,
										    0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF,
										    0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF };

	/// <summary>
	/// Changes the form only when AutoScaled is on and SystemPlus or large fonts apply. It uses Dpi
	/// scaling under SystemPlus and font scaling otherwise.
	/// </summary>
	public static void AutoScaled(Form form)
	{
		bool systemPlus = AppSettings.SystemPlus;
		if (AppSettings.AutoScaled && (systemPlus || LargeFonts))
			form.AutoScaleMode = (systemPlus ? AutoScaleMode.Dpi : AutoScaleMode.Font);
	}

	/// <summary>
	/// With SystemPlus, the saved LargeFonts value is used as is; otherwise large fonts mean a
	/// default font taller than 13 pixels. Visual styles are enabled here, before any window
	/// exists.
	/// </summary>
	static Program()
	{
		LargeFonts = AppSettings.SystemPlus ? AppSettings.LargeFonts : Control.DefaultFont.Height > 13;

		Version version = Environment.OSVersion.Version;
		PrevWindows = (version.Major <= 5);

		Application.EnableVisualStyles();
		if (Application.RenderWithVisualStyles)
		{
			Styles.ButtonStyle = FlatStyle.System;
			Styles.CheckStyle = FlatStyle.Standard;
		}
	}

	public static string FilePath
	{
		get { return filePath; }
		// Setting the path also sets the title: null when empty, otherwise the file name with or
		// without its extension according to ShowExtension.
		set { fileTitle = Common.IsEmpty(filePath = value) ? null : AppSettings.ShowExtension ? Path.GetFileName(value) : Path.GetFileNameWithoutExtension(value); }
	}

	public static string MainCaption
	{
		// With the defaults and app.config open, the caption is - AppSettings - [app.config].
		get { return !Common.IsEmpty(fileTitle) ? AppSettings.ProgramCaption + string.Format(AppSettings.FileNameFormat_, fileTitle) : AppSettings.ProgramCaption; }
	}

	public static string MessageName
	{
		// Strips two extensions, so app.exe.config gives app.
		get { return Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(filePath)); }
	}

	public static void ShowMenuHelp(string name)
	{
		MainForm.ShowStatusText("Help_" + name);
	}

	public static void ClearMenuHelp(string name)
	{
		if (!MainForm.IsToToggleAppSettings(name))
			MainForm.ShowStatusText();
	}

	public static void SetApplicationDirectory()
	{
		Directory.SetCurrentDirectory(Paths.ApplicationPath);
	}

	[STAThread]
	public static void Main(string[] args)
	{
		if (args.Length > 0)
		{
			string path = args[0];

			// A path not found from the current directory is retried from the program folder, so
			// relative paths are also resolved there.
			if (!File.Exists(path))
				SetApplicationDirectory();

			if (File.Exists(path))
				FilePath = Path.GetFullPath(path);
		}
		bool hasArgs = (filePath != null);

		string exitFlag = "Exit";

		// The Exit flag is cleared only after this check. If it is still set, the last restart did
		// not remove the mismatch, so a message is shown instead of restarting again. Otherwise
		// the flag and the file to open are stored and the reloader is started.
		if (LargeFonts != AppSettings.LargeFonts)
		{
			if (!Common.IsEmpty(RegistryService.GetString(exitFlag)))
				MessageBox.Show("Assign write access to the program folder", "AppSettings. Problem");
			else
			{
				SetApplicationDirectory();

				RegistryService.SetString(exitFlag, exitFlag);
				if (hasArgs)
					RegistryService.SetString("Open", filePath);

				Process.Start("AS_Reloader.exe", ProgramName);
				return;
			}
		}

		// After a restart, the file to open comes back from the registry. Both entries are then
		// cleared, so they apply to a single start.
		if (!hasArgs)
			filePath = RegistryService.GetString("Open");

		RegistryService.SetString("Open", null);
		RegistryService.SetString(exitFlag, null);

		// Only a start with no file looks for a running instance. It searches by caption, which
		// with no file is ProgramCaption alone.
		if (Common.IsEmpty(filePath))
		{
			if (!AppSettings.RunMultiple)
			{
				IntPtr handle = FindWindow(null, MainCaption);
				if (handle != IntPtr.Zero)
				{
					SetForegroundWindow(handle);
					if (IsIconic(handle))
						ShowWindow(handle, 9); // show restored
					return;
				}
			}

			SetApplicationDirectory();
		}

		// InitProgram runs before the form is created, and a false result ends the program.
		if (!MainForm.InitProgram())
			return;

		if (AppSettings.AssociateIt)
			AssociateIt();

		// The program folder is recorded in the registry only when not running from a removable
		// drive.
		if (!AppSettings.InRemovable)
			RegistryService.SetString(null, Paths.ApplicationPath);

		Application.ApplicationExit += Application_ApplicationExit;
		SystemEvents.SessionEnding += SystemEvents_SessionEnding;
		Application.ThreadException += Application_ThreadException;
		AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;

		Application.Run(MainForm = new MainForm());
	}

	static void Application_ApplicationExit(object sender, EventArgs ea)
	{
		MainForm.Exit(false);
	}

	static void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs ea)
	{
		Application.Exit();
	}

	static void Application_ThreadException(object sender, ThreadExceptionEventArgs ea)
	{
	}

	/// <summary>
	/// Exits only when the runtime is terminating or memory ran out.
	/// </summary>
	static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs ea)
	{
		if (ea.IsTerminating || ea.ExceptionObject is OutOfMemoryException)
			Application.Exit();
	}

	/// <summary>
	/// Under HKEY_CLASSES_ROOT, adds or removes a shell verb on the ProgID of .config files,
	/// following AssociateIt. With product name AppSettings, the verb key is Open_with_AppSettings,
	/// shown as Open with AppSettings, and its command runs the program with the file as a quoted
	/// argument. Path.Combine joins key names with a backslash. Nothing changes when the key
	/// already matches the setting.
	/// </summary>
	public static void AssociateIt()
	{
		string extension = GetExtensionName(".config"),
		shellPath = Path.Combine(extension, "shell"),
		verb = Application.ProductName,
		action = "Open with " + verb,
		actionName = action.Replace(' ', '_');

		RegistryKey classesRoot = Registry.ClassesRoot,
		actionKey = classesRoot.OpenSubKey(Path.Combine(shellPath, actionName));

		if (AppSettings.AssociateIt && actionKey == null)
		{
			RegistryKey extensionKey = OpenOrCreate(classesRoot, extension),
			shellKey = OpenOrCreate(extensionKey, "shell");

			actionKey = OpenOrCreate(shellKey, actionName);
			actionKey.SetValue(null, action);

			RegistryKey commandKey = OpenOrCreate(actionKey, "command");
			commandKey.SetValue(null, string.Format("\"{0}\" \"%l\"", Paths.FullProgramPath));
			commandKey.Close();

			shellKey.Close();
			extensionKey.Close();
		}

		if (!AppSettings.AssociateIt && actionKey != null)
		{
			RegistryKey extensionKey = OpenOrCreate(classesRoot, extension),
			shellKey = OpenOrCreate(extensionKey, "shell");

			shellKey.DeleteSubKeyTree(actionName);

			shellKey.Close();
			extensionKey.Close();
		}

		if (actionKey != null)
			actionKey.Close();
	}

	public static RegistryKey OpenOrCreate(RegistryKey key, string subKey)
	{
		RegistryKey result = key.OpenSubKey(subKey, true);
		if (result == null)
			result = key.CreateSubKey(subKey);
		return result;
	}

	/// <summary>
	/// Adds a missing leading dot and returns the extension's ProgID. If none is set, it creates
	/// the key and writes a default such as configfile for .config.
	/// </summary>
	public static string GetExtensionName(string extension)
	{
		if (extension[0] != '.')
			extension = '.' + extension;

		RegistryKey extensionKey = Registry.ClassesRoot.CreateSubKey(extension);

		string result = (string)extensionKey.GetValue(null);
		if (Common.IsEmpty(result))
		{
			result = extension.Substring(1) + "file";
			extensionKey.SetValue(null, result);
		}
		extensionKey.Close();
		return result;
	}

	/// <summary>
	/// The path is quoted so spaces survive, and start failures are ignored.
	/// </summary>
	public static void OpenProcess(string path)
	{
		try
		{
			Process.Start("\"" + path + "\"");
		}
		catch { }
	}

	/// <summary>
	/// Only French and Russian pages are requested; any other language falls back to English. kind
	/// 0 names the program and any other value the registration page. The link opens only if it is
	/// an absolute http or https address.
	/// </summary>
	public static void ForInSite(int kind)
	{
		string language = Strings.Language;
		if (language != "French" &&
			language != "Russian")
			language = "English";

		string link = string.Format(GetLink(0) + "?Lang={0}&Name={1}",
								    language, kind == 0 ? ProgramName : "Registration");

		Uri uri;
		if (Uri.TryCreate(link, UriKind.Absolute, out uri) &&
			(uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			OpenProcess(link);
	}

	/// <summary>
	/// A null address uses the fetched mail link with a fixed subject, and a mailto: prefix is
	/// added when missing.
	/// </summary>
	public static void MailIn(string address)
	{
		if (address == null)
		{
			address = GetLink(1) + "?subject=AppSettings";
		}
		if (!address.StartsWith("mailto:"))
			address = "mailto:" + address;

		OpenProcess(address);
	}

	static string[] links;
	/// <summary>
	/// Downloads the link list once per run. The first line becomes SiteLink and the second
	/// MailLink, each trimmed so CRLF endings also work. On failure or an empty reply, links stays
	/// null so the next call tries again, and the config keeps the links it already held.
	/// </summary>
	static string GetLink(int kind)
	{
		Config config = MainForm.config;

		if (links == null)
		{
			try
			{
				WebClient webClient = new WebClient();
				string linksLine = webClient.DownloadString("https://links.example/uc?export=download&id=LINKS_FILE_ID");

				if (!string.IsNullOrEmpty(linksLine))
				{
					links = linksLine.Split("\n".ToCharArray());
					config.SiteLink = links[0].Trim();
					if (links.Length > 1)
						config.MailLink = links[1].Trim();
				}
			}
			catch { }
		}
		return kind == 0 ? config.SiteLink : config.MailLink;
	}

	[DllImport("User32.dll")] static extern IntPtr FindWindow(string className, string caption);
	[DllImport("User32.dll")] static extern void SetForegroundWindow(IntPtr hWnd);
	[DllImport("User32.dll")] static extern bool IsIconic(IntPtr hWnd);
	[DllImport("User32.dll")] static extern void ShowWindow(IntPtr hWnd, int cmdShow);
}
