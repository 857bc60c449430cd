using UnityEngine;

/// <summary>
/// Values kept on this device between sessions, in PlayerPrefs.
/// </summary>
public static class CommonProperties
{
	/// <summary>
	/// The version of the cached copy of resourcePath, or 0 when none is recorded. It is kept under
	/// the resource path itself, the key AssetBundleManager reads.
	/// </summary>
	public static int CacheBinaryVersion(string resourcePath)
	{
		return PlayerPrefs.GetInt(resourcePath);
	}

	/// <summary>Records the version of the copy of resourcePath just written to the cache.</summary>
	public static void SetCacheBinaryVersion(string resourcePath, int version)
	{
		PlayerPrefs.SetInt(resourcePath, version);
		PlayerPrefs.Save();
	}
}
