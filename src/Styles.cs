/*
 * Sets FlatStyle on every Button, CheckBox and GroupBox in a control tree, handling children
 * first. The styles come from the static fields, and Program's static constructor replaces the
 * button and check box defaults when visual styles render.
 */
using System.Windows.Forms;

internal static class Styles
{
	public static void ApplyStyles(Control control)
	{
		foreach (Control childControl in control.Controls)
			ApplyStyles(childControl);

		Button button = control as Button;
		if (button != null)
		{
			button.FlatStyle = ButtonStyle;
			return;
		}

		CheckBox checkBox = control as CheckBox;
		if (checkBox != null)
		{
			checkBox.FlatStyle = CheckStyle;
			return;
		}

		GroupBox groupBox = control as GroupBox;
		if (groupBox != null)
			groupBox.FlatStyle = GroupStyle;
	}

	public static FlatStyle CheckStyle = FlatStyle.Flat,
	ButtonStyle = FlatStyle.Popup,
	GroupStyle = FlatStyle.Standard;
}
