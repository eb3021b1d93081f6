/// <summary>
/// French interface texts. Translations must keep the same field names and the same {n}
/// placeholders.
/// </summary>
internal static class StringsFrench {
	
	/// <summary>
	/// Labels for the two boolean states. The tests show that ConvertService.ParseBoolean accepts
	/// only true and false, in any case, so these words would not parse as values.
	/// </summary>
	public static string True = "Oui";
	public static string False = "Non";
	/// <summary>
	/// Captions for applying, restoring and closing. Tip_Apply and Tip_Reset further down give the
	/// matching tooltips.
	/// </summary>
	public static string Apply = "Adapter";
	public static string Reset = "Restaurer";
	public static string Close = "Fermer";
	/// <summary>
	/// Headers of the list's name, value and comment columns. LanguageTests reads the text of
	/// column 0 to tell which language is active.
	/// </summary>
	public static string Name = "Nom";
	public static string Value = "Valeur";
	public static string Comments = "Annotation";
	/// <summary>
	/// The leading and trailing spaces are part of the caption, so keep them when editing the text.
	/// </summary>
	public static string InfoBox = " l'Info ";
	public static string QuickHelp = "l'Info brève";
	/// <summary>
	/// HelpSite and HelpMail hold the same text as VisitSite and WriteLetter. Each field is read on
	/// its own, so change them together to keep the wording the same.
	/// </summary>
	public static string HelpSite = "Ouvrir le site …";
	public static string HelpMail = "Écrire la lettre …";
	/// <summary>
	/// There are three placeholders, and \n breaks the text into lines.
	/// </summary>
	public static string InfoText = "AppSettings v. {0}\nCopyright © {1}\nEstonie. Tallinn. {2}";
	public static string Info = "l'Info";
	/// <summary>
	/// {0} is filled in, and \n splits the question over two lines.
	/// </summary>
	public static string Modified = "Les valeurs de ' {0} ' sont changées.\nGarder-les ?";
	/// <summary>
	/// IsSetTo, Current, Applied, Changed and LastPath each take one argument in {0}. The tests
	/// fill Applied and Changed with counts, so Changed with 2 gives "Des changements : 2".
	/// </summary>
	public static string IsSetTo = "(Est établi : '{0}')";
	/// <summary>
	/// The words in single quotes are part of the caption, and so is the trailing space on both
	/// SaveNew and SaveOld.
	/// </summary>
	public static string SaveNew = "Garder les valeurs 'nouvelles' ";
	public static string SaveOld = "Garder les valeurs 'vieux' ";
	public static string Current = "Courant : {0}";
	public static string IsChanged = "Est fait";
	public static string Applied = "Est changé : {0}";
	public static string Changed = "Des changements : {0}";
	/// <summary>
	/// {0} gets the rejected text and {1} the type name. For example, "NoSuchColour" with "Color"
	/// reads "'NoSuchColour' ne convient pas pour la valeur du type 'Color'".
	/// </summary>
	public static string Validate = "'{0}' ne convient pas pour la valeur du type '{1}'";
	/// <summary>
	/// {0} is the only argument. The rest of the text names the expected form: an xml file with an
	/// &lt;appSettings&gt; element.
	/// </summary>
	public static string CantRead = "On ne réussit pas à lire '{0}' comme xml-fichier avec <appSettings>";
	public static string LastPath = "Le dernier : {0}";
	public static string InEditing = "Fermez la fenêtre de l'édition";
	/// <summary>
	/// Display names of the value types the list recognises.
	/// </summary>
	public static string Font = "Caractères";
	public static string Size = "Dimension";
	public static string Color = "Couleur";
	public static string Folder = "Dossier";
	public static string Integer = "Entier";
	public static string Boolean = "Logique";
	public static string Single = "Le nombre réel";
	public static string Tip_Apply = "Appliquer caractères choisies";
	public static string Tip_Reset = "Restaurer caractères initiales";
	
	/// <summary>
	/// Entries are read by position. An empty entry holds a place, so removing one shifts every
	/// later tip.
	/// </summary>
	public static string[] ToolTips = new string[] {
		
		 "Ouvrir le fichier (Ctrl + O)", 
		 "Garder le fichier (Ctrl + S)", 
		 "Garder le fichier comme … (Ctrl-Shift + S)", 
		 "Garder la copie comme … (Shift + F12)",
		 "",
		 "Garder les valeurs nouvelles à la sortie (Ctrl + N)",
		 "Restaurer la valeur courante (Ctrl + R, Shift + Space)",
		 "Restaurer tous (Ctrl-Shift + R, Space)", 
		 "Changer la courante (Ctrl + A, Shift + Enter)", 
		 "Changer tous (Ctrl-Shift + A, Enter)", 
		 "La changée suivante (Ctrl + M)",
		 "",
		 "Contrôler les valeurs (Ctrl + V)",
		 "La couleur dans un format (Ctrl-Shift + V)",
		 "La couleur dans format html (Ctrl + H)",
		 "",
		 "Montrer les Couleurs (Ctrl + C)",
		 "Montrer les Caractères (Ctrl + F)",
		 "Les nouveaux largeurs des colonnes (Ctrl + W)",
		 "", 
		 "L'aide (F1)", 
		 "Sortir (Alt + F4)"};

