/// <summary>
/// ログインボーナスのプレハブのパスと、追加ダウンロードするバンドルの置き場所.
/// </summary>
public static class Def
{
	/// <summary>追加ダウンロードするバンドルのルート (リソースサーバ上のフォルダ).</summary>
	public const string BundleRootPath = "AssetBundles";
	/// <summary>フィールドの背景 (空の球) の標準テクスチャ名.</summary>
	public const string TextureSphereStandard = "TextureSphereStandard";

	/// <summary>
	/// Both are relative paths in the CommonUI/Bonus folder with no file extension; change both if
	/// that folder moves.
	/// </summary>
	public const string CommonUI_Bonus_ScrollBar = "CommonUI/Bonus/ScrollBar";
	public const string GAMEOBJECT_LOGIN_BONUS_TOTAL_CHIP_PREFAB = "CommonUI/Bonus/LoginBonusTotalChip";
}
