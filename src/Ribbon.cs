/*
 * Animates a ribbon of 19 line segments: each tick, the newest segment's two ends move by delta1
 * and delta2 and bounce off the control's edges, older segments shift down the arrays, and each is
 * drawn in its own color. The oldest is drawn in black, which wipes the tail. Every few moves the
 * deltas are nudged at random and clamped. Reset gathers all segments at the center and restarts
 * the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

//--------------------------------------------------

// one ribbon, moving far away and returning
internal class Ribbon : RandomBase
{
  /// <summary>
  /// Number of segments in the trail; the colors array must have the same length.
  /// </summary>
  private const int lines = 19;

  public Ribbon(Control control) : base(control, 55)
  {
  }
  public override void Reset()
  {
    // The timer is stopped so no tick reads points while they are being reset.
    Stop();
    maxX = control.Width;
    maxY = control.Height;
    Point point0 = new Point(maxX/2, maxY/2);
    for(int i = 0; i < lines; ++i)
    {
      points1[i] = point0;
      points2[i] = point0; 
    }
    Start();
  }
  public override void DoPaint(Graphics grfx)
  {
    NextMove();
    // Drawn oldest first so newer segments end up on top.
    for(int i = lines - 1; i >= 0; --i)
    {
      pen.Color = colors[i];
      grfx.DrawLine(pen, points1[i], points2[i]);
    }
  }
  private void NextMove()
  {
    // moves starts at -1, so the first call makes it 0 and picks the first deltas; after that the
    // deltas change each time moves passes maxMoves, which is every 8th call.
    if(++moves == 0 || moves > maxMoves) ChangeMove(); // accidental

    // Only the head moves; the rest of the trail takes earlier positions.
    Point p1 = points1[0] + delta1, p2 = points2[0] + delta2;
    TestMinMax(ref p1, ref delta1);
    TestMinMax(ref p2, ref delta2);

    for(int i = lines - 1; i > 0; --i)
    {
      points1[i] = points1[i - 1];
      points2[i] = points2[i - 1];
    }
    points1[0] = p1;
    points2[0] = p2;
  }
  private void ChangeMove()
  {
    moves = 0;
    Size size = new Size(maxDD/2, maxDD/2);
    // Each part changes by random.Next(maxDD) minus maxDD/2; with maxDD 3 that is -1, 0 or +1.
    delta1 += new Size(random.Next(maxDD) - size.Width, random.Next(maxDD) - size.Width);
    delta2 += new Size(random.Next(maxDD) - size.Width, random.Next(maxDD) - size.Height);
    TestMinMax(ref delta1);
    TestMinMax(ref delta2);
  }
  private void TestMinMax(ref Point point, ref Size size)
  {
    // Reflects a point that crossed an edge back inside and reverses that axis's speed. Example:
    // with maxX 100, an X of 103 becomes 97.
    if(point.X < 0) { point.X = -point.X; size.Width = -size.Width; }
    if(point.Y < 0) { point.Y = -point.Y; size.Height = -size.Height; }
    if(point.X > maxX) { point.X = maxX - (point.X - maxX); size.Width = -size.Width; }
    if(point.Y > maxY) { point.Y = maxY - (point.Y - maxY); size.Height = -size.Height; }
  }
  private void TestMinMax(ref Size size)
  {
    // Clamps each speed part to the range -maxDX to maxDX and turns 0 into maxDX, so movement
    // never stops on an axis. With maxDX 2, -5 becomes -2 and 0 becomes 2.
    if(size.Width < -maxDX) size.Width = -maxDX;
    else if(size.Width == 0 || size.Width > maxDX) size.Width = maxDX;
    if(size.Height < -maxDX) size.Height = -maxDX;
    else if(size.Height == 0 || size.Height > maxDX) size.Height = maxDX;
  }

  // propertyes
  public int MaxDX { set { maxDX = value; } }
  public int MaxDD { set { maxDD = value; } }

  // data
  protected Point[] points1 = new Point[lines];
  protected Point[] points2 = new Point[lines];
  protected Color[] colors = new Color[lines]
  {
    Color.FromArgb(255, 0, 0),
    Color.FromArgb(255, 255, 0),
    Color.FromArgb(0, 255, 0),
    Color.FromArgb(0, 255, 255),
    Color.FromArgb(0, 0, 255),
    Color.FromArgb(255, 0, 255),
    Color.FromArgb(192, 0, 0),
    Color.FromArgb(192, 192, 0),
    Color.FromArgb(0, 192, 0),
    Color.FromArgb(0, 192, 192),
    Color.FromArgb(0, 0, 192),
    Color.FromArgb(192, 0, 192),
    Color.FromArgb(128, 0, 0),
    Color.FromArgb(128, 128, 0),
    Color.FromArgb(0, 128, 0),
    Color.FromArgb(0, 128, 128),
    Color.FromArgb(0, 0, 128),
    Color.FromArgb(128, 0, 128),
    Color.Black
  };
  private int maxX, maxY;
  private int maxDX = 2, maxDD = 3;
  private Size delta1, delta2;
  private Pen pen = new Pen(Color.Black);

  // moves
  private int moves = -1;
  private int maxMoves = 7;

}
