/*
 * Checks the state a test run starts in. The command-line file Test.exe.config fills two rows, its
 * path is in the status bar, and its name ends the title.
 */
using System.Windows.Forms;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartOpensTheFileOfTheCommandLine()
	{
		Ui.Run(() =>
		{
			ListView list = Ui.List;
			Assert.True(Ui.Main.Visible);
			Assert.Equal(2, list.Items.Count);
			// The third column keeps the comment text with its surrounding spaces.
			Assert.Equal(new[] { "Show toolbar", "True", " show the toolbar " }, new[] { list.Items[0].Text, list.Items[0].SubItems[1].Text, list.Items[0].SubItems[2].Text });
			Assert.Equal(" Color of the window ", list.Items[1].SubItems[2].Text);
			Assert.Equal(Ui.StartPath, Ui.Status("Text"));
			Assert.EndsWith("[Test.exe.config]", Ui.Main.Text);
		});
	}
}
