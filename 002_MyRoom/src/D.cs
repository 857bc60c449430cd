using UnityEngine;

/// <summary>
/// ログ出力 (ResourceDownload の確認処理が使う).
/// </summary>
public static class D
{
	public static void debug(string message)
	{
		Debug.Log(message);
	}

	public static void error(string message)
	{
		Debug.LogError(message);
	}
}
