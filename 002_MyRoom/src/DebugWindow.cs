using UnityEngine;

/// <summary>
/// 開発用のログ窓. 窓のプレハブは無いので、書いた行はログに出す.
/// </summary>
public static class DebugWindow
{
	public static void LogWindow(string message)
	{
		Debug.Log("[DebugWindow] " + message);
	}
}
