/*
 * Paints a vertical gradient header band headerSize pixels tall when gradiented is set, plus an
 * optional border or top line. On the first load it makes child controls that share the form's
 * back color transparent so the background shows through.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

//--------------------------------------------------

internal class GradientForm : Form
{
  public GradientForm()
  {
    ResizeRedraw = true;
  }
  protected override void OnLoad(EventArgs ea)
  {
    base.OnLoad(ea);
    // isInitiated makes the transparency pass run once even if OnLoad runs again.
    if(!isInitiated)
    {
      isInitiated = true;
      foreach(Control control in Controls) if(control.BackColor == BackColor)
      {
        // Controls that reject a transparent back color throw here and keep their color.
        try { control.BackColor = Color.Transparent; }
        catch { }
      }
    }
  }
  protected override void OnPaintBackground(PaintEventArgs pea)
  {
    Rectangle r = ClientRectangle;
    // Skips painting an empty client area, for which no gradient rectangle can be built.
    if(r.Width <= 0 || r.Height <= 0) return;
    base.OnPaintBackground(pea);
    if(!gradiented) return;
    r.Height = headerSize;
    int widthClient = r.Width;
    Graphics grfx = pea.Graphics;
    // The band fades from a lighter tint (+80) at the top down to BackColor, and the lines use a
    // slightly darker shade (-10).
    Color source = BackColor, target = Colors.GetRelColor(source, 80);
    Brush b = new LinearGradientBrush(r, target, source, LinearGradientMode.Vertical);
    grfx.FillRectangle(b, r);
    b.Dispose();
    Pen p = new Pen(Colors.GetRelColor(source, -10));

    bool border = AppSettings.DrawAnyLine;
    if(border || AppSettings.DrawTopLine)
    {
      // DrawAnyLine wins and draws a full border; otherwise DrawTopLine draws only the top edge.
      if(border) grfx.DrawRectangle(p, 0, 0, widthClient - 1, ClientSize.Height - 1);
      else grfx.DrawLine(p, 0, 0, widthClient, 0);
    }
    grfx.DrawLine(p, 0, headerSize - 1, widthClient, headerSize - 1);
    p.Dispose();
  }
  protected int headerSize;
  protected bool isInitiated, gradiented;
}
