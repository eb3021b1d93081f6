/*
 * Runs the program's main window, which lists settings read from a config file and has a tool bar,
 * a status bar and side panels for colors and fonts. InitProgram must run before the form is
 * built: it merges saved preferences into AppSettings. OnLoad then creates the controls, loads the
 * file named at start, and wires the menus, the language and the Idle handler. Commands come from
 * tool-bar buttons, context menus and keys; most check a Can… property and then call listView, and
 * the tool bar reaches them by button tag through Reflected. The static config carries preferences
 * between runs, and Exit(bool) writes it back.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.IO;

internal class MainForm: SettingsForm
{
	#region Static

	#region Public

	/// <summary>
	/// Returns true whenever it returns. Order matters here. GetPreferences(false) first fills
	/// config from the current AppSettings as defaults. The saved file then overwrites config,
	/// except on a first run. Every non-null config field is then copied back into AppSettings, so
	/// a field missing from the file keeps its default.
	/// </summary>
	public static bool InitProgram()
	{
		GetPreferences(false);
		if(!Paths.FirstTime)
			LoadPreferences();

		// Передача настроек из config в AppSettings
		Strings.Language = config.Language;
		IEnumerator fields = config.GetFields();

		while(fields.MoveNext())
		{
			FieldInfo field = (FieldInfo)fields.Current;
			object value = field.GetValue(config);
			if(value != null)
				AppSettings.SetField(field.Name, value);
		}
		// Passes true so that item height, self-drawn mode and system font are set along with the
		// colors; later calls pass false and refresh only the colors.
		SetupSelfDrawnMenu(true);
		return true;
	}

	#endregion

	#region Private

	// данные
	internal static Config config = new Config();
	/// <summary>
	/// When true, Application_Idle stops refreshing the status text, so a message stays up until
	/// the next ShowStatusText(string) call clears the flag.
	/// </summary>
	public static bool LockStatusText;

	// коммуникации
	private string filePath;
	/// <summary>
	/// Both dialogs are created on first use, kept for the whole run, and shared by every form
	/// instance through these static fields.
	/// </summary>
	private static OpenFileDialog openFileDialog;
	private static SaveFileDialog saveFileDialog;
	/// <summary>
	/// Set once by Exit(bool). It stops a second save of preferences, stops the unsaved-changes
	/// prompt in OnClosing, and stops Idle work during shutdown.
	/// </summary>
	static bool wasExit;

	// интерфейс
	static QuickHelp quickHelp;
	/// <summary>
	/// Tool-bar button tags, in display order; empty names sit between groups. SetToolTips looks up
	/// a tag's position in this array, counting the empty entries, and uses that position to index
	/// the ToolTips strings.
	/// </summary>
	static string[] toolButtons = new string[]{
		"OpenFile", "SaveFile", "SaveFileAs", "SaveCopyAs", "",
		"SaveChanged", "RestoreItem", "RestoreAll", "ApplyItem", "ApplyAll", "NextModified", "",
		"ValidateNew", "FormatColor", "IsHtmlColor", "",
		"ColorPanel", "FontsPanel", "SetColumns", "",
		"QuickHelp", "Exit"};
	/// <summary>
	/// Names that SwitchToggle and the toggle buttons flip as properties of this form.
	/// </summary>
	static string[] toSwitchToggle = {
		 "FormatColor", "SaveChanged", "ValidateNew", "IsHtmlColor", // вызываются из toolBar
		"ColorPanel", "FontsPanel"
	};

	/// <summary>
	/// Boolean AppSettings fields that menu items and Alt shortcuts invert through
	/// ToggleAppSettings.
	/// </summary>
	static string[] toToggleAppSettings = {
		"AddComments", "SetValuesFont", "AlternativeFont", "EndSpaces", "StartSpaces", "CopyColors", // вызываются из пунктов меню
		"SendValues", "OnlyInInner", "ForFontsAlso",
		"RelativePaths", "MovingKeys", "FolderBrowser", "ShowSymbols", "ShowEnums"
	};
	#endregion

	#endregion

	#region Controls

	ToolBarEx toolBar = new ToolBarEx();
	StatusBarEx statusBar = new StatusBarEx();
	ListViewPlus listView = new ListViewPlus();
	ColorSelector colors = new ColorSelector();
	FontSelector fonts = new FontSelector();

	#endregion

	/// <summary>
	/// The height is ColorSelector.CommonHeight, plus the status bar only when FullStatusLine is
	/// set. MaximumSize pins the height to the current height and MinimumSize sets the smallest
	/// size, so the user can only widen the window.
	/// </summary>
	public MainForm(): base("AppSettings")
	{
		gradiented = true;
		headerSize = toolBar.Height + 4;
		Text = Program.MainCaption;
		Icon = Icons.GetIcon("Project");
		statusBar.PanelClick += new StatusBarPanelClickEventHandler(StatusBar_PanelClick);
		ClientSize = new Size(792, ColorSelector.CommonHeight + (AppSettings.FullStatusLine ? statusBar.Height : 0));
		MinimumSize = Size;
		MaximumSize = new Size(SystemInformation.PrimaryMonitorMaximizedWindowSize.Width, Height);

		AllowDrop = true;
		DragDrop += new DragEventHandler(MainForm_DragDrop);
		DragOver += new DragEventHandler(MainForm_DragOver);
	}

	/// <summary>
	/// Only a drag of exactly one file gets the Copy effect. Any other drag keeps the default
	/// effect, so Windows refuses the drop.
	/// </summary>
	void MainForm_DragOver(object sender, DragEventArgs dea)
	{
		if(dea.Data.GetDataPresent(DataFormats.FileDrop))
		{
			string[] arr = (string[])dea.Data.GetData(DataFormats.FileDrop);
			if(arr.Length == 1)
				dea.Effect = DragDropEffects.Copy;
		}
	}
	void MainForm_DragDrop(object sender, DragEventArgs dea)
	{
		if(dea.Data.GetDataPresent(DataFormats.FileDrop))
		{
			string[] arr = (string[])dea.Data.GetData(DataFormats.FileDrop);
			// Passes true so that unsaved changes to the current file are offered for saving
			// before the dropped file replaces it.
			LoadFile(arr[0], true);
		}
	}

	/// <summary>
	/// Runs each time the message queue empties. Every push button is enabled from a bool property
	/// named "Can" plus its tag; for example, tag "SaveFile" reads CanSaveFile. Each push-button
	/// tag therefore needs a matching Can property. Toggle buttons are skipped.
	/// </summary>
	void Application_Idle(object obj, EventArgs ea)
	{
		if(wasExit)
			return;
		if(!LockStatusText)
			ShowStatusText();

		// SwitchToggle takes the same lock while it changes pushed states.
		lock(toolBar)
		{
			IEnumerator buttons = toolBar.Buttons.GetEnumerator();
			while(buttons.MoveNext())
			{
				ToolBarButton button = (ToolBarButton)buttons.Current;
				if(button.Style == ToolBarButtonStyle.PushButton)
					button.Enabled = (bool)Reflected.GetProperty(this, "Can" + button.Tag);
			}
		}
		statusBar.UpdateDate();
	}
	void SetToolTips()
	{
		string[] strs = Strings.GetField("ToolTips") as string[];
		IEnumerator buttons = toolBar.Buttons.GetEnumerator();
		while(buttons.MoveNext())
		{
			ToolBarButton button = (ToolBarButton)buttons.Current;
			if(button.Style != ToolBarButtonStyle.Separator)
				button.ToolTipText = Strings.GetShownTip(strs[Array.IndexOf(toolButtons, button.Tag)]);
		}
	}

	public void ShowStatusInfo(string name, object item)
	{
		statusBar.Info = Strings.GetString(name, item);
	}
	public void ShowStatusPlus(string name, object item)
	{
		statusBar.Plus = Strings.GetString(name, item);
	}
	public void ShowStatusText(string name, object item)
	{
		ShowStatusText(Strings.GetString(name, item));
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void ShowStatusText(string text)
	{
		// Clears the lock so that Idle resumes its refreshing after this message. ShowValue and
		// LoadFile set the lock again right after calling here.
		LockStatusText = false;
		statusBar.Text = Strings.GetString(text);
	}
	private void StatusBar_PanelClick(object sender, StatusBarPanelClickEventArgs ea)
	{
		string name = ea.StatusBarPanel.Name;
		if(ea.Button == MouseButtons.Left && name == "Text")
			InCascade();
	}
	/// <summary>
	/// Each step returns true when it had something to undo or move, and &amp;&amp; stops at the
	/// first such step. The steps are: close quick help, leave an edit in progress, focus the list,
	/// scroll to the selection, hide the find box. The context menu opens only when none of them
	/// acted. Escape and a left click on the Text panel both end here.
	/// </summary>
	private void InCascade()
	{
		if(!CloseQuickHelp() &&
			 !ListViewPlus.InEditing &&
			 !listView.FocusList() &&
			 !listView.EnsureVisible() &&
			 !ListViewPlus.HideFindBox())
			ShowContextMenu();
	}
	public static bool IsToSwitchToggle(string name)
	{
		return Array.IndexOf(toSwitchToggle, name) >= 0;
	}
	/// <summary>
	/// The three color-format toggles work only while ColorsGroup is on; CreateControls hides their
	/// buttons in the same case.
	/// </summary>
	public static bool CanSwitchToggle(string name)
	{
		switch(name) {
		case "IsHtmlColor":
		case "ValidateNew":
		case "FormatColor":
			return AppSettings.ColorsGroup;
		}
		return true;
	}
	// кнопки пунктов меню
	public static bool IsToToggleAppSettings(string name)
	{
		return Array.IndexOf(toToggleAppSettings, name) >= 0;
	}
	/// <summary>
	/// The field must hold a bool, or the cast throws. PostChanging then applies side effects such
	/// as reassigning fonts.
	/// </summary>
	private void ToggleAppSettings(string name)
	{
		bool value = !(bool)AppSettings.GetField(name);
		AppSettings.SetField(name, value);
		ShowValue(name, value);
		PostChanging(name);
	}
	private void ShowValue(string name, bool value)
	{
		ShowStatusText(Common.ModifyName(name, true, true, true) + ": " + value);
		// Locks the status line so the new value stays visible instead of being replaced by Idle's
		// item info.
		LockStatusText = true;
	}
	/// <summary>
	/// Picks the first that applies: info on the selected item, the last file path, or an empty
	/// line.
	/// </summary>
	public void ShowStatusText()
	{
		if(listView.HasSelected)
			listView.ShowCurrentInfo();
		else if(config.FileName != "")
			ShowStatusText("LastPath", config.FileName);
		else
			ShowStatusText("");
	}

	#region Overriding
	protected override void OnLoad(EventArgs ea)
	{
		base.OnLoad(ea);

		// Controls must exist before LoadFile, because reading a file fills listView.
		CreateControls();

		if(Program.FilePath != null)
		{
			// A start-up file that cannot be read is forgotten, so the caption and Program state
			// do not name it.
			if(!LoadFile(Program.FilePath, false))
				Program.FilePath = null;
		}
		else if(config.FileName != "" && !File.Exists(config.FileName))
			config.FileName = "";

		DrawnMenu.InitMenuFont();
		SetContextMenu(listView);
		SetContextMenu(toolBar);
		SetContextMenu(fonts);

		ApplyLanguage();

		// Hooked last, so Idle never runs against controls that are only half set up.
		Application.Idle += new EventHandler(Application_Idle);
	}
	/// <summary>
	/// Closing is cancelled when the user picks Cancel in the unsaved-changes prompt; after Exit
	/// the prompt was already answered.
	/// </summary>
	protected override void OnClosing(CancelEventArgs ea)
	{
		base.OnClosing(ea);
		ea.Cancel = !wasExit && !CanGiveUp;
	}

	/// <summary>
	/// An exception while a key is processed goes to the program's ThreadException handler, as the
	/// message loop of Windows hands it on, and the key counts as handled.
	/// </summary>
	protected override bool ProcessDialogKey(Keys keyData)
	{
		try
		{
			return ProcessShortcut(keyData);
		}
		catch(Exception e)
		{
			Application.OnThreadException(e);
			return true;
		}
	}

	private bool ProcessShortcut(Keys keyData)
	{
		// Splits the key from the modifiers. none, alt and ctrl mean that exact modifier alone,
		// while isAlt, isShift and isControl mean "held along with any others".
		Keys key = keyData & Keys.KeyCode;
		Keys modifiers = keyData & Keys.Modifiers;
	
		bool none = modifiers == Keys.None;
		bool alt = modifiers == Keys.Alt;
		bool ctrl = modifiers == Keys.Control;

		bool isAlt = (modifiers & Keys.Alt) != 0;
		bool isShift = (modifiers & Keys.Shift) != 0;
		bool isControl = (modifiers & Keys.Control) != 0;

		if(key == Keys.Return) // Без этого глухо
		{
			if(ListViewPlus.FromFindBox)
				listView.FindNext();
			// Return is always consumed. It only runs a search when the find box was the source.
			return true;
		}
		if(key == Keys.F3)
		{
			if(isShift && isControl)
				listView.FocusFind();
			else
				listView.FindNext();
			return true;
		}
		// F1 alone opens quick help; F1 with any modifier opens the read-me.
		if(key == Keys.F1)
		{
			if(none)
				QuickHelp();
			else
				OpenReadMe();
			return true;
		}
		// F2 with any modifier calls OpenSettings(false); OpenSettings itself then checks whether
		// Ctrl is held.
		if(!none && key == Keys.F2)
		{
			OpenSettings(false);
			return true;
		}
		if(key == Keys.Apps)
		{
			ShowContextMenu();
			return true;
		}

		if(isShift && !isAlt)
		{
			if(!isControl)
			{
				if(key == Keys.F12)
				{
					SaveCopyAs();
					return true;
				}
			}
			else
			{
				bool canSetFont = CanSetValuesFont;
				// Shift+Ctrl+1, 2 and 3 give column indexes 0, 1 and 2 (Keys.D4 is excluded).
				if(key >= Keys.D1 && key < Keys.D4)
				{
					listView.FindInColumn(key - Keys.D1);
					return true;
				}
				switch(key)
				{
				case Keys.S:
					SaveFileAs();
					return true;
				case Keys.O:
					OpenLastFile();
					return true;
				// F tries font-for-value first and L tries value-for-font first; either one falls
				// back to the other, and the result is scrolled into view.
				case Keys.F:
					if(canSetFont)
						if(listView.ShowFontForValue() || listView.ShowValueForFont())
							ShowCurrent();
					return true;
				case Keys.L:
					if(canSetFont)
						if(listView.ShowValueForFont() || listView.ShowFontForValue())
							ShowCurrent();
					return true;
				case Keys.C:
					if(canSetFont && AppSettings.SetValuesFont)
					{
						listView.SetCurrentValueFont();
						SetColumns();
					}
					return true;
				case Keys.V:
					SwitchToggle("FormatColor");
					return true;
				case Keys.P:
					listView.ApplyAllValues();
					return true;
				}
			}
		}

		if(ctrl)
		{
			// Ctrl+1 picks Strings.Languages[0], Ctrl+2 picks [1], and so on, as far as the number
			// of languages.
			if(key >= Keys.D1 && key < Keys.D1 + Strings.Languages.Length) // языковые клавиши
			{
				SetInterface(Strings.Languages[key - Keys.D1]);
				return true;
			}
			
			switch(key)
			{
			case Keys.N: SwitchToggle("SaveChanged"); break;
			case Keys.V: SwitchToggle("ValidateNew"); break;
			case Keys.H: SwitchToggle("IsHtmlColor"); break;
			case Keys.C: SwitchToggle("ColorPanel"); break;
			case Keys.F: SwitchToggle("FontsPanel"); break;
			case Keys.M: NextModified (); break;
			case Keys.G: ShowCurrent (); break;
			case Keys.W: SetColumns (); break;

			case Keys.O: OpenFile (); break;
			case Keys.S: SaveFile (); break;
			case Keys.P: listView.ApplyValue (); break;

			case Keys.F12: SaveCopyAs(); break;
			// Ctrl with a key not listed here goes to the base handler rather than being consumed.
			default:  return base.ProcessDialogKey(keyData);
			}
			return true;
		}

		if(alt)
		{
			bool setColumns = false;
			string toToggle = null;

			switch(key)
			{
			case Keys.M: toToggle = "MovingKeys"; break;
			case Keys.F: toToggle = "FolderBrowser"; break;
			case Keys.R: toToggle = "RelativePaths"; break;

			case Keys.P: toToggle = "SendValues"; break;
			case Keys.I: toToggle = "OnlyInInner"; break;
			case Keys.O: toToggle = "ForFontsAlso"; break;

			case Keys.V: toToggle = "SetValuesFont"; break;
			case Keys.A: toToggle = "AlternativeFont"; break;

			// Switching ShowEnums or ShowSymbols changes how the current item is shown, so its
			// type is set again after the toggle.
			case Keys.E: toToggle = "ShowEnums"; setColumns = true; break;
			case Keys.S: toToggle = "ShowSymbols"; setColumns = true; break;

			case Keys.F4: Exit(); break;
			case Keys.PageUp:
			case Keys.PageDown:
			case Keys.End:
			case Keys.Home: MoveByKeys(key); break;

			case Keys.Up: MoveForm(0, -1); break;
			case Keys.Down: MoveForm(0, 1); break;
			case Keys.Left: MoveForm(-1, 0); break;
			case Keys.Right: MoveForm(1, 0); break;
			case Keys.Space: ShowContextMenu(); break;
			default: return base.ProcessDialogKey(keyData);
			}
			// Alt+F4, moves and the menu leave toToggle null, so only settings keys reach
			// ToggleAppSettings.
			if(toToggle != null)
			{
				ToggleAppSettings(toToggle);
				if(setColumns)
					listView.SetCurrentItemType();
			}
			return true;
		}
		
		if(none)
			switch(key)
			{
			case Keys.Escape:
				InCascade();
				return true;
			case Keys.F12:
				SaveFile();
				return true;
			}

		return base.ProcessDialogKey(keyData);
	}
	private void ShowContextMenu()
	{
		// Opens the list's context menu at the form's top-left corner, whichever control has
		// focus.
		listView.ContextMenu.Show(this, Point.Empty);
	}
	
	/// <summary>
	/// Moves by MovingStep pixels per press; with a step of 10, Alt+Left shifts Bounds 10 pixels
	/// left before Common.TestForBounds sets the final location.
	/// </summary>
	private void MoveForm(int dx, int dy)
	{
		if(!AppSettings.MovingKeys)
			return;
		Rectangle rect = Bounds;
		int step = AppSettings.MovingStep;
		rect.Offset(dx * step, dy * step);
		Location = Common.TestForBounds(rect);
	}
	/// <summary>
	/// Snaps the window to a corner of the working area. Home and any unlisted key give top-left,
	/// End gives bottom-left, PageUp gives top-right and PageDown gives bottom-right. The width and
	/// height are subtracted so the whole window stays inside.
	/// </summary>
	private void MoveByKeys(Keys keyCode)
	{
		if(!AppSettings.MovingKeys)
			return;

		Rectangle workingArea = SystemInformation.WorkingArea;

		int maxBottom = workingArea.Bottom - Height;
		int maxRight = workingArea.Right - Width;
		int x = workingArea.Left, y = workingArea.Top;
		switch(keyCode)
		{
		case Keys.End: y = maxBottom; break;
		case Keys.PageUp: x = maxRight; break;
		case Keys.PageDown: x = maxRight; y = maxBottom; break;
		}
		Location = new Point(x, y);
	}
	#endregion
	#region Menu

	/// <summary>
	/// Refreshes the menu colors every time; init also sets item height, self-drawing and the
	/// system font, which are set only at start.
	/// </summary>
	private static void SetupSelfDrawnMenu(bool init)
	{
		if(init)
		{
			DrawnMenu.ItemHeight = AppSettings.MenuItemHeight;
			DrawnMenu.SelfDrawnMenu = AppSettings.SelfDrawnMenu;
			DrawnMenu.SystemMenuFont = AppSettings.SystemMenuFont;
		}
		Colors.LightFrom = AppSettings.MenuLightFrom;
		DrawnMenu.MenuDark = AppSettings.MenuDarkPlus;
		DrawnMenu.MenuLight = AppSettings.MenuLightPlus;
		DrawnMenu.MenuColor = AppSettings.MenuBaseColor;
		DrawnMenu.GradientSelect = AppSettings.GradientSelect;
	}

	#region Main Context Menu & Language

	/// <summary>
	/// submenu counts the null separators seen so far. Group 0 (value fonts) is added only when
	/// SetItemsFont is set, and group 2 (sending values) only when CanChange is set, as values are
	/// sent only then. A null is counted after it is filtered, so each separator is dropped along
	/// with the group it closes.
	/// </summary>
	private void SetContextMenu(Control control)
	{
		if(AppSettings.LanguageMenu)
			SetupLanguageMenu(control);

		ContextMenuEx conMenu = ContextMenuEx.GetContextMenu(control, true);
		EventHandler handler = new EventHandler(MenuItem_Click);
		// The Popup handler sets check marks from AppSettings each time the menu opens, so they
		// never need updating when a value changes.
		conMenu.Popup += new EventHandler(ContextMenu_Popup);
		
		string[] menu = new string[]{ "SetValuesFont", "AlternativeFont", null, // после null - новый подраздел меню
			"AddComments", "StartSpaces", "EndSpaces", "CopyColors", null,
			"SendValues", "OnlyInInner", "ForFontsAlso", null,
			"VisitSite", "WriteLetter", "Goodwill", null,
			"OpenSettings", "OpenReadMe", null,
			"CloseProgram"};
		int submenu = 0;
		foreach(string name in menu)
		{
			if(submenu != 0 || AppSettings.SetItemsFont)
				if(submenu != 2 || AppSettings.CanChange)
					conMenu.Add(name, handler);

			if(name == null)
				submenu++;
		}
	}

	/// <summary>
	/// Only items whose name matches a bool AppSettings field get a check mark. Commands such as
	/// OpenReadMe have no such field and are skipped.
	/// </summary>
	private void ContextMenu_Popup(object sender, EventArgs ea)
	{
		IEnumerator items = ((Menu)sender).MenuItems.GetEnumerator();
		while(items.MoveNext()) {
			MenuItemEx menuItem = (MenuItemEx)items.Current;
			string name = menuItem.Name;

			if(DrawnMenu.IsSeparator(name))
				continue;
			
			object value = AppSettings.GetField(name);
			if(value == null || !(value is bool))
				continue;

			menuItem.Checked = (bool)value;
			
			switch(name)
			{
			case "SetValuesFont":
				// The value-font option stays disabled until the list has linked items, matching
				// CanSetValuesFont.
				menuItem.Enabled = listView.HasLinkedItems;
				break;
			}
		}
	}
	private void MenuItem_Click(object sender, EventArgs ea)
	{
		// An item name is either a setting to invert or a command in the switch; a name that
		// matches neither does nothing.
		string name = ((MenuItemEx)sender).Name;

		if(IsToToggleAppSettings(name))
			ToggleAppSettings(name);

		switch(name)
		{
		case "OpenSettings": OpenSettings(true); break;
		case "OpenReadMe": OpenReadMe(); break;
		case "CloseProgram": Exit(); break;
		case "WriteLetter": Program.MailIn(null); break;
		case "VisitSite": Program.ForInSite(0); break;
		case "Goodwill": Program.ForInSite(1); break;
		}
	}

	void SetValuesFont()
	{
		if(CanSetValuesFont)
		{
			listView.AssignValuesFont();
			SetColumns();
		}
	}
	/// <summary>
	/// AlternativeFont changes item fonts and value fonts alike, so both are reassigned before the
	/// columns are resized.
	/// </summary>
	void SetItemsFont()
	{
		if(AppSettings.SetItemsFont)
		{
			listView.AssignItemsFont();
			listView.AssignValuesFont();
			SetColumns();
		}
	}
	bool CanSetValuesFont { get {
		return AppSettings.SetItemsFont && listView.HasLinkedItems;
	}}
	#endregion

	#region Language Menu
	void SetupLanguageMenu(Control control)
	{
		EventHandler handler = new EventHandler(Language_Selected);

		ContextMenuEx menu = ContextMenuEx.GetContextMenu(control, false);
		MenuItemEx item = menu.Add("Language");
		item.Popup += new EventHandler(LanguageMenu_Popup);

		// Each language name is used both as the menu item's name and as the value passed to
		// SetInterface.
		foreach(string lang in Strings.Languages)
			item.Add(lang, handler).RadioCheck = true;
	}
	private void LanguageMenu_Popup(object sender, EventArgs ea)
	{
		IEnumerator items = ((Menu)sender).MenuItems.GetEnumerator();
		while(items.MoveNext())	
		{
			MenuItemEx item = (MenuItemEx)items.Current;
			// Acts as a radio group: only the item named like the current Strings.Language is
			// checked.
			item.Checked = item.Name == Strings.Language;
		}
	}
	private void Language_Selected(object sender, EventArgs ea)
	{
		SetInterface(((MenuItemEx)sender).Name);
	}

	private void SetInterface(string name)
	{
		Strings.Language = name;
		ApplyLanguage();
	}

	/// <summary>
	/// Refreshes every text that depends on the language: menus, count messages, column names, the
	/// font panel, tool tips, and an open quick-help window.
	/// </summary>
	public void ApplyLanguage()
	{
		ApplyLanguageForMenu(toolBar);
		ApplyLanguageForMenu(listView);

		listView.ShowChangedCountInfo();
		listView.ShowAppliedCountInfo();
		listView.ApplyColumnNames();

		fonts.ApplyLanguage();
		SetToolTips();

		if(Common.IsValid(quickHelp))
			Strings.AssignStrings(quickHelp);
	}
	void ApplyLanguageForMenu(Control control)
	{
		ContextMenuEx menu = control.ContextMenu as ContextMenuEx;
		if(menu != null)
			menu.ApplyLanguage();
	}
	#endregion
	#endregion
	#region Auxilliary

	/// <summary>
	/// Returns true when the setting was taken here. "ApplyValues" is always stored. Other names
	/// are stored only while ApplyValues is on, so with it off the call returns false and stores
	/// nothing.
	/// </summary>
	protected override bool ProcessSettings(string name, string value)
	{
		if(name == "ApplyValues")
		{
			AppSettings.SetValue(name, value);
			return true;
		}

		if(!AppSettings.ApplyValues)
			return false;

		FieldInfo field = AppSettings.GetFieldInfo(name);
		// Color settings are applied at once. Changed and new-value colors repaint item colors,
		// the menu base color updates the menu, and any other color repaints the base colors.
		if(field != null && field.FieldType.Name == "Color")
		{
			AppSettings.SetValue(name, value);
			if(name == "ItemIsChanged" || name == "NewValueColor")
				listView.ApplyItemColors(true);
			else
				if(name == "MenuBaseColor")
					SetupSelfDrawnMenu(false);
				else
					listView.ApplyBaseColors(true);
			return true;
		}
		string[] exceptions = { // свойства, заданные через configForm и изменение которых ни на что не влияет сразу
			"LargeFonts", "AutoDetect", "RunMultiple", "AutoScaled",
			"SystemPlus", "LanguageMenu",
			"CanChange", "FullStatusLine", "ColorsGroup"
		};
		// Names in exceptions return false and are not stored. Any other name is stored, and its
		// effect is then applied, or passed to PostChanging.
		if(Array.IndexOf(exceptions, name) < 0) // остальные свойства
		{
			AppSettings.SetValue(name, value);
			switch(name)
			{
				case "ListGridLines": listView.GridLines = AppSettings.ListGridLines; break;
				case "WhiteSample": fonts.WhiteSample = AppSettings.WhiteSample; break;
				case "FontsSampleText": fonts.FontsSampleText = AppSettings.FontsSampleText; break;
				case "AssociateIt": Program.AssociateIt(); break;

				case "MenuLightFrom":
				case "MenuLightPlus":
				case "MenuDarkPlus":
				case "MenuBaseColor":
				case "GradientSelect": SetupSelfDrawnMenu(false); break;

				case "MenuItemsFont": DrawnMenu.ItemsFont = ConvertService.ParseFont(value); break;
				default: PostChanging(name); break;
			}

			return true;
		}
		return false;
	}
	/// <summary>
	/// Only AlternativeFont and SetValuesFont among the toggle names have font side effects. The
	/// two line-drawing settings repaint the form.
	/// </summary>
	private void PostChanging(string name)
	{
		if(IsToToggleAppSettings(name))
			switch(name)
			{
				case "AlternativeFont": SetItemsFont(); break;
				case "SetValuesFont": SetValuesFont(); break;
			}
		if(name == "DrawTopLine" || name == "DrawAnyLine")
			Invalidate();
	}

	private static void LoadPreferences()
	{
		config.Load(Paths.PreferencesPath);
		ForSaveLoadConfig(true);
	}
	private static void SavePreferences()
	{
		ForSaveLoadConfig(false);
		config.Save(Paths.PreferencesPath);
	}
	/// <summary>
	/// Rewrites only the drive letter of a rooted path, and only if neither the path nor the
	/// application is on drive C. On save, a path on the application's drive gets 'R'; on load, an
	/// 'R' path gets the application's drive. For example, with the application on E, "E:\a.config"
	/// is saved as "R:\a.config" and read back as "E:\a.config".
	/// </summary>
	private static void TheSameDisk(ref string path, bool load)
	{
		if(path.Length == 0 || !Path.IsPathRooted(path))
			return;
		char drive = char.ToUpper(path[0]), first = char.ToUpper(Paths.ApplicationPath[0]);
		if(drive == 'C' && first == 'C')
			return;
		string rest = path.Substring(1);
		if(load && drive == 'R') path = first + rest;
		if(!load && drive == first) path = 'R' + rest;
	}
	/// <summary>
	/// Does anything only when AppSettings.InRemovable is set. It runs after loading and before
	/// saving, so the rewritten letters appear only in the file.
	/// </summary>
	private static void ForSaveLoadConfig(bool load)
	{
		if(!AppSettings.InRemovable)
			return;
		TheSameDisk(ref config.FileName, load);
		TheSameDisk(ref config.InitialDirectory, load);
	}

	/// <summary>
	/// Copies the current AppSettings into config, skipping fields that AppSettings returns as
	/// null. At exit the list-view name flags are left alone, since only the saved values matter
	/// then.
	/// </summary>
	private static void GetPreferences(bool exit)
	{
		config.Language = Strings.Language;
		IEnumerator fields = config.GetFields();
		while(fields.MoveNext())
		{
			FieldInfo field = (FieldInfo)fields.Current;
			object value = AppSettings.GetField(field.Name);
			if(value != null)
				field.SetValue(config, value);
		}
		if(!exit)
		{
			// ModifyItemName off leaves the names as they are.
			ListViewEx.ModifyForLower = AppSettings.ModifyForLower;
			ListViewEx.ModifyForDigit = AppSettings.ModifyItemName && AppSettings.ModifyForDigit;
			ListViewEx.ModifyForUpper = AppSettings.ModifyItemName && AppSettings.ModifyForUpper;
		}
	}

	#endregion

	#region Application Methods
	// ===========================================================================================================================
	public void SaveFile()
	{
		// Shift turns Save into Save As, so the tool button and F12 also cover both.
		if(Common.IsShift)
		{
			SaveFileAs();
			return;
		}
		if(!CanSaveFile)
			return;
		// SaveChanged decides whether pending changes are applied into the written file.
		SaveFile(filePath, SaveChanged, false);
	}
	public void SaveFileAs()
	{
		if(!CanSaveFileAs)
			return;
		CreateSaveFileDialog();

		saveFileDialog.Title = Strings.GetString("SaveFileAs");
		if(saveFileDialog.ShowDialog() == DialogResult.OK)
		{
			TestForExtension(saveFileDialog);
			// The chosen name becomes the current file, the remembered last file and the program
			// path together; a copy does none of this.
			Program.FilePath = config.FileName = filePath = saveFileDialog.FileName;
			SaveFile(filePath, SaveChanged, false);

			Text = Program.MainCaption;
			ShowStatusText(filePath);
			LockStatusText = true;
		}
		// Runs on Cancel too, so the filter and folder are remembered either way.
		GetFromFileDialog(saveFileDialog);
	}
	public void SaveCopyAs()
	{
		if(!CanSaveCopyAs)
			return;
		CreateSaveFileDialog();

		saveFileDialog.Title = Strings.GetString("SaveCopyAs");
		if(saveFileDialog.ShowDialog() == DialogResult.OK)
		{
			TestForExtension(saveFileDialog);
			SaveFile(saveFileDialog.FileName, SaveChanged, true);
		}
		GetFromFileDialog(saveFileDialog);
	}
	public void OpenFile()
	{
		// Shift turns Open into reopening the last file.
		if(Common.IsShift)
		{
			OpenLastFile();
			return;
		}
		if(!CanOpenFile)
			return;
		CreateOpenFileDialog();

		openFileDialog.Title = Strings.GetString("OpenFile");
		if(openFileDialog.ShowDialog() == DialogResult.OK)
			LoadFile(openFileDialog.FileName, true);

		GetFromFileDialog(openFileDialog);
	}
	public void ApplyItem()
	{
		if(!CanApplyItem)
			return;
		listView.ApplyItem();
	}
	public void RestoreItem()
	{
		if(!CanRestoreItem)
			return;
		listView.RestoreItem();
	}
	public void ApplyAll()
	{
		if(!CanApplyAll)
			return;
		listView.ApplyAllItems();
	}
	public void RestoreAll()
	{
		if(!CanRestoreAll)
			return;
		listView.RestoreAllItems();
	}
	public void ShowCurrent()
	{
		if(!CanShowCurrent)
			return;
		listView.EnsureVisible();
	}
	public void NextModified()
	{
		if(!CanNextModified)
			return;
		listView.NextModified();
	}
	public void SetColumns()
	{
		if(!CanSetColumns)
			return;
		listView.SetColumnsMinWidth();
		listView.SetLastColumnWidth();
	}
	/// <summary>
	/// Exit(true) runs only if CanGiveUp allows it, that is, if the user did not choose Cancel at
	/// the unsaved-changes prompt.
	/// </summary>
	public void Exit()
	{
		if(CanGiveUp)
			Exit(true);
	}

	#endregion
	#region Toolbar

	public bool SaveChanged
	{
		get { return AppSettings.SaveChanged; }
		set { AppSettings.SaveChanged = value; }
	}
	public bool ValidateNew
	{
		get { return AppSettings.ValidateNew; }
		set { AppSettings.ValidateNew = value; }
	}
	public bool FormatColor
	{
		get { return AppSettings.FormatColor; }
		set { AppSettings.FormatColor = value; }
	}
	public bool IsHtmlColor
	{
		get { return AppSettings.IsHtmlColor; }
		set { AppSettings.IsHtmlColor = value; }
	}
	public bool ColorPanel
	{
		get { return AppSettings.ColorPanel; }
		set
		{
			AppSettings.ColorPanel = value;
			// The setting is always stored, but the panel is shown or hidden only while the
			// current item is a color; FontsPanel follows the same rule for fonts.
			if(listView.CurrentIsColor)
				colors.Visible = value;
		}
	}
	public bool FontsPanel
	{
		get { return AppSettings.FontsPanel; }
		set
		{
			AppSettings.FontsPanel = value;
			if(listView.CurrentIsFont)
				fonts.Visible = value;
		}
	}
	// ===========================================================================================================================

	bool HasChanged { get { return listView.IsItemsChanged; }}
	bool IsItemChanged { get { return listView.IsItemChanged(); }}
	/// <summary>
	/// True when there are pending edits, or when edits were applied but not yet saved.
	/// </summary>
	bool IsModified { get { return HasChanged || listView.ItemsApplied; }}

	// ===========================================================================================================================
	public bool CanSaveFile { get { return !Common.IsEmpty(filePath); }}
	public bool CanSaveFileAs { get { return CanSaveFile; }}
	public bool CanSaveCopyAs { get { return CanSaveFile; }}
	public bool CanOpenFile { get { return true; }}
	public bool CanApplyAll { get { return HasChanged; }}
	public bool CanApplyItem { get { return IsItemChanged; }}
	/// <summary>
	/// False when the only changed item is the current one, since there is nowhere else to go. With
	/// ChangedCount 1 and the current item changed, the result is false; with ChangedCount 2, it is
	/// true.
	/// </summary>
	public bool CanNextModified { get { return HasChanged && (listView.ChangedCount > 1 || !IsItemChanged); }}
	public bool CanRestoreAll { get { return HasChanged; }}
	public bool CanRestoreItem { get { return IsItemChanged; }}
	public bool CanShowCurrent { get { return listView.HasSelected && !listView.IsItemVisible(); }}
	public bool CanSetColumns { get { return true; }}
	public bool CanQuickHelp { get { return true; }}
	public bool CanExit { get { return true; }}
	// ===========================================================================================================================
	#endregion
	#region Other
	private void SwitchToggle(string name) // Для обоих интерфейсов и путей - меню и кнопки
	{
		 if(!CanSwitchToggle(name))
		 	return;
		// Reads and writes the form property of that name, so its setter's side effects run, such
		// as showing the color panel. The tool bar's pushed state is then brought in line, because
		// keys change the value without pressing the button.
		bool value = !(bool)Reflected.GetProperty(this, name);
		Reflected.SetProperty(this, name, value);
		ShowValue(name, value);
		
		lock(toolBar)
		{
			toolBar.SetPushed(name, value);
		}
	}
	public void OpenLastFile()
	{
		string fileName = config.FileName;
		if(Common.IsEmpty(fileName))
			return;

		// Keeps the selection only when the same file is being reloaded; a different file starts
		// with no selection restored.
		int index = filePath == fileName ? listView.SelectedIndex : -1;

		// testPrev false skips CanGiveUp before the reload.
		LoadFile(fileName, false);
		if(filePath != null && index != -1)
		{
			listView.SelectedIndex = index;
			ShowCurrent();
		}
	}
	private bool LoadFile(string path, bool testPrev)
	{
		bool ok = false;
		
		// With testPrev set, the user is first asked about unsaved changes, and Cancel stops the
		// load. The result is true only if ReadConfig succeeded. A failed read leaves filePath and
		// the caption unchanged and shows CantRead instead.
		if(!testPrev || CanGiveUp)
			if(!Common.IsEmpty(path) && File.Exists(path))
			{
				Cursor.Current = Cursors.WaitCursor;
				ListViewPlus.HideFindBox();
				try
				{
					if(listView.ReadConfig(path))
					{
						Program.FilePath = config.FileName = filePath = path;
						Text = Program.MainCaption;

						Messaging.MessageName = Program.MessageName;
						ShowStatusText(filePath);
						ok = true;
					}
					else
						ShowStatusText("CantRead", path);
					LockStatusText = true;
				}
				catch{}
				Cursor.Current = Cursors.Arrow;
			}
		return ok;
	}

	private void SaveFile(string path, bool newItems, bool copy)
	{
		if(!Common.IsEmpty(path) && listView.CanInConfig(path))
		{
			Cursor.Current = Cursors.WaitCursor;
			
			// Pending changes are applied before writing only when SaveChanged is on. For a copy,
			// the list is saved with PrepareToCopy and put back with RestoreFromCopy afterwards,
			// so the edits in memory stay unapplied after the copy is written.
			bool applyAll = newItems && HasChanged;
			bool keepInMemory = applyAll && copy;
			if(keepInMemory)
				listView.PrepareToCopy();
			if(applyAll)
				listView.ApplyAllItems();
			listView.WriteConfig(path);
			if(keepInMemory)
				listView.RestoreFromCopy();

			// A copy leaves the applied count in place, so the current file still counts as
			// modified.
			if(!copy)
				listView.ClearAppliedCount();
			Cursor.Current = Cursors.Arrow;
		}
	}

	/// <summary>
	/// Returns true with no prompt when no file is open or nothing is modified. Yes saves and
	/// continues, No continues without saving, and Cancel returns false.
	/// </summary>
	public bool CanGiveUp
	{ get {
		if(filePath == null || !IsModified)
			return true;

		string message = Strings.GetString("Modified", Path.GetFileName(filePath));
		if(AppSettings.ShowIsSetTo)
			message += "\n\n" + Strings.GetString("IsSetTo",
				Strings.GetString(SaveChanged ? "SaveNew" : "SaveOld"));

		DialogResult dialogResult = MessageBox.Show(message, Strings.GetString("Info"),
			MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			
		if(dialogResult == DialogResult.Yes)
			SaveFile();
		return dialogResult != DialogResult.Cancel;
	}}
	/// <summary>
	/// The wasExit guard makes repeated calls harmless; for example, Application.Exit closes the
	/// form again and OnClosing sees wasExit. Preferences are saved before exiting, and holding
	/// Shift restarts the program instead.
	/// </summary>
	public static void Exit(bool exit)
	{
		if(wasExit)
			return;
		wasExit = true;
		Program.IsClosing = true;

		GetPreferences(true);
		SavePreferences();
		if(exit)
		{
			if(Common.IsShift)
				Application.Restart();
			else 
				Application.Exit();
		}
	}
	private static void CreateOpenFileDialog()
	{
		if(openFileDialog == null)
			SetFileDialog(openFileDialog = new OpenFileDialog());
		PrepareFileDialog(openFileDialog);
	}
	private static void CreateSaveFileDialog()
	{
		if(saveFileDialog == null)
			SetFileDialog(saveFileDialog = new SaveFileDialog());
		PrepareFileDialog(saveFileDialog);
	}
	private static void SetFileDialog(FileDialog dialog)
	{
		dialog.DefaultExt = ".config";
		dialog.Filter = Strings.GetString("FileFilter");
	}
	private static void TestForExtension(FileDialog dialog)
	{
		string name = dialog.FileName.ToLower();
		// Because && binds tighter than ||, ".config" is added when the first filter is chosen and
		// the name lacks it, or whenever the name ends in ".exe". For example, "app.exe" becomes
		// "app.exe.config".
		if(!name.EndsWith(".config") && dialog.FilterIndex == 1 || name.EndsWith(".exe"))
			dialog.FileName = dialog.FileName + ".config";
	}
	/// <summary>
	/// Chooses the start folder in this order: the last file's folder if it exists (the file name
	/// is then filled in too), then config.InitialDirectory, then the application's folder.
	/// </summary>
	private static void PrepareFileDialog(FileDialog dialog)
	{
		string fullName = config.FileName;
		string directory = "";
		if(!Common.IsEmpty(fullName))
		{
			directory = Path.GetDirectoryName(fullName);
			if(Directory.Exists(directory))
				dialog.FileName = Path.GetFileName(fullName);
			else
				directory = "";
		}
		if(directory == "")
			directory = config.InitialDirectory;
		if(directory == "" || !Directory.Exists(directory))
			directory = Path.GetDirectoryName(Paths.ApplicationPath);
		dialog.FilterIndex = config.FilterIndex;
		dialog.InitialDirectory = directory;
	}
	private static void GetFromFileDialog(FileDialog dialog)
	{
		MainForm.config.FilterIndex = dialog.FilterIndex;
		MainForm.config.InitialDirectory = dialog.InitialDirectory;
	}

	private static bool OpenFile(string filePath)
	{
		Program.SetApplicationDirectory();
		if(!File.Exists(filePath))
			return false;
		Program.OpenProcess(filePath);
		return true;
	}
	private static void OpenReadMe()
	{
		// The read-me name is a relative path. If the current language has no read-me, the English
		// one is tried, and nothing more happens if that is missing too.
		string path = GetReadMePath(Strings.Language);
		if(!OpenFile(path))
			OpenFile(GetReadMePath("English")); 
	}
	private static string GetReadMePath(string language)
	{
		return "AppSettings. Read Me. " + language + ".txt";
	}
	private void OpenSettings(bool menu) // если menu, то всегда, иначе - только при Ctrl
	{
		bool shift = Common.IsShift, control = Common.IsControl;
		string directory = Paths.ApplicationPath;
		
		// From the menu, Ctrl or Shift opens a folder; from the keyboard, only Ctrl does. Ctrl
		// picks the common application folder and Shift alone picks the application path.
		// Otherwise the program's own config file is loaded, with the unsaved-changes prompt.
		if(!menu && control || menu && (control || shift))
		{
			Program.OpenProcess(control ? Paths.CommonAppFolder : directory);
			return;
		}
		LoadFile(Path.Combine(directory, "AppSettings.exe.config"), true);
	}

	/// <summary>
	/// Returns true only if the form was visible and has been closed, which lets InCascade stop
	/// there.
	/// </summary>
	private static bool CloseForm(Form form)
	{
		if(Common.IsVisible(form))
		{
			form.Close();
			return true;
		}
		return false;
	}
	static bool CloseQuickHelp()
	{
		return CloseForm(quickHelp);
	}
	public void QuickHelp()
	{
		// A new window is made when none exists or the old one is no longer valid, for example
		// after it was closed.
		if(!Common.IsValid(quickHelp))
			quickHelp = new QuickHelp(this);
		if(!quickHelp.Visible)
			quickHelp.Show();
		quickHelp.Activate();
	}

	private void ToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs ea)
	{
		ToolBarButton button = ea.Button;
		string text = (string)button.Tag;
		if(button.Style == ToolBarButtonStyle.PushButton)
		{
			// Each push-button tag must name a public method of this form, and each toggle tag a
			// bool property. A toggle's new pushed state is written to that property.
			Reflected.InvokeMethod(this, text);
			return;
		}
		if(button.Style == ToolBarButtonStyle.ToggleButton)
			Reflected.SetProperty(this, text, button.Pushed);
	}

	#endregion
	#region CreateControls
	private void CreateControls()
	{
		// Each array holds 18 values, one for each of the 18 non-empty names of toolButtons in
		// order. The true entries of toggles fall on the names in toSwitchToggle. The false
		// entries of pushes fall on the three toggles that CanSwitchToggle ties to ColorsGroup,
		// and pushes is applied only while ColorsGroup is off.
		bool[] toggles = {false, false, false, false,
			true, false, false, false, false, false,
			true, true, true, true, true,
			false, false, false};

		bool[] pushes = {true, true, true, true,
			true, true, true, true, true, true,
			false, false, false, true,
			true, true, true, true};

		Program.MainForm = this;

		// WinForms lays out docked controls from the last added to the first, so the Fill list,
		// added first, takes whatever space the others leave.
		listView.Parent = this;
		listView.Dock = DockStyle.Fill;
		listView.MaxWidths = new int[3]{ 0, AppSettings.MaxValueWidth, 0 };

		toolBar.Parent = this;
		toolBar.ButtonNames = toolButtons;
		toolBar.ShowAsCheck = toggles;
		if(!AppSettings.ColorsGroup)
			toolBar.ShowButtons = pushes;
		toolBar.CreateButtons();
		
		Control panel = new Panel();
		panel.TabStop = false;
		panel.Parent = this;
		panel.Dock =  DockStyle.Top;
		panel.Height = 4;
		panel.BackColor = Color.Transparent;

		// Without FullStatusLine the status bar is added before the side panels, so it spans only
		// the list's width. With FullStatusLine it is added last, so it spans the whole window.
		if(!AppSettings.FullStatusLine)
			statusBar.Parent = this;
		
		colors.Parent = this;
		colors.Visible = false;
		colors.Dock = DockStyle.Right;

		FontSelector.FromTop = listView.Top - 1;

		fonts.Parent = this;
		fonts.Visible = false;
		fonts.Dock = DockStyle.Right;

		listView.FontsPanel = fonts;
		listView.ColorPanel = colors;

		if(AppSettings.FullStatusLine)
			statusBar.Parent = this;

		// Toggle buttons start pushed to match their current property values, before any click
		// handler is attached.
		IEnumerator buttons = toolBar.Buttons.GetEnumerator();
		while(buttons.MoveNext())
		{
			ToolBarButton button = (ToolBarButton)buttons.Current;
			if(button.Style == ToolBarButtonStyle.ToggleButton)
				button.Pushed = (bool)Reflected.GetProperty(this, (string)button.Tag);
		}
		toolBar.ButtonClick += new ToolBarButtonClickEventHandler(ToolBar_ButtonClick);
	}
	#endregion
}
