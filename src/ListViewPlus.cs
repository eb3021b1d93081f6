/*
 * A three-column list of items (name, value, comments) whose value column is edited in place,
 * checked per item type, sent out as a message and later applied to or restored from the stored
 * value. Selecting a row sets current and its detected type, which picks the panel, editor and
 * validation rule. An accepted edit goes through SetCurrentValue, which validates, writes the cell
 * and sends it; MarkAsChanged then recolors the row and updates the changed counter. An item
 * counts as changed while its value cell differs from GetValue. The find box, the editors, the
 * open editor, the searched column and the font links are static, so every instance shares them.
 */
using System;
using Drawing = System.Drawing;
using System.Collections.Specialized;
using System.Windows.Forms;

class ListViewPlus: XmlListView {
	// Windows messages
	private const int WM_HSCROLL = 0x114;
	private const int WM_VSCROLL = 0x115;
	private const int WM_MOUSEWHEEL = 0x20A;

	/// <summary>
	/// Both fonts are built once by the static constructor. AssignItemsFont and SetValueFont choose
	/// alternFont when AlternativeFont is set, and commonFont otherwise.
	/// </summary>
	private static Drawing.Font alternFont;
	private static Drawing.Font commonFont;
	/// <summary>
	/// Maps an item whose comments name a font link to the font-valued item it names. ReadConfig
	/// clears it and CollectItemsFont fills it.
	/// </summary>
	private static ListDictionary linkedItems = new ListDictionary();

	private FontSelector fontsPanel;
	private ColorSelector colorPanel;
	/// <summary>
	/// The shared editors are reparented to the list that opens them; SelectEditControl switches
	/// editBox between its color, font and folder modes.
	/// </summary>
	private static InPlaceEditBox editBox = new InPlaceEditBox("...");
	private static InPlaceTextBox textBox = new InPlaceTextBox();
	private static InPlaceBoolean listBox = new InPlaceBoolean();
	private static InPlaceOneFrom fromBox = new InPlaceOneFrom();
	private static InPlaceEditBox findBox = new InPlaceEditBox(">");
	/// <summary>
	/// The column the find box searches and sits over; PlaceFindBox sets it.
	/// </summary>
	protected static Int32 inColumn;

	/// <summary>
	/// The editor that is open, or null; InEditing also requires it to be visible.
	/// </summary>
	private static Control inPlace;

	/// <summary>
	/// Copied from SelectedItem by SetCurrentItemType; the Current* members read it and need it to
	/// be non-null.
	/// </summary>
	private ListViewItem current;
	/// <summary>
	/// Holds the result of the last send; ShowCurrentInfo reports it and ShowCurrentItem clears it
	/// after display, so the notice appears once.
	/// </summary>
	private bool isChanged;
	private bool isDown;
	/// <summary>
	/// A left press on the row that is already current sets isNext; the next press clears it
	/// wherever it lands. Repeated clicks on the current row therefore alternate between toggling
	/// the editor and doing nothing.
	/// </summary>
	private bool isNext;
	private Int32 changedCount;
	private Int32 appliedCount;

	/// <summary>
	/// The detected kind of the current item; it picks the in-place editor, the validation rule and
	/// which panel is shown.
	/// </summary>
	private enum ItemType: byte {
		Size,
		Font,
		Enum,
		Color,
		Folder,
		Single,
		String,
		Boolean,
		Integer
	}
	private ItemType itemType = ItemType.String;

	public ListViewPlus() {
		if (AppSettings.SetItemsFont) AssignItemsFont();

		// Each instance adds its own handlers to the shared find box.
		findBox.ClickButton += FindText_ClickButton;
		findBox.ChangedText += FindText_TextChanged;

		GridLines   = AppSettings.ListGridLines;
		ShowItemToolTips = true;
		// Only the column colors are set here; rows marked as changed are recolored by
		// ApplyItemColors.
		ApplyBaseColors(false);
	}

	static ListViewPlus() {
		commonFont  = Fonts.GetFont("ListViewFont", "Arial", 9);
		alternFont  = Fonts.GetFont("ListAlterFont", "Arial", 10);
	}

	public void ApplyBaseColors(bool forItems) {
		BeginUpdate();
		BackColor = AppSettings.ListBackColor;
		SetColumnForeColor(0, AppSettings.ItemNameColor);
		SetColumnForeColor(1, AppSettings.OldValueColor);
		SetColumnForeColor(2, AppSettings.CommentsColor);
		// ApplyItemColors gets false because this method already holds BeginUpdate.
		if (forItems) ApplyItemColors(false);
		EndUpdate();
	}

	public void ApplyItemColors(bool update) {
		// Only rows whose value differs from the stored one are recolored; the others keep their
		// current colors.
		if (ChangedCount >= 0) {
			if (update) BeginUpdate();
			foreach (ListViewItem item in Items)
				if (IsItemChanged(item)) {
				item.SubItems[0].ForeColor = AppSettings.ItemIsChanged;
				item.SubItems[1].ForeColor = AppSettings.NewValueColor;
			}
			if (update) EndUpdate();
		}
	}

