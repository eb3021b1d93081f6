/*
 * Builds a flat toolbar from one image strip, list items that carry an index, a status bar of
 * named panels and a list-view sorter. ToolBarEx pads every strip image vertically in its
 * constructor. CreateButtons must be called after ButtonNames and the optional ShowButtons and
 * ShowAsCheck arrays are set; it makes one button per name and a separator per empty name, and
 * SetPushed later finds buttons by that name. LVComparer casts items to ListViewItemEx, so any
 * list it sorts must hold only those.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;

internal class ToolBarEx : ToolBar {

	public string[] ButtonNames;
	public bool[] ShowButtons;
	public bool[] ShowAsCheck;
	
	public ToolBarEx() {

		Bitmap image = Images.GetBitmap("ToolbarNew");
		// Each image is square, as wide as the strip is tall.
		int imageX, imageY = imageX = image.Height;
		Color clrBack = image.GetPixel(0, 0);
		// cv pixels of background go above and below each image; a 16-pixel strip with cv 2 gives
		// 16 by 20 images drawn at y 2.
		int cv = (Program.PrevWindows ? 1 : 2);
		
		imageY += cv * 2;
		Bitmap bmpDown = new Bitmap(image.Width, imageY, image.PixelFormat);
		Graphics graph = Graphics.FromImage(bmpDown);
		graph.Clear(clrBack);
		graph.DrawImage(image, 0, cv);
		graph.Dispose();
		image = bmpDown;

		ImageList imageList = new ImageList();
		imageList.ImageSize = new Size(imageX, imageY);
		imageList.ColorDepth = ColorDepth.Depth32Bit;
		// The strip's top-left pixel is the transparent color.
		imageList.TransparentColor = clrBack;
		imageList.Images.AddStrip(image);
		
		Appearance = ToolBarAppearance.Flat;
		Wrappable = false;
		Divider = false;
		ImageList = imageList;
		AutoSize = false;
		// we must input such strange height
		Height = imageY + 10 + 1;
	}
		
	public void CreateButtons() {
		
		int i = 0, count = 0, countAtSeparator = 0;
		foreach (string name in ButtonNames) {
			
			ToolBarButton button = new ToolBarButton();
			if (!Common.IsEmpty(name)) {

				// i counts only named entries, so ImageIndex, ShowButtons and ShowAsCheck are
				// indexed by position among non-empty names, not by position in ButtonNames.
				button.ImageIndex = i;
				button.Tag = name;
				if (ShowButtons != null && !ShowButtons[i]) {
					button.Visible = false;
				} else {
					count++;
				}
				if (ShowAsCheck != null && ShowAsCheck[i])
					button.Style = ToolBarButtonStyle.ToggleButton;
						
				i++;
				
			} else {
				// A separator is dropped when no visible button has been added since the start or
				// the last separator; A, empty, empty, B gives one separator, and a leading empty
				// name gives none.
				if (count == countAtSeparator) continue;
				countAtSeparator = count = count + 1; 
				button.Style = ToolBarButtonStyle.Separator;
			}
			Buttons.Add(button);
		}
	}
	
	public void SetPushed(string name, bool pushed) {
		
		foreach (ToolBarButton button in Buttons) {
			
			// Separators have a null Tag and never match; every button with the name is set.
			if (name == (string)button.Tag)
				button.Pushed = pushed;
		}
	}
}
internal class ListViewItemEx : ListViewItem {
	
	public readonly int InnerIndex;

	public ListViewItemEx(string item, int index) : base(item) {

		InnerIndex = index;
	}
}
internal class StatusBarEx : StatusBar {
	
	/// <summary>
	/// -1 so the first UpdateDate always writes the panels; after that they are rewritten only when
	/// the minute changes.
	/// </summary>
	int minute = -1;
	
	/// <summary>
	/// Only the setter is overridden, so reading Text returns the base value, not the panel text.
	/// </summary>
	public override string Text {set {Panels["Text"].Text = value;}}
	public string Info {set {Panels["Info"].Text = value;}}
	public string Plus {set {Panels["Plus"].Text = value;}}
	
	public StatusBarEx() {
		
		ShowPanels = true;
		SizingGrip = false;
		AddPanel("Text");
		AddPanel("Plus");
		AddPanel("Info");
		AddPanel("Time");
		AddPanel("Date");
	}
	
	public void UpdateDate() {
		
		DateTime now = DateTime.Now;
		int min = now.Minute;
		if (minute != min) {
			
			Panels["Date"].Text = now.ToLongDateString();
			Panels["Time"].Text = now.ToShortTimeString();
			minute = min;
		}
	}
	
	void AddPanel(string name) {
		
		StatusBarPanel panel = new StatusBarPanel();
		// The Text panel stretches over the remaining width; the others fit their contents.
		if (name == "Text") {
			panel.AutoSize = StatusBarPanelAutoSize.Spring;
			panel.BorderStyle = StatusBarPanelBorderStyle.None;
		} else {
			panel.AutoSize = StatusBarPanelAutoSize.Contents;
			panel.Alignment = HorizontalAlignment.Center;
		}
		Panels.Add(panel);
		panel.Name = name;
	}
}
internal class LVComparer : System.Collections.IComparer {

	int column = -1;
	bool ascending = true;
	
	public int Column {get {return column;} set {column = value;}}
	public bool Ascending {get {return ascending;} set {ascending = value;}}
	
	public LVComparer() {}

	public int Compare(ListViewItem lvi_1, ListViewItem lvi_2) {
	
		int ret = 0;
		if (lvi_1 != null && lvi_2 != null) {
			
			int subCount = Math.Min(lvi_1.SubItems.Count, lvi_2.SubItems.Count);
			// Items without subitems compare equal.
			if (subCount == 0) return 0;
			int col = column;
			// With no valid column, or with the last shared subitem column, items sort by
			// InnerIndex, and text decides only when the indexes tie.
			if (col < 0 || col >= subCount || col == subCount - 1)
				ret = ((ListViewItemEx)lvi_1).InnerIndex - ((ListViewItemEx)lvi_2).InnerIndex;
				
			if (ret == 0 && col >= 0 && col < subCount) 
				ret = string.Compare(lvi_1.SubItems[col].Text, lvi_2.SubItems[col].Text);
			// Descending order only negates the result, so equal items stay equal.
			if (!ascending) ret = -ret;
		}
		return ret;
	}

	public int Compare(object obj1, object obj2) {
		
		return Compare(obj1 as ListViewItem, obj2 as ListViewItem);
	}
}
