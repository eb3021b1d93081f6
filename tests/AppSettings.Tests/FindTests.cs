using System.Windows.Forms;
using Xunit;

public class FindTests
{
	[Fact]
	public void FindInAColumnByWordAndCase()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig(
				"\t\t<add key=\"A\" value=\"alphabet\" />\n\t\t<add key=\"B\" value=\"Alpha one\" />\n" +
				"\t\t<add key=\"C\" value=\"alpha two\" />\n\t\t<add key=\"D\" value=\"beta\" />\n"));
			Ui.List.SelectedIndex = 3;
			Assert.True(Ui.Key(Keys.Shift | Keys.Control | Keys.D2));
			InPlaceEditBox findBox = (InPlaceEditBox)Ui.Field(typeof(ListViewPlus), "findBox");
			Assert.True(findBox.Visible);
			// The box fills the header above the first row, high enough for its text.
			Assert.InRange(findBox.Height, findBox.Font.Height, Ui.List.Items[0].Bounds.Top);

			// Typing finds from the selection on, the selection itself included; F3 finds the next.
			findBox.Text = "alpha";
			Assert.Equal(0, Ui.List.SelectedIndex);
			Assert.True(Ui.Key(Keys.F3));
			Assert.Equal(1, Ui.List.SelectedIndex);
			Ui.Key(Keys.F3);
			Assert.Equal(2, Ui.List.SelectedIndex);

			// A trailing space finds whole words only: not "alphabet".
			findBox.Text = "alpha ";
			Assert.Equal(2, Ui.List.SelectedIndex);
			Ui.Key(Keys.F3);
			Assert.Equal(1, Ui.List.SelectedIndex);

			// A leading capital matches case: not "alpha two".
			findBox.Text = "Alpha";
			Ui.List.SelectedIndex = 2;
			Ui.Key(Keys.F3);
			Assert.Equal(1, Ui.List.SelectedIndex);

			// Escape undoes one thing at a time: back to the list, then the find box goes.
			Assert.True(Ui.Key(Keys.Escape));
			Assert.True(findBox.Visible);
			Ui.Key(Keys.Escape);
			Assert.False(findBox.Visible);
		});
	}
}
