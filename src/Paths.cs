/*
 * Works out, once, the full program path, its folder, and the folder for preferences. On a
 * removable drive that folder follows SavingFolder: AppData at the drive root, the program folder,
 * or its parent. Otherwise it is the parent of the user application data folder. The folder is
 * created if missing, and FirstTime records whether the preferences file was absent.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;

internal static class Paths
{
	public static bool FirstTime;
	public static string FullProgramPath, ApplicationPath, PreferencesPath, CommonAppFolder;

	[DllImport("Kernel32.dll")] static extern int GetLongPathName(string fileName, StringBuilder longName, int capacity);

	static Paths()
	{
		StringBuilder lsb = new StringBuilder(260);
		// Expands short 8.3 names in the executable path; the first character, the drive letter,
		// is then upper-cased.
		GetLongPathName(Application.ExecutablePath, lsb, 260);

		lsb[0] = char.ToUpper(lsb[0]);
		FullProgramPath = lsb.ToString();

		ApplicationPath = Path.GetDirectoryName(FullProgramPath);

		if (AppSettings.InRemovable)
		{
			string sourceFolder = Path.Combine(Path.Combine(Path.GetPathRoot(ApplicationPath), "AppData"), Program.ProgramName);
			CommonAppFolder = (AppSettings.SavingFolder == DataIn.AppData ?
							  sourceFolder : AppSettings.SavingFolder == DataIn.Program ?
							  ApplicationPath : Path.GetDirectoryName(ApplicationPath));
		}
		else
			CommonAppFolder = Path.GetDirectoryName(Application.UserAppDataPath);

		if (!Directory.Exists(CommonAppFolder))
			Directory.CreateDirectory(CommonAppFolder);

		// With small fonts, the file is AppSettings-SF.cfg inside CommonAppFolder.
		FirstTime = !File.Exists(PreferencesPath = Path.Combine(CommonAppFolder, Program.ProgramName) + Program.FontsSuffix + ".cfg");
	}
}
