/// <summary>
/// 押すと絵が切り替わるボタン.
/// </summary>
public static class SwitchSpriteChange
{
	/// <summary>ボタンのオブジェクト名 (名前の文字列がそのままオブジェクト名).</summary>
	public enum ObjectName
	{
		Closebutton,
		Ruleinfobutton,
		Watchingbutton,
		Entrybutton,
	}
}
