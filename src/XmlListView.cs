/*
 * Loads an XML config file into a detached node tree, keeping whitespace and comments, then shows
 * each appSettings entry as a row of key, value and comment. ReadConfig(path) rebuilds the tree
 * through ReadConfig(reader), using a stack of open elements. It then walks the appSettings
 * children and stores each child's index in its row's Tag, which GetItemNode uses to map a row
 * back to its node. WriteConfig writes that tree, or the clone made by PrepareToCopy, in the
 * file's original encoding. RestoreFromCopy undoes PrepareToCopy.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Xml;

internal class XmlListView: ListViewEx
{
	#region Fields
	/// <summary>
	/// Used only as a node factory; content is never attached to it, so it serves as a detached
	/// root.
	/// </summary>
	private XmlDocument document = new XmlDocument();
	private Encoding encoding;
	/// <summary>
	/// current receives nodes while reading; appSettings is the last element found with that name.
	/// </summary>
	private XmlNode content, current, appSettings;
	protected bool inReading;
	private XmlNodeType prevNodeType = XmlNodeType.Whitespace;
	private string comment;
	private bool isNewLine;
	private int innerCounter;
	private Stack stackNodes = new Stack();
	private ListViewItem item;
	protected ListViewItem applyValues;
	#endregion

	#region Constructor
	public XmlListView()
	{
		// The array is stored in columns as it is enumerated, so ApplyColumnNames uses the same
		// names; each header starts 60 wide.
		foreach(Name name in columns = new Name[]{(Name)"Name", (Name)"Value", (Name)"Comments"})
		{
			Columns.Add(name.ToString(), 60, HorizontalAlignment.Left);
		}
	}
	#endregion

	#region Read config file
	public bool ReadConfig(string path)
	{
		XmlTextReader reader = null;
		bool success = false;
		try
		{
			reader = new XmlTextReader(path);
			reader.XmlResolver = null;
			// The first Read sets Encoding from the declaration so the file can be written back in
			// the same encoding; ReadConfig(reader) takes the node it stopped on, when a file has no
			// declaration.
			reader.Read();
			appSettings = null;
			inReading = true;
			GC.Collect();
			encoding = reader.Encoding;
			reader.Normalization = true;
			reader.WhitespaceHandling = WhitespaceHandling.All;
			Common.ModifyForFilePath = path;
			CanSort = false;
			BeginUpdate();
			try
			{
				Items.Clear();
				ReadConfig(reader);

				if(success = appSettings != null)
				{
					// innerCounter advances for every child, handled or not, so it equals the
					// child's index in ChildNodes.
					innerCounter = 0;
					applyValues = null;
					foreach(XmlNode node in appSettings)
					{
						switch(node.NodeType)
						{
							case XmlNodeType.Element: AddElementItem(node); break;
							case XmlNodeType.Comment: AddCommentItem(node); break;
							case XmlNodeType.Whitespace: AddWhSpaceItem(node); break;
						}
						innerCounter++;
						prevNodeType = node.NodeType;
					}

					// The rows are padded before coloring so every row has a comment subitem; the
					// columns are then sized, the last one is filled, and the colors are applied.
					AddLastColumnItems();
					SetColumnsMinWidth();
					SetLastColumnWidth();
					SetColumnForeColor(0, AppSettings.ItemNameColor);
					SetColumnForeColor(1, AppSettings.OldValueColor);
					SetColumnForeColor(2, AppSettings.CommentsColor);
				}
			}
			finally
			{
				EndUpdate();
			}
			success = true;
		}
		catch(Exception ex)
		{
			// Every exception is caught here, so the close below is still reached.
			MessageBox.Show(ex.Message);
		}
		if(reader != null)
		{
			reader.Close();
		}
		GC.Collect();
		inReading = false;
		return success;
	}

	protected string GetValue(ListViewItem item)
	{
		return GetValue(GetItemNode(item));
	}

	protected static string GetName(XmlElement element)
	{
		return element.GetAttributeNode("key").Value;
	}

	protected static string GetValue(XmlElement element)
	{
		return element.GetAttributeNode("value").Value;
	}

	private void AddElementItem(XmlNode node)
	{
		XmlElement element = (XmlElement)node;
		// An element such as <clear /> or <remove key="..." /> holds no value and gets no row.
		if(!element.HasAttribute("key") || !element.HasAttribute("value"))
			return;
		string name = GetName(element);
		item = AddItem(name);
		string val = AddSubItem(item, GetValue(element)).Text;
		// Values longer than 20 characters also show their full text in a tooltip.
		if(val.Length > 20)
		{
			item.ToolTipText = val;
		}
		if(name == "ApplyValues")
		{
			applyValues = item;
		}
		// False lets the per-column colors from SetColumnColors show.
		item.UseItemStyleForSubItems = false;
		item.Tag = innerCounter;
	}

	protected XmlElement GetItemNode(ListViewItem item)
	{
		// PrepareToCopy clones the tree with the same child order, so the same Tag resolves to the
		// copy's node.
		return (XmlElement)appSettings.ChildNodes[(int)item.Tag];
	}

	protected string GetItemName(ListViewItem item)
	{
		return GetName(GetItemNode(item));
	}

	/// <summary>
	/// A newline attaches a held comment to the current row if that row has no comment yet. A
	/// second newline, as in "\n\n  ", marks a blank line and detaches the row, so later comments
	/// go to no row.
	/// </summary>
	private void AddWhSpaceItem(XmlNode node)
	{
		string value = node.Value;
		int n = value.IndexOf('\n');
		if(isNewLine = n >= 0)
		{
			if(comment != null && item != null && item.SubItems.Count < 3)
			{
				AddSubItem(item, comment);
				comment = null;
			}
			if(value.IndexOf('\n', n + 1) >= 0)
			{
				item = null;
			}
		}
	}

	/// <summary>
	/// A comment after a newline is held until the next newline and then attached to the row above
	/// it; a comment on the same line as the entry is attached directly.
	/// </summary>
	private void AddCommentItem(XmlNode node)
	{
		string value = node.Value;
		if(isNewLine)
		{
			comment = value;
			return;
		}
		if(item != null)
		{
			AddSubItem(item, value);
		}
		comment = null;
	}

	protected void ReadConfig(XmlTextReader reader)
	{
		// Each read starts a new tree and drops the previous one.
		current = content = document.CreateElement("content");
		do
		{
			switch(reader.NodeType)
			{
				case XmlNodeType.Whitespace: AddWhSpace(reader); break;
				case XmlNodeType.Comment: AddComment(reader); break;
				case XmlNodeType.Element: AddElement(reader); break;
				case XmlNodeType.EndElement: EndElement(); break;
				// Node types without a case, including text and the XML declaration, are not
				// copied.
				case XmlNodeType.SignificantWhitespace: break;
			}
		}
		while(reader.Read());
	}
	#endregion

	#region Write the config file
	private void AddWhSpace(XmlTextReader reader)
	{
		current.AppendChild(document.CreateWhitespace(reader.Value));
	}

	private void AddComment(XmlTextReader reader)
	{
		current.AppendChild(document.CreateComment(reader.Value));
	}

	private void AddElement(XmlTextReader reader)
	{
		XmlElement node = document.CreateElement(reader.Name);
		// An element written as <name /> has no end tag, so it is not pushed.
		bool hasElement = !reader.IsEmptyElement;
		if(reader.MoveToFirstAttribute())
		{
			do
			{
				node.SetAttribute(reader.Name, reader.Value);
			}
			while(reader.MoveToNextAttribute());
			// The reader returns to the element so the Name check and push below refer to the
			// element, not to its last attribute.
			reader.MoveToElement();
		}
		current.AppendChild(node);
		if(reader.Name == "appSettings")
		{
			appSettings = node;
		}
		// Only elements that become current are pushed; EndElement pops for each end tag, which
		// each pushed element has.
		if(hasElement)
		{
			stackNodes.Push(current);
			current = node;
		}
	}

	private void EndElement()
	{
		current = (XmlNode)stackNodes.Pop();
	}

	/// <summary>
	/// Tests writability by opening a writer, which creates or empties the file.
	/// </summary>
	public bool CanInConfig(string path)
	{
		XmlTextWriter writer = null;
		bool success = false;
		try
		{
			writer = new XmlTextWriter(path, encoding);
			success = true;
		}
		catch(Exception ex)
		{
			MessageBox.Show(ex.Message);
		}
		if(writer != null)
		{
			writer.Close();
		}
		return success;
	}

	public void WriteConfig(string path)
	{
		XmlTextWriter writer = null;
		try
		{
			writer = new XmlTextWriter(path, encoding);
			// A fresh declaration is written because none was copied into the tree.
			writer.WriteStartDocument();
			if(forCopy)
			{
				copy.WriteContentTo(writer);
			}
			else
			{
				content.WriteContentTo(writer);
			}
		}
		catch(Exception ex)
		{
			MessageBox.Show(ex.Message);
		}
		if(writer != null)
		{
			writer.Close();
		}
		GC.Collect();
	}
	#endregion

	#region CopyFrom who was or inverted
	protected bool forCopy;
	protected XmlNode copy, oldSettings;

	public void PrepareToCopy()
	{
		forCopy = true;
		copy = content.Clone();
		oldSettings = appSettings;
		// The clone's configuration/appSettings becomes the active node, so edits made through row
		// Tags change the copy.
		appSettings = copy["configuration"]["appSettings"];
	}

	public void RestoreFromCopy()
	{
		forCopy = false;
		appSettings = oldSettings;
		copy = oldSettings = null;
		GC.Collect();
	}
	#endregion
}
