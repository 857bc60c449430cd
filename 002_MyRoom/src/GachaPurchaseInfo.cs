/*
 * Reads a gacha purchase response from a JSONObject into public fields, then turns the returned
 * purchase code into a PurchaseResult. SetData copies each field only when its key is present, so
 * missing keys leave earlier values in place. Text fields get a substring replacement before URL
 * unescaping, and each prize entry is passed to its own GachaProductObtain.SetData.
 * GetPurchaseResult needs purchase_code from SetData and fills a shared static lookup table on
 * first use.
 */
using System;
using System.Collections.Generic;

public class GachaPurchaseInfo
{ 
	public string purchase_code;
	public int gacha_id;
	public string name;
	public string category;
	public int revolving;
	public int coin_remaining;
	public int gacha_ticket_remaining;
	public int gacha_price;
	public int gacha_ticket_price;
	public int purchase_price;
	public int purchase_gacha_ticket;
	public string purchase_datetime;
	public GachaProductObtain[] gacha_prize;

	public void SetData(JSONObject json)
	{
		JSONObject obj = null;

		// Each key comes from a Module call. GetField returning null skips the assignment, so the
		// field keeps whatever value it already had.
		obj = json.GetField(Module.gxm<string>(479867991u));
		if(obj != null)
		{
			purchase_code = obj.str;
		}
		obj = json.GetField(Module.gxn<string>(1359799533u));
		if(obj != null)
		{			
			// Numbers are read from obj.n and cast to int, so any fractional part is dropped.
			gacha_id = (int)obj.n;
		}
		obj = json.GetField(Module.gxm<string>(4290382919u));
		if(obj != null)
		{
			// Replacement runs before Uri.UnescapeDataString, and GachaWindowManager.EnterReplace
			// then processes the unescaped text.
			name = obj.str.Replace(Module.gxo<string>(1582555752u), Module.gxn<string>(3752108682u));
			name = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(name));
		}
		obj = json.GetField(Module.gxo<string>(4150313800u));
		if(obj != null)
		{
			// Same replace-then-unescape order as name, but without the EnterReplace step.
			category = obj.str.Replace(Module.gxl<string>(759039039u), Module.gxn<string>(3752108682u));
			category = Uri.UnescapeDataString(category);
		}
		obj = json.GetField(Module.gxm<string>(3337754187u));
		if(obj != null)
		{
			revolving = (int)obj.n;
		}
		obj = json.GetField(Module.gxn<string>(1222093299u));
		if(obj != null)
		{
			coin_remaining = (int)obj.n;
		}
		obj = json.GetField(Module.gxl<string>(802657186u));
		if(obj != null)
		{
			gacha_ticket_remaining = (int)obj.n;
		}
		obj = json.GetField(Module.gxn<string>(1581840286u));
		if(obj != null)
		{
			gacha_price = (int)obj.n;
		}
		obj = json.GetField(Module.gxo<string>(1527779474u));
		if(obj != null)
		{
			gacha_ticket_price = (int)obj.n;
		}
		obj = json.GetField(Module.gxl<string>(1500908076u));
		if(obj != null)
		{
			purchase_price = (int)obj.n;
		}
		obj = json.GetField(Module.gxm<string>(2423901589u));
		if(obj != null)
		{
			purchase_gacha_ticket = (int)obj.n;
		}
		obj = json.GetField(Module.gxl<string>(1225855281u));
		if(obj != null)
		{
			purchase_datetime = obj.str;
		}
		obj = json.GetField(Module.gxn<string>(1170131693u));
		if(obj != null)
		{
			JSONObject json_items;
			int array_cnt;
			// The array length follows the JSON list, so an empty list gives a zero-length array
			// rather than null. Each element gets a fresh GachaProductObtain.
			array_cnt = obj.list.Count;
			gacha_prize = new GachaProductObtain[array_cnt];
			for(int i = 0; i < array_cnt; i++)
			{			
				json_items = obj.list[i];
				gacha_prize[i] = new GachaProductObtain();
				gacha_prize[i].SetData(json_items);
			}
		}		
	}


	/// <summary>
	/// Values start at 1. Non is the only value that no server code maps to.
	/// </summary>
	public enum PurchaseResult
	{
		PurchaseOk = 1,				// 正常に購入できました。
			SaleNot = 2,					// 指定の開始日前のガチャです。
			PointShortage = 3,			// ポイントが不足しています。
			GachaTicketNot = 4,			// ガチャチケットがありません。
			GachaTicketShortage = 5,	// ガチャチケットが不足しています。
			FreeGachaNonExecutable = 6,	// 配布ガチャが実行できません。（端末許可数以上の実行数になる。）
			FreeGachaNot = 7,			// 配布ガチャがまだ実行可能になっていない。
			GetProductImpossible = 8,	// 配布ガチャの場合、商品獲得失敗はない
			PurchaseLimitOver = 9,		// 回数制限に達しています。
			IpAddressBlocked = 10,		// IPブロックしているので購入できない。
			Fail = 11,					// 失敗しました。
			Non = 12,					// 結果なし。						
	}

	/// <summary>
	/// Shared by all instances. It is built once, on the first GetPurchaseResult call with a
	/// non-null code, and never rebuilt.
	/// </summary>
	static Dictionary<string, int> s_DicPurchaseResult = null;

	public PurchaseResult GetPurchaseResult()
	{
		// If SetData found no purchase code, the result is Non rather than Fail.
		if( null == purchase_code )
		{
			return PurchaseResult.Non;
		}

		if( null == s_DicPurchaseResult )
		{
			// Eleven codes map to every enum value except Non, matching the capacity passed to the
			// constructor.
			s_DicPurchaseResult = new Dictionary<string, int>(11)
			{
				{Module.gxp<string>(2565634991u), (int)PurchaseResult.PurchaseOk},
				{Module.gxp<string>(1429100620u), (int)PurchaseResult.SaleNot},
				{Module.gxl<string>(1478423867u), (int)PurchaseResult.PointShortage},
				{Module.gxm<string>(2485893542u), (int)PurchaseResult.GachaTicketShortage},
				{Module.gxm<string>(2954069906u), (int)PurchaseResult.PurchaseLimitOver},
				{Module.gxn<string>(2765004459u), (int)PurchaseResult.FreeGachaNonExecutable},
				{Module.gxl<string>(696883629u), (int)PurchaseResult.FreeGachaNot},
				{Module.gxo<string>(2252907403u), (int)PurchaseResult.GetProductImpossible},
				{Module.gxp<string>(406009622u), (int)PurchaseResult.IpAddressBlocked},
				{Module.gxl<string>(2558747513u), (int)PurchaseResult.Fail},
				{Module.gxp<string>(2692473790u), (int)PurchaseResult.GachaTicketNot},
			};
		}

		int status;

		// A code missing from the table gives Non, not Fail.
		if( !s_DicPurchaseResult.TryGetValue(purchase_code, out status))
		{
			return PurchaseResult.Non;
		}

		// Each mapped value is returned as itself. For example, a code mapped to 3 returns
		// PointShortage. Only Fail reaches the final return, which yields Fail anyway.
		switch( (PurchaseResult)status)
		{
		case PurchaseResult.PurchaseOk:
			return PurchaseResult.PurchaseOk;
		case PurchaseResult.SaleNot:
			return PurchaseResult.SaleNot;
		case PurchaseResult.PointShortage:
			return PurchaseResult.PointShortage;
		case PurchaseResult.GachaTicketNot:
			return PurchaseResult.GachaTicketNot;
		case PurchaseResult.GachaTicketShortage:
			return PurchaseResult.GachaTicketShortage;
		case PurchaseResult.FreeGachaNonExecutable:
			return PurchaseResult.FreeGachaNonExecutable;
		case PurchaseResult.FreeGachaNot:
			return PurchaseResult.FreeGachaNot;
		case PurchaseResult.GetProductImpossible:
			return PurchaseResult.GetProductImpossible;
		case PurchaseResult.PurchaseLimitOver:
			return PurchaseResult.PurchaseLimitOver;
		case PurchaseResult.IpAddressBlocked:
			return PurchaseResult.IpAddressBlocked;
		}

		return PurchaseResult.Fail;
	}
}
