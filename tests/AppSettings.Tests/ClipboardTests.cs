/*
 * Checks the Insert keys on the list. Insert copies the readable name ("Show toolbar"),
 * Ctrl+Insert copies the raw key, and Shift+Insert pastes clipboard text as the value; RestoreAll
 * then drops the pasted change.
 */
using System.Windows.Forms;
using Xunit;

public class ClipboardTests
{
	[Fact]
	public void InsertKeysCopyTheNameAndTheKeyAndPasteAValue()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig("\t\t<add key=\"ShowToolbar\" value=\"True\" />\n\t\t<add key=\"Title\" value=\"Hello\" />\n"));
			Ui.List.SelectedIndex = 0;
			Assert.True(Ui.ListKey(Keys.Insert));
			Assert.Equal("Show toolbar", Clipboard.GetText());
			Ui.ListKey(Keys.Control | Keys.Insert);
			Assert.Equal("ShowToolbar", Clipboard.GetText());

			Ui.List.SelectedIndex = 1;
			Clipboard.SetText("World");
			Ui.ListKey(Keys.Shift | Keys.Insert);
			Assert.Equal("World", Ui.Value(1));
			Ui.Main.RestoreAll();
		});
	}
}
