/// <summary>
/// ボタンのオブジェクト名 (押されたボタンをこの名前で見分ける).
/// </summary>
public static class ButtonEventName
{
	/// <summary>
	/// Each value must equal the button object's name, since presses are matched by name.
	/// </summary>
	public const string BonusMissionBarName = "BonusMissionBar";
	public const string MapBackButtonName = "MapBackButton";
	public const string OkButtonName = "OkButton";
}
