/*
 * Turns a gacha purchase response into public fields plus a list of obtained prizes, then maps the
 * stored purchase_code string to a PurchaseResult value. The JSON overload of SetData fills most
 * fields. The GameGachaDoResponse overload sets only purchase_code and gacha_prize. Both overloads
 * append to gacha_prize instead of replacing it, so reusing one instance collects prizes from
 * every call. GetPurchaseResult reads only purchase_code, so call it after SetData.
 */
using UnityEngine;
using System.Collections.Generic;


namespace PaidShop
{
	public class GachaPurchaseInfo
	{
		public string						purchase_code;				// 購入不可ガチャ購入時のレスポンス
		public int							gacha_id;					// ガチャID
		public string						name;						// ガチャ名称
		public string						category;					// カテゴリ
		public List<GachaProductObtain>		gacha_prize				// ガチャ商品取得情報
												= new List<GachaProductObtain>();
		public int							revolving;					// 重ね
		public int							coin_remaining;				// ガチャ購入後の残りコイン数	
		public int							gacha_ticket_remaining;		// ガチャ購入後の残りガチャチケット数
		public int							gacha_price;				// ガチャ購入に支払ったコイン数
		public int							gacha_ticket_price;			// ガチャ購入に支払ったガチャチケット数
		public int							purchase_price;				// ガチャ購入に支払った金額（除税）
		public int							purchase_gacha_ticket;		// ガチャ購入に支払ったガチャチケット枚数
		public string						purchase_datetime;			// ガチャ購入日時

		//==========================================================================
		public GachaPurchaseInfo() {}
		//===============================================================

		public void SetData (JSONObject json)
		{
			// Each key is looked up on its own, and an absent key leaves its field at its previous
			// value, which is 0 or null on a new instance.
			JSONObject buf		= null;

			buf	= json.GetField("purchase_code");
			if (buf != null)
			    		purchase_code			= buf.str;

			// The gacha ID comes from the key "id". Numeric values are read from buf.n and
			// truncated by the int cast.
			buf	= json.GetField("id");
			if (buf != null)
						gacha_id				= (int)buf.n;

			// Replacing "+" with "%20" before unescaping makes form-style pluses decode to spaces,
			// so "Summer+Gacha%21" becomes "Summer Gacha!". Only name is then passed through
			// PaidShopUtil.EnterReplace; category is not.
			buf	= json.GetField("name");
			if (buf != null)
			    name            				= PaidShopUtil.EnterReplace( System.Uri.UnescapeDataString(	// %20→空白、戻してAutoCR＆改行チェック
                								buf.str.Replace("+", "%20")));
    		buf	= json.GetField("category");
			if (buf != null)
			    				category		= System.Uri.UnescapeDataString(
                								buf.str.Replace("+", "%20"));

			buf	= json.GetField("revolving");
			if (buf != null)
				    			revolving		= (int)buf.n;

			buf	= json.GetField("gacha_price");
			if (buf != null)
						gacha_price				= (int)buf.n;

			buf	= json.GetField("gacha_ticket_price");
			if (buf != null)
						gacha_ticket_price		= (int)buf.n;

			buf	= json.GetField("purchase_price");
			if (buf != null)
						purchase_price			= (int)buf.n;

			buf	= json.GetField("purchase_gacha_ticket");
			if (buf != null)
						purchase_gacha_ticket	= (int)buf.n;

			buf	= json.GetField("gacha_prize");
			if (buf != null)
			{
				// buf.list is treated as an array. Each element is parsed by
				// GachaProductObtain.SetData and appended in response order.
				int		len_gacha_prize					= buf.list.Count;			// 景品枚数
				for (int i = 0; i < len_gacha_prize; ++i)
				{
					JSONObject one_prize				= buf.list[i];
					GachaProductObtain	gacha_item 		= new GachaProductObtain();	// ガチャ商品
					gacha_item.SetData(one_prize);
					gacha_prize.Add(gacha_item);									// ガチャ商品を追加
				}
			}
			
			buf	= json.GetField("coin_remaining");
			if (buf != null)
						coin_remaining				= (int)buf.n;

			buf	= json.GetField("gacha_ticket_remaining");
			if (buf != null)
						gacha_ticket_remaining		= (int)buf.n;

			// The timestamp is read from the key "datetime" and kept as the raw string, not
			// parsed.
			buf	= json.GetField("datetime");
			if (buf != null)
						purchase_datetime			= buf.str;

		}

