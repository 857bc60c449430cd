/// <summary>
/// 画面で使う定数 (文言のキー、プレハブのパス、オブジェクト名).
/// </summary>
public static class Const
{
	/// <summary>砦攻略の残り時間 (分, 秒) の書式.</summary>
	public const StringTable.TableData SIEGE_REST_TIME_COUNTDOWN_FRONT_LABEL = StringTable.TableData.SIEGE_REST_TIME_COUNTDOWN_FRONT_LABEL;

	/// <summary>リーグの査定ウィンドウのプレハブ.</summary>
	public const string LOADPATH_LEAGUEINSPECTIONWINDOW = "Window/League/LeagueInspectionWindow";
	public const string BTN_CLOSE_BUTTON = "CloseButton";
	public const string BTN_UPDATE_BUTTON = "UpdateButton";
	/// <summary>査定のバーの名前: 番号、これ、元の名前.</summary>
	public const string INSPECTION_BAR_SUFFIX = "_";
	/// <summary>文言の後ろの空白と、赤の色タグ (閉じは "[-]").</summary>
	public const string SPACE = " ";
	public const string RED = "[FF0000]";
}
