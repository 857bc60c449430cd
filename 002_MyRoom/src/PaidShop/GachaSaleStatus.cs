/*
 * Holds one user's sale status for a single gacha, filled from a JSON object by SetData. Set
 * entries are parsed into GachaSet objects and sorted by stack, largest first. Arrays of prize
 * objects are flattened into int arrays, and the end date is parsed into a nullable DateTime.
 */
using UnityEngine;
using System.Collections.Generic;
namespace PaidShop
{
	// ユーザのガチャ販売状況
	public class GachaSaleStatus
	{
		public int				gacha_id;					// ガチャID
		public bool				is_purchase_available;		// ガチャの購入可否
		public System.DateTime?	purchase_end_date;			// ガチャの購入可否UPの日付 nullable
		public GachaSet[]		gacha_set;					// ガチャ重ね枚数別情報
		public int[]			acquired_gacha_prize;		// 重ね下限数が同一のものの重ね枚数
		public int[]			gacha_prize;				// アクションチケット数
		public int[]			gacha_prize_stock;			// アクションチケットの残り数
		public int				free_remaining;				// 無料ガチャあと今日何回引けるか

		//==========================================================================
		public GachaSaleStatus () { }
		//===============================================================

		// 設定?
		public void SetData (JSONObject json)
		{
			JSONObject buf		= null;

			buf	= json.GetField("id");
			if (buf != null)
			gacha_id			= (int)buf.n;

			buf	= json.GetField("purchase_available");
			if (buf != null)
				is_purchase_available = buf.b;

			buf	= json.GetField("purchase_end_date");
			if (buf != null) {
				System.DateTime buf2;
				if(System.DateTime.TryParse(buf.str, out buf2)) {
					// The parsed date is pushed to 23:59 of that day. A date-only value parsed as
					// midnight becomes 23:59, and a value that includes a time gets 23h59m added.
					purchase_end_date = buf2.AddHours(23).AddMinutes(59);
				} else {
					purchase_end_date = null;
				}
				
			} else {
				// Unlike the other fields, a missing or unparsable end date resets
				// purchase_end_date to null instead of keeping its old value.
				purchase_end_date = null;
			}
				
			buf	= json.GetField("gacha_set");
			if (buf != null)
			{
				int	len_gacha_set = buf.list.Count;
				gacha_set			            = new GachaSet[len_gacha_set];
				for (int i = 0; i < len_gacha_set; ++i)
				{
					JSONObject	one_set = buf.list[i];
					gacha_set [i]		= new GachaSet();
					gacha_set [i].SetData(one_set);
				}

	            // APIで取得した重ね数順に並び替える
				if (gacha_set.Length > 1)
				{
		            List<GachaSet> gach_set_list = new List<GachaSet>(gacha_set);
		            // Subtracting set1 from set2 sorts descending, so stacks 1, 10, 5 become 10,
		            // 5, 1. List.Sort is not stable, so sets with equal stack may swap.
		            gach_set_list.Sort((set1, set2)=>{
		                return set2.stack - set1.stack;
		                });
		            gacha_set = gach_set_list.ToArray();
				}
			}

            // 重ねた回数(i番目)は何でもらえるのか
            buf = json.GetField("acquired_gacha_prize");
			// An absent or empty list leaves the array unchanged, which is null on a new instance.
			// An element missing its sub-key stays 0.
			if(buf != null && buf.list.Count != 0){
				int len_acquired_gacha_prize = buf.list.Count;					// 重ねた回数などの長さ
				acquired_gacha_prize		 = new int[len_acquired_gacha_prize];
				for (int i = 0; i < len_acquired_gacha_prize; ++i)
				{
					JSONObject one_prize			= buf.list[i];
					JSONObject subgacoya			= one_prize.GetField("acquired_gacha_prize");
					if (subgacoya != null)
					{
						acquired_gacha_prize[i]		= (int)subgacoya.n;
					}
				}
			}

			// i番目の景品のチケット数を知る
			buf = json.GetField("gacha_prize");
			if(buf != null && buf.list.Count != 0){
				int len_gacha_prize	= buf.list.Count;							// 景品枚数の配列
				gacha_prize				= new int[len_gacha_prize];
				// gacha_prize and gacha_prize_stock share index i, so both describe the same prize
				// entry.
				gacha_prize_stock		= new int[len_gacha_prize];
				for (int i = 0; i < len_gacha_prize; ++i)
				{
					JSONObject one_prize		= buf.list[i];
					
					JSONObject buf_prize		= one_prize.GetField("numbers");
					if (buf_prize != null)
					{
						gacha_prize[i]		= (int)buf_prize.n;
					}
					
					buf_prize					= one_prize.GetField("stock");
					if (buf_prize != null)
					{
						gacha_prize_stock[i]	= (int)buf_prize.n;
					}
				}
			}

			buf	= json.GetField ("free_remaining");
			if (buf != null)
				free_remaining = (int)buf.n;
		}
	}
}
