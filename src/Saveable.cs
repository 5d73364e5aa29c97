using UnityEngine;

/// <summary>
/// A component whose state SaveDataInterface keeps: it calls Init, AddDefaults, Load and Save on
/// every one. Values live in SaveGameDefaults.dictionary under "ClassName_key".
/// </summary>
public class Saveable : MonoBehaviour
{
	public virtual void Init()
	{
	}

	public virtual void AddDefaults()
	{
	}

	public virtual void Load()
	{
	}

	public virtual void Save()
	{
	}

	string SaveKey(string key)
	{
		return GetType().Name + "_" + key;
	}

	protected void AddDictionaryValue(string key, object value)
	{
		SaveGameDefaults.Add(SaveKey(key), value);
	}

	protected object GetDictionaryValue(string key)
	{
		return SaveGameDefaults.dictionary[SaveKey(key)];
	}

	protected void SetDictionaryValue(string key, object value)
	{
		SaveGameDefaults.dictionary[SaveKey(key)] = value;
	}
}
