/// <summary>
/// 画面で共通に使うデータ.
/// </summary>
public static class GameData
{
	/// <summary>バーの背景のスプライト名: 先頭が通常, 最後が選択中.</summary>
	public static readonly string[] UiMat2_Sprite = { "UiMat2_bar", "UiMat2_bar_select" };
}
