using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

// Helpers shared by the whole game: activation, localised text, UI replacements, loading, math.
public static class Util
{
	public static void SetActive(GameObject go, bool on)
	{
		go.SetActive(on);
	}

	// recursive also sets every child's own active flag, as Unity 3's SetActiveRecursively did.
	public static void SetActive(GameObject go, bool on, bool recursive)
	{
		if (recursive)
			go.SetActiveRecursively(on);
		else
			go.SetActive(on);
	}

	static bool HasStringEntry(int id)
	{
		Dictionary<int, ManagedEntry> entries;
		return JsonManager.ManagedEntriesDictionary.TryGetValue(typeof(LocalizedStringEntry), out entries) && entries.ContainsKey(id);
	}

	static LocalizedStringEntry GetStringEntry(int id)
	{
		if (HasStringEntry(id))
			return JsonManager.GetItem<LocalizedStringEntry>(id);
		if (id != 0)
			GeneratedPlugin.DebugLogWarning("no localized string " + id);
		return null;
	}

	public static string GetLocalizedString(int id)
	{
		LocalizedStringEntry e = GetStringEntry(id);
		return e == null ? string.Empty : e.GetLocalizedString();
	}

	public static string GetLocalizedString(ManagedEntryRef entryRef)
	{
		return GetLocalizedString((int)entryRef);
	}

	// A numeric id or an entry's English text; text that names no entry is shown as it is.
	public static string GetLocalizedString(string key)
	{
		int id;
		if (int.TryParse(key, out id) && HasStringEntry(id))
			return GetLocalizedString(id);
		Dictionary<int, ManagedEntry> entries;
		if (JsonManager.ManagedEntriesDictionary.TryGetValue(typeof(LocalizedStringEntry), out entries))
			foreach (ManagedEntry e in entries.Values)
				if (((LocalizedStringEntry)e).English == key)
					return ((LocalizedStringEntry)e).GetLocalizedString();
		return key;
	}

	public static string GetEnglishString(ManagedEntryRef entryRef)
	{
		LocalizedStringEntry e = GetStringEntry(entryRef);
		return e == null ? string.Empty : e.English;
	}

	// Replace(key, value) on every Replaceable under t, inactive ones included.
	public static void DoReplacements(Transform t, string key, object value)
	{
		foreach (Replaceable r in t.GetComponentsInChildren<Replaceable>(true))
			r.Replace(key, value);
	}

	public static void DoReplacements(Transform t, Dictionary<string, object> replacements)
	{
		foreach (KeyValuePair<string, object> pair in replacements)
			DoReplacements(t, pair.Key, pair.Value);
	}

	public static Object ResourcesLoad(string path, Type type)
	{
		return Resources.Load(path, type);
	}

	public static string GetStreamingAssetsName(string fileName)
	{
		return "file://" + Application.streamingAssetsPath + "/" + fileName;
	}

	// A type by name from any loaded assembly.
	public static Type GetType(string typeName)
	{
		Type type = Type.GetType(typeName);
		foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			if (type != null)
				break;
			type = a.GetType(typeName);
		}
		return type;
	}

	// A ray from start towards end, as long as the segment.
	public static bool Raycast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask, bool debug)
	{
		Vector3 dir = end - start;
		bool found = Physics.Raycast(start, dir, out hit, dir.magnitude, layerMask);
		if (debug)
			Debug.DrawLine(start, found ? hit.point : end, found ? Color.red : Color.green);
		return found;
	}

	public static Vector3 ProjectOntoPlane(Vector3 v, Vector3 planeNormal)
	{
		return v - planeNormal * (Vector3.Dot(v, planeNormal) / planeNormal.sqrMagnitude);
	}

	// The angle in -180..180.
	public static float ClampAngle180(float angle)
	{
		angle %= 360f;
		if (angle > 180f)
			angle -= 360f;
		else if (angle < -180f)
			angle += 360f;
		return angle;
	}

	public static Object FindExpensivelyObjectOfType(Type type)
	{
		return Object.FindObjectOfType(type);
	}

	// The array's element type is the given type, so it casts to e.g. Light[].
	public static Object[] FindExpensivelyObjectsOfType(Type type)
	{
		Object[] found = Object.FindObjectsOfType(type);
		Object[] typed = (Object[])Array.CreateInstance(type, found.Length);
		Array.Copy(found, typed, found.Length);
		return typed;
	}

	public static void SetQualityLevel(string levelName)
	{
		int level = Array.IndexOf(QualitySettings.names, levelName);
		if (level < 0)
			GeneratedPlugin.DebugLogError("no quality level " + levelName);
		else
			QualitySettings.SetQualityLevel(level, true);
	}

	// The Android version as major.minor (e.g. 2.3), or -1 when not on Android.
	public static float GetAndroidVersion()
	{
		if (Application.platform != RuntimePlatform.Android)
			return -1f;
		System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(SystemInfo.operatingSystem, @"(\d+)\.(\d+)");
		return m.Success ? float.Parse(m.Groups[1].Value + "." + m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture) : -1f;
	}

	// Registers the prefab with the AssetManager and returns the name to look it up by.
	public static string GetNameAndPutInAssetManager(Transform prefab)
	{
		AssetManager.instance.AddAsset(prefab.gameObject);
		return prefab.name;
	}

	public static void DrawCross(Vector3 pos, Color color)
	{
		const float size = 0.25f;
		Debug.DrawLine(pos - Vector3.right * size, pos + Vector3.right * size, color);
		Debug.DrawLine(pos - Vector3.up * size, pos + Vector3.up * size, color);
		Debug.DrawLine(pos - Vector3.forward * size, pos + Vector3.forward * size, color);
	}
}