		// ガチャ大社de回す
		public void SetData (GameGachaDoResponse packet)
		{
			// ★★★★★事態が事態なので決め打ち対応にしてしまいます。まだ無料ガチャと混在したせいか、チケット、コインの引数が無い
			if (packet.result == ServerApiResult.GAMEAPIRESULT_GACHA_PURCHASE_LIMIT_OVER)
			{
				// Only GAMEAPIRESULT_GACHA_PURCHASE_LIMIT_OVER is told apart. Any other result
				// stores "ErrGachaFail", so GetPurchaseResult then returns Fail. Coin and ticket
				// fields are not touched here.
				this.purchase_code = "PurchaseLimitOver";
			}
			else
			{
				this.purchase_code = "ErrGachaFail";
			}

			// 獲得商品	
			for(int pp=0; pp < packet.gain_item_infoS.Length; ++pp){
				GameGachaDoResponse.GainItemInfo	one_item = packet.gain_item_infoS[pp];
				// Each entry is expanded into one GachaProductObtain per unit of amount. For
				// example, amount 3 adds three entries, and amount 0 or less adds none.
				for(int nn=0; nn<one_item.amount; ++nn){
					GachaProductObtain gacha_item 		= new GachaProductObtain();	// ガチャ商品
					gacha_item.SetData(one_item);
					gacha_prize.Add(gacha_item);									// ガチャ商品を追加
				}
			}
			// Pets are appended after all items, so gacha_prize lists items first and then pets.
			for(int pp=0; pp<packet.gain_pet_infoS.Length; ++pp){
				GameGachaDoResponse.GainPetInfo	one_item = packet.gain_pet_infoS[pp];
				for(int nn=0; nn<one_item.amount; ++nn){
					GachaProductObtain gacha_item 		= new GachaProductObtain();	// ガチャ商品
					gacha_item.SetData(one_item);
					gacha_prize.Add(gacha_item);									// ガチャ商品を追加
				}
			}

		}

		// ガチャ購入エラーコード判定
		public PurchaseResult GetPurchaseResult()
		{
			// Matching is exact and case-sensitive. A null or unrecognised code falls to default
			// and returns Non.
			switch(purchase_code)
			{
			case  "PurchaseOk"				: return PurchaseResult.PurchaseOk;				// 購入成功
			case  "ErrGachaSaleNot"			: return PurchaseResult.SaleNot;				// ガチャ連打でお金のやりとりはできていない
			case  "PointShortage"			: return PurchaseResult.PointShortage;			// コイン不足
			case  "GachaTicketNot"			: return PurchaseResult.GachaTicketNot;			// ガチャ配布チケットが足りない
			case  "GachaTicketShortage"		: return PurchaseResult.GachaTicketShortage;	// ガチャ購入用チケット不足
			case  "FreeGachaNonExecutable"	: return PurchaseResult.FreeGachaNonExecutable;	// 無料ガチャの本日の回数上限に達しています。日付が変わるまでしばらくお待ちください。
			case  "FreeGachaNot"			: return PurchaseResult.FreeGachaNot;			// 無料ガチャは引けません
			case  "ErrGachaProductShortage"	: return PurchaseResult.GetProductImpossible;	// 在庫切れなどで払い出し不可の商品
			case  "PurchaseLimitOver"		: return PurchaseResult.PurchaseLimitOver;		// 購入限度額を超えています。
			case  "AccessDeniedIpAddress"	: return PurchaseResult.IpAddressBlocked;		// 国外IPアドレスでのアクセスです
			case  "ErrGachaFail"			: return PurchaseResult.Fail;					// ガチャ処理に失敗
			default							: return PurchaseResult.Non;					// 何かすごくエラー;
			}
		}

		// ガチャ購入エラーコード
		public enum PurchaseResult
		{
			/// <summary>
			/// Numbering starts at 1, so the members run from PurchaseOk = 1 to Non = 12, and
			/// default(PurchaseResult), which is 0, is not a named member.
			/// </summary>
			PurchaseOk = 1,					// 購入成功
			SaleNot,						// ガチャ連打でお金のやりとりはできていない
			PointShortage,					// コイン不足
			GachaTicketNot,					// ガチャ配布チケットが足りない
			GachaTicketShortage,			// ガチャ購入用チケット不足
			FreeGachaNonExecutable,			// 無料ガチャの本日の回数上限に達しています。日付が変わるまでしばらくお待ちください。
			FreeGachaNot,					// 無料ガチャは引けません
			GetProductImpossible,			// 在庫切れなどで払い出し不可の商品
			PurchaseLimitOver,				// 購入限度額を超えています。
			IpAddressBlocked,				// 国外IPアドレスでのアクセスです
			Fail,							// ガチャ処理に失敗
			Non,							// 何かすごくエラー;
			
		};

	}
}
