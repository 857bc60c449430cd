/// <summary>
/// 画面が読むプレハブのパスと、作るアトラスの名前の部品.
/// </summary>
public static class PATH
{
	/// <summary>AC ショップの画面のプレハブのフォルダ.</summary>
	public const string ACSHOP_RENEWAL_POPUP = "AcShop/";
	/// <summary>Web から取ったバナー画像のアトラス名に付ける印.</summary>
	public const string API_REQUEST_PATH = "_api";
	/// <summary>キャンペーン応募のバーのプレハブ.</summary>
	public const string CAMPAIGN_APPLY_BAR = "Prefab_UI/Campaign/CampaignApplyBar";
}
