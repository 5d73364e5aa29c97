/*
 * Serializable holders describing a scene load (scene name, additive, async, progress) and, for
 * bundled scenes, the remote bundle that backs it.
 */
using System;
using System.IO;
using UnityEngine;

// just for debugging
[Serializable]
public class LevelLoadData {
	public bool additive;
	public bool async;
	public float loadProgress;

	public string scene = "";

	public LevelLoadData(string scene, bool additive, bool async) {
		this.scene = scene;
		this.additive = additive;
		this.async = async;
	}
}

[Serializable]
public class LevelBundleLoadData : LevelLoadData {
	public BundleData bundleData;

	public LevelBundleLoadData(BundleData bundleData, string scene, bool additive, bool async) : base(scene, additive, async) {
		this.bundleData = bundleData;
	}
}

[Serializable]
public class BundleData {
	public string url = "";

	// for cache check
	internal string filename = "";

	public float downloadProgress;

	public bool isDownloaded;

	public BundleType bundleType;

	public BundleData(string path) {
		// A path of "Levels/Forest.unity" gives filename "Forest" and a url ending in
		// "Forest.unity3d" under the build's remote bundle URL.
		filename = Path.GetFileNameWithoutExtension(path);
		url = MasterObject.build.remoteBundleURL + filename+".unity3d";
	}
}
