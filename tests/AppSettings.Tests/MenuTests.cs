/*
 * Checks the list's context menu. The OpenSettings item loads the program's own config, whose
 * first row reads "Apply values". Owner-drawn items paint a background lighter than
 * DrawnMenu.MenuColor and a different one when selected. Draw paints one item into a 120x24 bitmap
 * through OnDrawItem so that its pixels can be sampled.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class MenuTests
{
	static MenuItemEx Item(string name)
	{
		return Ui.List.ContextMenu.MenuItems.Cast<MenuItemEx>().First(item => item.Name == name);
	}

	static Bitmap Draw(MenuItemEx item, DrawItemState state)
	{
		Bitmap bitmap = new Bitmap(120, 24);
		using (Graphics graphics = Graphics.FromImage(bitmap))
			Ui.Call(item, "OnDrawItem", new DrawItemEventArgs(graphics, SystemFonts.MenuFont, new Rectangle(0, 0, 120, 24), 0, state));
		return bitmap;
	}

	[Fact]
	public void OpenSettingsItemLoadsTheProgramsConfig()
	{
		Ui.Run(() =>
		{
			Ui.Open(Ui.WriteConfig("\t\t<add key=\"A\" value=\"1\" />\n"));
			Item("OpenSettings").PerformClick();
			Assert.Equal("Apply values", Ui.List.Items[0].Text);
		});
	}

	[Fact]
	public void SelfDrawnItemsAreShadedFromTheMenuColor()
	{
		Ui.Run(() =>
		{
			Assert.True(DrawnMenu.SelfDrawnMenu);
			MenuItemEx item = Item("OpenReadMe");
			Assert.True(item.OwnerDraw);
			using (Bitmap plain = Draw(item, DrawItemState.None))
			using (Bitmap selected = Draw(item, DrawItemState.Selected))
			{
				Color background = plain.GetPixel(60, 2);
				Assert.NotEqual(DrawnMenu.MenuColor.ToArgb(), background.ToArgb());
				Assert.True(background.GetBrightness() > DrawnMenu.MenuColor.GetBrightness());
				Assert.NotEqual(background.ToArgb(), selected.GetPixel(60, 2).ToArgb());
			}
		});
	}
}
