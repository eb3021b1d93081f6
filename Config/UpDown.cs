/*
 * Places controls in one row along the top or bottom edge of a form, spaced by the font height.
 * Left-placed controls push LeftEdge rightward, and right-placed ones pull RightEdge leftward, so
 * the order of calls sets the order on screen.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Diagnostics;

internal class UpDown
{
	bool inTop;

	int LeftEdge;
	int RightEdge;

	public UpDown(bool inTop)
	{
		this.inTop = inTop;
	}

	public bool IsTop
	{
		get { return inTop; }
	}

	/// <summary>
	/// A plus of 0 or more is passed to Common.SetWidth, and -1 keeps the current width. Example:
	/// with a font height of 13 and a client width of 400, a 90-wide button goes to 400-13-90=297,
	/// and the next one goes to 194.
	/// </summary>
	public void AddControl(Form form, Control control, bool fromLeft, int plus)
	{
		int height = form.Font.Height;
		int bottom;

		Size ClientSize = form.ClientSize;
		bottom = ClientSize.Height;

		if (RightEdge == 0)
		{
			RightEdge = form.ClientSize.Width;
		}

		control.Parent = form;
		control.Anchor = (AnchorStyles)(((IsTop)
					   ? AnchorStyles.Top
					   : AnchorStyles.Bottom) | ((fromLeft)
					   ? AnchorStyles.Left
					   : AnchorStyles.Right));

		control.Top = (IsTop)
			? height
			: bottom - height - control.Height;

		if (plus >= 0) Common.SetWidth(control, plus);

		if (fromLeft)
		{
			control.Left = LeftEdge + height;
			LeftEdge = control.Right;
		}
		else
		{
			control.Left = RightEdge - height - control.Width;
			RightEdge = control.Left;
		}
	}

	public LinkLabel AddLinkLabel(Form form, string name, string link)
	{
		LinkLabel link_label = new LinkLabel();

		string text = Local.GetLabel(name);
		link_label.Text = text;
		// The whole text is one link whose data is the target started by LinkClicked.
		link_label.Links.Add(0, text.Length, (object)link);
		link_label.LinkClicked += LinkClicked;
		link_label.LinkBehavior = LinkBehavior.HoverUnderline;

		link_label.TextAlign = ContentAlignment.MiddleCenter;
		AddControl(form, link_label, false, 0);

		return link_label;
	}

	static void LinkClicked(object obj, LinkLabelLinkClickedEventArgs ea)
	{
		Process.Start(ea.Link.LinkData as string);
	}

	public CheckBox AddCheckBox(Form form, string name, bool isChecked)
	{
		CheckBox checkBox = new CheckBox();

		checkBox.Checked = isChecked;
		checkBox.Text = Local.GetLabel(name);
		checkBox.FlatStyle = Program.checkStyle;

		AddControl(form, checkBox, true, checkBox.Height);
		return checkBox;
	}

	/// <summary>
	/// Cancel is added first, so it ends up rightmost, with accept to its left.
	/// </summary>
	public Button AddDefaultButtons(Form form, string accept, string cancel,
		EventHandler Accept_Click, EventHandler Cancel_Click)
	{
		Button btnCancel = AddButton(form, cancel);
		btnCancel.Click += Cancel_Click;
		form.CancelButton = btnCancel;

		Button btnAccept = AddButton(form, accept);
		btnAccept.Click += Accept_Click;
		form.AcceptButton = btnAccept;

		return btnAccept;
	}

	public Button AddButton(Form form, string label)
	{
		Button button = new Button();

		button.Width = 90;
		button.Text = Local.GetLabel(label);
		button.FlatStyle = Program.buttonStyle;

		AddControl(form, button, false, -1);
		return button;
	}
}
