/*
 * Builds an "about" banner: a panel holding a top-docked group box whose label shows info text,
 * optionally with a picture on the left and an animation control on the right. The constructors
 * create child controls in a fixed order, and LayoutControls finds them by index (Controls[0] is
 * the group box, and its Controls[0] is the label), so that order must be kept. Layout runs after
 * construction, on each resize and whenever InfoText is set, and the group box height follows the
 * number of text lines. LocalLink and HelpButtons make a bottom strip with a close button and two
 * links, and IconBox paints one icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

//--------------------------------------------------

internal class AboutGroup : Panel
{
  /// <summary>
  /// Stores the text in the label and lays out again, because the group box height depends on the
  /// line count.
  /// </summary>
  public string InfoText { set { LayoutControls(value); } }
  /// <summary>
  /// The value goes to the group box caption, padded with a space on each side.
  /// </summary>
  public override string Text { set { Controls[0].Text = (" " + value + " "); } }

  /// <summary>
  /// Builds the group box, the label and the optional movie panel; the other constructors add the
  /// left picture and then run the first layout.
  /// </summary>
  public AboutGroup(Control controlMovie)
  {
    Font = Fonts.GetFont("Comic Sans MS", Program.LargeFonts ? 9f : 10f);
    GroupBox paneInfo = new GroupBox();
    paneInfo.Parent = this;
    paneInfo.Name = "InfoBox";
    paneInfo.Dock = DockStyle.Top;
    paneInfo.FlatStyle = Styles.GroupStyle;
    Label labelInfo = new Label();
    labelInfo.Parent = paneInfo;
    labelInfo.TextAlign = ContentAlignment.MiddleCenter;

    // The movie control fills a bordered panel, so layout only has to place that panel.
    if(controlMovie != null)
    {
      pictureR = new Panel();
      pictureR.Parent = paneInfo;
      pictureR.BorderStyle = BorderStyle.Fixed3D;
      controlMovie.Parent = pictureR;
      controlMovie.Dock = DockStyle.Fill;
    }
  }
  public AboutGroup(Icon image, Control controlMovie) : this(controlMovie)
  {
    if(image != null)
    {
      pictureL = new IconBox(image);
      // Parented to the group box so it is laid out beside the label.
      pictureL.Parent = Controls[0];
    }
    LayoutControls(null);
  }
  public AboutGroup(Bitmap image, Control controlMovie) : this(controlMovie)
  {
    if(image != null)
    {
      PictureBox pictureBox = new PictureBox();
      pictureBox.Parent = Controls[0];
      pictureBox.Width = image.Width;
      pictureBox.Height = image.Height;
      pictureBox.Image = image;
      pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
      pictureL = pictureBox;
    }
    LayoutControls(null);
  }
  protected override void OnResize(EventArgs ea)
  {
    base.OnResize(ea);
    LayoutControls(null);
  }
  private void LayoutControls(string text)
  {
    Control paneInfo = Controls[0], labelInfo = paneInfo.Controls[0],
      pictureBox = pictureL,
      pictureMovie = pictureR;
    if(text != null) labelInfo.Text = text;

    // The display area is 13 pixels per line plus one spare line above and one below, or 5 lines
    // for empty text. For "a\nb\nc" that gives 5 lines and 65 pixels; the caption and border size
    // come back from Height minus DisplayRectangle.Height.
    int hInfo = 13, textLines = (Common.IsEmpty(labelInfo.Text) ? 5 :
        labelInfo.Text.Split('\n').Length + 2);
    paneInfo.Height = hInfo*textLines + paneInfo.Height - paneInfo.DisplayRectangle.Height;

    // Leaves room under the group box caption: half a font height plus 4.
    int sp2 = FontHeight / 2 + 4;

    Size sz = paneInfo.ClientSize;
    int wFieldInfo = sz.Width - 4, hFieldInfo = paneInfo.ClientSize.Height - sp2 - 4;
    int hPic = hFieldInfo;

    if(pictureBox != null)
    {
      pictureBox.Top = sp2 + (hPic - pictureBox.Height)/2;
      pictureBox.Left = 16;
    }

    if(pictureMovie != null)
    {
      pictureMovie.Top = sp2;
      pictureMovie.Height = hPic;
      pictureMovie.Width = hPic;
      // The movie panel is square, as tall as the field and aligned to the right.
      pictureMovie.Left = wFieldInfo - pictureMovie.Width;
    }

    labelInfo.Top = sp2 + 4;
    labelInfo.Height = hFieldInfo - 8;
    // The label fills the gap between the left picture and the movie panel, or runs to the edge on
    // a side with nothing there.
    labelInfo.Left = (pictureBox != null ? pictureBox.Right : 0);
    labelInfo.Width = (pictureMovie != null ? (pictureMovie.Left - labelInfo.Left) : wFieldInfo - labelInfo.Left);
  }

  /// <summary>
  /// Both stay null when no image or movie was given, and LayoutControls checks for that.
  /// </summary>
  private Control pictureL;
  private Panel pictureR;
}

internal class LocalLink : LinkLabel
{
  public LocalLink(string name)
  {
    Name = name;
    Font = Fonts.GetFont("Comic Sans MS", 9f);
    AutoSize = true;
    LinkBehavior = LinkBehavior.HoverUnderline;
  }
  public override string Text
  {
    // Each set replaces the link areas with one covering the whole text, so the full label is
    // clickable.
    set { base.Text = value; Links.Clear(); Links.Add(0, value.Length); }
  }
  protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs ea)
  {
    base.OnLinkClicked(ea);
    // The name picks the action: "HelpMail" calls Program.MailIn, and any other name calls
    // Program.ForInSite.
    if(Name == "HelpMail") Program.MailIn(null);
    else Program.ForInSite(0);
  }
}

/// <summary>
/// The close button is added first and the links second and third; LayoutControls and QuickHelp
/// look them up by that index order.
/// </summary>
internal class HelpButtons : Panel
{
  public HelpButtons()
  {
    Button buttonClose = new Button();
    buttonClose.Parent = this;
    buttonClose.Name = "Close";

    LocalLink linkMail = new LocalLink("HelpMail"),
      linkHome = new LocalLink("HelpSite");

    int h = buttonClose.Height;
    // The panel is the button height plus 12, and all three controls share one top so they line
    // up.
    Height = h + 12;
    int tBut = ClientSize.Height - h;
    buttonClose.Top = tBut;
    buttonClose.Width = 100;
    buttonClose.Left = ClientSize.Width - buttonClose.Width;
    buttonClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
    buttonClose.FlatStyle = Styles.ButtonStyle;

    linkHome.Parent = this;
    linkHome.Top = tBut;
    linkHome.Height = h;
    linkHome.TextAlign = ContentAlignment.MiddleCenter;

    linkMail.Parent = this;
    linkMail.Top = tBut;
    linkMail.Height = h;
    linkMail.TextAlign = ContentAlignment.MiddleLeft;

    LayoutControls();
  }
  public void LayoutControls()
  {
    Control.ControlCollection controls = Controls;
    // Does nothing until all three children exist.
    if(controls.Count < 3) return;
    Control buttonClose = controls[0], linkHome = controls[1], linkMail = controls[2];
    // The width left after the button and both links is split into three equal gaps. Example:
    // width 400, button 100 and links 80 and 60 give gaps of 53. Link widths come from AutoSize,
    // so this has to run again after their texts change.
    int sp = (ClientSize.Width - buttonClose.Width -
      linkMail.Width - linkHome.Width)/3;
    linkMail.Left = sp;
    linkHome.Left = linkMail.Right + sp;
  }
  protected override void OnSizeChanged(EventArgs ea)
  {
    base.OnSizeChanged(ea);
    LayoutControls();
  }
}

internal class IconBox : Panel
{
  public IconBox(Icon icon)
  {
    this.icon = icon;
    Width = icon.Width;
    Height = icon.Height;
  }
  protected override void OnPaint(PaintEventArgs ea)
  {
    base.OnPaint(ea);
    // Draws at the top-left, because the panel was sized to the icon.
    ea.Graphics.DrawIcon(icon, 0, 0);
  }
  private Icon icon;
}
