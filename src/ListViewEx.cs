/*
 * Shows rows in a details ListView whose names can be reformatted, sizes each column to fit its
 * text, and keeps the selected row in view. It also colors columns and sorts when a header is
 * clicked. A subclass fills columns and must set MaxWidths, with one entry per column, before any
 * sizing. ApplyColumnNames writes the header labels, fits every column to its content, then
 * stretches the last column over the remaining width. The sort comparer is created on the first
 * header click and kept, so its column and direction carry over between clicks.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection.Emit;
using System.Windows.Forms;

internal class ListViewEx: ListView
{
	public int[] MaxWidths
	{
		set { maxWidths = value; }
	}

	public int ItemsCount
	{
		get { return Items.Count; }
	}

	public int ColumnsCount
	{
		get { return Columns.Count; }
	}

	#region Init ListView
	protected ListViewEx()
	{
		View = View.Details;
		FullRowSelect = true;
		DoubleBuffered = true;
		HideSelection = false;
		MultiSelect = false;
		LabelWrap = false;
		BorderStyle = BorderStyle.None;
	}

	/// <summary>
	/// These flags are static, so they apply to every instance; AddItem reformats text only when
	/// the digit or upper flag is set, and the lower flag alone does not trigger it.
	/// </summary>
	public static bool ModifyForDigit = true;
	public static bool ModifyForUpper = true;
	public static bool ModifyForLower = true;

	protected Name[] columns = null;

	public void ApplyColumnNames()
	{
		// columns must not have more entries than the control has headers.
		for(int i = 0, n = columns.Length; i < n; i++)
		{
			Columns[i].Text = columns[i].ToString();
		}
		SetColumnsMinWidth();
		SetLastColumnWidth();
	}

	public virtual ListViewItem AddItem(string text)
	{
		if(ModifyForDigit || ModifyForUpper)
		{
			text = Common.ModifyName(text, ModifyForDigit, ModifyForUpper, ModifyForLower);
		}
		// ItemsCount is read before the add, so the new item receives the index it is about to
		// occupy.
		return Items.Add(new ListViewItemEx(text, ItemsCount));
	}

	public ListViewItem.ListViewSubItem AddSubItem(ListViewItem lvItem, string subItem)
	{
		// Null becomes an empty string, so every added subitem has text.
		return lvItem.SubItems.Add(subItem != null ? subItem : "");
	}

	public void SetLastColumnWidth()
	{
		BeginUpdate();
		int w = 0;
		int end = ColumnsCount - 1;
		for(int i = 0; i < end; i++)
		{
			w += Columns[i].Width;
		}
		// For example, a client width of 500 with other columns of 120 and 80 gives the last
		// column 300.
		Columns[end].Width = ClientSize.Width - w;
		EndUpdate();
	}
	#endregion

	#region Max Width's Column
	protected int[] maxWidths = null;

	/// <summary>
	/// Each width is the widest of the header and the non-empty cells, plus one FontHeight; with a
	/// widest text of 140 and a FontHeight of 13 that is 153, and a cap of 100 cuts it to 100.
	/// </summary>
	public void SetColumnsMinWidth()
	{
		Graphics g = CreateGraphics();
		for(int i = 0; i < ColumnsCount; i++)
		{
			StringCollection list = new StringCollection();
			ColumnHeader column = Columns[i];
			list.Add(column.Text);
			bool hasData = false;
			for(int k = 0; k < ItemsCount; k++)
			{
				ListViewItem item = Items[k];
				if(i < item.SubItems.Count)
				{
					string text = item.SubItems[i].Text;
					if(!Common.IsEmpty(text))
					{
						hasData = true;
						list.Add(text);
					}
				}
			}
			// A column other than the first that has no non-empty cell collapses to width 0.
			int minWidth = (i == 0 || hasData) ? Common.GetMaxWidth(list, g, Font) + FontHeight : 0;
			int maxWidth = maxWidths[i];
			// A cap of zero or less means the column has no limit.
			if(maxWidth > 0 && minWidth > maxWidth)
			{
				minWidth = maxWidth;
			}
			column.Width = minWidth;
		}
		g.Dispose();
	}
	#endregion

	#region Modify SubItems
	/// <summary>
	/// Pads every row with empty subitems up to the column count, so later steps that index by
	/// column find a subitem in each row.
	/// </summary>
	public void AddLastColumnItems()
	{
		int count = ColumnsCount;
		for(int i = 0; i < ItemsCount; i++)
		{
			ListViewItem item = Items[i];
			while(item.SubItems.Count < count)
			{
				item.SubItems.Add("");
			}
		}
	}
	#endregion

	#region Ensure Visible Item
	public bool HasSelected
	{
		get { return SelectedItems.Count > 0; }
	}

	public int SelectedIndex
	{
		get { return HasSelected ? SelectedIndices[0] : -1; }
		set
		{
			// An index at or past the end, or equal to the current selection, is ignored.
			if(value < ItemsCount && value != SelectedIndex)
			{
				SelectedItem = Items[value];
			}
		}
	}

	public ListViewItem SelectedItem
	{
		get { return HasSelected ? SelectedItems[0] : null; }
		set
		{
			if(value == null) return;
			value.Selected = true;
			value.Focused = true;
			EnsureVisible();
		}
	}

	/// <summary>
	/// Scrolls one row past the selection in the direction it lies out of view, so a neighbour also
	/// shows; for example, row 5 below the view scrolls to 6. Returns true only when it scrolled.
	/// </summary>
	public bool EnsureVisible()
	{
		int index = SelectedIndex;
		if(index >= 0)
		{
			Rectangle bounds = Items[index].Bounds;
			bool isAbove = bounds.Top < TopItem.Bounds.Top;
			bool isBelow = bounds.Bottom > ClientSize.Height;
			if(isAbove || isBelow)
			{
				if(isAbove && index > 0)
				{
					index--;
				}
				if(isBelow && index < ItemsCount - 1)
				{
					index++;
				}
				base.EnsureVisible(index);
				return true;
			}
		}
		return false;
	}

	public bool IsItemVisible()
	{
		ListViewItem item = SelectedItem;
		if(item != null)
		{
			Rectangle bounds = item.Bounds;
			if(bounds.Top >= TopItem.Bounds.Top)
			{
				return item.Bounds.Bottom <= ClientSize.Height;
			}
		}
		return false;
	}
	#endregion

	#region Colors Items
	public void SetColumnForeColor(int column, Color color)
	{
		SetColumnColors(column, color, Color.Empty);
	}

	/// <summary>
	/// Color.Empty leaves that color unchanged, and rows shorter than the column are skipped.
	/// </summary>
	public void SetColumnColors(int column, Color fore, Color back)
	{
		for(int i = 0; i < ItemsCount; i++)
		{
			ListViewItem item = Items[i];
			if(column < item.SubItems.Count)
			{
				ListViewItem.ListViewSubItem sub = item.SubItems[column];
				if(back != Color.Empty)
				{
					sub.BackColor = back;
				}
				if (fore != Color.Empty)
				{
					sub.ForeColor = fore;

				}
			}
		}
	}
	#endregion

	#region Sort Items
	public bool CanSort
	{
		set
		{
			// The comparer is created once and reused, and false only detaches it, so its column
			// and direction are kept.
			if(value && lvComparer == null)
			{
				lvComparer = new LVComparer();
			}
			ListViewItemSorter = value ? lvComparer : null;
		}
	}

	protected LVComparer lvComparer = null;

	protected override void OnColumnClick(ColumnClickEventArgs ea)
	{
		int col = ea.Column;
		// When Common.IsControl is true, the click goes to FindInColumn and nothing is sorted.
		if(Common.IsControl)
		{
			FindInColumn(col);
			return;
		}
		CanSort = true;
		// With Common.IsShift on the first column, the comparer gets column -1.
		if(Common.IsShift && col == 0)
		{
			col = -1;
		}
		// Clicking the column already in the comparer flips the direction; any other column starts
		// ascending.
		lvComparer.Ascending = lvComparer.Column == col ? ! lvComparer.Ascending : true;
		lvComparer.Column = col;
		Sort();
		EnsureVisible();
	}

	/// <summary>
	/// An empty hook for subclasses, reached by a header click when Common.IsControl is true.
	/// </summary>
	public virtual void FindInColumn(int column)
	{}
	#endregion
}