	protected override void OnCreateControl() {
		base.OnCreateControl();
		// The editor events are hooked once the control exists, and both counters are shown at
		// start.
		CreateEditControls();
		ShowChangedCountInfo();
		ShowAppliedCountInfo();
	}

	private void ShowStatusText(string text) {
		Program.MainForm.ShowStatusText(text);
	}

	public FontSelector FontsPanel {
		get {
			return fontsPanel;
		}
		// Each assignment adds a handler. ReadConfig and ShowCurrentItem read this panel, so it
		// must be set before either runs.
		set {
			fontsPanel = value;
			fontsPanel.FontSelected += Font_Selected;
		}
	}
	public ColorSelector ColorPanel {
		get {
			return colorPanel;
		}
		set {
			colorPanel = value;
			colorPanel.ColorSelected += Color_Selected;
		}
	}

	/// <summary>
	/// While an in-place editor is open, panel picks are ignored and the status line says so; with
	/// no current item they are ignored too.
	/// </summary>
	private void Color_Selected(Drawing.Color color) {
		if (!InEditing) {
			if (HasCurrentItem) CurrentValue = ConvertService.ToString(color);
		} else {
			ShowStatusText("InEditing");
			MainForm.LockStatusText = true;
		}
	}
	/// <summary>
	/// Same rule as Color_Selected. The font is turned into text and stored through CurrentValue,
	/// which validates, sends and recolors.
	/// </summary>
	private void Font_Selected(Drawing.Font font) {
		if (!InEditing) {
			if (HasCurrentItem) CurrentValue = ConvertService.ToString(font);
		} else {
			ShowStatusText("InEditing");
			MainForm.LockStatusText = true;
		}
	}

	public static bool ShowFindBox {
		get {
			return findBox.Visible;
		}
	}

	public static bool FromFindBox {
		get {
			return ShowFindBox && findBox.ContainsFocus;
		}
	}

	/// <summary>
	/// Returns whether a visible box was hidden, so a caller can tell if there was anything to
	/// close.
	/// </summary>
	public static bool HideFindBox() {
		if (!ShowFindBox) return false;
		findBox.Visible = false;
		return true;
	}

	/// <summary>
	/// With the box open this searches on past the selected row; otherwise it reopens the box on
	/// the last searched column.
	/// </summary>
	public void FindNext() {
		if (ShowFindBox) FindText(true);
		else FindInColumn(inColumn);
	}

	public void FocusFind() {
		if (ShowFindBox) findBox.Focus();
		else FindInColumn(inColumn);
	}

	/// <summary>
	/// True only when the list lacked focus and Focus succeeded.
	/// </summary>
	public bool FocusList() {
		return !Focused && Focus();
	}

	/// <summary>
	/// The shared find box is parented once, on the first added item. ReadConfig fits its height to
	/// the space above the first row, once the items are laid out.
	/// </summary>
	public override ListViewItem AddItem(string text) {
		ListViewItem item = base.AddItem(text);
		if (findBox.Parent == null) {
			// The box belongs to the list's parent, so it floats over the list and is positioned
			// in the parent's coordinates.
			findBox.Parent = Parent;
			findBox.Top = Top + 2;
		}
		return item;
	}

	protected void PlaceFindBox(Int32 column) {
		// Needs at least one row and stores column into inColumn. The width is the cell width
		// minus 1 for column 1 (a 200-pixel cell gives 199), the column width for column 0, and
		// maxWidths[1] + 20 otherwise.
		Drawing.Rectangle rect = Items[0].SubItems[inColumn = column].Bounds;
		findBox.Width = (column == 1) ? rect.Width - 1 : (
			(column == 0) ? Columns[0].Width : maxWidths[1] + 20);
		findBox.Left = Left + rect.Left + 1;
	}

	// if defined collumn is -1, 0 - Name, 1 - Value
	public override void FindInColumn(Int32 column) {
		if (ItemsCount == 0) return;
		if (column == -1) column = 0;
		bool newcol = inColumn != column;
		if (ShowFindBox) {
			if (newcol) findBox.Visible = false;
		}
		if (newcol) findBox.Text = null;
		PlaceFindBox(column);
		findBox.BringToFront();
		findBox.Visible = true;
		findBox.Focus();
	}

	private void FindText_ClickButton() {
		FindText(true);
	}
	private void FindText_TextChanged() {
		FindText(false);
	}

