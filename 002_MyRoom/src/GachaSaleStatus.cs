/*
 * Builds the current sale state of one gacha from a parsed JSON object. Scalar values are copied
 * only when their key is present and otherwise keep earlier values. The purchase end date is
 * parsed and moved one day later, or cleared when missing or unreadable. Set entries are built and
 * ordered by stack from highest to lowest. Prize arrays of objects are flattened into int arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GachaSaleStatus
{
	public int			gacha_id;
	public bool			is_purchase_available;
	/// <summary>
	/// Null when the key is missing or fails to parse; otherwise one day after the parsed value.
	/// </summary>
	public DateTime?	purchase_end_date;
	public GachaSet[]	gacha_set;
	public int			set_id;
	public int			price;
	public int			price_gacha_point;
	public bool			is_coin_available;//☆
	public bool			is_ticket_available;//☆
	/// <summary>
	/// Null until the JSON supplies a non-empty array; a list entry without a "prize" key stays 0.
	/// </summary>
	public int[]		acquired_gacha_prize;
	/// <summary>
	/// gacha_prize and gacha_prize_stock are parallel: index i in both refers to the same JSON
	/// entry.
	/// </summary>
	public int[]		gacha_prize;
	public int[]		gacha_prize_stock;
	public int			free_remaining; //無料ガチャ残数

	public void SetData(JSONObject json)
	{
		JSONObject fld = null;
		int		cnt;
		int		i;

		fld = json.GetField("gacha_id");//ガチャid
		if(fld != null)
		{
			gacha_id = (int)fld.n;
		}

		fld = json.GetField("is_purchase_available");//ガチャの購入可否
		if(fld != null)
		{
			is_purchase_available = fld.b;
		}

		fld = json.GetField("purchase_end_date");
		if(fld != null)
		{
			string dateStr = fld.str;

			DateTime endDate = new DateTime();
			// One day is added to the parsed time, matching GachaDetailInfo.
			if(DateTime.TryParse(dateStr, out endDate))
			{
				// purchase_end_datはyyyy-mm-dd hh:mm:ssの形なので、+1日して、文字列を抜いた日数を保存する
				purchase_end_date = endDate.AddDays(1.0);
			}
			else
			{
				purchase_end_date = null;
			}
		}
		else
		{
			purchase_end_date = null;
		}

		fld = json.GetField("gacha_set");//ガチャセットリスト(独自)
		if(fld != null)
		{
			cnt = fld.list.Count;
			gacha_set = new GachaSet[cnt];
			for(i = 0;i < cnt;i++)
			{
				JSONObject data = fld.list[i];
				gacha_set[i] = new GachaSet();
				gacha_set[i].SetData(data);
			}

			if(1 < gacha_set.Length)
			{// ガチャセットの概算確率を高い順にソート
				var setLst = new List<GachaSet>(gacha_set);
				
				setLst.Sort((GachaSet set1,GachaSet set2)=>
				{
					// Descending by stack; stacks 2 and 8 become 8, 2.
					return set2.stack - set1.stack;
				});

				gacha_set = setLst.ToArray();
			}
		}
		
		fld = json.GetField("set_id");//ガチャセットid(独自)
		if(fld != null)
		{
			set_id = (int)fld.n;
		}
		
		fld = json.GetField("price");//ガチャ価格(独自)
		if(fld != null)
		{
			price = (int)fld.n;
		}

		fld = json.GetField("price_gacha_point");//ガチャ価格ガチャポイント(独自)
		if(fld != null)
		{
			price_gacha_point = (int)fld.n;
		}

		fld = json.GetField("is_coin_available");//☆
		if(fld != null)
		{
			is_coin_available = fld.b;
		}
		fld = json.GetField("is_ticket_available");//☆
		if(fld != null)
		{
			is_ticket_available = fld.b;
		}
		
		fld = json.GetField("acquired_gacha_prize");//既に獲得したガチャ商品(独自)
		// An empty or missing array skips this block and leaves the previous array, or null, in
		// place.
		if(fld != null && fld.list.Count != 0)
		{
			JSONObject data;
			JSONObject source;
			
			cnt = fld.list.Count;
			acquired_gacha_prize = new int[cnt];
			
			for(i = 0;i < cnt;i++)
			{
				source = fld.list[i];
				data = source.GetField("prize");
				if(data != null)
				{
					acquired_gacha_prize[i] = (int)data.n;
				}
			}
		}
		
		fld = json.GetField("gacha_prize");//ガチャ商品
		if(fld != null && fld.list.Count != 0)
		{
			JSONObject data;
			JSONObject source;
			
			cnt = fld.list.Count;
			gacha_prize = new int[cnt];
			// Both arrays get the same length so their indices stay aligned; an entry without
			// "stock" keeps 0 stock.
			gacha_prize_stock = new int[cnt];
			
			for(i = 0;i < cnt;i++)
			{
				source = fld.list[i];
				
				data = source.GetField("prize");
				if(data != null)
				{
					gacha_prize[i] = (int)data.n;
				}
				
				data = source.GetField("stock");
				if(data != null)
				{
					gacha_prize_stock[i] = (int)data.n;
				}
			}
		}
		
		fld = json.GetField("free_remaining"); //無料ガチャ残数
		if(fld != null)
		{
			free_remaining = (int)fld.n;
		}
	}
}
