/// <summary>
/// リソースのパス.
/// </summary>
public static class ResourcePath
{
	/// <summary>UI を置くルート.</summary>
	public const string UiPath = GameConstants.UI_ROOT_PATH;

	/// <summary>UI のプレハブ (フォルダ m の下の名前).</summary>
	public static class UiPrefab
	{
		/// <summary>フォルダ (Resources の直下).</summary>
		public const string m = "";
		/// <summary>トレードメニュー.</summary>
		public const string TradeMenuWindow = "TradeMenuWindow";
	}
}
