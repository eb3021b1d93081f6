/*
 * Stores and reads string settings as values of one fixed key under HKEY_CURRENT_USER; SetString
 * with null deletes the value if it exists.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

internal static class RegistryService {

	public static void SetString(string name, string data) {
		
		RegistryKey subKey = Registry.CurrentUser.CreateSubKey(@"Software\Alrotor'S.oftware\AppSettings");
		
		if (data != null) {
			
			subKey.SetValue(name, data);
		
		} else if (subKey.GetValue(name) != null) {
							
			subKey.DeleteValue(name);
		}
		subKey.Close();
	}
	
	public static string GetString(string name) {
		
		object result = null;
		RegistryKey subKey = Registry.CurrentUser.OpenSubKey(@"Software\Alrotor'S.oftware\AppSettings");
		if (subKey != null) {

			result = subKey.GetValue(name);
			subKey.Close();
		}
		// Null when the key or value is missing; a value that is not a string makes the cast
		// throw.
		return (string)result;
	}
}
