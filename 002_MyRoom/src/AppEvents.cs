/// <summary>
/// アプリのイベント状態.
/// </summary>
public static class AppEvents
{
	/// <summary>アプリの操作が一時停止中 (その間は接続切れの再ログインを始めない).</summary>
	public static bool isPausedControll;
}
