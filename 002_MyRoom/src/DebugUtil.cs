using UnityEngine;

/// <summary>
/// 開発用のログ出力.
/// </summary>
public static class DebugUtil
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
