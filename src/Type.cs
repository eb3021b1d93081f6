/*
 * Declares shared callback delegates and enums; the two positional enums number a 3x3 grid from 1
 * at bottom-left to 9 at top-right.
 */
using System.Drawing;

internal delegate void Callback();
internal delegate void ColorSelected(Color color);
internal delegate void FontSelected(Font font);
/// <summary>
/// Next and Prior alias PageDown (3) and PageUp (9); 5 is skipped, the slot ScreenPosition gives
/// Center.
/// </summary>
internal enum MoveKeys { End = 1, Down, PageDown, Next = PageDown, Left, Right = 6, Home, Up, PageUp, Prior = PageUp }
internal enum ScreenPosition { LeftBottom = 1, Bottom, RightBottom, Left, Center, Right, LeftTop, Top, RightTop }
internal enum DataIn { Parent, Program, AppData }
