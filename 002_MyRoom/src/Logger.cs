/*
 * Logs errors and warnings with the current call stack appended after a newline.
 */
using UnityEngine;

/// <summary>
/// 呼び出し元の履歴を付けてログに出す.
/// </summary>
public static class Logger
{
	public static void ErrorWithTrace(string message)
	{
		Debug.LogError(message + "\n" + System.Environment.StackTrace);
	}

	public static void WarnWithTrace(string message)
	{
		Debug.LogWarning(message + "\n" + System.Environment.StackTrace);
	}
}
