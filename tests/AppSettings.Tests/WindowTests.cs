/*
 * Checks moving the main window from the keyboard and keeping its bounds. Alt+Home goes to (0, 0),
 * Alt+arrows step by MovingStep, and Alt+PageDown goes to the working area's bottom right, where a
 * further Alt+Right does not move it. Ctrl+NumPad7 and NumPad5 place it at the area's top left and
 * centre.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

public class WindowTests
{
	[Fact]
	public void AltAndCtrlKeysMoveTheWindowAndItsBoundsAreKept()
	{
		Ui.Run(() =>
		{
			Form main = Ui.Main;
			Rectangle area = SystemInformation.WorkingArea;
			Assert.True(Ui.Key(Keys.Alt | Keys.Home));
			Assert.Equal(new Point(0, 0), main.Location);
			Ui.Key(Keys.Alt | Keys.Right);
			Ui.Key(Keys.Alt | Keys.Down);
			Assert.Equal(new Point(AppSettings.MovingStep, AppSettings.MovingStep), main.Location);
			Ui.Key(Keys.Alt | Keys.PageDown);
			// With a working area of 1920 × 1040 and a window of 800 × 600, this is (1120, 440).
			Assert.Equal(new Point(area.Right - main.Width, area.Bottom - main.Height), main.Location);
			Ui.Key(Keys.Alt | Keys.Right);
			Assert.Equal(new Point(area.Right - main.Width, area.Bottom - main.Height), main.Location);

			Assert.True(Ui.Key(Keys.Control | Keys.NumPad7));
			Assert.Equal(new Point(area.Left, area.Top), main.Location);
			Ui.Key(Keys.Control | Keys.NumPad5);
			// With the same sizes, the centre is (0 + 1120 / 2, 0 + 440 / 2) = (560, 220).
			Assert.Equal(new Point(area.Left + (area.Width - main.Width) / 2, area.Top + (area.Height - main.Height) / 2), main.Location);

			// The bounds are kept in the registry for the next start.
			Ui.Call(main, "SaveBounds", false);
			// The bounds are stored under "MainForm" plus WholeSuffix as RectangleConverter's
			// invariant string.
			Assert.Equal(new RectangleConverter().ConvertToInvariantString(main.Bounds), RegistryService.GetString("MainForm" + Program.WholeSuffix));
		});
	}
}
