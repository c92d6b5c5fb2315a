/*
 * Holds serialized text files, each tagged with a language and locale, and returns the first file
 * in array order whose tags match the request, comparing ordinally and ignoring case.
 */
using System;
using UnityEngine;

public class LocalizedTextSourceGroup : ScriptableObject
{
	[Serializable]
	public class FileItem
	{
		public string Language;
		public string Locale;
		public TextAsset TextFile;
	}

	#region Instance Variables
	public FileItem[] files;
	#endregion
	
	#region InstanceMethods
	public TextAsset FindLanguageLocale(string language, string locale)
	{
		if (null != files)
		{
			for (int i = 0; i < files.Length; ++i)
			{
				FileItem item = files[i];
				// Null entries are skipped, and both Language and Locale must match.
				if ((null != item) &&
					String.Equals(item.Language, language, StringComparison.OrdinalIgnoreCase) &&
					String.Equals(item.Locale, locale, StringComparison.OrdinalIgnoreCase))
				{
					return item.TextFile;
				}
			}
		}
		
		return null;
	}
	
	public TextAsset FindLanguage(string language)
	{
		if (null != files)
		{
			for (int i = 0; i < files.Length; ++i)
			{
				FileItem item = files[i];
				// Locale is ignored, so the first file for the language wins, whatever its locale.
				if ((null != item) &&
					String.Equals(item.Language, language, StringComparison.OrdinalIgnoreCase))
				{
					return item.TextFile;
				}
			}
		}
		
		return null;
	}
	#endregion
}
