/*
 * Owner-drawn menu item that, when SelfDrawnMenu is set, measures and paints itself with a shared
 * font, colors derived from MenuColor, a check zone on the left and a solid or gradient highlight.
 * All settings are static and shared by every item; InitMenuFont computes the font and item height
 * lazily and caches them until ItemsFont is set again. OwnerDraw is taken from SelfDrawnMenu in
 * the constructor, so that flag must be set before items are created. Without it, measuring and
 * drawing fall back to the base MenuItem.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

//--------------------------------------------------

internal class DrawnMenu : MenuItem
{
  public static Font ItemsFont
  {
    get { InitMenuFont(); return itemsFont; }
    // Clearing the cached font makes the next read recompute both the font and the item height.
    set { configFont = value; itemsFont = null; }
  }
  public static void InitMenuFont()
  {
    if(itemsFont == null)
    {
      if(configFont == null) configFont = Fonts.GetFont("MenuItemsFont", "Arial", 9f);
      // With SystemMenuFont the system menu font and height are used; otherwise the configured
      // font is used with a height of 1.5 times the font height.
      itemsFont = (SystemMenuFont ? SystemInformation.MenuFont : configFont);
      int hFont =
        (SystemMenuFont ? SystemInformation.MenuHeight : itemsFont.Height * 3/2);
      itemHeight = ItemHeight;
      // ItemHeight acts as a lower bound; if it is below hFont, hFont plus 3 is used. Example:
      // font height 14 gives hFont 21, and with ItemHeight 0 the item height becomes 24.
      if(itemHeight < hFont) itemHeight = hFont + 3;
    }
  }
  private string RemoveChars()
  {
    // Drops single ampersands but keeps a doubled one as a literal "&", so "&&Save &As" becomes
    // "&Save As"; the \x7f placeholder protects the pairs while the singles are removed.
    return Text.Replace("&&", "\x7f").Replace("&", "").Replace("\x7f", "&");
  }
  protected override void OnMeasureItem(MeasureItemEventArgs ea)
  {
    if(SelfDrawnMenu)
    {
      string name = RemoveChars();
      // Separators are measured as a small square, SeparatorInXY on each side.
      if(IsSeparator(name)) ea.ItemWidth = ea.ItemHeight = SeparatorInXY;
      else
      {
        ea.ItemWidth = (int)ea.Graphics.MeasureString(name, ItemsFont).Width + ItemPlusForXX;
        ea.ItemHeight = itemHeight;
        if(ItemCheckZone == 0) ItemRightZone = ItemCheckZone = itemHeight; // quadrat
        // Width is the text width plus ItemPlusForXX, plus the check zone on the left and an equal
        // zone on the right.
        ea.ItemWidth += ItemCheckZone + ItemRightZone;
      }
    }
    else base.OnMeasureItem(ea);
  }
  /// <summary>
  /// ItemHeight is the minimum used by InitMenuFont; ItemRightZone is the extra right-hand width,
  /// set together with ItemCheckZone on the first measure.
  /// </summary>
  public static int ItemHeight, ItemRightZone;
  private static int ItemCheckZone;
  private static int itemHeight;

  public static bool SelfDrawnMenu;

  public static bool GradientSelect;
  public static bool SystemMenuFont;

  /// <summary>
  /// Offsets passed to Colors.GetRelColor: MenuDark is used for dark base colors and MenuLight for
  /// light ones.
  /// </summary>
  public static int MenuLight = 75, MenuDark = -25;

  public static Color MenuColor = SystemColors.Control;
  protected override void OnDrawItem(DrawItemEventArgs ea)
  {
    if(SelfDrawnMenu)
    {
      Rectangle bounds = ea.Bounds;
      Graphics grfx = ea.Graphics;
      DrawItemState state = ea.State;
      // Separators are never drawn as checked, selected or grayed.
      bool separator = IsSeparator(RemoveChars()), checked_ =
        !separator && (state & DrawItemState.Checked) != 0, selected =
        !separator && (state & DrawItemState.Selected) != 0, grayed =
        !separator && (state & (DrawItemState.Grayed | DrawItemState.Disabled)) != 0;
      Color baseColor = MenuColor;
      bool darkBase = Colors.IsDarkColor(baseColor);
      int baseH, baseL, baseS;
      Colors.ColorToHLS(baseColor, out baseH, out baseL, out baseS);
      // The base color is shifted according to whether it is dark, and the other shades come from
      // the shifted base with their signs flipped the same way.
      baseColor = Colors.GetRelColor(baseColor, darkBase ? MenuDark : MenuLight);
      Color UpperColor = Colors.GetRelColor(baseColor, darkBase ? 20 : -20);
      Color selectPenColor = Colors.GetRelColor(baseColor, darkBase ? 12 : -12);
      Color selectUpperColor = Colors.GetRelColor(baseColor, darkBase ? 40 : -15);
      Color selectLowerColor = baseColor;
      // For a near-white base (lightness above 220), the selection edge uses a darker shade, or a
      // tint of the system highlight when saturation is 8 or less.
      bool whiteC = baseL > 220;
      if(whiteC)
      {
        selectPenColor = baseS > 8 ? Colors.GetRelColor(selectPenColor, -10)
          : Colors.GetRelColor(SystemColors.MenuHighlight, 70);
        if(selected)
        {
          if(!grayed)
          {
            selectUpperColor = selectPenColor;
            selectLowerColor = Colors.GetRelColor(selectPenColor, 40);
          }
          UpperColor = Colors.GetRelColor(selectPenColor, -10);
        }
      }

      Pen p = new Pen(selectPenColor);
      LinearGradientBrush lgr = null;
      Brush brush = null;
      if(selected && !grayed)
      {
        if(GradientSelect)
        {
          // Swaps the colors so the first, lower gradient color is the brighter one.
          if(selectUpperColor.GetBrightness() > selectLowerColor.GetBrightness())
          {
            Color color = selectLowerColor;
            selectLowerColor = selectUpperColor;
            selectUpperColor = color;
          }
          lgr = new LinearGradientBrush(bounds, selectLowerColor, selectUpperColor,
            LinearGradientMode.Vertical);
        }
        else
        {
          brush = new SolidBrush(Colors.GetRelColor(selectUpperColor, whiteC ? 20 : (darkBase ? 9 : -9)));
        }
      }
      else
      {
        // Unselected items get a horizontal gradient between the base and the upper shade.
        lgr = new LinearGradientBrush(bounds, selectLowerColor, selectUpperColor,
          LinearGradientMode.Horizontal);
      }
      if(lgr != null)
      {
        lgr.WrapMode = WrapMode.TileFlipXY;
        brush = lgr;
      }
      grfx.FillRectangle(brush, bounds);
      // drawing menu item
      if(selected)
      {
        Pen p2 = new Pen(UpperColor);
        Rectangle r2 = bounds;
        // Shrunk by one pixel so the outline stays inside the item, because DrawRectangle covers
        // width plus 1 and height plus 1.
        --r2.Width; --r2.Height;
        grfx.DrawRectangle(p2, r2);
        p2.Dispose();
      }
      // drawing a check
      if(checked_)
      {
        Rectangle r2 = bounds;
        r2.Width = ItemCheckZone;
        if(CheckImage != null)
        {
          int x = r2.Left + (r2.Width - CheckImage.Width)/2,
            y = r2.Top + (r2.Height - CheckImage.Height)/2;
          grfx.DrawImage(CheckImage, x, y);
        }
      }
      // Text and separator start after the check zone, and a vertical line marks that boundary.
      bounds.X += ItemCheckZone;
      bounds.Width -= ItemCheckZone;
      // drawing a text of item
      grfx.DrawLine(p, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
      if(!separator) bounds.X += 6;
      if(separator)
      {
        int y = bounds.Top + bounds.Height/2;
        grfx.DrawLine(p, bounds.Left, y, bounds.Right, y);
      }
      else
      {
        // Text is pushed away from the base by 99 when selected, 97 normally or 55 when grayed, in
        // the direction that raises contrast; grayed text is then desaturated.
        int k = (grayed ? 55 : selected ? 99 : 97);
        Color textColor = Colors.GetRelColor(baseColor, darkBase ? k : -k);
        if(grayed) textColor = Colors.ToGrayColor(textColor);
        StringFormat sf = new StringFormat();
        sf.LineAlignment = StringAlignment.Center;
        Brush b = new SolidBrush(textColor);
        Rectangle r = bounds;
--r.Height;
        grfx.DrawString(RemoveChars(), ItemsFont, b, r, sf);
        b.Dispose();
        sf.Dispose();
      }
      p.Dispose();
      // One of the branches above always assigned brush, either a gradient or a solid color.
      brush.Dispose();
    }
    else base.OnDrawItem(ea);
  }
  public static Image CheckImage = Images.GetBitmap("MenuCheck");

  public static int SeparatorInXY = 8;
  public static int ItemPlusForXX = 10;

  public static bool IsSeparator(string name)
  {
    // A null or empty name, or "-", counts as a separator.
    return Common.IsEmpty(name) || name == "-";
  }

  public DrawnMenu()
  {
    // Read once per item, so changing SelfDrawnMenu later leaves existing items as they are.
    OwnerDraw = SelfDrawnMenu;
  }

  private static Font itemsFont, configFont;
}