	/// <summary>
	/// Titles for the open, save-as and save-copy file dialogs.
	/// </summary>
	public static string OpenFile = "Choisissez le fichier";
	public static string SaveFileAs = "Garder le fichier";
	public static string SaveCopyAs = "Garder la copie";
	/// <summary>
	/// Entries come in description|pattern pairs, so the number of parts separated by '|' must stay
	/// even.
	/// </summary>
	public static string FileFilter = "Les réglages - |*.config|Tous les fichiers|*.*";
	
	/// <summary>
	/// Ctrl+1, Ctrl+2 and Ctrl+3 switch to Russian, English and French, as LanguageTests and
	/// ExitTests press them and as the Help_ texts at the end say.
	/// </summary>
	public static string Language = "l'Interface";
	public static string Russian = "Russe";
	public static string English = "Anglais";
	public static string French = "Français";
	
	/// <summary>
	/// Option labels. Each one has a Help_ field with the same suffix that holds the longer
	/// description.
	/// </summary>
	public static string SetValuesFont = "La police fixée";
	public static string AlternativeFont = "La police alternative";
	public static string AddComments = "Commentaires à l'info";
	public static string StartSpaces = "Les espaces du début";
	public static string EndSpaces = "Les espaces de la fin";
	public static string SendValues = "Les nouvelles valeurs";
	public static string OnlyInInner = "Seulement à la liste";
	public static string ForFontsAlso = "Et pour la police";
	public static string CopyColors = "Copier la couleur par …";
	public static string Goodwill = "Signe de bon gré …";
		
	/// <summary>
	/// Longer form of Goodwill; it ends with the same ellipsis and adds a note in brackets.
	/// </summary>
	public static string Help_Goodwill = "Signe de bon gré … (visiter la place)";
	public static string VisitSite = "Ouvrir le site …";
	public static string WriteLetter = "Écrire la lettre …";
	public static string OpenSettings = "Ouvrir 'Settings'";
	public static string OpenReadMe = "Ouvrir 'Read Me'";
	public static string CloseProgram = "Fermer 'AppSettings'";

	/// <summary>
	/// The shortcut keys in brackets are display text only.
	/// </summary>
	public static string Help_SetValuesFont = "Établir pour les valeurs (symboles) la police fixée (Alt-V)";
	public static string Help_AlternativeFont = "Établir pour la liste (les éléments et le titre) la police alternative (Alt-A)";
	public static string Help_AddComments = "Ajouter les commentaires des éléments dans la ligne de l'aide";
	public static string Help_StartSpaces = "Enlever les espaces du début, si la signification originale ne les a pas";
	public static string Help_EndSpaces = "Enlever les espaces de la fin, si la signification originale ne les a pas";
	public static string Help_SendValues = "Tenter de changer les valeurs dans le programme de but, envoyer les messages (Alt-P)";
	public static string Help_OnlyInInner = "Envoyer les messages sur le changement seulement aux programmes de la liste (Alt-I)";
	/// <summary>
	/// -LF and -SF are endings of config names. MessagingTests shows that such names send messages
	/// only when ForFontsAlso is on.
	/// </summary>
	public static string Help_ForFontsAlso = "Envoyer les messages sur le changement aussi si config-fichier se termine par -LF, -SF (Alt-O)";
	public static string Help_CopyColors = "Copier la couleur au lieu de l'échange par click dans le panneau de la couleur";

	public static string Help_VisitSite = "Ouvrir le site de l'auteur";
	public static string Help_WriteLetter = "Écrire la lettre à l'auteur";
	public static string Help_OpenSettings = "Ouvrir config-fichier pour l'application donnée (Shift-F2). Ctrl - Dossier avec .cfg";
	/// <summary>
	/// The '|' here is display text meaning Ctrl or Shift, not a separator as in FileFilter.
	/// </summary>
	public static string Help_OpenReadMe = "Ouvrir le fichier localisé 'Read Me' (Ctrl|Shift-F1)";
	public static string Help_CloseProgram = "Fermer 'AppSettings' - sortir de l'application (Alt-F4)";
	
	public static string Help_Language = "l'Interface …";
	public static string Help_Russian = "l'Interface du programme - russe (Ctrl-1)";
	public static string Help_English = "l'Interface du programme - anglaise (Ctrl-2)";
	public static string Help_French = "l'Interface du programme - française (Ctrl-3)";
}
