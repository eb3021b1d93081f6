using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;

internal static class StringsEnglish {
	public static string True = "Yes";
	public static string False = "No";
	public static string Apply = "Apply";
	public static string Reset = "Reset";
	public static string Close = "Close";
	public static string Name = "Name";
	public static string Value = "Value";
	public static string Comments = "Comments";
	public static string InfoBox = " Info ";
	public static string QuickHelp = "Quick help";
	public static string HelpSite = "Visit site";
	public static string HelpMail = "Write letter";
	public static string InfoText = "AppSettings v. {0}\nCopyright © {1}\nEstonia. Tallinn. {2}";
	public static string Info = "Info";
	public static string Modified = "Values from '{0}' are modified.\nSave values?";
	public static string IsSetTo = "(Chosen: '{0}')";
	public static string SaveNew = "save 'new' values";
	public static string SaveOld = "save 'old' values";
	public static string Current = "Current: {0}";
	public static string IsChanged = "Done";
	public static string Changed = "Changed: {0}";
	public static string Applied = "Applied: {0}";
	public static string Validate = "Cannot validate '{0}' as '{1}'";
	public static string LastPath = "Last path: {0}";
	public static string InEditing = "Cannot apply while in editing";
	public static string CantRead = "Cannot read: '{0}' as xml file with <appSettings>";
	public static string Tip_Apply = "Apply selected font";
	public static string Tip_Reset = "Reset to current font";
	public static string[] ToolTips = new string[] { "Open file (Ctrl + O)", "Save file (Ctrl + S)", "Save file as … (Ctrl-Shift + S)", "Save copy as … (Shift + F12)", "", "Save new (changed) items on exit (Ctrl + N)", "Restore current (Ctrl + R, Shift + Space)", "Restore all (Ctrl-Shift + R, Space)", "Apply current (Ctrl + A, Shift + Enter)", "Apply all (Ctrl-Shift + A, Enter)", "Next changed (Ctrl + M)", "", "Validate new (Ctrl + V)", "Color in one format (Ctrl-Shift + V)", "Color in html format (Ctrl + H)", "", "Colors panel (Ctrl + C)", "Fonts panel (Ctrl + F)", "Set columns width (Ctrl + W)", "", "Quick help (F1)", "Exit (Alt + F4)" };

	// Strings
	public static string OpenFile = "Open file";
	public static string SaveFileAs = "Save file as";
	public static string SaveCopyAs = "Save copy as";
	public static string FileFilter = "Config files|*.config|All files|*.*";
	public static string Language = "Interface";
	public static string Russian = "Russian";
	public static string English = "English";
	public static string French = "French";
	public static string SetValuesFont = "Own value font";
	public static string AlternativeFont = "Alternative font";
	public static string AddComments = "Comments in";
	public static string StartSpaces = "Start spaces";
	public static string EndSpaces = "End spaces";
	public static string CopyColors = "Copy colors";
	public static string SendValues = "Send values";
	public static string OnlyInInner = "Only for inner";
	public static string ForFontsAlso = "For fonts also";
	public static string Goodwill = "Goodwill sign …";

	// Help
	public static string Help_Goodwill = "Goodwill sign (visit place)";
	public static string VisitSite = "Visit web site";
	public static string WriteLetter = "Write a letter …";
	public static string OpenSettings = "Open 'Settings'";
	public static string OpenReadMe = "Open 'Read Me'";
	public static string CloseProgram = "Close 'AppSettings'";
	public static string Help_SetValuesFont = "Set own font for value items (symbols) (Alt-V, Ctrl-Shift-C reset for current)";
	public static string Help_AlternativeFont = "Use for list view items alternative font (Alt-A)";
	public static string Help_AddComments = "Add item comments in the status line";
	public static string Help_StartSpaces = "Trim starting spaces if original does not have them";
	public static string Help_EndSpaces = "Trim ending spaces if original does not have them";
	public static string Help_SendValues = "Try to change values in the target programs, send messages (Alt-P)";
	public static string Help_OnlyInInner = "Try to change values only in the programs from inner list (Alt-I)";
	public static string Help_ForFontsAlso = "Try to change values also if config file ends with -LF, -SF (Alt-O)";
	public static string Help_CopyColors = "Copy colors to clipboard on one click in color panel";
	public static string Help_WriteLetter = "Write a letter to author";
	public static string Help_VisitSite = "Open author's web site";
	public static string Help_OpenSettings = "Open this application .config file (Shift-F2). Ctrl - Folder with .cfg";
	public static string Help_OpenReadMe = "Open localized 'Read Me' file (Ctrl|Shift-F1)";
	public static string Help_CloseProgram = "Close 'AppSettings' - exit this program (Alt-F4)";
	public static string Help_Language = "Interface language";
	public static string Help_Russian = "Russian interface (Ctrl-1)";
	public static string Help_English = "English interface (Ctrl-2)";
	public static string Help_French = "French interface (Ctrl-3)";
}

