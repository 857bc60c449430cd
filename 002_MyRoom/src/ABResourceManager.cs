/// <summary>
/// アセットバンドルのリソースのパス (バンドルごと).
/// </summary>
public static class ABResourceManager
{
	/// <summary>hub バンドルのリソース.</summary>
	public static class hub
	{
		/// <summary>WvW のログアウト (退出) ダイアログ.</summary>
		public const string wvw_exit_dialog_component = "WvW/WvWExitDialog";
	}
}
