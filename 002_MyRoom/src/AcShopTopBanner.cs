using UnityEngine;

/// <summary>
/// AcShopTop のバナー情報クラス.
/// </summary>
public class AcShopTopBanner
{
	/// <summary>
	/// 画像のパス
	/// </summary>
	public string path;
	/// <summary>
	/// 画像のリビジョン番号
	/// </summary>
	public int img_rev;
	/// <summary>
	/// AcShopTopCategory.id
	/// </summary>
	public int category_id;
	/// <summary>
	/// ガシャかどうか
	/// </summary>
	public bool is_gacha;
	/// <summary>
	/// アイコンのID
	/// </summary>
	public int icon_id;
	/// <summary>
	/// 表示順
	/// </summary>
	public int disp_order;

	public AcShopTopBanner()
	{
		this.path = string.Empty;
		this.img_rev = 0;
		// The default category_id 0 is the same value as an AcShopTopCategory with the default id.
		this.category_id = 0;
		// A new banner counts as gacha unless the data sets is_gacha to false.
		this.is_gacha = true;
		this.icon_id = 0;
		this.disp_order = 0;
	}
}