/// <summary>
/// Fields are written and read in declaration order by reflection, so this order is the file
/// format; adding, removing or reordering fields needs a new configVersion.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal class Config
{
	/// <summary>
	/// A file whose first byte differs from this is ignored by Load, leaving all defaults in place.
	/// </summary>
	private const byte configVersion = 1;

	// General
	public string Language = Common.CurrentCultureName;

	// Last saved source file
	public string FileName = "";
	public string InitialDirectory = "";
	public int FilterIndex = 1;
	public bool SaveChanged = true;
	public bool ValidateNew = true;

	// Colors
	public bool FormatColor = true;
	public bool IsHtmlColor = true;
	public bool ColorPanel = true;
	public bool FontsPanel = true;
	public bool AddComments = true;
	public bool StartSpaces = true;
	public bool EndSpaces = true;
	public bool SortColors = true;
	public bool InnerOrder = true;
	public bool CopyColors = true;
	public bool SetValuesFont = false;
	public bool AlternativeFont = false;
	public bool SendValues = true;
	public bool OnlyInInner = true;
	public bool ForFontsAlso = false;

	// External own colors & font
	public bool SelfDrawnMenu = Program.PrevWindows;
	public bool GradientSelect = true;
	public bool SystemMenuFont = false;
	public int MenuItemHeight = 0;
	public int MenuLightFrom = 120;
	public int MenuLightPlus = 75;
	public int MenuDarkPlus = -25;
	public Color MenuBaseColor = SystemColors.Control;

	// Global parameters
	public int MaxValueWidth = 160;
	public bool DrawAnyLine = false;

	// Help
	public bool DrawTopLine = false;
	public string MailLink = "contact@mail.example";
	public string SiteLink = "http://site.example/WebSite/index.html";

	// Methods
	public IEnumerator GetFields() {
		// DeclaredOnly with Instance skips the const and any static members, so only these public
		// instance fields are stored.
		return GetType().GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance).GetEnumerator();
	}

	public void Load(string fileName) {
		FileReader reader = null;
		try {
			reader = new FileReader(fileName);
			// A version mismatch returns before any field is touched, so the object keeps its
			// initial values.
			if (reader.ReadByte() != configVersion)
				return;
			IEnumerator fields = GetFields();
			while (fields.MoveNext()) {
				FieldInfo field = (FieldInfo)fields.Current;
				Type type = field.FieldType;
				object anObject = null;
				// Only Boolean, String, Int32 and Color are handled; a field of any other type is
				// neither written by Save nor read here, so both sides stay aligned.
				switch (type.Name) {
				case "Boolean":
					anObject = reader.ReadBoolean();
					break;
				case "String":
					anObject = reader.ReadString();
					break;
				case "Int32":
					anObject = reader.ReadInt32();
					break;
				case "Color":
					// Two Int32 values are read in the order Save writes them: the ARGB value
					// first, then the known color number.
					anObject = Common.GetColor(reader.ReadInt32(), reader.ReadInt32());
					break;
				}
				// Any read failure, such as a short or truncated file, ends in the empty catch, so
				// fields already read keep their new values and the rest keep defaults.
				if (anObject != null)
					field.SetValue(this, anObject);
			}
		}
		catch {
		}
		finally {
			if (reader != null)
				reader.Close();
		}
	}

	public void Save(string fileName) {
		FileWriter writer = null;
		try {
			writer = new FileWriter(fileName);
			writer.Write(configVersion);
			IEnumerator fields = GetFields();
			while (fields.MoveNext()) {
				FieldInfo field = (FieldInfo)fields.Current;
				object anObject = field.GetValue(this);
				Type type = field.FieldType;
				switch (type.Name) {
				case "String":
					// A null string is written as empty, so after a reload the field is never
					// null.
					writer.Write(anObject == null ? "" : (string)anObject);
					break;
				case "Boolean":
					writer.Write((bool)anObject);
					break;
				case "Int32":
					writer.Write((int)anObject);
					break;
				case "Color":
					Color color = (Color)anObject;
					writer.Write(color.ToArgb());
					// The known color number is stored beside ARGB so Common.GetColor can receive
					// both; for a color that is not a known color ToKnownColor gives 0.
					writer.Write((int)color.ToKnownColor());
					break;
				}
			}
		}
		catch {
		}
		finally {
			if (writer != null)
				writer.Close();
		}
	}
}

