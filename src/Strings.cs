/*
 * Looks up interface text by reading a named field from a type chosen by language, and applies
 * that text to controls by their names. GetString falls back to the key itself, and AssignStrings
 * walks a whole control tree.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;

static class Strings {

	static Type type = typeof(StringsEnglish);
	static string language = "English";
	static string[] languages = { "Russian", "English", "French" };

	static Strings() {
		Language = Common.CurrentCultureName;
	}

	public static object GetField(string name) {
		return Reflected.GetField(type, name);
	}

	public static string GetString(string name) {
		// Names with a space or a dot are taken as literal text; null gives "", and a missing
		// field gives the name back.
		string s = name == null ? "" :
			name.IndexOf(' ') >= 0 ||
			name.IndexOf('.') >= 0 ? name : GetField(name) as string;
		return s == null ? name : s;
	}

	public static string GetString(string name, object item) {
		return string.Format(GetString(name), item);
	}

	public static string GetString(string name, object item1, object item2) {
		return string.Format(GetString(name), item1, item2);
	}

	public static string[] Languages {
		get {
			return languages;
		}
	}

	public static string Language {
		get {
			return language;
		}
		set {
			Type type = Type.GetType("Strings" + value);
			// A language with no type of that name leaves the current language in place.
			if(type != null) {
				language = value;
				Strings.type = type;
			}
		}
	}

	public static void AssignStrings(Control parent) {
		// Children are handled first, then the parent if it has a Name.
		IEnumerator controls = parent.Controls.GetEnumerator();
		while(controls.MoveNext())
			AssignStrings((Control)controls.Current);
		string name = parent.Name;
		if(!Common.IsEmpty(name)) {
			parent.Text = GetString(name);
			ContextMenuEx cme = parent.ContextMenu as ContextMenuEx;
			if(cme != null)
				cme.ApplyLanguage();
			Reflected.InvokeMethod(parent, "ApplyLanguage");
		}
	}

	public static string GetShownTip(string helpText) {
		if(Common.IsEmpty(helpText))
			return null;
		if(helpText.IndexOf('\n') == -1) {
			// Single-line tips get a space on each side when Program.PrevWindows is set or visual
			// styles are off; empty text gives null, which clears the tip.
			if(Program.PrevWindows || !Application.RenderWithVisualStyles) {
				if(!helpText.EndsWith(" "))
					helpText = helpText + ' ';
				if(!helpText.StartsWith(" "))
					helpText = ' ' + helpText;
			}
		}
		return helpText;
	}

	public static void SetToolTip(ToolTip toolTip, Control control, string helpText) {
		toolTip.SetToolTip(control, GetShownTip(helpText));
	}
}
