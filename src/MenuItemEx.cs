/*
 * Menu items whose name is both the string-table key and the help key: selecting an item shows
 * help for its name, clicking clears it, and ApplyLanguage sets each item's text from the string
 * table and recurses into submenus.
 */
using System;
using System.Windows.Forms;

//--------------------------------------------------

// a menu item with name and help-line

internal class MenuItemEx : DrawnMenu
{
  public MenuItemEx(string name, EventHandler onClick)
  {
    Click += onClick;
    // Separators get no name and no help handlers, so ApplyLanguage skips them.
    if(IsSeparator(name)) { Text = "-"; Name = null; }
    else
    {
      Name = name;
      Click += new EventHandler(MenuItem_Click);
      Select += new EventHandler(MenuItem_Select);
    }
  }
  // submenu
  public MenuItemEx Add(string name, EventHandler onClick)
  {
    return Add(this, name, onClick);
  }
  public static MenuItemEx Add(Menu menu, string name, EventHandler onClick)
  {
    MenuItemEx item = new MenuItemEx(name, onClick);
    menu.MenuItems.Add(item);
    return item;
  }
  protected override void OnSelect(EventArgs ea)
  {
    base.OnSelect(ea);
    // A parent item raises its own Popup handlers when it is selected.
    if(IsParent) OnPopup(null);
  }
  private static void MenuItem_Select(object sender, EventArgs ea)
  {
    Program.ShowMenuHelp(((MenuItemEx)sender).Name);
  }
  private static void MenuItem_Click(object sender, EventArgs ea)
  {
    Program.ClearMenuHelp(((MenuItemEx)sender).Name);
  }

  public void ApplyLanguage()
  {
    if(!IsSeparator(Name))
    {
      string text = Strings.GetString(Name);
      // Falls back to the name itself when the string table has no text for it.
      Text = (!Common.IsEmpty(text) ? text : Name);

      ApplyLanguage(MenuItems);
    }  
  }
  public static void ApplyLanguage(Menu.MenuItemCollection menuItems)
  {
    // Every item in the collection must be a MenuItemEx, or the foreach cast throws.
    foreach(MenuItemEx menuItem in menuItems) menuItem.ApplyLanguage();
  }
  public static void ApplyLanguage(Menu menu) { ApplyLanguage(menu.MenuItems); }
}
