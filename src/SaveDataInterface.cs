using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps SaveGameDefaults.dictionary in PlayerPrefs, one pref a key, typed by its default value: a
/// bool as 0/1, a Hashtable as an escaped "key=value&amp;..." string whose values read back as
/// strings.
/// </summary>
public static class SaveDataInterface
{
	static List<Saveable> saveables = new List<Saveable>();

	/// <summary>
	/// Starts the dictionary again from the defaults of SaveGameDefaults and of the Saveables under
	/// root (Init runs once each), then loads it; reset saves the defaults over the stored values.
	/// </summary>
	public static void Initialize(GameObject root, bool reset)
	{
		List<Saveable> old = saveables;
		saveables = new List<Saveable>();
		foreach (Component c in root.transform.GetComponentsInChildren(typeof(Saveable), true))
		{
			saveables.Add((Saveable)c);
		}

		SaveGameDefaults.dictionary = new Dictionary<string, object>(SaveGameDefaults.defaultDictionary);
		foreach (Saveable s in saveables)
		{
			if (!old.Contains(s))
			{
				s.Init();
			}
		}
		foreach (Saveable s in saveables)
		{
			s.AddDefaults();
		}

		if (reset)
		{
			LoadSaveables();
			Save();
		}
		else
		{
			Load();
		}
	}

	/// <summary>
	/// Reads every key from the downloaded cloud save if there is one, else from PlayerPrefs, then
	/// has every Saveable load.
	/// </summary>
	public static void Load()
	{
		Dictionary<string, object> d = SaveGameDefaults.dictionary;
		Hashtable cloud = SaveDataInterfaceParse.instance.loadedData;
		SaveDataInterfaceParse.instance.loadedData = null;
		foreach (string key in new List<string>(d.Keys))
		{
			if (cloud == null)
			{
				d[key] = Read(key, d[key]);
			}
			else if (cloud.ContainsKey(key))
			{
				d[key] = As(cloud[key], d[key]);
			}
		}
		LoadSaveables();
	}

	static void LoadSaveables()
	{
		foreach (Saveable s in saveables)
		{
			if (s != null)
			{
				s.Load();
			}
		}
	}

	/// <summary>
	/// Has every Saveable save, writes the dictionary to PlayerPrefs and, once logged in, to the
	/// cloud.
	/// </summary>
	public static void Save()
	{
		foreach (Saveable s in saveables)
		{
			if (s != null)
			{
				s.Save();
			}
		}
		foreach (KeyValuePair<string, object> p in SaveGameDefaults.dictionary)
		{
			Write(p.Key, p.Value);
		}
		PlayerPrefs.Save();

		LoginParseSaveDataInterface cloud = LoginParseSaveDataInterface.instance;
		if (cloud != null && cloud.loginInitialized)
		{
			cloud.SaveToParse();
		}
	}

	public static object Get(string key)
	{
		return SaveGameDefaults.dictionary[key];
	}

	public static void Set(string key, object value)
	{
		SaveGameDefaults.dictionary[key] = value;
	}

	public static void Add(string key, object value)
	{
		SaveGameDefaults.Add(key, value);
	}

	public static Hashtable DictionaryToHashtable(Dictionary<string, object> d)
	{
		return new Hashtable(d);
	}

	static object Read(string key, object d)
	{
		if (d is int)
		{
			return PlayerPrefs.GetInt(key, (int)d);
		}
		if (d is float)
		{
			return PlayerPrefs.GetFloat(key, (float)d);
		}
		if (d is bool)
		{
			return PlayerPrefs.GetInt(key, (bool)d ? 1 : 0) != 0;
		}
		string s = PlayerPrefs.GetString(key, null);
		if (s == null)
		{
			return d;
		}
		if (d is Hashtable)
		{
			Hashtable h = new Hashtable();
			foreach (string pair in s.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split('=');
				h[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
			}
			return h;
		}
		return s;
	}

	static void Write(string key, object v)
	{
		if (v is int)
		{
			PlayerPrefs.SetInt(key, (int)v);
		}
		else if (v is float)
		{
			PlayerPrefs.SetFloat(key, (float)v);
		}
		else if (v is bool)
		{
			PlayerPrefs.SetInt(key, (bool)v ? 1 : 0);
		}
		else if (v is Hashtable)
		{
			List<string> pairs = new List<string>();
			foreach (DictionaryEntry e in (Hashtable)v)
			{
				pairs.Add(Uri.EscapeDataString(e.Key.ToString()) + "=" + Uri.EscapeDataString(Convert.ToString(e.Value, CultureInfo.InvariantCulture)));
			}
			PlayerPrefs.SetString(key, string.Join("&", pairs.ToArray()));
		}
		else
		{
			PlayerPrefs.SetString(key, Convert.ToString(v, CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// A cloud value as the type of the local default (numbers may come back as long or double).
	/// </summary>
	static object As(object v, object d)
	{
		if (d is Hashtable)
		{
			return (v is IDictionary) ? new Hashtable((IDictionary)v) : d;
		}
		if (v == null || d == null || v.GetType() == d.GetType())
		{
			return v ?? d;
		}
		return Convert.ChangeType(v, d.GetType(), CultureInfo.InvariantCulture);
	}
}
