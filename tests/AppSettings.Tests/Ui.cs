using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("RunOrder", "AppSettings.Tests")]

/// <summary>
/// Runs test code on one UI thread, where the program's main window lives for the whole run, made
/// as Program.Main makes it.
/// </summary>
static class Ui
{
	static BlockingCollection<Action> work = new BlockingCollection<Action>();
	static MainForm mainForm;

	static Ui()
	{
		Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
		thread.SetApartmentState(ApartmentState.STA);
		thread.IsBackground = true;
		thread.Start();
	}

	public static void Run(Action action)
	{
		Exception error = null;
		using (ManualResetEventSlim done = new ManualResetEventSlim())
		{
			work.Add(() =>
			{
				try { action(); Application.DoEvents(); }
				catch (Exception e) { error = e; }
				done.Set();
			});
			done.Wait();
		}
		if (error != null)
			ExceptionDispatchInfo.Capture(error).Throw();
	}

	/// <summary>
	/// The main window, started once as Program.Main starts it.
	/// </summary>
	public static MainForm Main
	{
		get
		{
			if (mainForm == null)
			{
				// The program's folder is where AppSettings.exe lies, not the test host's.
				Paths.FullProgramPath = typeof(MainForm).Assembly.Location;
				Paths.ApplicationPath = Path.GetDirectoryName(Paths.FullProgramPath);
				// A first start: preferences of an earlier run are not read.
				File.Delete(Paths.PreferencesPath);
				Paths.FirstTime = true;
				Program.FilePath = StartPath;
				Assert.True(MainForm.InitProgram());
				Application.ThreadException += (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler), typeof(Program), "Application_ThreadException");
				Program.MainForm = mainForm = new MainForm();
				mainForm.Show();
				Application.DoEvents();
			}
			return mainForm;
		}
	}

	/// <summary>
	/// The file given on the command line of the start.
	/// </summary>
	public static readonly string StartPath = WriteConfig(
		"\t\t<add key=\"ShowToolbar\" value=\"True\" /><!-- show the toolbar -->\n" +
		"\t\t<add key=\"BackColor\" value=\"LightYellow\" /><!-- Color of the window -->\n");

	public static ListViewPlus List { get { return (ListViewPlus)Field(Main, "listView"); } }

	public static object Field(object target, string name)
	{
		Type type = target as Type ?? target.GetType();
		for (; type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null)
				return field.GetValue(target is Type ? null : target);
		}
		throw new MissingFieldException(name);
	}

	public static object Call(object target, string name, params object[] args)
	{
		Type type = target as Type ?? target.GetType();
		for (; type != null; type = type.BaseType)
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (method.Name == name && method.GetParameters().Length == args.Length)
					return method.Invoke(target is Type ? null : target, args);
		throw new MissingMethodException(name);
	}

	/// <summary>
	/// A key pressed in the main window, through its ProcessDialogKey.
	/// </summary>
	public static bool Key(Keys keys) { return (bool)Call(Main, "ProcessDialogKey", keys); }

	/// <summary>
	/// A key pressed in the list, through its IsInputKey.
	/// </summary>
	public static bool ListKey(Keys keys) { return (bool)Call(List, "IsInputKey", keys); }

	/// <summary>
	/// A config file of these appSettings lines, written to a new temporary folder.
	/// </summary>
	public static string WriteConfig(string settings, string name = "Test.exe.config")
	{
		string folder = Path.Combine(Path.GetTempPath(), "AppSettings.Tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, name);
		File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n\t<appSettings>\n" + settings + "\t</appSettings>\n</configuration>\n");
		return path;
	}

	/// <summary>
	/// Opens the file as Ctrl+Shift+O opens the last file.
	/// </summary>
	public static void Open(string path)
	{
		MainForm main = Main;
		MainForm.config.FileName = path;
		main.OpenLastFile();
	}

	/// <summary>
	/// Runs the action and answers the modal windows that it opens (message boxes, file dialogs),
	/// one answer each, in turn; one more than expected is cancelled and counted.
	/// </summary>
	public static void Answer(Action action, params Action<Form>[] answers)
	{
		int next = 0;
		Form answered = null;
		using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
		{
			timer.Interval = 100;
			timer.Tick += (sender, ea) =>
			{
				foreach (Form form in Application.OpenForms)
					if (form.Modal && form != answered)
					{
						answered = form;
						if (next < answers.Length) answers[next](form); else form.DialogResult = DialogResult.Cancel;
						next++;
						return;
					}
			};
			timer.Start();
			action();
		}
		Assert.Equal(answers.Length, next);
	}

	/// <summary>
	/// Closes a message box with this button.
	/// </summary>
	public static Action<Form> Reply(DialogResult result) { return form => form.DialogResult = result; }

	/// <summary>
	/// Fills the name of a file dialog and presses its Open or Save button.
	/// </summary>
	public static Action<Form> FileName(string path)
	{
		return form =>
		{
			Find<ComboBox>(form, box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
			Find<Button>(form, button => button.Text.Contains("Save") || button.Text.Contains("Open")).PerformClick();
		};
	}

	public static T Find<T>(Control parent, Func<T, bool> test) where T : Control
	{
		foreach (Control control in parent.Controls)
		{
			T found = control as T;
			if (found != null && test(found))
				return found;
			found = Find(control, test);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// The in-place editor that is open, or was open last.
	/// </summary>
	public static Control Editor { get { return (Control)Field(typeof(ListViewPlus), "inPlace"); } }

	/// <summary>
	/// Selects the row, opens its editor with F2, types the text and accepts it with Enter.
	/// </summary>
	public static void Edit(int index, string text)
	{
		List.SelectedIndex = index;
		ListKey(Keys.F2);
		Editor.Text = text;
		Editors.AcceptEditing();
	}

	public static string Value(int index) { return List.Items[index].SubItems[1].Text; }

	public static string Status(string panel) { return ((StatusBar)Field(Main, "statusBar")).Panels[panel].Text; }
}

/// <summary>
/// Start first and exit last, as in one run of the program; the other classes between them by name.
/// </summary>
public class RunOrder : ITestCollectionOrderer
{
	public System.Collections.Generic.IEnumerable<ITestCollection> OrderTestCollections(System.Collections.Generic.IEnumerable<ITestCollection> collections)
	{
		return System.Linq.Enumerable.ThenBy(System.Linq.Enumerable.OrderBy(collections, c => c.DisplayName.EndsWith(" StartTests") ? 0 : c.DisplayName.EndsWith(" ExitTests") ? 2 : 1), c => c.DisplayName);
	}
}
