/*
 * Loads a new Bitmap from an embedded resource found through the Images type.
 */
using System.Drawing;

internal static class Images
{
	public static Bitmap GetBitmap(string name)
	{
		return new Bitmap(typeof(Images), name);
	}
}
