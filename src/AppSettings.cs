/*
 * Holds the program's settings as public static fields with built-in defaults, then overwrites
 * them during type initialization from the config file's appSettings section, matching each key to
 * a field of the same name. Values are parsed by field type through ConvertService, and a key that
 * is missing or fails to parse leaves the default in place. SetField and SetValue let other code
 * change a setting by name later, and two settings are then mirrored into Messaging. Paths and
 * Program read these fields in their own static constructors, so those values are settled here
 * first.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Specialized;

internal static class AppSettings
{
	/// <summary>
	/// The raw appSettings collection is kept so GetValue can later read keys, such as font
	/// entries, that have no matching field.
	/// </summary>
	static NameValueCollection appSettings;

	// if True, all paths within program folder will be relative,
	// to make it possible to move program from one folder to another

	public static bool RelativePaths = true;

	public static bool ApplyValues = true;

	// if True, the program tries to detect if it is at removable driver

	public static bool AutoDetect = true;

	// where to save config if the program is at removable drive

	public static DataIn SavingFolder = DataIn.Program;

	/// <summary>
	/// InRemovable can come from config. When it is false and AutoDetect is on, the static
	/// constructor sets it from the drive type, and Paths uses it to choose where preferences are
	/// stored.
	/// </summary>
	public static bool InRemovable, RunMultiple, AssociateIt;

	public static bool SelfDrawnMenu = true;

	public static bool GradientSelect = true;

	public static int MenuLightFrom = 120,
	MenuLightPlus = 75,
	MenuDarkPlus = -25;

	public static Color MenuBaseColor = SystemColors.Control;

	public static bool SystemMenuFont = false;

	public static int MenuItemHeight = 0;

	public static bool LanguageMenu = true;

	// if True, file extension will be shown in the caption

	public static bool ShowExtension = true;

	public static bool MovingKeys = true;

	public static int MovingStep = 16;

	public static int MaxValueWidth = 160;

	public static bool FolderBrowser = true;

	public static bool DrawAnyLine;

	public static bool DrawTopLine;

	public static bool FullStatusLine;

	public static Color ListBackColor = Color.White;

	public static bool SystemPlus = false;

	public static bool AutoScaled;

	public static bool LargeFonts;

	public static Color ItemNameColor = Color.Black;

	public static string CodesExtension = "list";

	/// <summary>
	/// InFormatMember is the placeholder word that GetFormat swaps for {0} in the format strings
	/// below.
	/// </summary>
	public static string InFormatMember = "data",
	OldValueFormat = " (data)";

	/// <summary>
	/// With the defaults, OldValueFormat_ is " ({0})", so formatting it with 12 gives " (12)".
	/// </summary>
	public static string OldValueFormat_ { get { return GetFormat(OldValueFormat); } }

	public static Color OldValueColor = Color.Black;

	public static Color NewValueColor = Color.Red;

	public static string IsChangedFormat = " | data";

	public static string EnumChars = "_-",
	NameChars = "";

	public static string IsChangedFormat_ { get { return GetFormat(IsChangedFormat); } }

	public static bool SaveChanged = true;

	public static bool ValidateNew = true;

	public static bool FormatColor = true,
	IsHtmlColor = true;

	public static bool ShowEnums = true,
	ShowSymbols = true;

	public static bool StartSpaces = true,
	EndSpaces = true;

	public static bool CanChange = true;

	public static bool SendValues = true;

	public static bool OnlyInInner = true;

	public static bool ShowIsSetTo = true;

	public static bool ForFontsAlso;

	public static bool SetItemsFont = true;

	public static bool ModifyItemName = true;

	public static bool ModifyForDigit = true;

	public static bool ModifyForUpper = true;

	public static bool ModifyForLower = true;

	public static bool ModifyForCodes = true;

	public static string EnumStarts = "one from:";

	public static Color ItemIsChanged = Color.MediumBlue;

	public static bool ListGridLines = false;

	public static string FontsSampleText = "AaBbCc 12345",
	UseFontLink = "used font:",
	UseAsSize = "Size",
	UseAsFont = "Font",
	UseAsColor = "Color",
	UseAsFolder = "Folder",
	UseAsSymbols = "Symbols",

	ProgramCaption = "- " + Program.ProgramName;

	public static bool AlternativeFont = false,
		SetValuesFont = false,
		CopyColors = true,
		FontsPanel = true,
		ColorsGroup = true,
		AddComments = true,
		WhiteSample = true,
		ColorPanel = true;

	public static string CommentsFormat = "  [data]";
	public static string CommentsFormat_ { get { return GetFormat(CommentsFormat); } }

	public static Color CommentsColor = Color.DarkGreen;

	public static string FileNameFormat = " - [data]";
	public static string FileNameFormat_ { get { return GetFormat(FileNameFormat); } }

	/// <summary>
	/// Every occurrence of the placeholder is replaced, so a format with it twice gets {0} twice.
	/// Braces already in the format are not escaped, so string.Format will read them.
	/// </summary>
	public static string GetFormat(string format) { return format.Replace(InFormatMember, "{0}"); }

	/// <summary>
	/// Field initializers run before this body, so each field already holds its default when the
	/// config value is applied over it.
	/// </summary>
	static AppSettings()
	{
		appSettings = ConfigurationManager.AppSettings;

		// Public, Static and DeclaredOnly select the public static fields of this class. The
		// private appSettings field and the properties are left out.
		FieldInfo[]
		fieldInfos = typeof(AppSettings).
		GetFields(BindingFlags.Public |
				  BindingFlags.Static |
				  BindingFlags.DeclaredOnly);

		// This uses the FieldInfo overload, which does not call PostChanging, so Messaging is not
		// updated here.
		foreach (FieldInfo fieldInfo in fieldInfos)
			SetValue(fieldInfo, appSettings[fieldInfo.Name]);

		// Detection runs after the loop, so a config value of True for InRemovable is kept, while
		// False can still be changed by detection.
		if (AutoDetect && !InRemovable)
			InRemovable = new DriveInfo(Application.ExecutablePath).DriveType == DriveType.Removable;
	}

	public static FieldInfo GetFieldInfo(string name)
	{
		return Reflected.GetFieldInfo(typeof(AppSettings), name);
	}

	public static object GetField(string name)
	{
		return Reflected.GetField(typeof(AppSettings), name);
	}

	/// <summary>
	/// Sets an already typed value through Reflected, then applies any side effect in PostChanging.
	/// </summary>
	public static void SetField(string name, object value)
	{
		Reflected.SetField(typeof(AppSettings), name, value);
		PostChanging(name);
	}

	/// <summary>
	/// An unknown name gives a null FieldInfo, which SetValue ignores. PostChanging still runs for
	/// that name.
	/// </summary>
	public static void SetValue(string name, string value)
	{
		SetValue(GetFieldInfo(name), value);
		PostChanging(name);
	}

	/// <summary>
	/// Only OnlyInInner and ForFontsAlso have effects outside this class. Any other name does
	/// nothing here.
	/// </summary>
	static void PostChanging(string name)
	{
		switch (name)
		{
			case "OnlyInInner": Messaging.OnlySupported = OnlyInInner; break;
			case "ForFontsAlso": Messaging.ForFontsAlso = ForFontsAlso; break;
		}
	}

	/// <summary>
	/// Enum names match case-insensitively, strings are stored as given, and Color, Int32 and
	/// Boolean go through ConvertService. A field of any other type leaves fieldValue null and is
	/// not touched. Any parse or set exception is swallowed, so the previous value stays. For
	/// example, "yes" for a Boolean field fails both bool.TryParse and BooleanConverter, so the
	/// field keeps its value.
	/// </summary>
	public static void SetValue(FieldInfo fieldInfo, string value)
	{
		if (fieldInfo == null || value == null)
			return;

		try
		{
			Type fieldType = fieldInfo.FieldType;
			object fieldValue = null;

			if (fieldType.IsEnum)
				fieldValue = Enum.Parse(fieldType, value, true);
			else switch (fieldType.Name)
				{
					case "String": fieldValue = value; break;
					case "Color": fieldValue = ConvertService.ParseColor(value); break;
					case "Int32": fieldValue = ConvertService.ParseInteger(value); break;
					case "Boolean": fieldValue = ConvertService.ParseBoolean(value); break;
				}

			if (fieldValue != null)
				fieldInfo.SetValue(null, fieldValue);
		}
		catch { }
	}

	/// <summary>
	/// Reads the raw config key, not a field. The font is replaced only when the key exists and
	/// parses, otherwise the caller's value is left as it was. Fonts.GetFont relies on this by
	/// passing null in and testing for null afterwards.
	/// </summary>
	public static void GetValue(string key, ref Font font)
	{
		try
		{
			string fontString = appSettings[key];
			if (fontString != null)
				font = ConvertService.ParseFont(fontString);
		}
		catch { }
	}

	/// <summary>
	/// Compares case-insensitively against the folder of Program.FilePath. For example, with
	/// FilePath C:\Cfg\app.config, C:\cfg\Sub becomes Sub, C:\Cfg itself becomes .., and D:\Other
	/// comes back unchanged. The separator check stops C:\CfgOld from matching C:\Cfg.
	/// </summary>
	public static string TransformFolder(string folder)
	{
		if (!RelativePaths)
			return folder;

		string testString = folder.ToLower(),
		testFolder = Path.GetDirectoryName(Program.FilePath).ToLower();

		if (testString.Length > testFolder.Length &&
			testString.StartsWith(testFolder + Path.DirectorySeparatorChar))
			return folder.Substring(testFolder.Length + 1);

		if (testString == testFolder)
			return "..";

		return folder;
	}
}
