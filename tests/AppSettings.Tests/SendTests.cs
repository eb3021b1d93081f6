using System;
using System.Windows.Forms;
using Xunit;

public class SendTests
{
	[Fact]
	public void ChangedValuesAreSentAndNoWindowAnswersHere()
	{
		Ui.Run(() =>
		{
			Assert.True(AppSettings.SendValues);
			Ui.Open(Ui.WriteConfig("\t\t<add key=\"Level\" value=\"1\" />\n", "Sudoku.exe.config"));
			Assert.True(Messaging.SendMessages);

			// After row 0 is edited, the list's isChanged flag stays false and the status text
			// lacks the changed marker.
			Ui.Edit(0, "2");
			Assert.Equal(IntPtr.Zero, Ui.Field(typeof(Messaging), "windowHandle"));
			Assert.False((bool)Ui.Field(Ui.List, "isChanged"));
			Assert.DoesNotContain(Strings.GetString("IsChanged"), Ui.Status("Text"));
			Assert.True(Ui.Key(Keys.Control | Keys.P));
			Assert.True(Ui.Key(Keys.Shift | Keys.Control | Keys.P));
			Assert.False(Messaging.SendMessage("Level", "2"));

			// A program outside the inner list is reached by broadcast, which nothing answers here.
			Ui.Open(Ui.WriteConfig("\t\t<add key=\"Level\" value=\"1\" />\n", "Other.exe.config"));
			// Opening another program's config turns SendMessages off; Alt+I, which ToggleTests
			// shows switches OnlyInInner, turns it back on.
			Assert.False(Messaging.SendMessages);
			Ui.Key(Keys.Alt | Keys.I);
			Assert.True(Messaging.SendMessages);
			Assert.False(Messaging.SendMessage("Level", "2"));
			Assert.Equal((IntPtr)0xffff, Ui.Field(typeof(Messaging), "windowHandle"));
			Ui.Key(Keys.Alt | Keys.I);
		});
	}
}
