/*
 * Wraps the Shlwapi HLS routines to derive related colors: a grayer version, a darkness test and a
 * luminance shift. Each result comes back as an int that FromRGB turns into a Color.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;

static class Colors {
	[DllImport("Shlwapi.dll")] public static extern int ColorHLSToRGB(short hue, short lum, short sat);
	[DllImport("Shlwapi.dll")] public static extern void ColorRGBToHLS(int rgb, out int hue, out int lum, out int sat);
	[DllImport("Shlwapi.dll")] public static extern int ColorAdjustLuma(int rgb, int value, bool scale);

	public static Color FromRGB(int rgb) {
		// The lowest byte becomes blue and the third byte red, and the top byte is dropped, so
		// 0x00FF8000 gives R 255, G 128, B 0.
		byte[] numbers = BitConverter.GetBytes(rgb);
		return Color.FromArgb(numbers[2], numbers[1], numbers[0]);
	}

	public static Color ToGrayColor(Color color) {
		int hue, lum, sat;
		ColorToHLS(color, out hue, out lum, out sat);
		// Halves saturation but keeps it at 2 or more.
		sat = sat / 2;
		if(sat < 2)
			sat = 2;
		return FromRGB(ColorHLSToRGB((short)hue, (short)lum, (short)sat));
	}

	public static int LightFrom = 120;
	public static bool IsDarkColor(Color color)	{
		int hue, lum, sat; ColorToHLS(color, out hue, out lum, out sat);
		return lum < LightFrom;
	}

	public static Color GetRelColor(Color color, int lum) {
		return FromRGB(ColorAdjustLuma(color.ToArgb(), lum * 10, true));
	}

	public static void ColorToHLS(Color color, out int hue, out int lum, out int sat) {
		ColorRGBToHLS(color.ToArgb(), out hue, out lum, out sat);
	}
}
