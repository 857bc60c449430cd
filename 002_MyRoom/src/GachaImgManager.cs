/// <summary>
/// ガチャ画像のキャッシュと取得先.
/// </summary>
public static class GachaImgManager
{
	/// <summary>ダウンロード中の画像を置くフォルダ (言語のフォルダの下).</summary>
	public const string IMG_CHACHE_TEMP_PATH = "temp";
	/// <summary>画像の URL: リソースのホスト, 言語の末尾英字, 画像のパス.</summary>
	public const string REMOTE_IMG_PATH = "{0}/gacha/{1}/{2}";
}