internal class FileWriter : BinaryWriter
{
	/// <summary>
	/// FileMode.Create truncates an existing file, so a failed save leaves a partial file behind.
	/// </summary>
	public FileWriter(string path) : base(new FileStream(path, FileMode.Create, FileAccess.Write)) { }
}

internal class FileReader : BinaryReader
{
	/// <summary>
	/// FileShare.Read lets other readers open the file while it is loaded.
	/// </summary>
	public FileReader(string path) : base(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) { }
}

// Messaging service for the other programs
internal static class Messaging
{
	// Constant value for desktop mesage broadcasting
	private static readonly IntPtr broadcasted = (IntPtr)0xffff;

	// Current messaging window name
	private static string messageName = null;

	// Current messaging window
	private static IntPtr windowHandle = broadcasted;

	// Registered messages
	private static int definePost = 0;
	private static int sendValues = 0;		// [wParam=name.Length, lParam=value.Length]
	private static int defineName = 0;		// [wParam=i, lParam=char]
	private static int setupValue = 0;		// [wParam=i, lParam=char]
	private static int processAll = 0;

	// When broadcasting no response is expected
	public static bool Broadcasted = false;

	// True if current name ends with -LF, -SF
	private static bool forFonts = false;

	// True if current name is in supported list
	private static bool fromInners = false;

	// Response is not proper
	private static bool breakMessage = false;

	// False - no messages for fonts, true - send messages for fonts also
	public static bool ForFontsAlso = false;

	/// <summary>
	/// True only when a particular window answered; the broadcast handle or broadcast mode count as
	/// no response.
	/// </summary>
	public static bool WasResponsed {
		get { return !Broadcasted && windowHandle != broadcasted; }
	}

	public static string MessageName {
		set {
			// First of all, name can be Program-LF or Program-SF
			forFonts = value.EndsWith("-LF") || value.EndsWith("-SF");
			if (forFonts)
				value = value.Substring(0, value.Length - 3);
			fromInners = Array.IndexOf(supportedPrograms, value) >= 0;
			// All messages begin with registered message
			string name = value;
			// Registered message names must match the names the target program registers, as
			// RegisterWindowMessage returns the same number for the same string across processes.
			definePost = RegisterWindowMessage(name + "_DefinePost");
			sendValues = RegisterWindowMessage(name + "_SendValues");
			defineName = RegisterWindowMessage(name + "_DefineName");
			setupValue = RegisterWindowMessage(name + "_SetupValue");
			processAll = RegisterWindowMessage(name + "_ProcessAll");
			messageName = value;
		}
	}

	public static bool SendMessages {
		// Sending needs a name, and for a -LF/-SF name the ForFontsAlso switch, and either an
		// inner-list name or OnlySupported turned off.
		get { return messageName != null && (!forFonts || ForFontsAlso) && (fromInners || !OnlySupported); }
	}

