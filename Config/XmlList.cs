/*
 * Reads an update list XML into XmlInfo entries. A Path element that names a file not yet read
 * throws from SetPath, and ReadXml then restarts on that file. Entries read before the redirect
 * remain in infos. Base elements define named URL bases that later Info elements use to build
 * their zip address.
 */
using System;
using System.Collections;
using System.IO;

using System.Xml;


internal class XmlList
{
	bool newPath;

	string  xmlPath;
	string urlBase;

	ArrayList infos;
	ArrayList bases;
	ArrayList readPaths = new ArrayList();

	public ArrayList Infos
	{
		get { return infos; }
	}

	public bool IsValid
	{
		// True only after at least one Info element was read.
		get { return infos != null; }
	}

	/// <summary>
	/// Matches by prefix in either direction. For example, "Movied" matches both "Movied. W+" and
	/// "Movied. SE".
	/// </summary>
	public ArrayList GetInfos(string name)
	{
		ArrayList arrayList = new ArrayList();

		if (IsValid)
		{
			for (int ii = 0; ii < infos.Count; ii++)
			{
				object entry = infos[ii];
				XmlInfo xmlInfo = (XmlInfo)entry;

				string appName = xmlInfo.appName;

				if (appName.StartsWith(name) || name.StartsWith(appName))
					arrayList.Add(entry);
			}
		}

		return arrayList;
	}

	public XmlInfo this[string name]
	{
		get
		{
			if (IsValid)
			{
				for (int ii = 0; ii < infos.Count; ii++)
				{
					XmlInfo xmlInfo = (XmlInfo)infos[ii];
					if (xmlInfo.appName == name) return xmlInfo;
				}
			}
			return null;
		}
	}

	public XmlList(string xmlPath)
	{
		this.xmlPath = xmlPath;
		ReadXml();
	}

	/// <summary>
	/// Any error inside an element is ignored unless SetPath set newPath. In that case it is
	/// rethrown, and the outer catch reads the new xmlPath recursively.
	/// </summary>
	public void ReadXml()
	{
		newPath = false;
		readPaths.Add(xmlPath);
		urlBase = Path.GetDirectoryName(xmlPath);

		XmlTextReader xmlTextReader = null;

		try
		{
			xmlTextReader = new XmlTextReader(xmlPath);

			xmlTextReader.DtdProcessing = DtdProcessing.Ignore;
			xmlTextReader.Normalization = true;
			xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;

			while (xmlTextReader.Read())
			{
				try
				{
					if (xmlTextReader.NodeType == XmlNodeType.Element)
					{
						switch (xmlTextReader.Name)
						{
							case "Path": SetPath(xmlTextReader); break;
							case "Base": SetBase(xmlTextReader); break;
							case "Info": SetInfo(xmlTextReader); break;
						}
					}
				}
				catch
				{
					if (newPath) throw;
				}
			}
		}
		catch
		{
			if (newPath) ReadXml();
		}
		finally
		{
			if (xmlTextReader != null) xmlTextReader.Close();
		}
	}

	/// <summary>
	/// A missing name or base falls back to the current file's name or folder. A path already read
	/// only sets urlBase.
	/// </summary>
	public void SetPath(XmlTextReader reader)
	{
		string attBase = reader.GetAttribute("base");
		string attName = reader.GetAttribute("name");

		if (string.IsNullOrEmpty(attName))
		{
			attName = Path.GetFileName(xmlPath);
		}

		if (string.IsNullOrEmpty(attBase))
		{
			attBase = Path.GetDirectoryName(xmlPath);
		}

		string xmlName = Path.Combine(attBase, attName);
		// Comparing against the paths already read stops the redirect once a file names itself or
		// an earlier file, which ends the recursion.
		if (newPath = !readPaths.Contains(xmlName))
		{
			xmlPath = xmlName; throw new Exception();
		}

		urlBase = attBase;
	}

	public void SetBase(XmlTextReader reader)
	{
		string name = reader.GetAttribute("name");
		string path = reader.GetAttribute("base");

		if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(path)) return;
		if (bases == null) bases = new ArrayList();

		bases.Add(new XmlBase(name, path));
	}

	/// <summary>
	/// When several bases share a name, the last one wins. A missing last attribute makes new
	/// Version throw, and ReadXml drops that entry.
	/// </summary>
	public void SetInfo(XmlTextReader reader)
	{
		string urlBase = this.urlBase;

		string zipFile = reader.GetAttribute("zip");
		string verType = reader.GetAttribute("ver");
		string attBase = reader.GetAttribute("base");
		string attName = reader.GetAttribute("name");
		string attDate = reader.GetAttribute("date");
		string version = reader.GetAttribute("last");

		if (string.IsNullOrEmpty(verType)) verType = "Demo";

		if (!string.IsNullOrEmpty(attBase) && bases != null)
		{
			for (int ii = 0; ii < bases.Count; ii++)
			{
				XmlBase xmlBase = (XmlBase)bases[ii];
				if (xmlBase.name == attBase)
				{
					urlBase = xmlBase.path;
				}
			}
		}

		// A named base without a colon is treated as relative and joined to the list's own base.
		if (urlBase != this.urlBase && urlBase.IndexOf(':') < 0)
			urlBase = Path.Combine(this.urlBase, urlBase);

		if (!string.IsNullOrEmpty(zipFile))
		{
			// If the base contains {0}, the zip name is put in its place. Otherwise it is appended
			// to the end.
			urlBase = urlBase.Replace("+", "&").Replace(" ", "%20");

			zipFile = (urlBase.Contains("{0}"))
				? string.Format(urlBase, zipFile)
				: urlBase + zipFile;
		}

		if (infos == null)
			infos = new ArrayList();

		infos.Add(new XmlInfo(attName, zipFile, verType,
			attDate, new Version(version)));
	}
}
