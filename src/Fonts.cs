/*
 * Caches fonts so each family, size and style is created once in listFonts, and records in
 * listNamed which font each named item resolved to. An item's font comes from that record, then
 * from a config key of the item's name, then from the given defaults. Cached fonts are shared, so
 * a caller that disposes one affects every other holder.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;

internal static class Fonts
{
	static ListDictionary listFonts = new ListDictionary(),
						  listNamed = new ListDictionary();

	public static Font GetFont(string item, string name, float size)
	{
		Font font = (Font)listNamed[item];
		if (font == null)
			AppSettings.GetValue(item, ref font);

		if (font == null)
			font = GetFont(name, size);

		listNamed[item] = font;

		return font;
	}

	public static Font GetFont(string name, float size) { return GetFont(name, size, FontStyle.Regular); }
	/// <summary>
	/// A bold 8.25-point Tahoma gets the key Tahoma, 8.25pt, style=Bold; regular fonts leave out
	/// the style part.
	/// </summary>
	public static Font GetFont(string name, float size, FontStyle style)
	{
		string key = name + ", " + ConvertService.ToString(size) + "pt";
		if (style != FontStyle.Regular)
			key += ", style=" + style;

		if (listFonts.Contains(key))
			return (Font)listFonts[key];

		Font font = new Font(name, size, style);
		listFonts.Add(key, font);
		return font;
	}

	public static void AddCreatedFont(string key, Font font)
	{
		if (!listFonts.Contains(key))
			listFonts.Add(key, font);
	}

	public static Font GetCreatedFont(string key)
	{
		return (Font)listFonts[key];
	}
}
