/*
 * Shows a 7-by-21 grid of color cells where the user picks, adds or edits colors, and reports
 * applied colors through ColorSelected. The first 140 cells hold the gathered static Color
 * properties, mixed by the order table; later cells start as Transparent or Empty. OnMouseMove
 * keeps mouseItem on the hovered cell, and the click, double-click and dialog code act on that
 * cell. currentItem is the selection, which DrawCurrentItem outlines in white straight onto the
 * control.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

class ColorSelector : Control {
	/// <summary>
	/// Called with each applied non-empty color; null means no listener.
	/// </summary>
	public ColorSelected ColorSelected;
	/// <summary>
	/// Set by a press over a cell and cleared on every release, so a release acts only after a
	/// matching press.
	/// </summary>
	bool isLeftDown, isRightDown;

	// Constants.
	const int lines = 21;
	const int columns = 7;
	const int count = lines * columns;
	const int gap = 2;
	const int cellWidth = 25;
	const int cellHeight = 25;
	public const int CommonHeight = gap + lines * cellHeight;

	// Working vars.
	ToolTip toolTip = new ToolTip();
	Color[] colors = new Color[count];
	int mouseItem = -1;
	/// <summary>
	/// Index of the selected cell, or -1 for none; mouseItem uses -1 the same way for no hovered
	/// cell.
	/// </summary>
	int currentItem = -1;

	// Class to access OS color dialog.
	static ColorDialog colorDialog = new ColorDialog();
	
	static ColorSelector() {
		colorDialog.AnyColor = true;
		colorDialog.FullOpen = true;
	}

	public ColorSelector() {
		//	Set control style.
		SetStyle(
			ControlStyles.UserPaint |
			ControlStyles.ResizeRedraw |
			ControlStyles.AllPaintingInWmPaint |
			ControlStyles.DoubleBuffer, true
		);
		TabStop = false;
		BackColor = Color.Black;
		toolTip.ShowAlways = true;

		// Get colors from types fields
		System.Reflection.PropertyInfo[] infos = typeof(Color).GetProperties(
			System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static
		);
		int i = 0;
		Color[] allColors = new Color[140];
		foreach(System.Reflection.PropertyInfo info in infos) {
			Color color = (Color)info.GetValue(null, null);
			if(color != Color.Transparent) {
				allColors[i++] = color;
			}
		}
		// Mix colors:
		byte[] order = {
			 7, 40, 50, 24,122, 68, 46, 80,116, 28,
			25, 35, 90,112, 31, 23, 97, 51,130, 95,
			27, 11,108, 98, 44, 22, 21, 19, 42, 29,
			49,119,125, 56, 89,121, 99, 26, 85,128,
			34, 37,113,118,139, 71, 13, 82, 38,100,
			129, 48, 77, 41,  9, 83, 55, 12, 61, 33,
			39, 10, 79, 15,107, 14, 81, 36, 30, 45,
			132,135, 52, 88,123,124,105, 16, 94,138,
			133, 72,115, 54, 64, 93, 58, 76, 20, 86,
			101,114,  6,102, 87,  2, 73,134,117,  8,
			  5,127, 63, 84,110, 32,  1, 66, 67,111,
			 17, 69, 70,106, 62,103,104, 74,109, 92,
			 78, 18,  3, 65, 59,131,120, 96, 75, 53,
			  0, 47, 60,126, 43, 57, 91,  4,137,136
		};
		// Transparent follows the last gathered color and the rest are Empty; the loop below then
		// rewrites the first 140 cells in the table's order.
		colors[i++] = Color.Transparent;
		while(i < count)
			colors[i++] = Color.Empty;
		for(i=0; i<140; i++)
			colors[i] = allColors[order[i]];

		ClientSize = new Size(columns * cellWidth + gap, CommonHeight);
	}

	public Color Color {
		get {
			if(currentItem == -1)
				return Color.Empty;
			return colors[currentItem];
		}
		set {
			SetCurrentColor(value, true);
		}
	}

	public void ApplyCurrentColor(Color color) {
		if(ColorSelected != null) {
			if(!color.IsEmpty)
				ColorSelected(color);
		}
	}

	/// <summary>
	/// Scans up to the first Empty cell and selects a match. With no match and final set, the color
	/// fills that Empty cell or, if no cell is Empty, the last cell: the scan ends at 147 and is
	/// stepped back to 146. Without final, a miss returns false and changes nothing.
	/// </summary>
	public bool SetCurrentColor(Color color, bool final) {
		int found;
		for(found=0; found<count; found++) {
			if(colors[found].IsEmpty)
				break;
			if(colors[found] == color) {
				SetCurrentItem(found);
				return true;
			}
		}
		if(final) {
			if(found == count)
				found--;
			colors[found] = color;
			SetCurrentItem(found);
			return true;
		}
		return false;
	}

	void SetCurrentItem(int index) {
		Graphics grfx = CreateGraphics();
		DrawCurrentItem(grfx, index);
		grfx.Dispose();
	}

	void DrawCurrentItem(Graphics grfx, int currentItem) {
		// Erases the old outline by drawing it in the black background color, then stores the new
		// index; -1 only clears.
		if(this.currentItem != -1 && this.currentItem != currentItem)
			DrawCurrentItem(grfx, false);
		if((this.currentItem = currentItem) != -1)
			DrawCurrentItem(grfx, true);
	}

	void DrawCurrentItem(Graphics grfx, bool current) {
		Pen pen = new Pen(current ? Color.White : Color.Black);
		Rectangle bounds = GetItemBounds(currentItem);
		// Cells from 140 on can get a new color without a repaint, so the selected one is refilled
		// before it is outlined.
		if(current && currentItem >= 140) {
			Brush brush = new SolidBrush(colors[currentItem]);
			grfx.FillRectangle(brush, bounds);
			grfx.DrawRectangle(pen, bounds);
			brush.Dispose();
		}
		// Growing the inset cell by gap puts the outline in the gutter around it.
		bounds.Inflate(gap, gap);
		grfx.DrawRectangle(pen, bounds);
		pen.Dispose();
	}

	protected override void OnPaint(PaintEventArgs pea) {
		Pen pen = new Pen(Color.White);
		Graphics grfx = pea.Graphics;
		for(int i=0; i<count; i++)
			PaintItem(grfx, i, pen);
		if(currentItem != -1)
			DrawCurrentItem(grfx, true);
		pen.Dispose();
		GC.Collect();
	}

	bool IsMouseItemOk { get { return mouseItem >= 0 && mouseItem < count; } }

	protected override void OnMouseUp(MouseEventArgs ea) {
		// Left release: an Empty cell opens the dialog to add a color, Common.IsControl copies the
		// color text if AppSettings.CopyColors allows, and otherwise the cell is selected. Right
		// release opens the dialog to edit the cell.
		if(IsMouseItemOk) {
			if(isLeftDown && ea.Button == MouseButtons.Left) {
				Color color = colors[mouseItem];
				if(color.IsEmpty) {
					color = ShowColorDialog(false);
				}
				else if(Common.IsControl) {
					if(AppSettings.CopyColors)
						try {
							Clipboard.SetText(ConvertService.ToString(color));
						}
						catch {
						}
				}
				else
					SetCurrentItem(mouseItem);
			}
			if(isRightDown && ea.Button == MouseButtons.Right) {
				ShowColorDialog(true);
			}
		}
		isLeftDown = isRightDown = false;
	}

	protected override void OnMouseDown(MouseEventArgs ea) {
		if(IsMouseItemOk) {
			isLeftDown = ea.Button == MouseButtons.Left;
			isRightDown = ea.Button == MouseButtons.Right;
		}
	}

	protected override void OnDoubleClick(EventArgs ea) {
		if(IsMouseItemOk && currentItem != -1) {
			isLeftDown = isRightDown = false;
			ApplyCurrentColor(colors[currentItem]);
		}
	}

	protected override void OnMouseMove(MouseEventArgs mea) {
		int item = FindRectangle(mea.X, mea.Y);
		if(item < 0 || item >= count) {
			toolTip.SetToolTip(this, null);
			mouseItem = -1;
		}
		else {
			if(mouseItem != item) {
				Color color = colors[mouseItem = item];
				string rgb = GetColorString(color);
				string tip = color.IsEmpty ? "Empty" : (color.IsKnownColor ? color.Name + " (" + rgb + ")" : rgb);
				Strings.SetToolTip(toolTip, this, tip);
			}
		}
	}

	/// <summary>
	/// Seeds the shared dialog with the hovered cell's color and passes custom colors to and from
	/// Program.CustomColors, even on cancel. On OK with setIt, a cell at 140 or above is
	/// overwritten when the color is not already in the palette; otherwise SetCurrentColor selects
	/// or stores it. Returns the dialog's color, or the cell's color on cancel.
	/// </summary>
	public Color ShowColorDialog(bool setIt) {
		Color color = colors[mouseItem];
		if(!color.IsEmpty)
			colorDialog.Color = color;
		colorDialog.CustomColors = Program.CustomColors;
		if(colorDialog.ShowDialog() == DialogResult.OK) {
			color = colorDialog.Color;
			if(setIt && mouseItem >= 140 && !SetCurrentColor(color, false)) {
				colors[mouseItem] = color;
				SetCurrentItem(mouseItem);
			}
			else
				SetCurrentColor(color, true);
			ApplyCurrentColor(color);
		}
		Program.CustomColors = colorDialog.CustomColors;
		return color;
	}

	void PaintItem(Graphics grfx, int item, Pen pen) {
		Color color = colors[item];
		Rectangle bounds = GetItemBounds(item);
		Brush brush = new SolidBrush(color.IsEmpty || color == Color.Transparent ? Color.White : color);
		grfx.FillRectangle(brush, bounds);
		grfx.DrawRectangle(pen, bounds);
		brush.Dispose();
	}

	Rectangle GetItemBounds(int item) {
		return GetItemBounds(item / columns, item % columns);
	}

	Rectangle GetItemBounds(int line, int column) {
		Rectangle bounds = new Rectangle(
			gap / 2 + column * cellWidth,
			gap / 2 + line * cellHeight,
			cellWidth,
			cellHeight
		);
		bounds.Inflate(-gap, -gap);
		return bounds;
	}

	int FindRectangle(int x, int y) {
		int line = (y - gap) / cellHeight;
		int column = (x - gap) / cellWidth;
		if(line < 0 || line >= lines ||	column < 0 || column >= columns)
			return -1;
		if(!GetItemBounds(line, column).Contains(x, y))
			return -1;
		else
			return line * columns + column;
	}
	
	static string GetColorByte(byte value) {
		return value.ToString(AppSettings.IsHtmlColor ? "X2" : "");
	}

	static string GetColorString(Color color) {
		// Red gives "#FF0000" in HTML mode and "255, 0, 0" otherwise.
		return (AppSettings.IsHtmlColor ? "#" : "") + GetColorByte(color.R)
			+ (AppSettings.IsHtmlColor ? "" : ", ") + GetColorByte(color.G)
			+ (AppSettings.IsHtmlColor ? "" : ", ") + GetColorByte(color.B);
	}
}
