using UnityEngine;
using System.Collections.Generic;

public class MemoryClearer : MonoBehaviour
{
	private int frameCount = 0;
	private bool hasUnloaded=false;
	private bool done=false;
	
	public int bufferFrames=2;
	
	/// <summary>
	/// Runs two countdowns of bufferFrames frames each, then stops for good: the first ends by freeing unused
	/// assets, the second by logging what is still loaded. With the default of 2, the unload runs on the
	/// second Update and the log on the fourth. A value of zero or less trips each countdown on its first frame.
	/// </summary>
	void Update()
	{
		if ( done ) 
		{
			return;
		}
		
		frameCount++;
		if ( frameCount >= bufferFrames ) 
		{
			if ( !hasUnloaded ) 
			{
				hasUnloaded = true;
				frameCount = 0;
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			}
			else
			{
				done = true;
				PrintObjectStats();
			}
		}
	}
	
	private class TypeEntry
	{
		public System.Type type;
		public int count;
		
		public TypeEntry( System.Type typeIn, int countIn )
		{
			type = typeIn;
			count = countIn;
		}
	}
	
	/// <summary>
	/// Compares short type names only, so types that share a Name in different namespaces sort
	/// together but keep separate dictionary entries.
	/// </summary>
	private static int TypeEntrySort( TypeEntry a, TypeEntry b )
	{
		return string.Compare( a.type.Name, b.type.Name );
	}
	
	private void PrintObjectStats()
	{
		// This also returns loaded assets and hidden objects, so the counts can exceed what the
		// scene hierarchy shows.
		Object[] objs = Resources.FindObjectsOfTypeAll(typeof(Object));
		Dictionary<System.Type, TypeEntry> typeDict = new Dictionary<System.Type, TypeEntry>();
		
		foreach ( Object o in objs )
		{
			System.Type objType = o.GetType();
			if ( typeDict.ContainsKey( objType ) )
			{
				TypeEntry te = typeDict[objType];
				te.count++;
			}
			else
			{
				typeDict[objType] = new TypeEntry( objType, 1 );
			}
		}
		
		List<TypeEntry> values = new List<TypeEntry>();
		values.AddRange(typeDict.Values);
		
		values.Sort( TypeEntrySort );
		
		string output = string.Empty;
		
		foreach ( TypeEntry te in values )
		{
			output += (te.type.Name + " " + te.count + "\n");
		}
		GeneratedPlugin.DebugLog( output );
	}
}
