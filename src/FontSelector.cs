/*
 * A panel for choosing a font by family, style and size, with a sample label and Apply and Reset
 * buttons. Its child controls are built, laid out, labelled and filled only in OnCreateControl.
 * Each list's selection is copied into a text box, and the Font getter composes a font from those
 * boxes through Fonts.GetFont. The font field keeps the last font set, which Reset uses and which
 * gives the fallback size. inComplex holds back sample redraws while several values change at
 * once.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Globalization;

class FontSelector : Panel {
	/// <summary>
	/// Shared top offset for the first text box and for the separator line painted in
	/// OnPaintBackground.
	/// </summary>
	public static int FromTop;

	ListBox listFonts = new ListBox();
	ListBox listSizes = new ListBox();
	ListBox listStyles = new ListBox();
	TextBox valueFont = new TextBox();
	TextBox valueSize = new TextBox();
	/// <summary>
	/// Null until CreateControls runs, so the setters that touch these, Font included, need the
	/// control created first.
	/// </summary>
	TextBox valueStyle;
	Label labelSample;
	Button buttonApply, buttonReset;

	Font font = DefaultFont;
	public Callback RestoreValue;
	public FontSelected FontSelected;
	ToolTip toolTip = new ToolTip();
	/// <summary>
	/// Starts true so that no sample is drawn before FillControls finishes.
	/// </summary>
	bool inComplex = true;

	public string FontsSampleText {
		set { labelSample.Text = value; }
	}

	public bool WhiteSample {
		set { labelSample.BackColor = value ? SystemColors.Window : BackColor; }
	}

	/// <summary>
	/// Setting pushes name, style and size with redraws held back, then draws the sample once.
	/// </summary>
	public Font Font {
		get {
			return Fonts.GetFont(FontName, FontSize, FontStyle);
		}
		set {
			font = value;
			inComplex = true;
			FontName = font.Name;
			FontStyle = font.Style;
			FontSize = font.SizeInPoints;
			inComplex = false;
			DrawSample();
		}
	}

	string FontName {
		get { return valueFont.Text; }
		// Setting the list text also selects the matching family, if there is one.
		set { listFonts.Text = valueFont.Text = value; }
	}

	float FontSize {
		// A comma is accepted as the decimal mark, so "10,5" parses as 10.5 whatever the current
		// culture; a text that is no number gives the size of the font last set.
		get {
			float size;
			return float.TryParse(valueSize.Text.Replace(',', '.'), NumberStyles.Float | NumberStyles.AllowThousands,
				NumberFormatInfo.InvariantInfo, out size) ? size : font.SizeInPoints;
		}
		// Uses the current culture, so 10.5 may become "10,5"; the getter reads either form back.
		set { listSizes.Text = valueSize.Text = value.ToString(); }
	}

	static string[] styles = { "Regular", "Bold", "Italic", "Bold Italic" };
	FontStyle FontStyle {
		get {
			// No selection (-1) falls through to Bold Italic.
			switch(listStyles.SelectedIndex) {
			case 0: return FontStyle.Regular;
			case 1: return FontStyle.Bold;
			case 2: return FontStyle.Italic;
			default: return FontStyle.Bold | FontStyle.Italic;
			}
		}
		// Any style other than exactly Regular, Bold or Italic maps to index 3, so Bold |
		// Underline shows as Bold Italic.
		set { valueStyle.Text = styles[listStyles.SelectedIndex =
			value == FontStyle.Regular ? 0 : value == FontStyle.Bold ? 1 : value == FontStyle.Italic ? 2 : 3
		]; }
	}

	public FontSelector() {
		Width = 160;
		TabStop = false;
		toolTip.ShowAlways = true;
		BackColor = Color.Transparent;
	}

	public void ApplyLanguage() {
		buttonApply.Text = Strings.GetString("Apply");
		buttonReset.Text = Strings.GetString("Reset");
		Strings.SetToolTip(toolTip, buttonApply, Strings.GetString("Tip_Apply"));
		Strings.SetToolTip(toolTip, buttonReset, Strings.GetString("Tip_Reset"));
	}

	// Code for controls.

	protected override void OnCreateControl() {
		// The order matters: controls must exist before layout, texts and filling, and
		// FillControls comes last because it applies the font and ends inComplex.
		CreateControls();
		LayoutControls();
		ApplyLanguage();
		FillControls();
	}

	protected override void OnPaintBackground(PaintEventArgs pea) {
		base.OnPaintBackground(pea);

		Graphics grfx = pea.Graphics;
		Pen penControl = new Pen(SystemColors.Control);
		int top = FromTop;
		// A darker shade of the control color, passed to ColorAdjustLuma as -100, for the left
		// edge line.
		Pen penControlDarkDark = new Pen(Colors.GetRelColor(SystemColors.Control, -10));
		grfx.DrawLine(penControl, 0, top, ClientSize.Width, top);
		grfx.DrawLine(penControlDarkDark, 0, top, 0, ClientSize.Height);
		penControl.Dispose();
		penControlDarkDark.Dispose();
	}

	void CreateControls() {
		valueStyle = new TextBox();
		labelSample = new Label();
		buttonApply = new Button();
		buttonReset = new Button();

		valueFont.Parent = this;
		listFonts.Parent = this;
		valueStyle.Parent = this;
		listStyles.Parent = this;
		valueSize.Parent = this;
		listSizes.Parent = this;
		valueStyle.ReadOnly = true;
		valueStyle.BackColor = SystemColors.Window;
		labelSample.Parent = this;
		buttonApply.Parent = this;
		buttonReset.Parent = this;
		buttonApply.FlatStyle = Styles.ButtonStyle;
		buttonReset.FlatStyle = Styles.ButtonStyle;
		
		labelSample.BorderStyle = BorderStyle.FixedSingle;
		labelSample.TextAlign = ContentAlignment.MiddleCenter;

		buttonApply.Click += new EventHandler(Apply_Click);
		buttonReset.Click += new EventHandler(Reset_Click);

		WhiteSample = AppSettings.WhiteSample;
		FontsSampleText = AppSettings.FontsSampleText;
	}

	void LayoutControls() {
		int left = 10, gap = 8, topgap = 16, width = 140, width2 = 80, width3 = 50;
		int wclient = ClientSize.Width;

		valueFont.Left = listFonts.Left = labelSample.Left = valueStyle.Left = listStyles.Left = left;
		labelSample.Width = valueFont.Width = listFonts.Width = width;
		valueStyle.Width = listStyles.Width = width2;
		valueSize.Width = listSizes.Width = width3;
		valueSize.Left = listSizes.Left = valueStyle.Right + gap;
		valueFont.Top = FromTop;
		listFonts.Top = valueFont.Bottom + gap;
		listFonts.Height = 156;
		valueStyle.Top = valueSize.Top = listFonts.Bottom + topgap;
		listStyles.Top = listSizes.Top = valueSize.Bottom + gap;
		labelSample.Top = listStyles.Bottom + topgap;
		labelSample.Height = 100;
		buttonApply.Top = buttonReset.Top = labelSample.Bottom + topgap;
		// With a 160-wide client, (160 - 8) / 2 - 10 = 66, so Apply spans 10 to 76 and Reset spans
		// 84 to 150.
		buttonApply.Width = buttonReset.Width = (wclient - gap) / 2 - left;
		buttonApply.Left = left; // 10
		buttonReset.Left = this.Width - left - buttonReset.Width;
	}

	void FillControls() {
		FontFamily[] fonts = FontFamily.Families;
		int[] sizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30, 32, 36, 40, 48, 60, 72 };

		foreach(FontFamily family in fonts)
			listFonts.Items.Add(family.Name);
		foreach(string style in styles)
			listStyles.Items.Add(style);
		foreach(int size in sizes)
			listSizes.Items.Add(size);

		listFonts.SelectedIndexChanged += new EventHandler(Fonts_SelectedIndexChanged);
		listSizes.SelectedIndexChanged += new EventHandler(Sizes_SelectedIndexChanged);
		listStyles.SelectedIndexChanged += new EventHandler(Styles_SelectedIndexChanged);
		if(font == null) {
			// With no font, the first family and the first style are picked before the sample is
			// drawn.
			listFonts.SelectedIndex = listStyles.SelectedIndex = listStyles.SelectedIndex = 0;
			inComplex = false;
			DrawSample();
		}
		else
			Font = font;
		GC.Collect();
	}

	void Fonts_SelectedIndexChanged(object sender, EventArgs ea) {
		// Empty list text, as when nothing is selected, is ignored; otherwise the choice is copied
		// to the text box and the sample redrawn. The size and style handlers below work the same
		// way.
		if(!Common.IsEmpty(listFonts.Text)) {
			valueFont.Text = listFonts.Text;
			DrawSample();
		}
	}
	
	void Sizes_SelectedIndexChanged(object sender, EventArgs ea) {
		if(!Common.IsEmpty(listSizes.Text)) {
			valueSize.Text = listSizes.Text;
			DrawSample();
		}
	}

	void Styles_SelectedIndexChanged(object sender, EventArgs ea) {
		if(!Common.IsEmpty(listStyles.Text)) {
			valueStyle.Text = listStyles.Text;
			DrawSample();
		}
	}

	void Apply_Click(object sender, EventArgs ea) {
		if(FontSelected != null)
			FontSelected(Font);
	}

	void Reset_Click(object sender, EventArgs ea) {
		// Restores the last font set, then lets the owner restore its own value through
		// RestoreValue.
		Font = font;
		if(RestoreValue != null)
			RestoreValue();
	}

	void DrawSample() {
		if(!inComplex) {
			Font fnt = Font;
			if(labelSample.Font != fnt)
				labelSample.Font = fnt;
		}
	}
}
