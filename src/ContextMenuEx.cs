/*
 * Manages a context menu of MenuItemEx items, reusing the menu already on a control when there is
 * one and adding items through MenuItemEx.Add.
 */
using System;
using System.Windows.Forms;

//--------------------------------------------------

// a context menu of extended item
internal class ContextMenuEx : ContextMenu
{
  public static ContextMenuEx GetContextMenu(Control control, bool separated)
  {
    // The cast succeeds only when any menu already on the control is a ContextMenuEx.
    ContextMenuEx menu = (ContextMenuEx)control.ContextMenu;
    if(menu == null) control.ContextMenu = menu = new ContextMenuEx();
    else if(separated) menu.Add((string)null);
    return menu;
  }

  public MenuItemEx Add(string name) { return Add(name, null); }
  public MenuItemEx Add(string name, EventHandler onClick)
  { return MenuItemEx.Add(this, name, onClick); }

  public void ApplyLanguage() { MenuItemEx.ApplyLanguage(this); }
}
