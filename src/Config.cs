/*
 * Config keeps the program's settings as public fields and stores them in a binary file by
 * reflection. Save writes a version byte, then each public instance field declared here, in the
 * order reflection returns them, in a form chosen by its type. Load checks the byte and reads the
 * fields back in that same order. Reading goes by position, so adding, removing or reordering
 * fields changes the layout. Errors are swallowed on both sides.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal class Config
{
	/// <summary>
	/// A file whose first byte differs is not read at all, so every field keeps its default.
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
		// DeclaredOnly leaves out fields of base types, and Instance leaves out the constant, so
		// only the settings are stored.
		return GetType().GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance).GetEnumerator();
	}

	public void Load(string fileName) {
		FileReader reader = null;
		try {
			reader = new FileReader(fileName);
			if (reader.ReadByte() != configVersion)
				return;
			IEnumerator fields = GetFields();
			while (fields.MoveNext()) {
				FieldInfo field = (FieldInfo)fields.Current;
				Type type = field.FieldType;
				object anObject = null;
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
					// C# evaluates arguments from left to right, so the ARGB value is read before
					// the known-color value, matching the order Save writes them.
					anObject = Common.GetColor(reader.ReadInt32(), reader.ReadInt32());
					break;
				}
				// Fields of any other type are skipped here and in Save alike, so the positions
				// stay in step.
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
					// A null string is saved as "", so after a reload the field holds "" rather
					// than null.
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
					// A color that is not a known color gives 0 here.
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
	/// FileMode.Create empties an existing file, so a failure partway through leaves it truncated.
	/// </summary>
	public FileWriter(string path) : base(new FileStream(path, FileMode.Create, FileAccess.Write)) { }
}

internal class FileReader : BinaryReader
{
	public FileReader(string path) : base(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) { }
}
