/*
 * Reads purchase_code from a product purchase JSON response and maps it to a PurchaseResult value
 * with an exact string switch.
 */
using UnityEngine;

namespace PaidShop {
	//================================================================================
	// eMoneySupport用コミュニケーションデータ
	//================================================================================
	public class ProductPurchaseInfo
	{
		public string	purchase_code;			// コード
	
		//==========================================================================
		public ProductPurchaseInfo() {}
		//==========================================================================
		// データセット
		public void SetData(JSONObject json)
		{
			JSONObject buf		= null;

			buf	= json.GetField ("purchase_code");
			// An absent key leaves purchase_code unchanged, which is null on a new instance.
			if (buf != null)
				purchase_code	= buf.str;
		}

		// 購入結果判定
		public PurchaseResult GetPurchaseResult()
		{
			// A null or unlisted code returns Non, the same as any unrecognised string.
			switch (purchase_code)
			{
				case "PurchaseOk"					: return PurchaseResult.PurchaseOk;						// 購入成功
				case "ErrProductShopSaleNot"		: return PurchaseResult.SaleNot;						// イベント開始までお待ちください
				case "PointShortage"				: return PurchaseResult.PointShortage;					// コイン不足
				case "PurchaseLimitOver"			: return PurchaseResult.PurchaseLimitOver;				// 購入限度額を超えています。
				case "ErrProductShopFail"			: return PurchaseResult.Fail;							// 商品購入処理に失敗
				default								: return PurchaseResult.Non;							// 何かすごくエラー;
			}
		}


		public enum PurchaseResult
		{
			/// <summary>
			/// Values run from 1 (PurchaseOk) to 6 (Non). These numbers differ from
			/// GachaPurchaseInfo.PurchaseResult, so the two enums must not be cast to each other.
			/// </summary>
			PurchaseOk = 1,					// 購入成功
			SaleNot,						// イベント開始までお待ちください
			PointShortage,					// コイン不足
			PurchaseLimitOver,				// 購入限度額を超えています。
			Fail,							// 商品購入処理に失敗
			Non,							// 何かすごくエラー;
		};
		
	}
}
