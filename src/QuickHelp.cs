/*
 * Help window with an about banner (project icon and ribbon animation), a read-only multiline text
 * box and the close-and-links strip. Children are added in a fixed order (text box, banner,
 * buttons), and LayoutControls and ApplyLanguage find them by indexes 0, 1 and 2. Layout runs on
 * each resize. ApplyLanguage must be called to fill the texts and to lay out the links again,
 * since their auto-sized widths follow the text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

//--------------------------------------------------

internal class QuickHelp : EscapeForm
{
  public QuickHelp(Form owner)
  {
    Owner = owner;
    Name = "QuickHelp";

    // Requests the 48 by 48 size of the project icon.
    AboutGroup aboutGroup = new AboutGroup(new Icon(Icons.GetIcon("Project"),
        48, 48), new RibbonInSky());

    TextBox boxText = new TextBox();
    boxText.Parent = this;
    boxText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
      AnchorStyles.Left | AnchorStyles.Right;
    boxText.WordWrap = boxText.Multiline = boxText.ReadOnly = true;
    boxText.BackColor = SystemColors.Window;
    boxText.ScrollBars = ScrollBars.Vertical;
    boxText.Font = Fonts.GetFont("Arial", 9f);

    aboutGroup.Parent = this;
    aboutGroup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

    HelpButtons buttons = new HelpButtons();
    buttons.Parent = this;
    buttons.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
    Button buttonClose = (Button)buttons.Controls[0];
    buttonClose.Click += new EventHandler(Cancel_Click);
    // Setting CancelButton also ties Escape to the close button.
    CancelButton = buttonClose;

    Strings.AssignStrings(this);

    ClientSize = Program.LargeFonts ? new Size(490, 570) : new Size(390, 520);
    // The minimum is 22 pixels narrower and 222 shorter than the starting size; the maximum is 222
    // wider and 333 taller.
    MinimumSize = Size - new Size(22, 222);
    MaximumSize = Size + new Size(222, 333);
    FormBorderStyle = FormBorderStyle.SizableToolWindow;
  }
  private void LayoutControls()
  {
    Control textPane = Controls[0];
    Control aboutPane = Controls[1];
    Control buttonPane = Controls[2];

    // ind is the margin on every side; sp is the gap between the text box and the buttons.
    int ind = 19, sp = 6;

    aboutPane.Top = ind;
    aboutPane.Left = textPane.Left = buttonPane.Left = ind;
    aboutPane.Height = 102;
    aboutPane.Width = textPane.Width = buttonPane.Width = ClientSize.Width - ind*2;
    buttonPane.Top = ClientSize.Height - ind - buttonPane.Height;
    textPane.Top = aboutPane.Bottom;
    // The text box takes the height left between the banner and the buttons.
    textPane.Height = buttonPane.Top - sp - textPane.Top;
  }
  public void ApplyLanguage()
  {
    Text = "AppSettings. " + Strings.GetString("QuickHelp");

    HelpButtons buttons = (HelpButtons)Controls[2];
    // Laid out again because the link widths change with their translated texts.
    buttons.LayoutControls();

    AboutGroup aboutPane = (AboutGroup)Controls[1];
    aboutPane.InfoText = String.Format(Strings.GetString("InfoText"),
      Application.ProductVersion, "Alex Sample", "11.2016");

    // The main text is a resource keyed by the current language, formatted with two values and the
    // runtime version.
    string str = String.Format(Resources.GetString(Strings.Language),
      "Alex Sample", "11.2016", typeof(object).Assembly.GetName().Version);
    TextBox boxText = (TextBox)Controls[0];
    boxText.Lines = str.Split('\n');
    // Clears the selection so the text does not appear highlighted.
    boxText.Select(0, 0);
  }
  private void Cancel_Click(object sender, EventArgs ea)
  {
     Close();
  }
  protected override void OnResize(EventArgs ea)
  {
    base.OnResize(ea);
    LayoutControls();
  }
}
