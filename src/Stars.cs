/*
 * Draws a twinkling star field in which each Star is one pixel. A star waits, brightens in steps
 * to full color, holds, flashes white, dims to black and waits again. TheSky owns a fixed set of
 * stars that share one Random and one control, and paints them all through a single device
 * context, with timing handled by RandomBase.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


internal class Star
{
	[DllImport("gdi32.dll")] public static extern void SetPixelV(IntPtr hDC, int x, int y, int clr);

	Random random;

	Control control;
	Point place;

	DateTime dtime;
	StarState state;
	int stops, waits, grows, falls,
	maxUp, maxDn, cntUp, cntDn;

	int red, blue, green;

	public Star(Control control, Random random)
	{
		this.control = control;
		this.random = random;
	}

	/// <summary>
	/// Each color channel is on or off, and the loop rejects all-off, leaving seven colors.
	/// Positions keep a margin of a twentieth of the size, so a 400-pixel-wide control gives x from
	/// 20 to 379. Phase lengths fall from 220 to 4999, and dividing by 54 gives 4 to 92 brightness
	/// steps.
	/// </summary>
	public void Reset()
	{
		do
		{
			red = random.Next(2);
			blue = random.Next(2);
			green = random.Next(2);
		}
		while (red + blue + green == 0);

		int w = control.Width,
		minx = w / 20;

		int h = control.Height,
		miny = h / 20;

		place = new Point(random.Next(minx, w - minx), random.Next(miny, h - miny));

		waits = random.Next(220, 5000);
		stops = random.Next(220, 5000);
		grows = random.Next(220, 5000);
		falls = random.Next(220, 5000);

		maxUp = grows / 54;
		maxDn = falls / 54;

		state = StarState.Waiting;
		dtime = Common.GetInTime(waits);
	}

	/// <summary>
	/// A waiting star draws nothing until its time passes, then starts growing in the same call.
	/// With maxUp 4, growing paints brightness 63, 127, 191 and 255, then the star holds without
	/// drawing. When the hold ends, one white pixel is drawn. Falling with maxDn 4 then paints 191,
	/// 127, 63 and 0 before waiting again.
	/// </summary>
	public void DoPaint(IntPtr hDC)
	{
		bool stop = false;

		int K = 0;
		if (state == StarState.Waiting)
		{
			if (System.DateTime.Now < dtime)
				return;

			cntUp = 0;
			cntDn = maxDn;
			state = StarState.Growing;
		}

		if (state == StarState.Stoping)
		{
			if (System.DateTime.Now < dtime)
				return;

			stop = true;
			state = StarState.Falling;
		}
		else if (state == StarState.Growing)
		{
			K = (++cntUp) * 255 / maxUp;

			if (cntUp == maxUp)
			{
				state = StarState.Stoping;
				dtime = Common.GetInTime(stops);
			}
		}
		else if (state == StarState.Falling)
		{
			K = (--cntDn) * 255 / maxDn;

			if (cntDn == 0)
			{
				state = StarState.Waiting;
				dtime = Common.GetInTime(waits);
			}
		}

		Color color = (stop ?
					   Color.White :
					   Color.FromArgb(red * K, green * K, blue * K));

		SetPixelV(hDC, place.X, place.Y, ColorTranslator.ToWin32(color));
	}

	enum StarState { Waiting, Growing, Stoping, Falling }
}
internal class TheSky : RandomBase
{
	Star[] stars;

	/// <summary>
	/// Defaults to 25 stars.
	/// </summary>
	public TheSky(Control control) : this(control, count: 25) { }
	public TheSky(Control control, int count) : base(control, 54)
	{
		stars = new Star[count];
		for (int k = 0; k < count; k++)
			stars[k] = new Star(control, random);
	}

	public override void Reset()
	{
		Stop();
		foreach (Star star in stars)
			star.Reset();
		Start();
	}

	/// <summary>
	/// One device context serves all stars and is released before returning, because the Graphics
	/// cannot be used while its HDC is held.
	/// </summary>
	public override void DoPaint(Graphics grfx)
	{
		IntPtr hDC = grfx.GetHdc();
		foreach (Star star in stars)
			star.DoPaint(hDC);
		grfx.ReleaseHdc(hDC);
	}
}
