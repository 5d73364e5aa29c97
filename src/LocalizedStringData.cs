/*
 * Stores one translation per language as a public string field on each LocalizedStringEntry and
 * picks the right one at run time by reflection. The parameterless GetLocalizedString asks
 * MasterObject for the current language, then looks up the field with that name. It falls back to
 * English when the result is empty. LocalizedStringData holds the entry array that JsonManager
 * catalogues by id.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LocalizedStringEntry : ManagedEntry
{
    public string Afrikaans = string.Empty;
    public string Arabic = string.Empty;
    public string Basque = string.Empty;
    public string Belarusian = string.Empty;
    public string Bulgarian = string.Empty;
    public string Catalan = string.Empty;
    public string Chinese = string.Empty;
    public string Czech = string.Empty;
    public string Danish = string.Empty;
    public string Dutch = string.Empty;
    [DefaultNameField]
	public string English = string.Empty;
    public string Estonian = string.Empty;
    public string Faroese = string.Empty;
    public string Finnish = string.Empty;
    public string French = string.Empty;
    public string German = string.Empty;
    public string Greek = string.Empty;
    public string Hebrew = string.Empty;
    public string Hungarian = string.Empty;
    public string Hugarian = string.Empty;
    public string Icelandic = string.Empty;
    public string Indonesian = string.Empty;
    public string Italian = string.Empty;
    public string Japanese = string.Empty;
    public string Korean = string.Empty;
    public string Latvian = string.Empty;
    public string Lithuanian = string.Empty;
    public string Norwegian = string.Empty;
    public string Polish = string.Empty;
    public string Portuguese = string.Empty;
    public string Romanian = string.Empty;
    public string Russian = string.Empty;
    public string SerboCroatian = string.Empty;
    public string Slovak = string.Empty;
    public string Slovenian = string.Empty;
    public string Spanish = string.Empty;
    public string Swedish = string.Empty;
    public string Thai = string.Empty;
    public string Turkish = string.Empty;
    public string Ukrainian = string.Empty;
    public string Vietnamese = string.Empty;

    public LocalizedStringEntry(){}

    // for convenience. avoid using.
    public LocalizedStringEntry(string stringIn)
	{
		// Every other language field stays empty, so GetLocalizedString() returns this text
		// whatever the current language is.
		English = stringIn;
	}
	
	public string GetLocalizedString()
	{
        // The language value's name must match a field name exactly, because GetField is
        // case-sensitive.
        string languageName = MasterObject.GetLanguage().ToString();
		string localString = GetLocalizedString(languageName);
        if (string.IsNullOrEmpty(localString))
            return English;
        return localString;
	}
	
	public string GetLocalizedString(string languageName)
	{
		System.Type myType = typeof(LocalizedStringEntry);
		// we don't need to do any capital form transformation because the language enum match the dictionary keys still.
		System.Reflection.FieldInfo languageField = myType.GetField(languageName);
		if(languageField != null)
		{
			string fieldString = (string)languageField.GetValue(this);
			// Null and empty both come back as string.Empty, so callers need only test for empty.
			if(!string.IsNullOrEmpty(fieldString))
				return fieldString;
			else
				return string.Empty;
		}
		else
		{
		    GeneratedPlugin.DebugLogError("unable to get language field for "+languageName);
			return string.Empty;
		}
	}
}

[System.Serializable]
public class LocalizedStringData
{
	public LocalizedStringEntry[] entries;
}
