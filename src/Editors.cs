/*
 * Coordinates in-place editing through static state, so only one control is edited at a time. Each
 * editor's constructor calls AddToEditors, which hides the editor and hooks key-up and lost-focus
 * handlers. StartEditing closes any open edit, resets the flags, shows the chosen control and
 * focuses its inner control. Return accepts, Escape cancels and Shift+Escape raises Previous.
 * Losing focus ends the edit, accepting it when AcceptOnLeave is set, unless KeepInEdit is on.
 * Accepting raises Accepted with the control as sender before the control is hidden and focus
 * moves to its parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

internal static class Editors {

	/// <summary>
	/// Set once an end is requested, so a focus loss raised while Accepted handlers run ends the
	/// edit without accepting it a second time.
	/// </summary>
	static bool isEnded;
	/// <summary>
	/// False until the first key-up after StartEditing, so Return accepts only from the second
	/// key-up on; a Return released right after the edit opens only marks the edit as touched.
	/// </summary>
	static bool isEdited;
	/// <summary>
	/// The control being edited, or the last one; it stays set after the edit ends, and InEditing
	/// relies on its visibility.
	/// </summary>
	static Control control;
	
	public static bool KeepInEdit;
	public static bool AcceptOnLeave = true;
	public static EventHandler Previous;
	public static EventHandler Accepted;
	
	static Control GetFocusControl(Control control) {
	
		// A composite editor is focused through its first child, which for InPlaceEditBox is the
		// text box because it was parented first; plain controls focus themselves.
		return control.HasChildren ? control.Controls[0] : control;
	}
	
	public static void AddToEditors(Control control) {
		
		control.Visible = false;
		// The outer control was hidden above, but the handlers below go on the focus control, and
		// on the button of an InPlaceEditBox, its third child.
		Control editor = control;
		control = GetFocusControl(control);
		control.KeyUp += Control_KeyUp;
		
		control.LostFocus += Control_LostFocus;
		// The count check keeps controls with fewer children from being indexed past the end.
		if (editor.Controls.Count > 2 && (editor.Controls[2] is Button)) {
		
			editor.Controls[2].LostFocus += Control_LostFocus;
		}
	}
	
	public static void StartEditing(Control control) {
		
		// Any open edit is closed without raising Accepted, so switching editors drops the
		// previous edit unless the caller accepted it first.
		EndEditing();

		Editors.isEnded = false;
		Editors.isEdited = false;
		Editors.control = control;
		
		control.Visible = true;
		// A child parented while hidden stays under the list's own inner control under Mono;
		// parenting it again now that it shows puts it on top.
		Control parent = control.Parent;
		control.Parent = null;
		control.Parent = parent;
		GetFocusControl(control).Focus();
	}
	
	public static bool InEditing {
	
		get {return control != null && control.Visible;}
	}
	
	static void Control_LostFocus(object sender, EventArgs ea) {
		
		if (InEditing && !KeepInEdit) {
			// ContainsFocus is checked so that focus moving between the editor's own children,
			// such as from the text box to its button, does not end the edit.
			if (!control.ContainsFocus) 
				EndEditing(!isEnded && AcceptOnLeave);
		}
	}
	
	static void Control_KeyUp(object sender, KeyEventArgs ea) {

		var keyCode = ea.KeyCode;
		var isShift = (ea.Modifiers == Keys.Shift);
		
		if ((keyCode == Keys.Return) && isEdited)
			AcceptEditing();
		
		if (keyCode == Keys.Escape) {
			// Shift+Escape only raises Previous and leaves the editor open.
			if (isShift)
				RestoreItem();
			else CancelEditing();
		}
		isEdited = true;
	}
	
	public static void AcceptEditing() {
		
		EndEditing(true);
	}
	
	public static void CancelEditing() {
		
		EndEditing(false);
	}
	
	static void EndEditing(bool accept) {
		
		// Does nothing when no editor is visible, so Accepted is raised at most once per edit.
		if (InEditing) {
			isEnded = true;
			if (accept && Accepted != null)
				Accepted(control, EventArgs.Empty);
			
			EndEditing();
		}
	}
	
	static void RestoreItem() {
	
		if (Previous != null)
			Previous(control, EventArgs.Empty);
	}
	
	public static void EndEditing() {
		
		if (InEditing) {
			// Hiding first makes InEditing false, so lost-focus events caused by focusing the
			// parent do nothing; the control must have a parent here.
			control.Visible = false;
			control.Parent.Focus();
		}
	}
}

internal class InPlaceTextBox : TextBox {
	
	public InPlaceTextBox() {
		
		Editors.AddToEditors(this);
	}
}

internal class InPlaceListBox : ComboBox {

	public InPlaceListBox() {
		
		DropDownStyle = ComboBoxStyle.DropDownList;
		Editors.AddToEditors(this);
	}
}

internal class InPlaceOneFrom : InPlaceListBox {
	
	public string ItemList {
		
		set {
			
			// Spaces are removed everywhere before splitting on commas, so "a, b ,c" gives a, b
			// and c, and no item can hold a space; an empty string yields one empty item.
			value = value.Replace(" ", "");
			Values = value.Split(',');
		}
	}
	
	public string[] Values {
		
		set {
			
			// Replaces the whole list rather than appending to it.
			Items.Clear();
			Items.AddRange(value);
		}
	}
}
internal class InPlaceBoolean : InPlaceListBox {
	
	public InPlaceBoolean() {

		Items.Add("True");
		Items.Add("False");
	}
}
internal class InPlaceEditBox : UserControl {
	
	[DllImport("User32.dll")] static extern IntPtr SendMessage(IntPtr hWnd, int message, IntPtr wParam, IntPtr lParam);
	
	/// <summary>
	/// Static, so the dialog chosen by the last Set…Editor call applies to every InPlaceEditBox
	/// whose ClickButton is unset; the dialogs below are shared too.
	/// </summary>
	static object editor;
	
	/// <summary>
	/// Raised on every text change, including those made by the Text setter and by dialog results.
	/// </summary>
	public ThreadStart ChangedText;
	/// <summary>
	/// When set, it replaces the built-in dialog handling of the button.
	/// </summary>
	public ThreadStart ClickButton;
	
	static FontDialog fontDialog = new FontDialog();
	static ColorDialog colorDialog = new ColorDialog();
	static FolderBrowserDialog folderDialog = new FolderBrowserDialog();
	
	TextBox textBox;
	
	static InPlaceEditBox() {
		
		colorDialog.AnyColor = true;
		colorDialog.FullOpen = true;
	}

	public InPlaceEditBox(string buttonText) {

		TabStop = false;
		
		Control lowerEdge;
		
		textBox					= new TextBox();
		textBox.Parent			= this;
		textBox.AutoSize		= false;
		textBox.Dock			= DockStyle.Fill;
		textBox.BorderStyle		= BorderStyle.None;
		BorderStyle				= BorderStyle.FixedSingle;

		bool isPointer = buttonText == ">";
		lowerEdge				= new Control();
		lowerEdge.Dock			= DockStyle.Top;
		lowerEdge.Enabled		= false;
		lowerEdge.Parent 		= this;
		
		// On PrevWindows the strip is 2 pixels high for the ">" button and 1 otherwise; elsewhere
		// it is 1 for ">" with LargeFonts and 3 in every other case.
		lowerEdge.Height		= Program.PrevWindows ? (isPointer ? 2 : 1) : (Program.LargeFonts && isPointer ? 1 : 3);
		BackColor = lowerEdge.BackColor = textBox.BackColor;

		Button button	 		= new Button();
		button.Parent 			= this;
		button.Text 			= buttonText;
		button.Dock 			= DockStyle.Right;
		button.FlatStyle 		= FlatStyle.System;
		button.Click 			+= Button_Click;
		// The button is as wide as its text plus 8 pixels.
		button.Width			= Common.GetStringWidth(button, buttonText) + 8;
		
		textBox.TextChanged 	+= TextBox_TextChanged;

		Editors.AddToEditors(this);
	}
	
	public void SetFontEditor() {
		
		editor = fontDialog;
	}
	
	public void SetColorEditor() {
		
		editor = colorDialog;
	}
	
	public void SetFolderEditor() {
		
		editor = folderDialog;
	}
	
	public override string Text {
		
		get {return textBox.Text;}
		set {
			
			textBox.Text = value;
		}
	}
	
	void TextBox_TextChanged(object sender, EventArgs ea) {
	
		if (ChangedText != null)
			ChangedText();
	}
	
	/// <summary>
	/// Hides Control.Focus, so it applies only when called through an InPlaceEditBox reference; it
	/// returns whether the text box took focus.
	/// </summary>
	public new bool Focus() {
		
		return textBox.Focus();
	}
	
	void Button_Click(object sender, EventArgs ea) {
		
		if (ClickButton != null) {
			
			ClickButton();
		} else {
			
			string text = Text;
			
			if (editor == fontDialog) {
				
				fontDialog.Font = ConvertService.ParseFont(text);
				if (fontDialog.ShowDialog() == DialogResult.OK)
					Text = ConvertService.ToString(fontDialog.Font);
				
			} else if (editor == colorDialog) {

				// Shift-click writes Transparent without opening the dialog.
				if (Common.IsShift) {
				
					Text = "Transparent";
					
				} else {
				
					// Custom colors are loaded before and saved after the dialog, whatever its
					// result; text that fails to parse leaves the dialog's previous color.
					colorDialog.CustomColors = Program.CustomColors;
					try {colorDialog.Color = ConvertService.ParseColor(text);} catch {}
					if (colorDialog.ShowDialog() == DialogResult.OK)
						Text = ConvertService.ToString(colorDialog.Color);
					Program.CustomColors = colorDialog.CustomColors;
				}

			} else if (editor == folderDialog) {

				folderDialog.SelectedPath = text;
				folderDialog.Description = Strings.GetString("Current", text);
				if (folderDialog.ShowDialog() == DialogResult.OK)
					Text = folderDialog.SelectedPath;
			}
			Focus();
		}
	}
	
	protected override void OnLoad(EventArgs ea) {
		
		base.OnLoad(ea);
		// Sent from OnLoad, when the text box already has a window handle.
		SendMessage(textBox.Handle, 211, new IntPtr(1), new IntPtr(3));
	}
}
