/*
 * Keeps plain records about programs and their update packages, and reads a few current-user
 * registry values. AppInfo takes its version data from a path through VerInfo and sorts by
 * appName. RegistryKeyService opens Software subkeys read-only, and DownloadFolder tries one value
 * and then falls back to a second. TopService and BottomService differ only in the IsTop flag they
 * give UpDownService.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Security;
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using System.Reflection.Emit;

namespace Updater
{
class XmlInfo
{
public string appName;
public string zipPath;
public string verType;
public string dateSet;
public Version version;

public XmlInfo( string appName, string zipPath, string verType, string dateSet, Version version )
{
this.appName = appName;
this.zipPath = zipPath;
this.verType = verType;
this.version = version;
this.dateSet = dateSet;
}

/// <summary>
/// Exact, case-sensitive matches: "Next" counts as full, and a null verType makes all three flags
/// false.
/// </summary>
public bool IsFull { get { return verType == "Next"; } }
public bool IsFree { get { return verType == "Free"; } }
public bool IsDemo { get { return verType == "Demo"; } }
}

class XmlBase
{
public string name;
public string path;

public XmlBase( string name, string path )
{
this.name = name;
this.path = path;
}
}

class AppInfo : IComparable
{
public string appName; // имя программы
public string setName; // каталог установки
public VerInfo verInfo; // версия программы

public AppInfo( string path )
{
SetForPath( path ); // прочитать версию
}
public void SetForPath( string path ) // обновить информацию
{
// A null or empty path leaves verInfo null, so IsFull, IsFound and IsExist all report false.
verInfo = String.IsNullOrEmpty( path ) ? null : new VerInfo( path ); // версия
}
public AppInfo Clone( string name ) // копировать и поменять имя
{
// The clone is shallow and shares the same VerInfo object; SetForPath on either copy replaces only
// its own reference.
AppInfo rez = (AppInfo)MemberwiseClone(); // скопировать вместо конструктора
rez.appName = name; // сменить имя
return rez; // вернуть результат
}
public bool IsFull { get { return verInfo != null && verInfo.kindVersion == kind.Next; } }
/// <summary>
/// Example: with setName "App", "App" and "AppX" give true, while "App:Demo" gives false because
/// index 3 holds ':'. A null setName throws.
/// </summary>
public bool InHome { get { int len = setName.Length; return appName == setName || appName.Length > len && appName[len] != ':'; } }
public bool IsFound { get { return verInfo != null && verInfo.dateInstall != DateTime.MinValue; } }
public bool IsExist { get { return verInfo != null && verInfo.dateUpdated != DateTime.MinValue; } }
// IComparable
public int CompareTo( object obj )
{
// Throws if obj is not an AppInfo or appName is null.
return appName.CompareTo( ((AppInfo)obj).appName );
}
}

static class RegistryKeyService
{
public static RegistryKey GetSoftwareKey( string path, bool localMachine ) // подключить реестр каталога
{
return (localMachine ? Registry.LocalMachine : Registry.CurrentUser).OpenSubKey( Path.Combine( "Software", path ), false );
}
public static string GetValue( string path, string name ) // получить запись в каталоге
{
string rez = null; // итог
RegistryKey rk = GetSoftwareKey( path, false ); // каталог
if (rk != null)
{
// `as string` yields null for non-string values, such as DWORD entries.
rez = rk.GetValue( name ) as string; // запись
rk.Close(); // закрыть
}
return rez; // вернуть результат
}
public static string DownloadFolder { get
{
string rez = GetValue( @"Microsoft\Internet Explorer", "Download Directory" ); // каталог
// Directory.Exists(null) is false, so a missing first value also falls back to the second lookup.
if (!Directory.Exists( rez )) rez = GetValue( @"Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "{374DE290-123F-4565-9164-39C4925E467B}" ); // загрузки
return rez; // вернуть каталог
} }
}

class TopService : UpDownService
{
// описание смещения
public override bool IsTop { get { return true; } } // вверх?
}

class BottomService : UpDownService
{
// описание смещения
public override bool IsTop { get { return false; } } // вверх?
}
}
