/*
 * Loads a new Icon from an embedded resource found through the Icons type.
 */
using System.Drawing;

internal static class Icons
{
	public static Icon GetIcon(string name)
	{
		return new Icon(typeof(Icons), name);
	}
}
