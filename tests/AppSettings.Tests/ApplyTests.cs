/*
 * Checks the counting of pending changes in the list. Once two rows differ, Ctrl+M walks to the
 * next changed row, applying or restoring one row moves the Applied and Changed counts by one, and
 * ApplyAll leaves nothing to restore. A second test clicks the Value header: the first click sorts
 * rows by value and the second reverses them.
 */
using System.Windows.Forms;
using Xunit;

public class ApplyTests
{
	[Fact]
	public void ApplyRestoreAndNextChangedKeepTheCounters()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig("\t\t<add key=\"A\" value=\"1\" />\n\t\t<add key=\"B\" value=\"2\" />\n\t\t<add key=\"C\" value=\"3\" />\n"));
			Ui.Edit(0, "10");
			Ui.Edit(2, "30");
			Assert.Equal(Strings.GetString("Changed", 2), Ui.Status("Info"));

			Ui.List.SelectedIndex = 1;
			Assert.True(Ui.Key(Keys.Control | Keys.M));
			// Row 1 holds no change, so Ctrl+M skips it and stops on row 2.
			Assert.Equal(2, Ui.List.SelectedIndex);
			Assert.True(Ui.ListKey(Keys.Control | Keys.A));
			Assert.Equal(Strings.GetString("Applied", 1), Ui.Status("Plus"));
			Assert.Equal(Strings.GetString("Changed", 1), Ui.Status("Info"));

			Ui.Key(Keys.Control | Keys.M);
			// After row 2 is applied, row 0 is the only pending row, so Ctrl+M wraps past the end
			// back to it.
			Assert.Equal(0, Ui.List.SelectedIndex);
			Assert.True(Ui.ListKey(Keys.Shift | Keys.Space));
			Assert.Equal("1", Ui.Value(0));
			Assert.Equal(Strings.GetString("Changed", 0), Ui.Status("Info"));
			Assert.False(Ui.Main.CanApplyAll);

			Ui.Edit(1, "20");
			Ui.Main.ApplyAll();
			Assert.Equal(Strings.GetString("Applied", 2), Ui.Status("Plus"));
			Assert.False(Ui.Main.CanRestoreAll);
		});
	}

	[Fact]
	public void HeaderClickSortsAndAgainReverses()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig("\t\t<add key=\"B\" value=\"2\" />\n\t\t<add key=\"C\" value=\"1\" />\n\t\t<add key=\"A\" value=\"3\" />\n"));
			Ui.Call(Ui.List, "OnColumnClick", new ColumnClickEventArgs(1));
			// Values 1, 2, 3 belong to keys C, B and A, which gives this order.
			Assert.Equal(new[] { "C", "B", "A" }, new[] { Ui.List.Items[0].Text, Ui.List.Items[1].Text, Ui.List.Items[2].Text });
			Ui.Call(Ui.List, "OnColumnClick", new ColumnClickEventArgs(1));
			Assert.Equal(new[] { "A", "B", "C" }, new[] { Ui.List.Items[0].Text, Ui.List.Items[1].Text, Ui.List.Items[2].Text });
		});
	}
}
