/*
 * Localized UI text for the program: a static constructor picks a language class by the first word
 * of the current culture's English name and copies its four string tables into Local by
 * reflection, and the Get methods look up text by key in those tables. Language classes are found
 * only by the name pattern "Local_" plus a language name, so adding a language means adding a
 * class with the same four public static array fields.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Globalization;

/// <summary>
/// Yes is 0, so it is the default value of a YesNo variable.
/// </summary>
enum YesNo : byte { Yes, No }
enum ScreenPosition { Top = 8, Left = 4, Right = 6, Bottom = 2, LeftTop = 7, RightTop = 9,
	LeftBottom = 1, RightBottom = 3, Center = 5 };
/// <summary>
/// Next is an alias of PageDown and Prior an alias of PageUp, since each pair shares a value.
/// </summary>
enum MoveKeys { End = 1, Down = 2, PageDown = 3, Next = 3, Left = 4, Right = 6, Home = 7, Up = 8, PageUp = 9, Prior = 9 }
enum ShowVersions { Any, Full, Free, Trial }

static class Local {

	/// <summary>
	/// Fallback order: first the culture's language, then English. For example, the English name
	/// "Russian (Russia)" is cut at its first space to "Russian", which selects Local_Russian.
	/// </summary>
	static Local () {
		language = "English";

		string lang = CultureInfo.CurrentCulture.EnglishName;
		int space = lang.IndexOf(' ');
		if (!SetLanguage (space < 0 ? lang : lang.Substring(0, space))) {
			SetLanguage("English");
		}
	}

	/// <summary>
	/// Returns false without touching any table when no class named "Local_" plus langName exists.
	/// The lookup ignores case, and Local's own assembly is the caller when this runs from the
	/// static constructor.
	/// </summary>
	static bool SetLanguage (string langName) {
		Assembly me = Assembly.GetCallingAssembly();
		Type source = me.GetType("Local_"+langName, false, true);
		if (source == null)
			return false;

		// Each language class must declare all four Name_ fields, because AssignField reads the
		// field from the source class without checking for null.
		AssignField(source, "Labels");
		AssignField(source, "ToolTips");
		AssignField(source, "Messages");
		AssignField(source, "ListHeaders");

		// The language is recorded only after all four tables are copied.
		language = langName;
		return true;
	}

	/// <summary>
	/// Copies the value of the public static field "Name_" plus fieldName from thatType into
	/// Local's field of the same name. Both fields are static, so null is passed as the target
	/// object.
	/// </summary>
	static void AssignField (Type thatType, string fieldName) {
		Type thisType = typeof(Local);

		FieldInfo thatfield = thatType.GetField ("Name_"+fieldName);
		FieldInfo thisfield = thisType.GetField ("Name_"+fieldName);

		thisfield.SetValue (null, thatfield.GetValue (null));
	}



	public static string GetLabel (string name) {
		return Common.GetAssociated (Name_Labels, name);
	}

	public static string GetToolTip (string name) {
		return Common.GetAssociated (Name_ToolTips, name);
	}

	public static string GetMessage (string name) {
		return Common.GetAssociated (Name_Messages, name);
	}

	public static string GetListHeader (string name) {
		return Common.GetAssociated (Name_ListHeaders, name);
	}

	//==============================================================================================

	public static string GetInfoString (string name, object item) {
		// The message text is the format string and item fills {0}. For example, "FilesLoaded"
		// with 3 gives "3 files are loaded\nOpen folder ?" in English.
		return string.Format (GetMessage(name), item);
	}

	//==============================================================================================

	public static string [] Name_Labels, Name_ToolTips, Name_Messages, Name_ListHeaders;

	/// <summary>
	/// Holds the name passed to the last successful SetLanguage call, such as "English" or
	/// "Russian".
	/// </summary>
	internal static string language;

}





/// <summary>
/// Each table alternates a key at an even index with its display text at the next odd index. An
/// ampersand in a label marks its access-key letter in Windows Forms.
/// </summary>
static class Local_English {

	public static string [] Name_Labels = {
		"Problem",      "Problem", 
		"Downloader",   "Downloader", 
		"VisitSite",    "Visit site", 
		"WriteMail",    "Write letter", 

		"Any",          "Any", 
		"Full",         "Full", 
		"Free",         "Free", 
		"Trial",        "Trial", 
		"Demo",         "Demo", 
		"Next",         "Full", 

		"NoItems",      "<no items>", 
		"NoInfos",      "<no web info>", 

		"Yes",          "Yes", 
		"No",           "No", 
		"OK",           "OK", 
		"Cancel",       "Cancel", 

		"ToUpdate",     "Only to &update", 
		"Existing",     "Only &existing", 
		"Refresh",      "&Refresh", 

		"Checked",      "Checked", 
		"Current",      "Current", 
		"Exit",         "Exit", 

		"Versions",     "&Versions :"

	};


	public static string [] Name_ListHeaders = {
		"Application",  "Application", 
		"Installed",    "Installed", 
		"Exists",       "Exists", 
		"Type",         "Type", 
		"Installation", "Installation", 
		"Current",      "Current", 
		"Version",      "Version", 
		"Last",         "Last", 
		"Date",         "dd.mm.year", 
		"Type",         "Type", 
		"New",          "New"
	};


	public static string [] Name_ToolTips = {
		"Existing",     "Show only existing programs",
		"ToUpdate",     "Show only to update items",
		"Versions",     "Show only ... versions",
		"WriteMail",    "Write a letter to author",
		"VisitSite",    "Visit author's site",
		"Refresh",      "Try to reget data",
		"Checked",      "Download checked",
		"Current",      "Download current. Shift - Open folder",
		"Exit",         "Exit from Updater (Escape, Alt - F4. Shift - Restart)"
	};


	public static string [] Name_Messages = {
		"Downloading",  "Downloading",
		"CantLoad",     "Cannot download:\n{0}",
		"FileLoaded",   "{0} file is loaded\nOpen folder ?",
		"FilesLoaded",  "{0} files are loaded\nOpen folder ?"
	};
}



/// <summary>
/// Selected when the current culture's English name starts with "Russian". Its keys mirror those of
/// Local_English.
/// </summary>
static class Local_Russian {

	public static string [] Name_Labels = {
		"Problem",      "Проблема", 
		"Downloader",   "Загрузчик", 
		"VisitSite",    "Сайт", 
		"WriteMail",    "Письмо", 

		"Any",          "Любая", 
		"Full",         "Полная", 
		"Free",         "Своб-но", 
		"Trial",        "Пробная", 
		"Demo",         "Демо", 
		"Next",         "Полная", 

		"NoItems",      "<нет элементов>", 
		"NoInfos",      "<нет информации>", 

		"Yes",          "Да", 
		"No",           "Нет", 
		"OK",           "OK", 
		"Cancel",       "Прервать", 

		"ToUpdate",     "Только новые", 
		"Existing",     "Cуществующие", 
		"Refresh",      "Обновить", 

		"Checked",      "Отмеченные", 
		"Current",      "Текущий", 
		"Exit",         "Выйти", 

		"Versions",     "Версии :"

	};

	public static string [] Name_ListHeaders = {
		"Application",  "Приложение", 
		"Installed",    "Был", 
		"Exists",       "Есть", 
		"Type",         "Тип", 
		"Installation", "Инсталяция", 
		"Current",      "Текущая", 
		"Version",      "Версия", 
		"Last",         "Последняя", 
		"Date",         "дд.мм.год", 
		"New",          "Новое"
	};


	public static string [] Name_ToolTips = {
		"Existing",     "Показывать только существующие программы",
		"ToUpdate",     "Показывать только для обновления",
		"Versions",     "Показывать только ... версии",
		"WriteMail",    "Написать письмо автору",
		"VisitSite",    "Посетить сайт автора",
		"Refresh",      "Обновить данные",
		"Checked",      "Загрузить отмеченные",
		"Current",      "Загрузить текущую. Shift - Открыть папку",
		"Exit",         "Выйти из Updater-а (Escape, Alt - F4. Shift - Перезапустить)"
	};


	public static string [] Name_Messages = {
		"Downloading",  "Загрузка",
		"CantLoad",     "Не удаётся загрузить:\n{0}",
		"FileLoaded",   "{0} файл загружен.\nОткрыть папку ?",
		"FilesLoaded",  "Файлов загружено: {0}.\nОткрыть папку ?"
	};
}
