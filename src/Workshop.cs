/*
 * Reflected looks members up by name, ignoring case, and turns every failure into null or no
 * effect. Common handles screen placement, text measurement, color lookup and name formatting.
 * ModifyName splits identifiers into words and, when ModifyForCodes is on, replaces known codes
 * with names read from a codes file. Setting ModifyForFilePath loads that file into listCodeNames
 * and its lowercase copy listLowerCase as key-value pairs, and it turns ModifyForCodes on only if
 * a pair was read, so it must be set before ModifyName can substitute.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

internal static class Reflected {
	
	/// <summary>
	/// DeclaredOnly limits static field lookups to fields declared on the given type itself.
	/// </summary>
	const BindingFlags staticBinding = 
					BindingFlags.IgnoreCase|BindingFlags.Static|BindingFlags.Public|BindingFlags.DeclaredOnly;
	const BindingFlags objectBinding =
					BindingFlags.IgnoreCase|BindingFlags.Instance|BindingFlags.Public;
	
	public static object InvokeMethod(object obj, string name) {
	
		try {
			// A missing method, an ambiguous overload, a method needing arguments or an exception
			// inside it all give null, the same as a method that returns null.
			return GetMethodInfo(obj, name).Invoke(obj, null);
		} catch {}
		return null;
	}
	
	public static void SetProperty(object obj, string name, object value) {
	
		try {GetPropertyInfo(obj, name).SetValue(obj, value, null);} catch {}
	}
	
	public static object GetProperty(object obj, string name) {
	
		try {return GetPropertyInfo(obj, name).GetValue(obj, null);} catch {}
		return null;
	}
	
	public static void SetField(Type type, string name, object value) {
	
		try {GetFieldInfo(type, name).SetValue(null, value);} catch {}
	}
	
	public static object GetField(Type type, string name) {
	
		try {return GetFieldInfo(type, name).GetValue(null);} catch {}
		return null;
	}
	
	public static PropertyInfo GetPropertyInfo(object obj, string name) {
	
		return obj.GetType().GetProperty(name, objectBinding);
	}
	
	public static MethodInfo GetMethodInfo(object obj, string name) {
	
		return obj.GetType().GetMethod(name, objectBinding);
	}
	
	public static FieldInfo GetFieldInfo(Type type, string name) {
	
		return type.GetField(name, staticBinding);
	}
}
internal static class Common {

	public static StringCollection listCodeNames = new StringCollection();
	public static StringCollection listLowerCase = new StringCollection();
	public static bool ModifyForCodes = false;

	public static DateTime GetInTime(int msecs) {
	
		return DateTime.Now + TimeSpan.FromMilliseconds(msecs);
	}
	
	public static void CenterToScreen(Form form) {
		
		Rectangle rect = SystemInformation.WorkingArea;
		
		// Centers within the primary screen's working area; the form's size is not changed.
		form.Location = new Point(rect.Left + (rect.Width - form.Width) / 2,
								  rect.Top + (rect.Height - form.Height) / 2);
	}
	
	public static Point TestForBounds(Rectangle rect) {
	
		Rectangle rScreen = SystemInformation.WorkingArea;
		
		if (rect.X < rScreen.X)
			rect.X = rScreen.X;
		
		if (rect.Y < rScreen.Y)
			rect.Y = rScreen.Y;
		
		// Right and bottom are checked after left and top, so a rectangle larger than the area
		// ends flush right or bottom: in an area 0 to 1000 wide, X -50 with width 1200 becomes X
		// 0, then -200.
		if (rect.Right > rScreen.Right)
			rect.X = rScreen.Right - rect.Width;
		
		if (rect.Bottom > rScreen.Bottom)
			rect.Y = rScreen.Bottom - rect.Height;
		
		return rect.Location;
	}
	
	public static void MoveInScreen(Form form, ScreenPosition edge) {
		
		Rectangle bounds = form.Bounds;
		Rectangle rWork = SystemInformation.WorkingArea;

		int right = rWork.Right - bounds.Width;
		int left = rWork.Left;
		int top = rWork.Top;
		int bottom = rWork.Bottom - bounds.Height;
			
		int x = bounds.X, y = bounds.Y;
		// Edges set one coordinate and corners two, each measured against the working area less
		// the form's size; Center returns early through CenterToScreen.
		switch (edge) {
		
			case ScreenPosition.Top:				y = top; break;
			case ScreenPosition.Left:				x = left; break;
			case ScreenPosition.Right:				x = right; break;
			case ScreenPosition.Bottom:				y = bottom; break;
			case ScreenPosition.LeftTop:			x = left; y = top; break;
			case ScreenPosition.RightTop:			x = right; y = top; break;
			case ScreenPosition.LeftBottom:			x = left; y = bottom; break;
			case ScreenPosition.RightBottom:		x = right; y = bottom; break;
			case ScreenPosition.Center:
				CenterToScreen(form);
				return;
		}
		form.Location = new Point(x, y);
	}

	public static bool IsEmpty(string str) {
		
		return (str == null || str.Trim().Length == 0);
	}
	
	public static int GetStringWidth(Control control, string text) {

		Graphics grfx = control.CreateGraphics();
		int width = GetStringWidth(text, grfx, control.Font);
		grfx.Dispose();
		return width;
	}
	
	public static int GetStringWidth(string str, Graphics grfx, Font font) {
		
		if (!IsEmpty(str))
			return Convert.ToInt32(grfx.MeasureString(str, font).Width);
		return 0;
	}
	
	public static int GetMaxWidth(StringCollection list, Graphics grfx, Font font) {
	
		int width = 0;
		foreach (string str in list)
			width = Math.Max(width, GetStringWidth(str, grfx, font));
	
		return width;
	}

	public static bool IsVisible(Control control) {
	
		return IsValid(control) && control.Visible;
	}
	
	public static bool IsValid(Control control) {
		
		return control != null && !control.Disposing && !control.IsDisposed;
	}

	public static string CurrentCultureName {
		
		get {
		
			string name = CultureInfo.CurrentCulture.EnglishName;
			int p = name.IndexOf('(');
			// Drops the bracketed part and the character before it, so English (United States)
			// becomes English; a name without a bracket, or starting with one, is returned whole.
			return p <= 0 ? name : name.Substring(0, p - 1);
		}
	}
	
	public static bool IsShift { get { return (Control.ModifierKeys & Keys.Shift) != 0; }}
	public static bool IsControl { get { return (Control.ModifierKeys & Keys.Control) != 0; }}

	public static Color GetColor(int clrInt32, int clrKnown) {
		
		// A defined clrKnown wins; otherwise the first known color with the same ARGB is returned,
		// possibly a system color, and only if there is none a plain ARGB color.
		if (Enum.IsDefined(typeof(KnownColor), clrKnown))
			return Color.FromKnownColor((KnownColor)clrKnown);
			
		Color clr;
		KnownColor[] knowns = (KnownColor[])Enum.GetValues(typeof(KnownColor));
		foreach (KnownColor kc in knowns) {
			
			clr = Color.FromKnownColor(kc);
			if (clrInt32 == clr.ToArgb())
				return clr;
		}
		return Color.FromArgb(clrInt32);
	}

	public static string ModifyName(string name, bool forDigit, bool forUpper, bool toLower) {
		
		bool modify = false;
		int last = name.Length;
		StringBuilder sb = new StringBuilder(name, last + 5);
		int last1 = last - 1;
		// Walks right to left comparing each character with its left neighbour, so a space
		// inserted at i shifts only text already handled and sb[i] still matches name[i].
		for (int i = last1; i > 0; i--) {
		
			char pChar = name[i];
			char nChar = name[i - 1];
			bool isDigit = Char.IsDigit(pChar);
			bool wasDigit = Char.IsDigit(nChar);
			bool isUpper = Char.IsUpper(pChar);
			bool wasUpper = Char.IsUpper(nChar);
			bool isSpecial = !Char.IsLetterOrDigit(pChar);
			bool wasSpecial = !Char.IsLetterOrDigit(nChar);
			
			bool insert = false;
			if (forUpper) {
				if (isUpper) {
					insert = !wasSpecial && !wasUpper;
					
					// Such a capital is lowered unless it is the last character or is followed by
					// another capital, so runs of capitals stay; FileName2 with all flags gives
					// File name 2.
					if (toLower && !wasUpper && i != last1 && !Char.IsUpper(name, i + 1)) {
						sb[i] = Char.ToLower(name[i]);
						modify = true;
					}
				}
			}
			
			if (forDigit) {
				// A space also goes between a letter and a digit in either order, but never next
				// to punctuation.
				if ((isDigit && !wasDigit && !wasSpecial) ||
					(wasDigit && !isDigit && !isSpecial))
					insert = true;
			}
			if (insert) {
				sb.Insert(i, ' ');
				modify = true;
			}
		}
		
		if (ModifyForCodes) {
			
			string str = sb.ToString().ToLower();
			for (int i = 0, end = listCodeNames.Count - 1; i < end; i += 2) {
				
				string key = listLowerCase[i];
				string val = listLowerCase[i + 1];
				
				// The key is matched with a trailing space unless the key or the value already
				// ends in one, so the match must end a word; the pair is skipped when the value is
				// already found at that spot.
				int index = str.IndexOf(!key.EndsWith(" ") && !val.EndsWith(" ") ? key + ' ' : key);
				if (index < 0)
					continue;
				
				if (val.Length != 0 && index == str.IndexOf(val))
					continue;

				// Only the key's length is replaced, so the matched space stays; the value keeps
				// the file's case, and the lowercase copy is rebuilt for the next pair.
				sb.Remove(index, key.Length);
				sb.Insert(index, listCodeNames[i + 1]);
			
				str = sb.ToString().ToLower();
			}
			modify = true;
		}
		
		// Underscores always become spaces, even when nothing else changed.
		return (modify ? sb.ToString() : name).Replace('_', ' ');
	}
	
	public static string GetFileName(string folder, string fileName) {
		
		string mask = "*." + AppSettings.CodesExtension;
		string[] files = Directory.GetFiles(folder, mask);
		foreach (string file in files) {
			
			// Returns the first codes file whose base name is a prefix of fileName, in the order
			// Directory.GetFiles gives.
			if (fileName.StartsWith(Path.GetFileNameWithoutExtension(file)))
				return file;
		}
		return null;
	}
	
	public static string ModifyForFilePath {
		
		set {
		
			// The assignment copies the setting; ModifyForCodes then stays off until a codes file
			// has been read.
			if (ModifyForCodes = AppSettings.ModifyForCodes) {
				
				ModifyForCodes = false;
				string shortName = Path.GetFileNameWithoutExtension(value);
				// Drops .exe and what follows, so a path ending in Tool.exe.config looks for Tool
				// with the codes extension.
				int p = shortName.IndexOf(".exe");
				if (p > 0) {
				
					shortName = shortName.Substring(0, p);
				}
				string str = shortName + '.' + AppSettings.CodesExtension;
				string codesPath = Paths.ApplicationPath;
				
				string configFolder = Path.GetDirectoryName(value);
				string path = Path.Combine(configFolder, str);
				// Exact name in the config folder, then in the application folder, then a prefix
				// match in each in the same order.
				if (!File.Exists(path))
					path = Path.Combine(codesPath, str);
				
				if (!File.Exists(path)) {
					path = GetFileName(configFolder, str);
					if (path == null)
						path = GetFileName(codesPath, str);
				}
				
				if (path != null && File.Exists(path)) {
				
					// Lists are cleared only when a file is found; if none is, the old pairs stay
					// but are not used.
					listCodeNames.Clear();
					listLowerCase.Clear();
					
					// Read errors are swallowed, keeping the pairs read before the error.
					try {
						using (StreamReader sr = new StreamReader(path)) {
							
							string line, before, after;
							while ((line = sr.ReadLine()) != null) {
								
								if (line.Length == 0 || line[0] == ';') continue;
								
								// Each line splits at its first tab, or else its first comma;
								// lines that are empty, start with ';' or have nothing before the
								// split are skipped.
								int pos = line.IndexOf('\t');
								if (pos < 0) pos = line.IndexOf(',');
								if (pos > 0) {
									
									before = line.Substring(0, pos).TrimEnd(new char[] {'|' ,','});
									after = line.Substring(pos + 1).TrimEnd(new char[] {'|' ,','});
									listCodeNames.Add(before);
									listCodeNames.Add(after);
									listLowerCase.Add(before.ToLower());
									listLowerCase.Add(after.ToLower());
								}
							}
						}	
					} catch {}
						
					// Substitution is enabled only when at least one pair was read.
					ModifyForCodes = (listCodeNames.Count > 1);
				}
			}
		}
	}
}
