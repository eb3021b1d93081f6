using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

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
