/*
 * Builds one gacha's listing entry from a parsed JSON object and reports how many days of sale it
 * has left. SetData copies each field only when its key is present, so absent keys keep earlier
 * values; purchase_end_date and category_no are the exceptions and are reset on every call.
 * Display strings have literal backslash-n turned into real line breaks, set entries are ordered
 * by stack from highest to lowest, and prize entries are appended to a list. GetSaleLimitDate
 * measures against the stored end date that SetData prepared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GachaDetailInfo
{
	public int gacha_id;
	public string name;
	public string category;
	public bool new_flag;
	public bool campaign_flag;
	public bool recommend_flag;
	public bool popular_flag;
	public int gacha_icon_id2;
	public string explain1; //ガチャ説明文（1行目）
	public int free_remaining; //無料ガチャ残数
	public int gacha_ticket; //ガチャチケット数
	public int coin; //1ゴールド言う名の1コイン
	/// <summary>
	/// After SetData this is ordered by stack, highest first.
	/// </summary>
	public GachaSet[]	gacha_set;
	public int			gacha_prize_count;
	/// <summary>
	/// Created with the object, so it is never null; SetData appends to it, so a second call adds
	/// to the entries already present.
	/// </summary>
	public List<GachaPrize>	gacha_prize = new List<GachaPrize>();
	public byte			category_no;
	/// <summary>
	/// Null when the key is missing or fails to parse; otherwise one day after the parsed value.
	/// </summary>
	public DateTime?	purchase_end_date;
	public bool			box_flg;
	public string		probability_url;

	/// <summary>
	/// 残り販売日数を取得したい！
	/// </summary>
	/// <returns></returns>
	public int? GetSaleLimitDate()
	{
        // Uses the shop manager's recorded start time as the current time.
        return GetSaleLimitDate(AcShopManager.Inst.acShopStartTime);
	}

	/// <summary>
	/// 残り販売日数を取得したい！
	/// </summary>
	/// <returns></returns>
	public int? GetSaleLimitDate(DateTime nowDateTime)
	{
		
		// Stays null when there is no end date or the end has already passed.
		int? remainDay = null;

		if(purchase_end_date != null)
		{
			TimeSpan timeRemain = (DateTime)purchase_end_date - nowDateTime; //残りの日数計算
			if(0 <= timeRemain.TotalDays)
			{
				// The cast truncates, so 2.7 days left gives 2, and 0.5 days left gives 0 while
				// still on sale.
				remainDay = (int)timeRemain.TotalDays;
			}
		}

		return remainDay;
	}

	public void SetData(JSONObject json)
	{
		JSONObject fld = null;
		int num;
		int i;

		fld = json.GetField("gacha_id");//ガチャid
		if(fld != null)
		{
			gacha_id = (int)fld.n;
		}

		fld = json.GetField("name");//ガチャ表示名
		if(fld != null)
		{
			// The escaped "\n" becomes "%0A" so that UnescapeDataString turns it into a newline;
			// for example "A\nB" becomes "A%0AB" and then two lines.
			name = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(fld.str.Replace("\\n","%0A")));
		}
		
		fld = json.GetField("category");//ガチャカテゴリ表示名
		if(fld != null)
		{
			category = Uri.UnescapeDataString(fld.str.Replace("\\n","%0A"));
		}
		
		fld = json.GetField("new_flag");
		if(fld != null)
		{
			new_flag = fld.b;
		}

		fld = json.GetField("campaign_flag");
		if(fld != null)
		{
			campaign_flag = fld.b;
		}

		fld = json.GetField("recommend_flag");
		if(fld != null)
		{
			recommend_flag = fld.b;
		}

		fld = json.GetField("popular_flag");
		if(fld != null)
		{
			popular_flag = fld.b;
		}

		fld = json.GetField("gacha_icon_id2"); //ガチャアイコンid
		if(fld != null)
		{
			gacha_icon_id2 = (int)fld.n;
		}

		fld = json.GetField("explain1"); //ガチャ説明文（1行目）
		if(fld != null)
		{
			explain1 = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(fld.str.Replace("\\n","%0A")));
		}

		fld = json.GetField("free_remaining"); //無料ガチャ残数
		if(fld != null)
		{
			free_remaining = (int)fld.n;
		}

		fld = json.GetField("gacha_ticket"); //ガチャチケット数
		if(fld != null)
		{
			gacha_ticket = (int)fld.n;
		}

		fld = json.GetField("coin");
		if(fld != null)
		{
			coin = (int)fld.n;
		}

		fld = json.GetField("gacha_set");
		if(fld != null)
		{
			num = fld.list.Count;
			gacha_set = new GachaSet[num];
			for(i = 0;i < num;i++)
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
					// A subtraction comparator gives descending order; stacks 1, 10 and 5 become
					// 10, 5, 1.
					return set2.stack - set1.stack;
				});
			
				gacha_set = setLst.ToArray();
			}
		}

		fld = json.GetField("gacha_prize");
		if(fld != null)
		{
			int prizeConut = fld.list.Count;
			for(int k = 0; k < prizeConut; ++k)
			{
				JSONObject tmp = fld.list[k];
				GachaPrize prize = new GachaPrize();
				prize.SetData(tmp);
				gacha_prize.Add(prize);
			}
		}

		fld = json.GetField("gacha_prize_count"); //表示する当選品の数
		if(fld != null)
		{
			gacha_prize_count = (int)fld.n;
		}

		// Reset on every call, whatever the JSON holds.
		category_no = 0;

		fld = json.GetField("purchase_end_date");// 購入期限日
		if(fld != null)
		{
			string dateStr = fld.str;
			DateTime endDate = new DateTime();
			// One day is added to the parsed time, so a value at midnight keeps that whole day
			// open for sale.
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

		fld = json.GetField("box_flg");//BOXガチャか
		if(fld != null)
		{
			box_flg = fld.b;
		}

		fld = json.GetField("probability_url");
		if(fld != null)
		{
			probability_url = fld.str;
		}
	}

	/// <summary>
	/// ファーニチャー枠かを判定し
	/// </summary>
	/// <returns>true ファーニチャー枠sじゃい</returns>
	public bool IsFurnitureCategory()
	{
		// 0 GachaDetailInfoに存在しない(GachaCategoryに存在する文字列か判定必要)
		// 1 課金
		// 2 メダル
		// 3 ファーニチャー
		return (this.category == StringTable.GetStringTable(StringTable.TableData.E_STR_GACHA_SHOP_CATEGORY_LIST_FURNITURE)  || this.category == "3");
	}
}