	/// <summary>
	/// goon moves past the selected row, and Shift reverses direction; while typing, the selected
	/// row itself is tried first so the selection stays put. A trailing space asks for a whole-word
	/// match. If the first pass finds nothing, i is -1 and the second pass scans the whole list
	/// from the top (or the bottom). Example with 10 rows, row 7 selected, going forward: rows 8–9
	/// are tried, then rows 0–9.
	/// </summary>
	private void FindText(bool goon) {
		string text = findBox.Text;
		// An empty text just focuses the box again, or reopens it when it is hidden.
		if (Common.IsEmpty(text)) FocusFind();
		else {
			Int32 i = SelectedIndex;
			Int32 plus;
			Int32 last;
			Int32 next;
			Int32 count = ItemsCount;
			if (i == -1) i = 0;
			if (goon && Common.IsShift) {
				plus = -1;
				last = -1;
				next = count - 1;
			} else {
				plus = 1;
				last = count;
				next = 0;
			}
			if (goon) i += plus;
			bool whole = text.EndsWith(" ");
			text = text.Trim();
			i = FindText(text, i, last,   plus, whole);
			if (i < 0) i = FindText(text, next, i, plus, whole);
			if (i >= 0) SelectedIndex = i;
		}
	}

	/// <summary>
	/// A search text whose first character is upper case is matched case-sensitively. Otherwise
	/// case is ignored. For a whole-word match, the hit must be bounded by spaces or the string
	/// ends; other punctuation does not count as a boundary. Every hit in the text is tried.
	/// </summary>
	private Int32 FindText(string find, Int32 index, Int32 last, Int32 plus, bool whole) {
		StringComparison comparison = char.IsUpper(find, 0) ?
			StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
		for (ListViewItemCollection items = Items; index >= 0 && index < items.Count && index != last; index += plus)
			{
			string text = items[index].SubItems[inColumn].Text;
			// The search restarts one character after each hit, so overlapping hits are tried too.
			// For whole-word "cat" in "concat cat", the hit at 3 fails because 'n' precedes it,
			// and the hit at 7 succeeds.
			for (Int32 indx = text.IndexOf(find, comparison); indx >= 0; indx = text.IndexOf(find, indx + 1, comparison)) {
				Int32 end   = indx + find.Length;
				if (!whole || ((end == text.Length || text[end] == ' ') &&
					(indx == 0 || text[indx - 1] == ' ')))
					return index;
			}
		}
		return -1;
	}

	private bool HasCurrentItem {
		get {
			return current != null;
		}
	}

	private void CreateEditControls() {
		// Previous puts the stored value into the open editor; Accepted commits the editor text.
		Editors.Previous += Editors_Previous;
		Editors.Accepted += Editors_Accepted;
	}

	protected override void OnGotFocus(EventArgs ea) {
		// Regaining focus closes any open editor.
		CancelEditing();
	}

	private void ActivateItem() {
		if (!InEditing) BeginEditing(); else CancelEditing();
	}
	/// <summary>
	/// Order decides ties. A value that parses as Boolean is Boolean even if the name mentions a
	/// color. Items marked as symbols stay String before the numeric checks. Color, Size, Font and
	/// Folder need both a parseable value and a keyword in the name or comments. Enum needs its
	/// marker in the comments and the value in the listed names. Integer and Single depend on the
	/// value alone.
	/// </summary>
	public void SetCurrentItemType() {
		current = SelectedItem;
		if (current == null)
			itemType = ItemType.String;
		else
			itemType  = ItemIsBoolean(current)  ? ItemType.Boolean :
						ItemIsColor(current)   ? ItemType.Color   :
						ItemIsSize(current)    ? ItemType.Size    :
						ItemIsFont(current)    ? ItemType.Font    :
						ItemIsEnum(current)    ? ItemType.Enum    :
						ItemIsFolder(current)  ? ItemType.Folder  :
						ItemIsSymbols(current) ? ItemType.String  :
						ItemIsInteger(current) ? ItemType.Integer :
						ItemIsSingle(current)  ? ItemType.Single  : ItemType.String;
	}

	/// <summary>
	/// The panel that does not fit the type is hidden, and the matching panel is loaded with the
	/// value; parse errors are swallowed, so bad text leaves the panel as it was. The panel is
	/// shown only when its setting allows it and it was hidden.
	/// </summary>
	private void ShowCurrentItem() {
		if (HasCurrentItem) {
			bool isColor = CurrentIsColor,
				isFont = CurrentIsFont;
			bool showColors = colorPanel.Visible;
			bool showFonts = fontsPanel.Visible;
			if (showColors && !isColor) colorPanel.Visible = false;
			if (showFonts && !isFont) fontsPanel.Visible = false;
			try {
				if (isColor) colorPanel.Color = ConvertService.ParseColor(CurrentValue);
				if (isFont ) fontsPanel.Font  = ConvertService.ParseFont (CurrentValue);
			} catch {}
			if (isColor && AppSettings.ColorPanel && !showColors) colorPanel.Visible = true;
			if (isFont  && AppSettings.FontsPanel && !showFonts)  fontsPanel.Visible = true;
		}
		ShowCurrentInfo();
		isChanged = false;
	}

