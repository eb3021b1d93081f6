/*
 * Reads localized strings from the AppSettings resources in the executable; a missing name gives
 * null.
 */
using System.Reflection;
using System.Resources;

internal static class Resources
{
	static ResourceManager resources = new ResourceManager("AppSettings",
														   Assembly.GetExecutingAssembly());

	public static string GetString(string name)
	{
		return resources.GetString(name);
	}
}
