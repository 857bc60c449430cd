/// <summary>
/// UI プレハブのリソースパス.
/// </summary>
public static class R
{
	/// <summary>
	/// Values are plain strings that no compile step checks, so a moved or renamed prefab needs its
	/// path changed here as well.
	/// </summary>
	public const string ui_yes_no_with_multi_message = "ui/ui_yes_no_with_multi_message";
	public const string ui_continuously_create_window = "ui/ui_continuously_create_window";

	/// <summary>CreateUi で読み込む画面.</summary>
	public static class LoadUi
	{
		public const string TOTALPOINTRANKINGSELECTDUNGEON = "ui/TotalPointRankingSelectDungeon";
	}
}