	/// <summary>
	/// Builds "name: value", then the old value if it differs, the comments if enabled, and a
	/// changed notice after a send that got a response.
	/// </summary>
	public void ShowCurrentInfo() {
		string text = null;
		if (HasCurrentItem) {
			string  cValue = CurrentValue,
					oValue = ValueOfCurrent;
			text = current.Text + ": " + cValue;
			if (oValue != cValue) text += string.Format(AppSettings.OldValueFormat_, oValue);
			if (AppSettings.AddComments) {
				string comments = GetComments(current);
				if (!Common.IsEmpty(comments)) {
					text += string.Format(AppSettings.CommentsFormat_, comments);
				}
			}
		}
		if (isChanged && Messaging.WasResponsed) {
			text += string.Format(AppSettings.IsChangedFormat_, Strings.GetString("IsChanged"));
		}
		ShowStatusText(text);
		MainForm.LockStatusText = true;
	}

	protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs ea) {
		base.OnColumnWidthChanged(ea);
		// Column width changes during a read or on an empty list are ignored.
		if (ItemsCount == 0 || inReading) return;
		Int32 index = ea.ColumnIndex;
		if (index == 1) {
			if (InEditing) SetEditControlBounds();
			// The stored width never drops below 120; dragging column 1 to 90 stores 120.
			AppSettings.MaxValueWidth = maxWidths[1] = Math.Max(120, Columns[1].Width);
		}
		// Resizing column 0 or 1 moves the find box and refits the last column; a change to column
		// 2 itself does neither.
		if (index != 2) {
			if (ShowFindBox) PlaceFindBox(inColumn);
			SetLastColumnWidth();
		}
	}

	protected override void OnSelectedIndexChanged(EventArgs ea) {
		base.OnSelectedIndexChanged(ea);
		SetCurrentItemType();
		ShowCurrentItem();
	}

	protected override void OnSizeChanged(EventArgs ea) {
		base.OnSizeChanged(ea);
		SetLastColumnWidth();
	}

	/// <summary>
	/// Shortcuts run here, during the key check, and return true so the list does not handle the
	/// key itself. The Shift+Return / Shift+Space pair and the Ctrl+A / Ctrl+R pair apply or
	/// restore one item, and add the other modifier to act on all items. Insert needs an exact
	/// modifier: Ctrl copies the item name, Shift pastes text into the value, and no modifier
	/// copies the row text. Alt+Backspace restores.
	/// </summary>
	protected override bool IsInputKey(Keys keyData) {
		Keys keyCode   = (keyData & Keys.KeyCode),
			 modifiers =  keyData & Keys.Modifiers;
		bool isAlt     = modifiers == Keys.Alt,
             isShift   = modifiers == Keys.Shift,
			 isControl = modifiers == Keys.Control,
			 hasAlt	   = (keyData & Keys.Alt)    != 0,
			 hasShift  = (keyData & Keys.Shift)  != 0,
			 hasCtrl   =  (keyData & Keys.Control) != 0,
			 hasMods   = (keyData & Keys.Modifiers) != 0;

		if (!hasAlt) {
			if (!hasMods && (keyCode == Keys.F2 || keyCode == Keys.Space ||
				keyCode == Keys.Return)) {
				BeginEditing();
				return true;
			}
			if (hasShift) {
				if (keyCode == Keys.Return) {
					if (!hasCtrl) ApplyItem(); else ApplyAllItems();
					return true;
				}
				if (keyCode == Keys.Space) {
					if (!hasCtrl) RestoreItem(); else RestoreAllItems();
					return true;
				}
			}
			if (hasCtrl) {
				if (keyCode == Keys.A) {
					if (!hasShift) ApplyItem(); else ApplyAllItems();
					return true;
				}
				if (keyCode == Keys.R) {
					if (!hasShift) RestoreItem(); else RestoreAllItems();
					return true;
				}
			}
			if (keyCode == Keys.Insert) {
				if (HasCurrentItem) {
					if (isControl) {
						Clipboard.SetDataObject(GetItemName(current), true);
					} else if (isShift) {
						IDataObject clip = Clipboard.GetDataObject();
						if (clip.GetDataPresent(typeof(string))) {
							CurrentValue = (string)clip.GetData(typeof(string));
						}
					} else {
						Clipboard.SetDataObject(current.Text, true);
					}
				}
				return true;
			}
		}
		if (isAlt && keyCode == Keys.Back) {
			RestoreItem();
			return true;
		}
		return base.IsInputKey(keyData);
	}

	protected override void OnMouseDown(MouseEventArgs ea) {
		isDown = ea.Button == MouseButtons.Left;
		// See the note on isNext: only a press on the current row arms the next release.
		isNext = !isNext && GetItemAt(ea.X, ea.Y) == current;
	}

	protected override void OnMouseUp(MouseEventArgs ea) {
		if (isDown && isNext && ea.Button == MouseButtons.Left) ActivateItem();
		isDown = false;
	}

	private void BeginEditing() {
		// If the row is not fully visible, SetEditControlBounds cancels and no editor starts.
		if (!InEditing && HasCurrentItem) {
			SelectEditControl();
			if (SetEditControlBounds()) Editors.StartEditing(inPlace);
		}
	}

	/// <summary>
	/// Covers the value column, starting after column 0 and grown by 2 pixels above and below. On
	/// the top row it is pinned one pixel above that row; on the last row it moves up 2 pixels if
	/// it would pass the client bottom.
	/// </summary>
	private Drawing.Rectangle GetControlBounds() {
		Drawing.Rectangle bounds = current.Bounds;
		bounds.X = Columns[0].Width;
		bounds.Width = Columns[1].Width;
		bounds.Inflate(0, 2);
		if (current.Index == TopItem.Index) {
			bounds.Y = TopItem.Bounds.Top - 1;
		} else if (current.Index == ItemsCount - 1) {
			if (bounds.Bottom > ClientSize.Height) bounds.Offset(0, -2);
		}
		return bounds;
	}

	/// <summary>
	/// Accepts the bounds only when they fit between the top row and the client bottom; otherwise
	/// the edit is closed. Scrolling and column resizing call this, so moving the row out of view
	/// ends editing.
	/// </summary>
	private bool SetEditControlBounds() {
		Drawing.Rectangle bounds = GetControlBounds();
		if (bounds.Top >= TopItem.Bounds.Top - 1 &&
			bounds.Bottom <= ClientSize.Height) {
			inPlace.Bounds = bounds;
			return true;
		}
		CancelEditing();
		return false;
	}

	private void CancelEditing() {
		if (InEditing) {
			Editors.EndEditing();
			inPlace = null;
		}
	}

	public static bool InEditing {
		get {
			return inPlace != null && inPlace.Visible;
		}
	}

	protected override void OnMouseWheel(MouseEventArgs e) {
		CancelEditing();
	}

	protected override void WndProc(ref Message msg) {
		base.WndProc(ref msg);
		if (msg.Msg == WM_VSCROLL || msg.Msg == WM_HSCROLL) {
			// The editor moves with the rows after the list has scrolled, or closes if its row
			// left the view.
			if (InEditing) SetEditControlBounds();
		}
	}

	private bool CanBeFolder(string value) {
		// Only these characters are rejected; drive colons and backslashes pass.
		return value.IndexOfAny("?,*|<>\"".ToCharArray()) < 0;
	}
	private bool ItemIsSingle(ListViewItem item) {
		return ConvertService.CanParseSingle(GetItemValue(item));
	}
	private bool ItemIsInteger(ListViewItem item) {
		return ConvertService.CanParseInteger(GetItemValue(item));
	}
	private bool ItemIsBoolean(ListViewItem item) {
		return ConvertService.CanParseBoolean(GetItemValue(item));
	}
	private bool ItemHasSize(ListViewItem item) {
		// HasInItem matches a case-insensitive substring of the name, or the keyword in the
		// comments under the boundary rule of HasInComments.
		return HasInItem(item, AppSettings.UseAsSize);
	}
	private bool ItemHasFont(ListViewItem item) {
		return HasInItem(item, AppSettings.UseAsFont);
	}
	private bool ItemHasColor(ListViewItem item) {
		return HasInItem(item, AppSettings.UseAsColor);
	}
	private bool ItemHasFolder(ListViewItem item) {
		return HasInItem(item, AppSettings.UseAsFolder);
	}
	private bool ItemIsSymbols(ListViewItem item) {
		return AppSettings.ShowSymbols && HasInItem(item, AppSettings.UseAsSymbols);
	}
	private bool ItemIsEnum(ListViewItem item) {
		// The && order matters: GetCommentsPart is reached only after the marker has been found in
		// the comments.
		return AppSettings.ShowEnums &&
			   HasInComments(item, AppSettings.EnumStarts) && IsInEnumPart(item);
	}
	private bool OwnItemFont(ListViewItem item) {
		return HasInComments(item, AppSettings.UseFontLink);
	}
	private bool ItemIsColor(ListViewItem item) {
		return ConvertService.CanParseColor(GetItemValue(item), false) && ItemHasColor(item);
	}
	private bool ItemIsFont(ListViewItem item) {
		return ConvertService.CanParseFont(GetItemValue(item)) && ItemHasFont(item);
	}
	private bool ItemIsSize(ListViewItem item) {
		return ConvertService.CanParseSize(GetItemValue(item)) && ItemHasSize(item);
	}
	private bool ItemIsFolder(ListViewItem item) {
		return CanBeFolder(GetItemValue(item)) && ItemHasFolder(item);
	}
	/// <summary>
	/// A match counts only if the next character is not a letter or digit, so "Font" does not match
	/// inside "Fonts", but a later "Font" does. The match may still start in the middle of a word.
	/// </summary>
	private bool HasInComments(ListViewItem item, string text) {
		string comments = GetComments(item);
		for (Int32 start = comments.IndexOf(text, StringComparison.OrdinalIgnoreCase); start >= 0;
			start = comments.IndexOf(text, start + 1, StringComparison.OrdinalIgnoreCase)) {
			Int32 end = start + text.Length;
			if (end == comments.Length || !(char.IsLetterOrDigit(comments, end))) return true;
		}
		return false;
	}

	private bool HasInItem(ListViewItem item, string text) {
		return item.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 ||
			   HasInComments(item, text);
	}

	private string GetComments(ListViewItem item) {
		return item.SubItems[2].Text;
	}
	/// <summary>
	/// Callers check first that the marker is present. The scan skips whitespace after the first
	/// occurrence and returns "" unless a letter or digit follows. It then runs over letters,
	/// digits, whitespace, nameChars and, when canMultiple is set, commas, and trims the result.
	/// For the sample, if the marker ends at the opening quote and '-', '_' and '+' are allowed,
	/// the result is everything up to the closing quote.
	/// </summary>
	private string GetCommentsPart(ListViewItem item, string partStarts,
		string  nameChars, bool canMultiple) {
		string comments = GetComments(item);
		Int32 start = comments.IndexOf(partStarts,
			StringComparison.OrdinalIgnoreCase) + partStarts.Length,
			  end = start,
			  len = comments.Length;
		while (end < len) {
			if (!char.IsWhiteSpace(comments, end)) break;
			++end;
		}
		if (end == len || !char.IsLetterOrDigit(comments, end)) return "";
		// пример: useEnum="first,another-one,the_third+last"
		for (; end < len; ++end) {
			char c = comments[end];
			if (!(char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) ||
				  nameChars.IndexOf(c) >= 0 ||
				  (canMultiple && c == ','))) break;
		}
		return comments.Substring(start, end - start).Trim();
	}
	private string GetFontPart(ListViewItem item) {
		return GetCommentsPart(item, AppSettings.UseFontLink, AppSettings.NameChars, false);
	}
	private string GetEnumPart(ListViewItem item) {
		return GetCommentsPart(item, AppSettings.EnumStarts, AppSettings.EnumChars, true);
	}
	private bool IsInEnumPart(ListViewItem item) {
		// A plain substring test, so "one" counts as listed inside "another-one".
		return GetEnumPart(item).IndexOf(GetItemValue(item)) >= 0;
	}

	public bool HasLinkedItems {
		get {
			return linkedItems.Count > 0;
		}
	}

	/// <summary>
	/// With SetValuesFont on, the item must be a key of linkedItems; its value cell is drawn in the
	/// font parsed from the linked item's value.
	/// </summary>
	private void SetValueFont(ListViewItem item) {
		item.SubItems[1].Font = AppSettings.SetValuesFont?
			ConvertService.ParseFont(GetItemValue((ListViewItem)linkedItems[item])):
			AppSettings.AlternativeFont? alternFont : commonFont;
	}

	public void AssignItemsFont() {
		Font = AppSettings.AlternativeFont? alternFont : commonFont;
	}

	public void AssignValuesFont() {
		foreach (ListViewItem key in linkedItems.Keys) SetValueFont(key);
	}

	public void SetCurrentValueFont() {
		SetValueFont(current);
	}

	public bool ShowFontForValue() {
		if (linkedItems.Contains(current)) {
			SelectedItem = (ListViewItem)linkedItems[current];
			return true;
		}
		return false;
	}
	/// <summary>
	/// Several values may link to one font item; the first key found in the map's order wins.
	/// </summary>
	public bool ShowValueForFont() {
		foreach (ListViewItem key in linkedItems.Keys) {
			if (linkedItems[key] == current) {
				SelectedItem = key;
				return true;
			}
		}
		return false;
	}

	private void CollectItemsFont() {
		foreach (ListViewItem item in Items) {
			if (OwnItemFont(item)) {
				// The named item is found by row text or by GetItemName, and a link is kept only
				// if that item is detected as a font. ReadConfig clears the map first and each row
				// is visited once.
				ListViewItem link = GetItemByName(GetFontPart(item));
				if (link != null && ItemIsFont(link)) {
					linkedItems.Add(item, link);
				}
			}
		}
	}

	/// <summary>
	/// The stored value; CurrentValue is the text shown in the value cell, and the two differ while
	/// the item is changed.
	/// </summary>
	private string ValueOfCurrent {
		get {
			return GetValue(current);
		}
	}

	private string CurrentValue {
		get {
			return GetItemValue(current);
		}
		set {
			// MarkAsChanged runs only when the changed state flips, so changedCount counts items,
			// not edits. Editing a changed item again keeps the count; setting it back to the
			// stored value lowers it.
			bool changed = IsItemChanged();
			if (SetCurrentValue(value) && changed != IsItemChanged())
				MarkAsChanged(current);
		}
	}

	public bool CurrentIsEnum {
		get {
			return itemType == ItemType.Enum;
		}
	}
	public bool CurrentIsFont {
		get {
			return itemType == ItemType.Font;
		}
	}
	public bool CurrentIsColor {
		get {
			return itemType == ItemType.Color;
		}
	}
	public bool CurrentIsFolder {
		get {
			return itemType == ItemType.Folder;
		}
	}
	public bool CurrentIsBoolean {
		get {
			return itemType == ItemType.Boolean;
		}
	}

	private void SelectEditControl() {
		// Boolean uses the list editor and Enum uses the choice editor fed with the listed names.
		// Color, font and folder values use the button editor in the matching mode (folder only
		// with FolderBrowser on); everything else uses the plain text box.
		Control control = null;
		if (CurrentIsBoolean) {
			control = listBox;
		} else if (CurrentIsEnum) {
			control = fromBox;
			fromBox.ItemList = GetEnumPart(current);
		} else {
			if (CurrentIsColor) {
				control = editBox;
				editBox.SetColorEditor();
			} else if (CurrentIsFont) {
				control = editBox;
				editBox.SetFontEditor();
			} else if (CurrentIsFolder && AppSettings.FolderBrowser) {
				control = editBox;
				editBox.SetFolderEditor();
			}
		}
		if (control == null) control = textBox;
		control.Parent = this;
		control.Text = CurrentValue;
		inPlace = control;
	}

	private void Editors_Previous(object sender, EventArgs ea) {
		// The editor shows the stored value again; nothing is committed until the edit is
		// accepted.
		inPlace.Text = ValueOfCurrent;
	}

	private void Editors_Accepted(object sender, EventArgs ea) {
		if (InEditing) {
			string value = CurrentValue;
			string item = inPlace.Text;
			// With EndSpaces on, trailing spaces are trimmed unless the current value already ends
			// with one. For "abc", typing "xyz  " gives "xyz". StartSpaces does the same for
			// leading spaces.
			if (AppSettings.EndSpaces && !value.EndsWith(" "))
				item = item.TrimEnd();
			if (AppSettings.StartSpaces && !value.StartsWith(" "))
				item = item.TrimStart();
			if (value != item) AcceptAsCurrent(item);
		}
	}

	/// <summary>
	/// The editor closes only on a valid value; a rejected one leaves it open while the status line
	/// explains why. ShowCurrentItem shows the send result and then clears it.
	/// </summary>
	private void AcceptAsCurrent(string item) {
		bool changed = IsItemChanged();
		if (SetCurrentValue(item)) {
			CancelEditing();
			ShowCurrentItem();
			if (changed != IsItemChanged()) MarkAsChanged(current);
		}
	}

	/// <summary>
	/// Links of an earlier read go with its items.
	/// </summary>
	public bool ReadConfig(string path) {
		CancelEditing();
		if (!base.ReadConfig(path)) return false;
		linkedItems.Clear();
		// The find box is fitted to the space above the first row, less 1 or 3 pixels depending on
		// Program.PrevWindows.
		if (ItemsCount > 0) findBox.Height = Items[0].Bounds.Top - (Program.PrevWindows? 1:3);
		if (FontsPanel.Visible) FontsPanel.Visible = false;
		if (ColorPanel.Visible) ColorPanel.Visible = false;
		// The selection state and both counters are reset because the rows belong to the new file.
		current = null;
		ClearChangedCount();
		ClearAppliedCount();
		if (AppSettings.SetItemsFont) {
			CollectItemsFont();
			AssignValuesFont();
		}
		return true;
	}

	private string GetItemValue(ListViewItem item) {
		return item.SubItems[1].Text;
	}

	private ListViewItem GetItemByName(string itemName) {
		// Returns the first row whose text or item name equals itemName; an empty name gives null.
		if (!Common.IsEmpty(itemName)) {
			foreach (ListViewItem item in Items) {
				if (item.Text == itemName || GetItemName(item) == itemName) {
					return item;
				}
			}
		}
		return null;
	}

	public void ApplyValue() {
		if (current != null) ApplyValue(current);
	}
	public void ApplyAllValues() {
		foreach (ListViewItem item in Items) {
			if (IsItemChanged(item)) ApplyValue(item);
		}
	}

	/// <summary>
	/// Needs both CanChange and SendValues. Unless the item is the ApplyValues item, nothing is
	/// sent while that item exists with a value other than exactly "True". The send result becomes
	/// isChanged.
	/// </summary>
	private void ApplyValue(ListViewItem item) {
		if (AppSettings.CanChange && AppSettings.SendValues) {
			string name = GetItemName(item);
			if (name != "ApplyValues" && applyValues != null && GetItemValue(applyValues) != "True")
				return;
			isChanged = Messaging.SendMessage(name, GetItemValue(item));
			if (item == current) ShowCurrentInfo();
		}
	}

	/// <summary>
	/// Validation is skipped when ValidateNew is off; folder values go through TransformFolder
	/// before being stored, and each stored value is sent at once.
	/// </summary>
	private bool SetCurrentValue(string item) {
		if (!AppSettings.ValidateNew || ValidateCurrentItem(ref item)) {
			current.SubItems[1].Text = itemType != ItemType.Folder ?
				item : AppSettings.TransformFolder(item);
			ApplyValue();
			return true;
		}
		ShowStatusText(Strings.GetString("Validate", item,
			Strings.GetString(itemType.ToString())));
		MainForm.LockStatusText = true;
		return false;
	}

	private bool ValidateCurrentItem(ref string item) {
		switch (itemType) {
			case ItemType.Font:    return ConvertService.CanParseFont(item);
			case ItemType.Size:    return ConvertService.CanParseSize(item);
			case ItemType.Boolean: return ConvertService.CanParseBoolean(item);
			case ItemType.Integer: return ConvertService.CanParseInteger(item);
			case ItemType.Color:   return ConvertService.CanParseColor(item, true);
			case ItemType.Folder:  return CanBeFolder(item);
			case ItemType.Single:
				// The altered text comes back through ref and is what gets stored, so "5" becomes
				// "5.0". Enum and String accept any text.
				if (item.IndexOf('.') < 0) item += ".0";
				return ConvertService.CanParseSingle(item);
			default: return true;
		}
	}

	public void ApplyItem() {
		if (HasCurrentItem) ApplyItem(current);
	}

	public void ApplyAllItems() {
		foreach (ListViewItem item in Items) ApplyItem(item);
	}

	private void ApplyItem(ListViewItem item) {
		if (IsItemChanged(item)) {
			// Writes the shown value into the node's "value" attribute. With forCopy set, only the
			// node changes; colors, counter and status stay as they were.
			GetItemNode(item).GetAttributeNode("value").Value = GetItemValue(item);
			if (!forCopy) {
				if (item == current) ShowCurrentInfo();
				ClearChanged(item);
				++appliedCount;
				ShowAppliedCountInfo();
			}
		}
	}

	public void RestoreItem() {
		if (HasCurrentItem) RestoreItem(current);
	}

	public void RestoreAllItems() {
		foreach (ListViewItem item in Items) RestoreItem(item);
	}

	private void RestoreItem(ListViewItem item) {
		if (IsItemChanged(item)) {
			// Puts the stored value back, sends it, refreshes the panels if the item is current,
			// and uncolors the row.
			item.SubItems[1].Text = GetValue(item);
			ApplyValue(item);
			if (item == current) ShowCurrentItem();
			ClearChanged(item);
		}
	}

	public void NextModified() {
		// Searches below the selection, then wraps from the top; the selected row is only reached
		// in the wrap pass.
		if (!NextModified(SelectedIndex + 1)) NextModified(0);
	}

	private bool NextModified(Int32 fromIndex) {
		for (Int32 i = fromIndex; i < ItemsCount; ++i) {
			if (IsItemChanged(Items[i])) {
				SelectedIndex = i;
				EnsureVisible();
				return true;
			}
		}
		return false;
	}

	public bool IsItemsChanged {
		get {
			foreach (ListViewItem item in Items) {
				if (IsItemChanged(item)) return true;
			}
			return false;
		}
	}

	public bool IsItemChanged() {
		// False when nothing is selected, even if current is still set.
		return HasSelected && IsItemChanged(current);
	}

	private bool IsItemChanged(ListViewItem item) {
		return GetValue(item) != GetItemValue(item);
	}

	private void MarkAsChanged(ListViewItem item) {
		bool changed = IsItemChanged(item);
		item.SubItems[0].ForeColor = changed ? AppSettings.ItemIsChanged : AppSettings.ItemNameColor;
		item.SubItems[1].ForeColor = changed ? AppSettings.NewValueColor : AppSettings.OldValueColor;
		// Callers invoke this only when the changed state has flipped, so the counter moves one
		// step each way.
		if (changed) changedCount++; else changedCount--;
		ShowChangedCountInfo();
	}

	private void ClearChanged(ListViewItem item) {
		item.SubItems[0].ForeColor = AppSettings.ItemNameColor;
		item.SubItems[1].ForeColor = AppSettings.OldValueColor;
		// Decrements without checking; callers call this only for items that are changed.
		changedCount--;
		ShowChangedCountInfo();
	}

	public Int32 ChangedCount {
		get {
			return changedCount;
		}
	}

	public void ClearChangedCount() {
		changedCount = 0;
		ShowChangedCountInfo();
	}

	public void ShowChangedCountInfo() {
		Program.MainForm.ShowStatusInfo("Changed", changedCount);
	}

	public bool ItemsApplied {
		get {
			return appliedCount > 0;
		}
	}

	public void ClearAppliedCount() {
		appliedCount = 0;
		ShowAppliedCountInfo();
	}

	public void ShowAppliedCountInfo() {
		Program.MainForm.ShowStatusPlus("Applied", appliedCount);
	}
}
