// Stand-in for the community EncryptedPlayerPrefs script: PlayerPrefs strings kept with an MD5
// check value, so a value edited by hand reads as empty.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	const string privateKey = "snow";

	public static string Md5(string s)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(key + "_md5", Md5(key + value + privateKey));
	}

	public static string GetString(string key)
	{
		string value = PlayerPrefs.GetString(key, string.Empty);
		return (PlayerPrefs.GetString(key + "_md5", string.Empty) == Md5(key + value + privateKey)) ? value : string.Empty;
	}
}