	public static bool SendMessage(string name, string value) {
		if (!SendMessages)
			return false;
		// The steps run in protocol order and stop at the first step that returns zero: locate the
		// window, send both lengths, the name one character at a time, the value one character at
		// a time, then the final processing message.
		return DefinePost() && SendValues(name, value) && SendMessage(defineName, name) && SendMessage(setupValue, value) && ProcessAll();
	}

	private static bool SendValues(string name, string value) {
		return SendMessage(sendValues, (IntPtr)name.Length, (IntPtr)value.Length);
	}

	private static bool SendMessage(int message, string value) {
		// Each character goes in its own message with its index as wParam; an empty string sends
		// nothing and counts as success.
		for (int i = 0; i < value.Length; i++)
			if (!SendMessage(message, (IntPtr)i, (IntPtr)(int)value[i]))
				return false;
		return true;
	}

	private static bool ProcessAll() {
		return SendMessage(processAll, IntPtr.Zero, IntPtr.Zero);
	}

	private static bool SendMessage(int message, IntPtr wParam, IntPtr lParam) {
		// A zero reply counts as failure, so the target must return non-zero for every message it
		// accepts.
		return SendMessage(windowHandle, message, wParam, lParam) != IntPtr.Zero;
	}

	private static IntPtr SendMessage(IntPtr hWnd, int message) {
		return SendMessage(hWnd, message, IntPtr.Zero, IntPtr.Zero);
	}

	// Iterating over windows here
	private static void FindWindow() {
		// Zero means no target; DefinePost then reports false unless the fallback below sets the
		// broadcast handle.
		windowHandle = IntPtr.Zero;
		if (!Broadcasted) {
			Process[] processes = Process.GetProcessesByName(messageName);
			if (processes.Length > 0) {
				foreach (Process process in processes)
					if (IsRightWindow(process.MainWindowHandle))
						return;
				// If no main window answers, top-level windows titled "- name -" and then the bare
				// name are tried.
				if (IsRightWindow(FindWindow(null, "- " + messageName + " -")) ||
						IsRightWindow(FindWindow(null, messageName)))
					return;
			}
		}
		// Programs outside the inner list fall back to broadcasting; inner programs with no window
		// found get no messages.
		if (!fromInners)
			windowHandle = broadcasted;
	}

	private static IntPtr FindWindow(string caption) {
		return FindWindow(null, caption);
	}

	private static bool IsRightWindow(IntPtr hWindow) {
		if (hWindow == IntPtr.Zero)
			return false;
		// The DefinePost reply decides routing: the window's own handle selects it, 3 switches to
		// broadcast, 2 cancels this send, any other value rejects the window.
		IntPtr hWnd = SendMessage(hWindow, definePost);
		if (hWnd == hWindow)				// Right window was found
			windowHandle = hWindow;
		else if (hWnd == (IntPtr)3)
			windowHandle = broadcasted;
		else if (hWnd == (IntPtr)2)
			breakMessage = true;
		else
			return false;
		return true;
	}

	// Also defines current messages owner
	// Answer is true if current messages must be sent
	private static bool DefinePost() {
		// Reset for every send so a cancel from an earlier send does not carry over.
		breakMessage = false;
		FindWindow();
		return !breakMessage && windowHandle != IntPtr.Zero;
	}

	// List of supported programs
	private static string[] supportedPrograms = new string[6] { "Movied", "FMovied", "Sudoku", "AppSettings", "Active Keys", "Russian Keys" };

	// Send messages only to the supported programs
	public static bool OnlySupported = true;

	// Imported
	[DllImport("User32.dll")]
	private static extern int RegisterWindowMessage(string name);		// Return number of registrated message
	[DllImport("User32.dll")]
	private static extern IntPtr SendMessage(IntPtr hWnd, int message, IntPtr wParam, IntPtr lParam);
	[DllImport("User32.dll")]
	private static extern void PostMessage(IntPtr hWnd, int message, IntPtr wParam, IntPtr lParam);

	// The function retrieves a handle to the top-level window whose class
	// name and window name match the specified strings.
	// This function does not search child windows.
	// This function does not perform a case-sensitive search.
	[DllImport("User32.dll")]
	static extern IntPtr FindWindow(string className, string caption);
}
