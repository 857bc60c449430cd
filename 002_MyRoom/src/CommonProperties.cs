using UnityEngine;

/// <summary>
/// Values kept on this device between sessions, in PlayerPrefs.
/// </summary>
public static class CommonProperties
{
	private const string CACHE_BINARY_VERSION = "CacheBinaryVersion.";

	/// <summary>The version of the cached copy of resourcePath, or -1 when none is recorded.</summary>
	public static int CacheBinaryVersion(string resourcePath)
	{
		return PlayerPrefs.GetInt(CACHE_BINARY_VERSION + resourcePath, -1);
	}

	/// <summary>Records the version of the copy of resourcePath just written to the cache.</summary>
	public static void SetCacheBinaryVersion(string resourcePath, int version)
	{
		PlayerPrefs.SetInt(CACHE_BINARY_VERSION + resourcePath, version);
		PlayerPrefs.Save();
	}
}
