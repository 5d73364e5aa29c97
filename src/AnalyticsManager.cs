using System.Collections.Generic;
using UnityEngine;

// Counts and events per level and per session, kept until reported through Analytics as "Level.<name>.<key>" and
// "Session.<key>" events. Global events go out at once. Calls do nothing while no AnalyticsManager exists.
public class AnalyticsManager : MonoBehaviour
{
	Dictionary<string, int> levelCounters = new Dictionary<string, int>();
	Dictionary<string, int> sessionCounters = new Dictionary<string, int>();
	Dictionary<string, int> globalCounters = new Dictionary<string, int>();
	List<KeyValuePair<string, string>> levelEvents = new List<KeyValuePair<string, string>>();
	List<KeyValuePair<string, string>> sessionEvents = new List<KeyValuePair<string, string>>();
	string levelName;
	float sessionStart = -1f;
	bool quit;

	public static AnalyticsManager instance
	{
		get { return Singleton<AnalyticsManager>.instance; }
	}

	static int Add(Dictionary<string, int> counters, string key, int amount)
	{
		int n;
		counters.TryGetValue(key, out n);
		return counters[key] = n + amount;
	}

	static void Count(bool level, bool session, string key, int amount)
	{
		AnalyticsManager m = instance;
		if (m == null)
			return;
		if (level)
			Add(m.levelCounters, key, amount);
		if (session)
			Add(m.sessionCounters, key, amount);
	}

	static void Log(bool level, bool session, string key, string value)
	{
		AnalyticsManager m = instance;
		if (m == null)
			return;
		if (level)
			m.levelEvents.Add(new KeyValuePair<string, string>(key, value));
		if (session)
			m.sessionEvents.Add(new KeyValuePair<string, string>(key, value));
		// Quit handlers run in no set order: what one logs after the quit report goes out at once.
		if (m.quit)
			m.OnApplicationQuit();
	}

	public static void LevelCounter(string key, int amount = 1) { Count(true, false, key, amount); }
	public static void SessionCounter(string key, int amount = 1) { Count(false, true, key, amount); }
	public static void LevelAndSessionCounter(string key, int amount = 1) { Count(true, true, key, amount); }
	public static void LevelEvent(string key, string value) { Log(true, false, key, value); }
	public static void SessionEvent(string key, string value) { Log(false, true, key, value); }
	public static void LevelAndSessionEvent(string key, string value) { Log(true, true, key, value); }

	public static void GlobalEvent(string key, string value = null)
	{
		Analytics.Event(key, value);
	}

	public static void GlobalAndSessionEvent(string key, string value)
	{
		GlobalEvent(key, value);
		SessionEvent(key, value);
	}

	// A global count, sent with its new value.
	public static void IncrementKey(string key)
	{
		AnalyticsManager m = instance;
		if (m != null)
			GlobalEvent(key, Add(m.globalCounters, key, 1).ToString());
	}

	// Reports what the last level gathered, then starts gathering for a new one.
	public static void LevelStart()
	{
		ReportLevel();
	}

	// Names the level; it is reported at the next LevelStart, ReportLevel or quit, so the choice made on the
	// results screen is included.
	public static void ReportLevelDelayed(string name)
	{
		if (instance != null)
			instance.levelName = name;
	}

	public static void ReportLevel()
	{
		AnalyticsManager m = instance;
		if (m == null)
			return;
		Report(string.IsNullOrEmpty(m.levelName) ? "Level." : "Level." + m.levelName + ".", m.levelCounters, m.levelEvents);
		if (!m.quit)
			m.levelName = null;
	}

	// The session's length so far goes with each session report.
	public static void SessionStart()
	{
		if (instance != null && instance.sessionStart < 0f)
			instance.sessionStart = Time.realtimeSinceStartup;
	}

	public static void ReportSession()
	{
		AnalyticsManager m = instance;
		if (m == null)
			return;
		if (m.sessionStart >= 0f)
			m.sessionCounters["Seconds"] = Mathf.RoundToInt(Time.realtimeSinceStartup - m.sessionStart);
		Report("Session.", m.sessionCounters, m.sessionEvents);
	}

	static void Report(string prefix, Dictionary<string, int> counters, List<KeyValuePair<string, string>> events)
	{
		foreach (KeyValuePair<string, int> c in counters)
			Analytics.Event(prefix + c.Key, c.Value.ToString());
		foreach (KeyValuePair<string, string> e in events)
			Analytics.Event(prefix + e.Key, e.Value);
		counters.Clear();
		events.Clear();
	}

	void OnApplicationQuit()
	{
		quit = true;
		ReportLevel();
		ReportSession();
		// The session's length goes once: a re-run for a later event reports that event alone.
		sessionStart = -1f;
	}
}
