using UnityEngine;

/// <summary>
/// 画面上部の Category を保持するクラス
/// </summary>
public class AcShopTopCategory
{
	/// <summary>
	/// カテゴリ種別。
	/// AcShopTopWindow.AcShopCategoryそのまま.
	/// </summary>
	public byte id;
	/// <summary>
	/// 表示順
	/// </summary>
	public byte disp_order;
	/// <summary>
	/// アイコン画像のパス
	/// </summary>
	public string icon_path;
	/// <summary>
	/// アイコン画像のリビジョン番号
	/// </summary>
	public int icon_rev;
	/// <summary>
	/// ヘッダーのテキスト
	/// </summary>
	public string header_text;

	/// <summary>
	/// header_text is left null while icon_path starts empty, so callers must check header_text for
	/// null.
	/// </summary>
	public AcShopTopCategory()
	{
		id = 0;
		disp_order = 0;
		icon_path = string.Empty;
		icon_rev = 0;
	}
}
