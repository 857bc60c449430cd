// Stands in for the game's native device plugin (PluginUtil): the answers come from this machine
// through .NET; phone-only queries answer as a machine that is neither iOS nor carries other apps.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

public static class PluginUtil
{
	/// <summary>Free space, in whole megabytes, on the drive that holds the saved data.</summary>
	public static long AvailableStorageMB
	{
		get
		{
			string path = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return DriveInfo.GetDrives().Where(d => path.StartsWith(d.Name.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)).MaxBy(d => d.Name.Length).AvailableFreeSpace / 1024L / 1024L;
		}
	}

	public static string GetAppVersionName()
	{
		return Application.version;
	}

	public static string GetAppliName()
	{
		return Application.identifier;
	}

	/// <summary>Bytes of memory still available to this process.</summary>
	public static long GetHeapAvailableSize()
	{
		GCMemoryInfo info = GC.GetGCMemoryInfo();
		return Math.Max(0L, info.TotalAvailableMemoryBytes - info.MemoryLoadBytes);
	}

	/// <summary>The iOS version, or 0 when the platform is not iOS.</summary>
	public static float GetIOSSystemVersion()
	{
		return 0f;
	}

	/// <summary>True when no network interface is up.</summary>
	public static bool IsAirplaneModeOn()
	{
		return !NetworkInterface.GetIsNetworkAvailable();
	}

	/// <summary>No other phone apps are installed on this machine.</summary>
	public static bool IsInstalledApps(string packageName)
	{
		return false;
	}
}
