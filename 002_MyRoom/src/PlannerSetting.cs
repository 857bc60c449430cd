/*
 * Holds planner settings as plain public fields: a shared static instance, two flags, a web-stream
 * URL with start and end dates, and per-platform visibility switches.
 */
using System;

/// <summary>
/// 起動時にダウンロードする企画設定(XML). CommonUtil.DownloadPlannerSettingXml が読み込んで instance に置く.
/// </summary>
public class PlannerSetting
{
	/// <summary>ゲーム内 Web 配信の URL と公開期間.</summary>
	public class InGameWebStream
	{
		public string url;
		public DateTime startDate;
		public DateTime endDate;
	}

	/// <summary>端末ごとの表示の有無.</summary>
	public class PlatformVisible
	{
		public bool Android;
		public bool IOS;
		public bool Windows;
	}

	/// <summary>
	/// Starts with defaults, so flags read false and the nested objects are non-null until this
	/// instance is replaced.
	/// </summary>
	public static PlannerSetting instance = new PlannerSetting();

	public bool isWvWASFMode;
	public bool enableInternationalServer;
	public InGameWebStream inGameWebStream = new InGameWebStream();
	public PlatformVisible visibleSyvoDexNPC = new PlatformVisible();
}
