/*
 * Builds a static list of known applications when the type first loads. Registry subkeys are read
 * from the machine key first and then from the user key, and after that a fixed install folder
 * under Program Files is probed for each name. appNames, appDoubles, dirNames and exeNames are
 * parallel arrays that share one index. The file also holds small registry and string helpers used
 * elsewhere.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using Microsoft.Win32;

internal static class MT4UItems
{
	private const int ProgramsCount = 19;

	internal static ArrayList listRegApps;

	static string[] appNames =
	{
		"Touch It", "Program Plus", "Compile Plus", "Source Editor",
		"Mini Calculator", "Html Image G", "Type Browser",
		"Russian Keys", "Active Keys", "Sudoku Game",
		"Clock English", "Clock Russian", "First Movied",
		"Movied. W+", "Movied. SE", "AppSettings",
		"Big Numbers", "Monitor Plus", "MediaInfo Plus"
	};

	/// <summary>
	/// A nonzero value groups applications that share one install. For example, entries 1 and 2
	/// both hold 1, so finding one adds a clone named after the other.
	/// </summary>
	static byte[] appDoubles =
	{
		0, 1, 1, 0, 0, 0, 0, 0, 0, 0,
		2, 2, 0, 3, 3, 0, 0, 0, 0
	};

	static string[] dirNames =
	{
		"Touch It Ut-ty", "Program Plus", "Compile Plus", "Source Editor",
		"Mini Calculator", "Html Image G", "Type Browser",
		"Russian Keys", "Active Keys", "Sudoku Game",
		"Clock English", "Clock Russian", "Movied. FS",
		"Movied. W+", "Movied. SE", "AppSettings",
		"Big Numbers", "Monitor Plus", "MediaInfo Plus"
	};

	static string[] exeNames =
	{
		"Touch It", "Programs", "Programs", "Source Editor",
		"MiniCalcN", "HtmlImageGen.dll", "Type Browser",
		"Russian Keys", "Active Keys", "Sudoku", "Watch", "Watch",
		"FMovied", "Movied", "Movied", "AppSettings",
		"BigNumbers_32", "Monitor", "MediaInfo"
	};

	private static AppInfo GetAppInfo(string appName)
	{
		foreach (AppInfo appInfo in listRegApps)
		{
			if (appInfo.appName == appName)
				return appInfo;
		}
		return null;
	}

	private static void AddAppInfo(AppInfo appInfo)
	{
		if (!listRegApps.Contains(appInfo))
		{
			listRegApps.Add(appInfo);
		}
	}

	private static AppInfo AddAppInfo(string exePath, string appName)
	{
		AppInfo appInfo = new AppInfo(exePath);
		appInfo.appName = appName;
		appInfo.setName = appName;

		MT4UItems.AddAppInfo(appInfo);

		return appInfo;
	}

	/// <summary>
	/// appName must be in appNames, or the array index is -1. A name without a dot gets ".exe"
	/// ("Sudoku" becomes "Sudoku.exe"), while "HtmlImageGen.dll" is kept as it is. Returns null
	/// when the file is missing.
	/// </summary>
	private static string GetExePath(string folder, string appName, bool addFolder)
	{
		int appIndex = Array.IndexOf(appNames, appName);
		string exeName = exeNames[appIndex];

		if (exeName != null)
		{
			if (exeName.IndexOf('.') < 0) exeName += ".exe";
			if (addFolder) folder = Path.Combine(folder, dirNames[appIndex]);

			string exePath = Path.Combine(folder, exeName);
			if (File.Exists(exePath)) return exePath;
		}
		return null;
	}

	static MT4UItems()
	{
		string[] names = appNames;
		byte[] doubles = appDoubles;

		listRegApps = new ArrayList();

		try
		{
			MT4UItems.FromRegistry(InRegistry.GetSoftwareKey("Alrotor'S.oftware", true));
		}
		catch { }

		try
		{
			MT4UItems.FromRegistry(InRegistry.GetSoftwareKey("Alrotor'S.oftware", false));
		}
		catch { }

		string homePath = Path.Combine(Environment.GetFolderPath(
			Environment.SpecialFolder.ProgramFiles), "MicroTools4U");

		// An entry is created even when the file is missing, with a null path.
		foreach (string appName in names)
		{
			AppInfo appInfo = MT4UItems.AddAppInfo(
				GetExePath(homePath, appName, true), appName);

			if (appInfo.IsExist)
			{
				int appIndex = Array.IndexOf(names, appName);
				int doubleType = doubles[appIndex];

				if (doubleType != 0)
				{
					// For example, "Clock English" (index 10, group 2) adds a clone named "Clock
					// Russian" (index 11).
					for (int jj = 0; jj < doubles.Length; jj++)
					{
						if (doubleType == doubles[jj] && jj != appIndex)
						{
							MT4UItems.AddAppInfo(appInfo.Clone(names[jj]));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A subkey matches an application when either name starts with the other. The subkey's default
	/// value is read as the install folder. The entry is added even without a folder; its appName
	/// becomes the subkey name, while setName keeps the table name.
	/// </summary>
	static void FromRegistry(RegistryKey keySoftware)
	{
		if (keySoftware == null) return;

		foreach (string subKeyName in keySoftware.GetSubKeyNames())
		{
			if (Strings.IsEmpty(subKeyName)) continue;

			foreach (string appName in appNames)
			{
				if (subKeyName == appName || subKeyName.StartsWith(appName) || appName.StartsWith(subKeyName))
				{
					string exeFile = null;

					try
					{
						RegistryKey key = keySoftware.OpenSubKey(subKeyName, false);
						string exeFolder = (string)key.GetValue(null);
						key.Close();

						if (!Strings.IsEmpty(exeFolder))
						{
							exeFile = GetExePath(exeFolder, appName, false);
						}
					}
					catch { }

					MT4UItems.AddAppInfo(exeFile, appName).appName = subKeyName;
				}
			}
		}

		keySoftware.Close();
	}
}

internal static class InRegistry
{
	/// <summary>
	/// Opens Software\path read-only, and returns null when the key is absent.
	/// </summary>
	public static RegistryKey GetSoftwareKey(string path, bool localMachine)
	{
		return (localMachine ? Registry.LocalMachine
				 : Registry.CurrentUser)
				 .OpenSubKey(Path.Combine("Software", path), false);
	}

	public static string GetValue(string path, string name)
	{
		string result = null;
		RegistryKey keySoftware = GetSoftwareKey(path, false);

		if (keySoftware != null)
		{
			result = keySoftware.GetValue(name) as string;
			keySoftware.Close();
		}
		return result;
	}

	/// <summary>
	/// When the first value is missing, Directory.Exists(null) is false, so the second value is
	/// tried.
	/// </summary>
	public static string DownloadFolder
	{
		get
		{
			string folder = GetValue(
				"Microsoft\\Internet Explorer",
				"Download Directory");

			if (!Directory.Exists(folder))
			{
				folder = GetValue(
					"Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders",
					"{374DE290-123F-4565-9164-39C4925E467B}");
			}

			return folder;
		}
	}
}

internal static class Strings
{
	public static bool IsEmpty(string str)
	{
		return (str == null || str.Trim().Length == 0);
	}

	/// <summary>
	/// Inverts every byte in code page 1251, so applying it twice returns the input.
	/// </summary>
	public static string GetLabel(string str)
	{
		Encoding encoding	= Encoding.GetEncoding(1251);
		byte[]    bytes		= encoding.GetBytes(str);

		for (int ii = 0; ii < bytes.Length; ii++)
			bytes[ii] = (byte)~bytes[ii];

		return encoding.GetString(bytes);
	}

	/// <summary>
	/// Each character adds ((c ^ (255 - ii)) + ii) * 2. For "A" at ii 0 this is (65 ^ 255 = 190) *
	/// 2 = 380.
	/// </summary>
	public static string GetValue(string str)
	{
		int answer = 0;
		for (int ii = 0; ii < str.Length; ii++)
			answer += ((str[ii] ^ (255 - ii)) + ii) * 2;

		return answer.ToString();
	}
}
