/*
 * Holds the Russian interface text as public static string fields: short labels, messages, option
 * names with their longer Help_ and Tip_ partners, and a ToolTips array that is read by position.
 * Nothing here runs except field initializers, so every value is fixed once the class is first
 * used. Several option names, such as SetValuesFont, SendValues, OnlyInInner and ForFontsAlso, are
 * the same as the AppSettings and Config field names, and each of these has a matching Help_
 * entry.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Field names are the keys looked up by Strings.GetString through reflection; every language class
/// must offer the same names or lookups fall back to the key.
/// </summary>
static class StringsRussian {

	/// <summary>
	/// Texts that contain {0}, {1} or {2} are format strings. InfoText takes three arguments and
	/// Validate takes two. Modified, IsSetTo, Current, Applied, Changed, CantRead and LastPath take
	/// one each. string.Format throws a FormatException when a caller passes fewer arguments than
	/// these placeholders need. The \n in InfoText and Modified splits the message into separate
	/// lines. OpenSettings, OpenReadMe, CloseProgram and Help_CloseProgram are joined from literal
	/// parts, so they are fixed text like the rest.
	/// </summary>
	public static string
		True =                  "Да",
		False =                 "Нет",
		Apply =                 "Выбрать",
		Reset =                 "Вернуть",
		Close =                 "Закрыть",
		Name =                  "Имя",
		Value =                 "Значение",
		Comments =              "Комментарии",

		InfoBox =               " Инфо ",
		QuickHelp =             "О программе",
		HelpSite =              "Посетить сайт",
		HelpMail =              "Написать письмо",
		InfoText =              "AppSettings v. {0}\nCopyright © {1}\nЭстония. Таллинн. {2}",
		Info =                  "Инфо",
		Modified =              "Значения из '{0}' изменены.\nСохранить их ?",
		IsSetTo =               "(Установлено: '{0}')",
		SaveNew =               "сохранять 'новые' значения",
		SaveOld =               "сохранять 'старые' значения",
		Current =               "Текущее: {0}",
		IsChanged =             "Сделано",
		Applied =               "Изменено: {0}",
		Changed =               "Изменений: {0}",
		Validate =              "'{0}' не подходит для значения типа '{1}'",
		CantRead =              "Не удаётся прочесть '{0}' как xml файл с <appSettings>",
		LastPath =              "Последнее: {0}",
		InEditing =             "Закройте окно редактирования",
		
		Font =                  "Шрифт",
		Size =                  "Размер",
		Color =                 "Цвет",
		Folder =                "Папка",
		Integer =               "Целое",
		Boolean =               "Логическое",
		Single =                "Число с плавающей точкой",

		Tip_Apply =             "Применить выбранный шрифт",
		Tip_Reset =             "Восстановить исходный шрифт",

		OpenFile =              "Выберите файл",
		SaveFileAs =            "Сохранить файл",
		SaveCopyAs =            "Сохранить копию",
		FileFilter =            "Установки|*.config|Все файлы|*.*",

		Language =              "Интерфейс",
		Russian =               "Русский",
		English =               "Английский",
		French =                "Французский",

		SetValuesFont =         "Назначенный шрифт",
		AlternativeFont =       "Альтернативный шрифт",
		AddComments =           "Комментарии в инфо",
		StartSpaces =           "Пробелы с начала",
		EndSpaces =             "Пробелы с конца",
		SendValues =            "Новые значения",
		OnlyInInner =           "Только списку",
		ForFontsAlso =          "И для шрифта",
		CopyColors =            "Копировать цвет",
		Goodwill =              "Знак доброй воли",
		Help_Goodwill =         "Просто от вас - автору",
		VisitSite =             "Посетить сайт…",
		WriteLetter =           "Послать письмо…",
		OpenSettings =          "Открыть '" + "Settings" + "'",
		OpenReadMe =            "Открыть '" + "Read Me" + "'",
		CloseProgram =          "Закрыть '" + "AppSettings" + "'",

		Help_SetValuesFont =    "Установить для значений (символов) назначенный шрифт (Alt-V, Ctrl-Shift-C для текущего)",
		Help_AlternativeFont =  "Установить для списка (элементы и заголовок) альтернативный шрифт (Alt-A)",
		Help_AddComments =      "Добавлять комментарии элементов в строке статуса",
		Help_StartSpaces =      "Убирать пробелы с начала, если оригинальное значение не имеет их",
		Help_EndSpaces =        "Убирать пробелы с конца, если оригинальное значение не имеет их",
		Help_SendValues =       "Попытаться изменять значения в целевой программе, посылать сообщения (Alt-P)",
		Help_OnlyInInner =      "Посылать сообщения об изменении только программам из списка (Alt-I)",
		Help_ForFontsAlso =     "Посылать сообщения об изменении также если config файл оканчивается на -LF, -SF (Alt-O)",
		Help_CopyColors =       "Копировать цвета в буфер обмена на один клик в панели цвета",
		Help_VisitSite =        "Открыть сайт автора",
		Help_WriteLetter =      "Написать письмо автору",
		Help_OpenSettings =     "Открыть файл .config для данного приложения (Shift-F2). Ctrl - Папку с .cfg",
		Help_OpenReadMe =       "Открыть локализованный файл 'Read Me' (Ctrl|Shift-F1)",
		Help_CloseProgram =     "Закрыть '" + "AppSettings" + "' - выйти из программы (Alt-F4)",
		Help_Language =         "Интерфейс …",
		Help_Russian =          "На русском (Ctrl-1)",
		Help_English =          "На английском (Ctrl-2)",
		Help_French =           "На французском (Ctrl-3)";

	/// <summary>
	/// The index comment matches the order consumers read by position; empty entries keep their
	/// slots so later indices stay fixed.
	/// </summary>
	public static string[]
		ToolTips = new string[] {
		/* 0 */                 "Открыть файл (Ctrl + O)",
		/* 1 */                 "Сохранить файл (Ctrl + S)",
		/* 2 */                 "Сохранить файл как … (Ctrl-Shift + S)",
		/* 3 */                 "Сохранить копию как … (Shift + F12)",
		/* 4 */                 "",
		/* 5 */                 "Сохранять новые значения на выходе (Ctrl + N)",
		/* 6 */                 "Восстановить текущую (Ctrl + R, Shift + Space)",
		/* 7 */                 "Восстановить все (Ctrl-Shift + R, Space)",
		/* 8 */                 "Изменить текущую (Ctrl + A, Shift + Enter)",
		/* 9 */                 "Изменить все (Ctrl-Shift + A, Enter)",
		/* 10 */                "Следующая изменённая (Ctrl + M)",
		/* 11 */                "",
		/* 12 */                "Проверять значения (Ctrl + V)",
		/* 13 */                "Цвет в одном формате (Ctrl-Shift + V)",
		/* 14 */                "Цвет в html формате (Ctrl + H)",
		/* 15 */                "",
		/* 16 */                "Показывать Цвета (Ctrl + C)",
		/* 17 */                "Показывать Шрифты (Ctrl + F)",
		/* 18 */                "Новые размеры колонок (Ctrl + W)",
		/* 19 */                "",
		/* 20 */                "Подсказка (F1)",
		/* 21 */                "Выйти (Alt + F4)",
		};
	}
