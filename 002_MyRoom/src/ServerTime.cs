using System;

/// <summary>
/// サーバーの今の時刻. ServerTimeManager の見積もり (サーバーの時刻に経った秒を足したもの)、まだ無いときは端末の UTC.
/// </summary>
public static class ServerTime
{
	public static DateTime UtcNow
	{
		get { return SceneManager.serverTimeManager != null ? SceneManager.serverTimeManager.EmulationTime : DateTime.UtcNow; }
	}
}
