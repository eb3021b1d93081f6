/*
 * Shared, assignable FlatStyle defaults kept in public static fields.
 */
using System.Windows.Forms;

static class CommonStyles
{
	#region Class variables

	public static FlatStyle checkStyle = FlatStyle.Flat;
	public static FlatStyle buttonStyle = FlatStyle.Popup;

	#endregion
}
