/*
 * Holds shop top settings and finds a category by kind with a linear scan that returns the first
 * matching entry, or null.
 */
using UnityEngine;

/// <summary>
/// acShopTopApi の結果として設定データが保持されるクラス
/// </summary>
public class AcShopSetting
{
	public string course_icon_path;
	public string[] notice;
	public AcShopTopCategory[] categories;
	public AcShopTopBanner[] banner;

	public AcShopSetting(){}

	/// <summary>
	/// 引数のカテゴリ種別に対応するAcShopTopCategoryを返します
	/// 存在しない場合はnull
	/// </summary>
	/// <param name="cate_id">カテゴリ種別</param>
	public AcShopTopCategory GetAcShopTopCategory(AcShopTopWindow.AcShopCategory cate_id)
	{
		AcShopTopCategory ret_cate = null;
		// A null categories array gives null instead of throwing.
		if (categories != null)
		{
			for (int i = 0; i < categories.Length; i++)
			{
				AcShopTopCategory cate = categories[i];
				// Null entries are skipped, and the kind is cast to byte to match the byte id.
				if (cate != null && cate.id == (byte)cate_id)
				{
					ret_cate = cate;
					break;
				}
			}
		}
		return ret_cate;
	}
}
