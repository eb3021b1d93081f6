/*
 * Base for timer-driven animations: on each timer tick it calls DoPaint with a graphics object for
 * the control, but only while the control is visible. Subclasses set up their state in Reset and
 * draw in steps. Start and Stop switch the timer on and off, and Dispose releases it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

//--------------------------------------------------

internal abstract class RandomBase : IDisposable
{
  public RandomBase(Control control, int milliseconds)
  {
    this.control = control;
    timer = new Timer();
    timer.Interval = milliseconds;
    timer.Tick += new EventHandler(Timer_Tick);
    // The seed is the current millisecond times a shared random factor from 1 to 7, so instances
    // made in the same millisecond can still differ.
    random = new Random(DateTime.Now.Millisecond * common.Next(1, 8));
  }
  public abstract void Reset();
  public abstract void DoPaint(Graphics grfx);
  private void Timer_Tick(object sender, EventArgs ea)
  {
    if(Common.IsVisible(control))
    {
      // Draws straight onto the control outside the paint cycle, so each tick adds to what is
      // already on screen.
      Graphics grfx = control.CreateGraphics();
      DoPaint(grfx);
      grfx.Dispose();
    }
  }
  public void Stop() { timer.Stop(); }
  public void Start() { timer.Start(); }
  public void Dispose() { timer.Dispose(); }

  //-------
  protected Timer timer;
  protected Random random;
  protected Control control;

  private static Random common = new Random();
}
