/*
 * Converts setting values between text and Font, Size, Color, int, float and bool, using
 * invariant-culture TypeConverters so stored text does not depend on the user's locale. Color
 * parsing tries known color names first, then HTML or converter syntax in the order set by
 * AppSettings.IsHtmlColor. Parsed fonts are cached in Fonts under their source text. Most CanParse
 * methods test text by parsing it and catching the exception.
 */
using System;
using System.ComponentModel;
using System.Drawing;

internal static class ConvertService
{
	static SizeConverter sizeConverter = new SizeConverter();
	static FontConverter fontConverter = new FontConverter();
	static ColorConverter colorConverter = new ColorConverter();

	static Int32Converter int32Converter = new Int32Converter();
	static SingleConverter singleConverter = new SingleConverter();
	static BooleanConverter booleanConverter = new BooleanConverter();

	public static string ToString(Font value) { return fontConverter.ConvertToInvariantString(value); }
	public static string ToString(float value) { return singleConverter.ConvertToInvariantString(value); }
	/// <summary>
	/// Named colors come back as their name, such as Red. Other non-system colors become HTML such
	/// as #FF8000 when IsHtmlColor is on, and the rest use the converter's comma-separated form.
	/// </summary>
	public static string ToString(Color value)
	{
		if (value.IsNamedColor)
			return value.Name;

		if (value.IsKnownColor)
			return value.ToKnownColor().ToString();

		if (!value.IsSystemColor && AppSettings.IsHtmlColor)
			return ColorTranslator.ToHtml(value);

		return colorConverter.ConvertToInvariantString(value);
	}

	public static Size ParseSize(string value) { return (Size)sizeConverter.ConvertFromInvariantString(value); }
	/// <summary>
	/// The raw string is the cache key, so the same text always yields the same shared Font.
	/// Fonts.GetFont builds keys such as Arial, 9pt, so parsing that exact text returns the font
	/// GetFont created.
	/// </summary>
	public static Font ParseFont(string value)
	{
		Font font = Fonts.GetCreatedFont(value);
		if (font != null)
			return font;

		font = (Font)fontConverter.ConvertFromInvariantString(value);
		if (font != null)
			Fonts.AddCreatedFont(value, font);
		return font;
	}
	public static int ParseInteger(string value) { return (int)int32Converter.ConvertFromInvariantString(value); }
	public static float ParseSingle(string value) { return (float)singleConverter.ConvertFromInvariantString(value); }
	/// <summary>
	/// bool.TryParse accepts True and False in any letter case. Anything else goes to
	/// BooleanConverter, which throws for text it cannot read.
	/// </summary>
	public static bool ParseBoolean(string value)
	{
		bool result;
		if (bool.TryParse(value, out result))
			return result;
		return (bool)booleanConverter.ConvertFromInvariantString(value);
	}
	public static Color ParseColor(string value) { return ParseColor(value, false); }
	public static Color ParseColorHtml(string value) { return ColorTranslator.FromHtml(value); }
	public static Color ParseColorCommon(string value) { return (Color)colorConverter.ConvertFromInvariantString(value); }
	/// <summary>
	/// Color.FromName handles known names such as Red. Otherwise the preferred syntax is tried
	/// first. Without strict, a failure falls back to the other syntax, whose exception then
	/// propagates; with strict, the first failure is rethrown. For example, with IsHtmlColor on,
	/// #FF8000 parses as HTML at once.
	/// </summary>
	public static Color ParseColor(string value, bool strict)
	{
		Color color = Color.FromName(value);

		if (color.IsKnownColor)
			return color;

		if (AppSettings.IsHtmlColor)
		{
			try { return ParseColorHtml(value); }
			catch
			{
				if (!strict)
					return ParseColorCommon(value);
				throw;
			}
		}
		else
		{
			try { return ParseColorCommon(value); }
			catch
			{
				if (!strict)
					return ParseColorHtml(value);
				throw;
			}
		}
	}

	/// <summary>
	/// This is a shape test, not a parse. It is true when the last pt is preceded by a digit and a
	/// comma appears after the first character: Arial, 9pt passes, while 9pt fails for lack of a
	/// comma.
	/// </summary>
	public static bool CanParseFont(string text)
	{
		int index = text.LastIndexOf("pt");
		return index > 0 && char.IsDigit(text, index - 1) && text.IndexOf(',') > 0;
	}
	public static bool CanParseSize(string text)
	{
		try { ParseSize(text); return true; }
		catch { return false; }
	}
	public static bool CanParseInteger(string text)
	{
		try { ParseInteger(text); return true; }
		catch { return false; }
	}
	public static bool CanParseSingle(string text)
	{
		try { ParseSingle(text); return true; }
		catch { return false; }
	}
	/// <summary>
	/// Unlike ParseBoolean, this checks only bool.TryParse.
	/// </summary>
	public static bool CanParseBoolean(string text)
	{
		bool result;
		return bool.TryParse(text, out result);
	}
	/// <summary>
	/// Strict checking applies only when FormatColor is also on.
	/// </summary>
	public static bool CanParseColor(string text, bool strict)
	{
		try { ParseColor(text, strict && AppSettings.FormatColor); return true; }
		catch { return false; }
	}
}
