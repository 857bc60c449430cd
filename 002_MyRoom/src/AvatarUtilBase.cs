/// <summary>
/// アバター表示の共通処理の基底.
/// </summary>
public class AvatarUtilBase
{
	/// <summary>アバターを作る時の画質. 低いほど軽いモデルを使う.</summary>
	public enum GraphicsQualityType
	{
		INVALID = -1,
		low,
		MIDLOW,
		middle,
		high,
		ULTRA,
	}
}
