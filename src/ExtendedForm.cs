/*
 * Base form that keeps its normal-state bounds in the registry under the type name plus
 * Program.WholeSuffix, restoring them on load and writing them on close or dispose. GetBounds
 * records the latest bounds on each move or resize, but only while the form is visible and in the
 * normal state. ProcessDialogKey adds Ctrl key combinations that move the window to screen
 * positions and lets Escape close an EscapeForm. EscapeForm hides itself instead of closing unless
 * the program is shutting down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

//--------------------------------------------------

internal class ExtendedForm : GradientForm
{
  protected ExtendedForm()
  {
    Program.AutoScaled(this);
    // A manual start position lets LoadBounds place the form.
    StartPosition = FormStartPosition.Manual;
  }
  protected override void OnLoad(EventArgs ea)
  {
    base.OnLoad(ea);
    LoadBounds();
  }
  protected override void OnMove(EventArgs ea)
  {
    base.OnMove(ea);
    GetBounds();
  }
  protected override void OnSizeChanged(EventArgs ea)
  {
    base.OnSizeChanged(ea);
    GetBounds();
  }
  protected override void Dispose(bool disposing)
  {
    SaveBounds(true);
    base.Dispose(disposing);
  }
  protected void GetBounds()
  {
    if(saveBounds && Common.IsVisible(this) && WindowState == FormWindowState.Normal)
      formBounds = Bounds;
  }
  protected void LoadBounds()
  {
    if(saveBounds)
    {
      string textBounds = RegistryService.GetString(GetType().Name + Program.WholeSuffix);
      // With no stored bounds the form is centered on the screen.
      if(textBounds == null) Common.CenterToScreen(this);
      else
      {
	  RectangleConverter r = new RectangleConverter();
	  Bounds = formBounds = (Rectangle)r.ConvertFromInvariantString(textBounds);
      }
    }
  }
  protected void SaveBounds(bool final)
  { 
    // Writes only if bounds were captured since the last save, then clears them, so a repeat call
    // does nothing until the form moves again; final also turns off later saves.
    if(saveBounds && !formBounds.IsEmpty)
    {
      if(final) saveBounds = false;
	RectangleConverter r = new RectangleConverter(); 
      RegistryService.SetString(GetType().Name + Program.WholeSuffix,
        r.ConvertToInvariantString(formBounds));
      formBounds = Rectangle.Empty;
    }
  }
  protected Rectangle formBounds;
  protected bool saveBounds = true; 

  //-------

  protected override bool ProcessDialogKey(Keys keyData)
  {
    Keys key = keyData & Keys.KeyCode, modifier = (keyData & Keys.Modifiers);
    // Clear is the key numpad 5 sends without NumLock, and it is treated as NumPad5.
    if(key == Keys.Clear) key = Keys.NumPad5;
    if((modifier & Keys.Control) != 0 && AppSettings.MovingKeys)
    {
      bool numpad = key >= Keys.NumPad1 && key <= Keys.NumPad9, keys = key >= Keys.PageUp &&
        key <= Keys.Down && (modifier & Keys.Alt) != 0;
      if(numpad || keys)
      {
        // Numpad 1 to 9 map to ScreenPosition 1 to 9 by subtracting NumPad0; page and arrow keys
        // with Ctrl+Alt map by name through MoveKeys. Example: Ctrl+NumPad7 gives position 7.
        ScreenPosition position = (ScreenPosition)Enum.ToObject(typeof(ScreenPosition), numpad ?
          (int)key - (int)Keys.NumPad0 : (int)Enum.Parse(typeof(MoveKeys), key.ToString()));
        Common.MoveInScreen(this, position);

        return true;
      }
    }
    // Escape with no modifiers closes only forms that derive from EscapeForm.
    if(modifier == 0 && key == Keys.Escape && this is EscapeForm)
    {
       Close();
       return true;
    }
    return base.ProcessDialogKey(keyData);
  }
}

internal abstract class EscapeForm : ExtendedForm
{
  protected EscapeForm()
  {
    // no maximize and minimize buttons
    MaximizeBox = false;
    MinimizeBox = false;
    // no item in taskbar
    ShowInTaskbar = false;
  }
  protected override void OnClosing(CancelEventArgs ea)
  {
    // Closing the main form marks the whole program as closing, so other EscapeForms then really
    // close.
    if(ReferenceEquals(this, Program.MainForm)) Program.IsClosing = true;
    if(!Program.IsClosing && Common.IsVisible(this))
    {
      // normal closing -- hide form only
      ea.Cancel = true;
      Visible = false; 
    }
    // save bounds of form
    SaveBounds(Program.IsClosing);
    base.OnClosing(ea);
  }
}
