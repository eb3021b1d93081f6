/*
 * Checks the F1 quick help window. It holds an icon box, an animated ribbon and a multiline text,
 * and it stays visible while its timers run for about 600 ms. Escape then hides it without
 * disposing it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class HelpTests
{
	[Fact]
	public void QuickHelpShowsIconAnimationAndTextAndEscapeCloses()
	{
		Ui.Run(() =>
		{
			Assert.True(Ui.Key(Keys.F1));
			QuickHelp help = (QuickHelp)Ui.Field(typeof(MainForm), "quickHelp");
			Assert.True(help.Visible);
			Assert.NotNull(Ui.Find<IconBox>(help, box => true));
			Assert.NotNull(Ui.Find<RibbonInSky>(help, sky => true));
			TextBox text = Ui.Find<TextBox>(help, box => box.Multiline);
			Assert.StartsWith("AppSettings edits", text.Text);
			Assert.Contains("Alex Sample", text.Text);

			// The stars and the ribbon draw on their timers for a while.
			DateTime end = DateTime.Now.AddMilliseconds(600);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(help.Visible);

			Assert.True((bool)Ui.Call(help, "ProcessDialogKey", Keys.Escape));
			Assert.False(help.Visible);
			Assert.False(help.IsDisposed);
		});
	}
}
