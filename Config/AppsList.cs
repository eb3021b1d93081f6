/*
 * Lists the registered applications in a checkable view, next to update details taken from a free
 * and a full update list, and checks rows that have a newer release. The constructor sorts the
 * shared registry list and calls BuildAllData, which loads the update lists and then calls
 * BuildAppList. BuildAppList calls BuildSyncLists to refill appInfos, xmlInfos and hasNewer
 * together, so that position i in each describes the same entry. It then writes the rows and,
 * through BuildXmlList, the update columns. The only* filter fields take effect on the next
 * BuildAppList.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

internal class AppsList : ViewList
{
	const int iThisVersion = 6;
	const int iLastVersion = 7;
	const int iLastSetDate = 8;
	const int iType = 9;

	static string[] columns = new string[] {
		"Application", "Installed", "Exists", "Type", "Installation",
		"Current", "Version", "Last", "Date", "Type"
	};

	public bool HasFullInfo
	{
		get { return xmlFull != null && xmlFull.IsValid; }
	}

	public bool HasFreeInfo
	{
		get { return xmlFree != null && xmlFree.IsValid; }
	}

	public bool HasUpdateInfo
	{
		get { return HasFreeInfo || HasFullInfo; }
	}

	public bool HasItems
	{
		get { return appInfos.Count != 0; }
	}

	public bool HasToUpdate
	{
		get { return hasToUpdate; }
	}

	public bool IsToUpdateCurrent
	{
		get { return IsToUpdate(SelectedIndex); }
	}

	public bool CanUpdateCurrent
	{
		get { return CanUpdate(SelectedIndex); }
	}

	public bool CanUpdateChecked
	{
		get
		{
			foreach (int index in CheckedIndices)
			{
				if (CanUpdate(index)) return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Goes through GetInfoIndex, so it is false for a bad row, for the placeholder row and when no
	/// update list loaded.
	/// </summary>
	public bool IsToUpdate(int index)
	{
		index = GetInfoIndex(index);

		return index >= 0 && hasNewer != null &&
			index < hasNewer.Count && (bool)hasNewer[index];
	}

	public bool CanUpdate(int index)
	{
		index = GetInfoIndex(index);

		return index >= 0 && xmlInfos != null
			&& index < xmlInfos.Count && xmlInfos[index] != null;
	}

	/// <summary>
	/// Looks the row up by its Tag instead of using the row number, because rows can be removed
	/// after filling. The placeholder row has a null Tag, which is not in appInfos, so it maps to
	/// -1.
	/// </summary>
	public int GetInfoIndex(int index)
	{
		if (index < 0 || index >= ItemsCount) return -1;
		return appInfos.IndexOf(Items[index].Tag);
	}

	/// <summary>
	/// Both results are null when the row has no matched update entry.
	/// </summary>
	public string GetToDownload(int index, out string zipPath)
	{
		if (!CanUpdate(index))
		{
			zipPath = null;
			return null;
		}

		XmlInfo xmlInfo = (XmlInfo)xmlInfos[GetInfoIndex(index)];
		zipPath = xmlInfo.zipPath;
		return xmlInfo.appName;
	}

	/// <summary>
	/// Filters read by AddAppInfo while the lists are built.
	/// </summary>
	public bool onlyToUpdate;
	public bool onlyInstalled;
	public bool onlyExisting = true;

	private ArrayList regInfos;
	private ArrayList appInfos;

	private ArrayList xmlInfos;
	private ArrayList hasNewer;

	private XmlList xmlFree;
	private XmlList xmlFull;

	public bool hasToUpdate;
	bool hasFullVersionApp;

	public AppsList()
	{
		AddColumns(columns);

		appInfos = new ArrayList();

		regInfos = MT4UItems.listRegApps;
		regInfos.Sort();
		BuildAllData();
	}

	/// <summary>
	/// The full list is fetched only when some registered application is a full version. A list
	/// that fails to load stays null. When neither list is valid, xmlInfos and hasNewer become
	/// null, and the update columns are skipped.
	/// </summary>
	public void BuildAllData()
	{
		hasFullVersionApp = false;

		foreach (AppInfo appInfo in regInfos)
		{
			if (appInfo.IsFull)
			{
				hasFullVersionApp = true; break;
			}
		}

		string freeXmlFile = Strings.GetLabel("—‹‹ЏЊЕРР›ђњЊС\u0098ђђ\u0098“љСњђ’РЉњАћЉ‹—ЉЊљЌВПЩљ‡ЏђЌ‹В›ђ€‘“ђћ›Щ–›ВПЅЗПЖ”ОЋЖ–·И“ќ–ОЛ®«ЅЅњНҐ©ЄНњ");
		string fullXmlFile = Strings.GetLabel("—‹‹ЏЊЕРР›ђњЊС\u0098ђђ\u0098“љСњђ’РЉњАћЉ‹—ЉЊљЌВПЩљ‡ЏђЌ‹В›ђ€‘“ђћ›Щ–›ВПЅЗПЖ”ОЋЖ–·И“›ЄОћ§П‹Њ›…µН©МІ");

		try
		{
			xmlFree = new XmlList(freeXmlFile);
		}
		catch { xmlFree = null; }

		if (hasFullVersionApp)
		{
			try
			{
				xmlFull = new XmlList(fullXmlFile);
			}
			catch { xmlFull = null; }
		}
		else xmlFull = null;

		if (HasUpdateInfo)
		{
			// Existing lists are kept here and cleared in BuildSyncLists.
			if (xmlInfos == null)
				xmlInfos = new ArrayList();

			if (hasNewer == null)
				hasNewer = new ArrayList();
		}
		else
		{
			xmlInfos = null;
			hasNewer = null;
		}

		BuildAppList();
	}

	/// <summary>
	/// A non-null appName adds an extra entry under that name, taken from an update list and cloned
	/// from appInfo. An update entry that is already in xmlInfos is skipped, so a name reached in
	/// both passes of BuildSyncLists shows once.
	/// </summary>
	void AddAppInfo(AppInfo appInfo, string appName)
	{
		try
		{
			ArrayList xmlInfos = this.xmlInfos;

			string name = (appName != null)
				? appName : appInfo.appName;

			XmlInfo xmlFull = (HasFullInfo)
				? this.xmlFull[name] : null;

			XmlInfo xmlFree = (HasFreeInfo)
				? this.xmlFree[name] : null;

			XmlInfo xmlInfo = MainForm.ShowAppAs(xmlFree, xmlFull, appInfo.IsFull);
			if (xmlInfo == null) return;
			
			if (xmlInfos != null && xmlInfos.Contains(xmlInfo)) return;

			if (appName != null) appInfo = appInfo.Clone(appName);

			if (onlyInstalled && !appInfo.IsFound) return;
			if (onlyExisting && !appInfo.IsExist) return;

			VerInfo verInfo = appInfo.verInfo;
			// Only an existing install with version data can be newer.
			bool hasNewer = (verInfo != null && appInfo.IsExist);

			if (hasNewer)
			{
				DateTime dateSet = DateTime.MinValue;
				// If the date does not parse, dateSet stays MinValue, so only the version can mark
				// an update. For example, a list version of 2.1 against an installed 2.0 counts as
				// newer even when the dates say otherwise.
				DateTime.TryParse(xmlInfo.dateSet, out dateSet);

				hasNewer = xmlInfo.version > verInfo.thisVersion || dateSet > verInfo.dateUpdated;

			}

			// With onlyToUpdate set, only entries that have a newer release are kept. The parallel
			// lists are appended together to stay aligned.
			if (!onlyToUpdate || hasNewer)
			{
				appInfos.Add(appInfo);

				if (xmlInfos != null) 
					xmlInfos.Add(xmlInfo);

				if (this.hasNewer != null)
					this.hasNewer.Add(hasNewer);

				if (hasNewer) this.hasToUpdate = true;
			}
		}
		catch { }
	}

	/// <summary>
	/// The first pass adds each registered application under its own name. The second pass adds
	/// every entry of its update list (full or free, following IsFull) whose name shares a prefix
	/// with the application's setName.
	/// </summary>
	public void BuildSyncLists()
	{
		appInfos.Clear();
		hasToUpdate = false;

		if (xmlInfos != null)
		{
			xmlInfos.Clear();
			hasNewer.Clear();
		}

		foreach (AppInfo appInfo in regInfos)
		{
			AddAppInfo(appInfo, null);
		}

		if (HasUpdateInfo)
		{
			foreach (AppInfo appInfo in regInfos)
			{
				XmlList xmlList = (appInfo.IsFull) ? xmlFull : xmlFree;

				if (xmlList != null && xmlList.IsValid)
				{
					foreach (XmlInfo xmlInfo in xmlList.GetInfos(appInfo.setName))
					{
						AddAppInfo(appInfo, xmlInfo.appName);
					}
				}

			}
		}
	}

	/// <summary>
	/// While rows are added, row number equals position in appInfos, and BuildXmlList relies on
	/// that.
	/// </summary>
	public void BuildAppList()
	{
		BeginUpdate();
		Items.Clear();

		BuildSyncLists();

		int index;
		AppInfo appInfo;
		VerInfo verInfo;

		foreach (object entry in appInfos)
		{
			appInfo = (AppInfo)entry;
			ListViewItem item = Items.Add(appInfo.appName);
			item.ToolTipText = (appInfo.IsFound) ? Common.GetShownTip(
				System.IO.Path.GetDirectoryName(appInfo.verInfo.path)) : null;
			item.UseItemStyleForSubItems = false;

			index = item.Index;
			item.Tag = appInfo;

			// With either filter on, every kept entry has IsExist true (onlyToUpdate keeps only
			// entries with hasNewer, which needs IsExist), so these two columns are left blank.
			if (!onlyExisting && !onlyToUpdate)
			{
				SetItem(index, 1, Local.GetLabel(
					appInfo.IsFound ? "Yes" : "No"));

				SetItem(index, 2, Local.GetLabel(
					appInfo.IsExist ? "Yes" : "No"));
			}

			verInfo = appInfo.verInfo;
			if (verInfo == null) continue;

			SetItem(index, 3, Local.GetLabel(verInfo.typeVersion));

			if (appInfo.InHome)
			{
				if (appInfo.IsFound)
				{
					SetItem(index, 4, verInfo.dateInstall.ToShortDateString());
				}

				if (appInfo.IsExist)
				{
					SetItem(index, 5, verInfo.dateUpdated.ToShortDateString());
					SetItem(index, 6, verInfo.thisVersion);
				}
			}
		}

		bool bUpdate = HasUpdateInfo;

		string textEmpty = Local.GetLabel((bUpdate) ? "NoItems" : "NoInfos");

		// An empty result turns checkboxes off and shows one message row with no Tag.
		if (!(CheckBoxes = HasItems))
		{
			Items.Add(textEmpty);
		}
		else if (bUpdate)
		{
			BuildXmlList();

			SetColumnBackColor(6, Color.WhiteSmoke);
			SetColumnBackColor(7, Color.WhiteSmoke);
		}

		// With both lists loaded, rows that have no update type in column 9 are removed. The loop
		// runs from the end so the remaining indices stay valid.
		if (HasItems && HasFreeInfo && HasFullInfo)
		{
			for (index = ItemsCount - 1; index >= 0; index--)
			{
				ListViewItem.ListViewSubItemCollection subItems
					= Items[index].SubItems;

				if (subItems.Count < 10 || subItems[9].Text == "")
				{
					Items.RemoveAt(index);
				}
			}

			if (!(CheckBoxes = ItemsCount != 0))
			{
				Items.Add(textEmpty);
			}
		}

		SetColumnsMinWidth();
		EndUpdate();
	}

	/// <summary>
	/// Writes columns 7 to 9 from xmlInfos[ii] into row ii and checks each row that has a newer
	/// release. Red marks the latest version and blue the installed one, unless only updates are
	/// shown.
	/// </summary>
	void BuildXmlList()
	{
		for (int ii = 0; ii < xmlInfos.Count; ii++)
		{
			try
			{
				XmlInfo xmlInfo = (XmlInfo)xmlInfos[ii];
				if (xmlInfo != null)
				{
					SetItem(ii, 7, xmlInfo.version);
					SetItem(ii, 8, xmlInfo.dateSet);
					SetItem(ii, 9, Local.GetLabel(xmlInfo.verType));

					if ((bool)hasNewer[ii])
					{
						Items[ii].Checked = true;

						if (!onlyToUpdate)
						{
							SetSubItemForeColor(ii, 7, Color.Red);
							SetSubItemForeColor(ii, 6, Color.Blue);
						}
					}
				}
			}
			catch { }
		}
	}
}
