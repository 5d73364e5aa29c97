/*
 * Parses a text directory listing into bundle descriptions and keeps several lookups in step:
 * bundle names in insertion order, bundles by name, the first bundle seen for each asset name, and
 * asset paths keyed by lowercased asset name. LoadDirectory clears all state, then walks the
 * lines: a "name: version" header switches the current bundle, and each plain line is added to
 * that bundle through AddAssetToBundle. SetBundle and RemoveBundle later edit bundles, bundleList
 * and bundleNames together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BundleDirectory
{	
	/// <summary>
	/// Floor for bundle versions; Clear resets it to 0, so a "base version" header only affects
	/// bundle headers that follow it.
	/// </summary>
	public int baseVersion;
	
	public List<string>					bundleNames = new List<string>();
	public List<string>					levelNames = new List<string>();
	public Dictionary<string, BundleDescription> 	bundles = new Dictionary<string, BundleDescription>();
	/// <summary>
	/// Keyed by file name without extension, in its original case, and holds the first bundle that
	/// listed that name.
	/// </summary>
	public Dictionary<string, BundleDescription> 	bundlesByAsset = new Dictionary<string, BundleDescription>();
	public Dictionary<string, string>		AssetsDirsByAssetName = new Dictionary<string, string>();		// asset path by lowercased asset name
	public List<BundleDescription>			bundleList = new List<BundleDescription>();

	
	/// <summary>
	/// Example: lines "base version: 3", "ui: 2" and "Assets/Icons/Star.png" set baseVersion to 3,
	/// give bundle ui version 3 because 2 is not above the base, and add Star.png under the name
	/// Star.
	/// </summary>
	public void LoadDirectory(string contents, 				// text contents of directory file
							  	bool forEditor)
	{
		Clear();
		
		string[]	assets = contents.Split('\n');
		string		curBundle = string.Empty;
		int			curBundleVersion = baseVersion;
		
		foreach (string assetLine in assets)
		{
			string	workLine = assetLine;
			string	bundleName;
			int		lineVersion;
			
			workLine = workLine.Trim();
			
			// Any line containing a colon is a header; an empty or non-numeric suffix falls back
			// to the current baseVersion.
			int pos = workLine.IndexOf(':');
			if (pos > -1)
			{
				bundleName = workLine.Substring(0, pos).TrimEnd(new char[] {' ', '\t'});
				lineVersion = baseVersion;

				string	suffix = workLine.Substring(pos + 1).TrimStart(new char[] {' ', '\t'});
				if (suffix != string.Empty)
				{
					if (!int.TryParse(suffix, out lineVersion))
						lineVersion = baseVersion;				// ignore non-numeric suffixes
				}
				
				if (bundleName == "base version")
				{
					// change baseVersion
					baseVersion = lineVersion;
				}
				else
				{
					curBundle = bundleName;
					// The version is fixed when the header is read, so a later "base version" line
					// does not raise bundles declared before it.
					if (lineVersion > baseVersion)
						curBundleVersion = lineVersion;
					else
						curBundleVersion = baseVersion;
				}
			}
			else
			{
				if (workLine == string.Empty)
					continue;
				
				// Asset lines that come before any bundle header are skipped with a warning.
				if (curBundle == string.Empty)
				{
					GeneratedPlugin.DebugLogWarning("no asset bundles specified yet!  not bundling asset '" + workLine + "'.");
				}
				else
				{
					AddAssetToBundle(curBundle, workLine, curBundleVersion, forEditor);
				}
			}
		}
	}
	
	public void Clear()
	{
		bundleNames = new List<string>();
		levelNames = new List<string>();
		bundles = new Dictionary<string, BundleDescription>();
		bundlesByAsset = new Dictionary<string, BundleDescription>();
		AssetsDirsByAssetName = new Dictionary<string, string>();
		bundleList = new List<BundleDescription>();
		baseVersion = 0;
	}
	
	/// <summary>
	/// Yields bundles in bundleNames order; a name without an entry in bundles makes the dictionary
	/// indexer throw.
	/// </summary>
	public IEnumerable<BundleDescription>	AllBundles()
	{
		foreach (string name in bundleNames)
			yield return bundles[name];
	}
	
	public IEnumerable<BundleDescription>	LevelBundles()
	{
		foreach (string name in levelNames)
			yield return bundles[name];
	}
	
	/// <summary>
	/// Builds a fresh description from the given assets and replaces any existing one, keeping its
	/// position in bundleList.
	/// </summary>
	public void	SetBundle(string bundle, List<string> assets, bool keepOrigVerNum)
	{
		if (bundle == "levels")
		{
			GeneratedPlugin.DebugLogWarning("can't setbundle on levels!");
			return;
		}
		
		BundleDescription		set = new BundleDescription(bundle);
		foreach (string asset in assets)
			set.AddAsset(asset, TrimToFilename(asset));
		
		bundles[bundle] = set;
		
		bool	found = false;
		for (int i = 0; i < bundleList.Count; i++)
		{
			if (bundleList[i].name == bundle)
			{
				bundleList[i] = set;
				found = true;
			}
		}
		
		if (!found)
			bundleList.Add(set);
		
		if (!bundleNames.Contains(bundle))
			bundleNames.Add(bundle);
	}
	
	public void	RemoveBundle(string name)
	{
		if (name == "levels")
			return;
		
		// The indexer throws KeyNotFoundException if no bundle has this name.
		BundleDescription	bundle = bundles[name];
		bundles.Remove(name);
		bundleList.Remove(bundle);
		bundleNames.Remove(name);
	}
	
	public static string TrimToFilename(string path)
	{
		// With no slash, LastIndexOfAny gives -1, so the whole string is kept;
		// "Assets/UI/Star.icon.png" becomes "Star.icon" because only the last dot is cut.
		int slashIndex = path.LastIndexOfAny(new char[]{ '/', '\\' } );
		string filename = path.Substring(slashIndex + 1);
		int dotIndex = filename.LastIndexOf('.');
		if (dotIndex < 0)
			return filename;
		filename = filename.Substring(0, dotIndex);
		return filename;
	}
	
	public void AddAssetToBundle(string bundle, string assetpath, int version, bool forEditor)
	{
		string assetname = TrimToFilename(assetpath);
		
		// these bundles are not handled here
		if (bundle == "player levels" || bundle == "levels" || bundle == "music")
			return;
		
		BundleDescription desc;
		bool foundBundle = bundles.TryGetValue(bundle, out desc);
	
		if (!foundBundle)
		{
			desc = new BundleDescription(bundle);
			bundleNames.Add(bundle);
			bundles.Add(bundle, desc);
			bundleList.Add(desc);
		}
		
		// check for assets in multiple bundles
		if (bundlesByAsset.ContainsKey(assetname))
		{
			bool	ignore = false;
			if (BundleManager.instance)
				ignore = BundleManager.instance.ignoreDuplicateAssetWarning;
			if (!ignore)
			{
			}
		}
		else
			bundlesByAsset.Add(assetname, desc);
		
		desc.AddAsset(assetpath, assetname);

		
		// map asset names to paths, an error if one name has more than one path
		if (AssetsDirsByAssetName.ContainsKey(assetname.ToLower())
			&& !string.Equals(AssetsDirsByAssetName[assetname.ToLower()].ToLower(), assetpath.ToLower()))
		{
			GeneratedPlugin.DebugLogError("conflicting assets with name " + assetname + " " + AssetsDirsByAssetName[assetname.ToLower()] + " " + assetpath);
		}
		AssetsDirsByAssetName[assetname.ToLower()] = assetpath;
	}
}
