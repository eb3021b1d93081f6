/*
 * Black control hosting two animations, a TheSky and a Ribbon, that draw onto it. A resize clears
 * it and resets both, each paint lets both draw once, and disposal releases both before the base
 * control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

//--------------------------------------------------

// space with ribbons

public class RibbonInSky : Control
{
  public RibbonInSky()
  {
    theSky = new TheSky(this);
    ribbon = new Ribbon(this);
    BackColor = Color.Black;
  }
  protected override void OnResize(EventArgs ea)
  {
    // Invalidate wipes the trail already drawn, and the resets restart both animations for the new
    // size.
    Invalidate();
    theSky.Reset();
    ribbon.Reset();
  }
  protected override void OnPaint(PaintEventArgs pea)
  {
    Graphics grfx = pea.Graphics;
    theSky.DoPaint(grfx);
    ribbon.DoPaint(grfx);
  }
  protected override void Dispose(bool disposing)
  {
    // Both animations hold timers, so they are disposed along with the control.
    theSky.Dispose();
    ribbon.Dispose();
    base.Dispose(disposing);
  }

  private TheSky theSky;
  private Ribbon ribbon;
}
