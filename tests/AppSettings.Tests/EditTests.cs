/*
 * Checks the in-place editors. F2 opens the editor that fits the row's value type over its value
 * cell. AcceptEditing stores the text, while CancelEditing keeps the old value. The folder editor
 * closes when focus leaves it, a folder under the config's folder is stored relative, and a value
 * that fails its type is refused with a status message. A Single such as 3 is stored as "3.0".
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class EditTests
{
	/// <summary>
	/// The row order fixes the index each test uses: 0 string, 1 boolean, 2 enum with its choices
	/// in the comment, 3 color, 4 font, 5 folder, 6 single.
	/// </summary>
	const string rows =
		"\t\t<add key=\"Title\" value=\"Hello\" />\n" +
		"\t\t<add key=\"ShowToolbar\" value=\"True\" />\n" +
		"\t\t<add key=\"Mode\" value=\"Fast\" /><!-- one from: Fast, Slow, Medium -->\n" +
		"\t\t<add key=\"BackColor\" value=\"White\" />\n" +
		"\t\t<add key=\"TextFont\" value=\"Arial, 9pt\" />\n" +
		"\t\t<add key=\"DataFolder\" value=\"/tmp\" />\n" +
		"\t\t<add key=\"Ratio\" value=\"1.5\" />\n";

	[Fact]
	public void EditorShowsOverItsRowAndTakesTheTypedValue()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig(rows));
			Ui.List.SelectedIndex = 0;
			Assert.True(Ui.ListKey(Keys.F2));
			Application.DoEvents();
			Control editor = Ui.Editor;
			Assert.IsType<InPlaceTextBox>(editor);
			Assert.True(editor.Visible);
			Assert.Equal("Hello", editor.Text);
			Assert.True(editor.Bounds.IntersectsWith(Ui.List.Items[0].SubItems[1].Bounds));

			// On top: the selected text of the editor is what the screen shows there.
			Rectangle bounds = editor.RectangleToScreen(editor.ClientRectangle);
			// Counts the pixels painted in the system highlight color. The editor opens with its
			// text selected, so more than 20 such pixels means it is drawn above the list.
			int highlighted = 0;
			using (Bitmap shot = new Bitmap(bounds.Width, bounds.Height))
			{
				using (Graphics graphics = Graphics.FromImage(shot))
					graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
				for (int x = 0; x < shot.Width; x++)
					for (int y = 0; y < shot.Height; y++)
						if (shot.GetPixel(x, y).ToArgb() == SystemColors.Highlight.ToArgb())
							highlighted++;
			}
			Assert.True(highlighted > 20, "the editor is not seen: " + highlighted);

			editor.Text = "  World ";
			Editors.AcceptEditing();
			Assert.False(editor.Visible);
			// The typed "  World " is stored without its surrounding spaces.
			Assert.Equal("World", Ui.Value(0));
			Assert.Equal(Strings.GetString("Changed", 1), Ui.Status("Info"));
		});
	}

	[Fact]
	public void EachTypeGetsItsEditorAndEscapeChangesNothing()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig(rows));
			System.Type[] editors = { typeof(InPlaceTextBox), typeof(InPlaceBoolean), typeof(InPlaceOneFrom),
				typeof(InPlaceEditBox), typeof(InPlaceEditBox), typeof(InPlaceEditBox), typeof(InPlaceTextBox) };
			for (int i = 0; i < editors.Length; i++)
			{
				string value = Ui.Value(i);
				Ui.List.SelectedIndex = i;
				Ui.ListKey(Keys.F2);
				Assert.IsType(editors[i], Ui.Editor);
				Assert.True(Ui.Editor.Visible);
				Ui.Editor.Text = "x";
				Editors.CancelEditing();
				Assert.False(Ui.Editor.Visible);
				Assert.Equal(value, Ui.Value(i));
			}
			Ui.List.SelectedIndex = 2;
			Ui.ListKey(Keys.F2);
			Assert.Equal(new object[] { "Fast", "Slow", "Medium" }, ((ComboBox)Ui.Editor).Items.Cast<object>().ToArray());
			Editors.CancelEditing();
		});
	}

	[Fact]
	public void FolderEditorEndsWhenFocusLeavesItsButtonAndKeepsOutsideFoldersWhole()
	{
		Ui.Run(() =>
		{
			string path = Ui.WriteConfig(rows), folder = Path.GetDirectoryName(path);
			Ui.Open(path);
			Ui.List.SelectedIndex = 5;
			Ui.ListKey(Keys.F2);
			Control editor = Ui.Editor;
			editor.Text = "/var";
			// Focus moves to the editor's third child. The editor stays open because focus is
			// still inside it.
			editor.Controls[2].Focus();
			Assert.True(editor.Visible);
			((Control)Ui.Field(Ui.Main, "toolBar")).Focus();
			Assert.False(editor.Visible);
			Assert.Equal("/var", Ui.Value(5));

			// Inside the config's folder a folder becomes relative; a sibling folder with a longer name stays whole.
			Ui.Edit(5, Path.Combine(folder, "data"));
			Assert.Equal("data", Ui.Value(5));
			// This path starts with the config folder's text but is a sibling folder, so it is
			// kept absolute; only paths under the folder as a whole name become relative.
			Ui.Edit(5, folder + "2");
			Assert.Equal(folder + "2", Ui.Value(5));
			Ui.List.RestoreAllItems();
		});
	}

	[Fact]
	public void ValidateNewRefusesABadValueAndCompletesASingle()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig(rows));
			Ui.Edit(3, "NoSuchColour");
			Assert.Equal("White", Ui.Value(3));
			Assert.Equal(Strings.GetString("Validate", "NoSuchColour", "Color"), Ui.Status("Text"));
			Editors.CancelEditing();

			Ui.Edit(6, "3");
			Assert.Equal("3.0", Ui.Value(6));

			Ui.Edit(4, "Arial");
			// "Arial" alone lacks the "name, size pt" shape, so it is refused and the old font
			// stays, which is why editing is then cancelled.
			Assert.Equal("Arial, 9pt", Ui.Value(4));
			Editors.CancelEditing();
			Ui.List.RestoreAllItems();
		});
	}
}
