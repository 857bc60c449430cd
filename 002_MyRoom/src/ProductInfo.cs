/*
 * Holds gacha and shop product records that are filled from server JSON, one class per kind of
 * record. Each SetData looks up named keys with GetField and assigns only the keys that are
 * present, so a missing key leaves the field at its current value, which is its default on a new
 * instance. Text fields are URL-decoded after each '+' is turned into '%20', so '+' becomes a
 * space, and display text is then passed through GachaWindowManager.EnterReplace.
 * GachaInfo.SetData builds its GachaSet array by calling GachaSet.SetData on each "available_list"
 * entry and then sorts that array. A GachaInfo can also be copied field by field from a
 * GachaDetailInfo.
 */
using System;

public class GachaImagesClass
{
	public int id;

	public GachaImage[] images;
}
public class GachaImage
{
	public int id;

	public int rev;

	public string path;

	public string icon_path;

	public int icon_rev;

	/// <summary>
	/// icon_w and icon_h start at 200, and nothing in this class changes them.
	/// </summary>
	public int icon_w = 200;

	public int icon_h = 200;

	public bool icon_w_fit_max;
}

public class ShopItemDetail
{
	public int product_id;

	public string name;

	public int game_id;

	public int icon_id;

	public string category;

	public string sub_category;

	public string product_type;

	public string explain1;

	public bool campaign_flg;

	public bool recommend_flg;

	public bool popular_flg;

	public int coin;

	/// <summary>
	/// Nothing is cleared before reading, so calling this again on the same instance keeps any
	/// values whose keys are absent from the new payload.
	/// </summary>
	public void SetData(JSONObject json)
	{
		JSONObject jSONObject = null;
		jSONObject = json.GetField("product_id");
		if (jSONObject != null)
		{
			product_id = (int)jSONObject.n;
		}
		jSONObject = json.GetField("name");
		if (jSONObject != null)
		{
			// Uri.UnescapeDataString does not turn '+' into a space, so the '+' is rewritten to
			// '%20' first; for example "Red+Hat%21" becomes "Red Hat!".
			name = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20")));
		}
		jSONObject = json.GetField("game_id");
		if (jSONObject != null)
		{
			// game_id may arrive as a JSON string or as a number; a string such as "12" goes
			// through int.Parse, which throws FormatException on text that is not an integer.
			if (jSONObject.str != null)
			{
				game_id = int.Parse(jSONObject.str);
			}
			else
			{
				game_id = (int)jSONObject.n;
			}
		}
		jSONObject = json.GetField("icon_id");
		if (jSONObject != null)
		{
			icon_id = (int)jSONObject.n;
		}
		jSONObject = json.GetField("category");
		if (jSONObject != null)
		{
			category = Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20"));
		}
		jSONObject = json.GetField("sub_category");
		if (jSONObject != null)
		{
			sub_category = Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20"));
		}
		// The JSON key is "type", but the value goes into product_type and is stored without
		// decoding.
		jSONObject = json.GetField("type");
		if (jSONObject != null)
		{
			product_type = jSONObject.str;
		}
		jSONObject = json.GetField("explain1");
		if (jSONObject != null)
		{
			explain1 = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20")));
		}
		jSONObject = json.GetField("campaign_flg");
		if (jSONObject != null)
		{
			campaign_flg = jSONObject.b;
		}
		jSONObject = json.GetField("recommend_flg");
		if (jSONObject != null)
		{
			recommend_flg = jSONObject.b;
		}
		jSONObject = json.GetField("popular_flg");
		if (jSONObject != null)
		{
			popular_flg = jSONObject.b;
		}
		jSONObject = json.GetField("coin");
		if (jSONObject != null)
		{
			coin = (int)jSONObject.n;
		}
	}
}
/// <summary>
/// Both counts stay 0 when their keys are missing.
/// </summary>
public class GachaAllCount
{
	public int gacha_number;

	public int page_number;

	public void SetData(JSONObject json)
	{
		JSONObject jSONObject = null;
		jSONObject = json.GetField("gacha_number");
		if (jSONObject != null)
		{
			gacha_number = (int)jSONObject.n;
		}
		jSONObject = json.GetField("page_number");
		if (jSONObject != null)
		{
			page_number = (int)jSONObject.n;
		}
	}
}
/// <summary>
/// GachaInfo.SetData creates and fills one of these for each entry of "available_list"; it later
/// sorts them by stack.
/// </summary>
public class GachaSet
{
	public int set_id;

	public int price;

	public int price_gacha_point;

	public int stack;

	public bool is_purchase_available;

	public bool is_coin_available;

	public bool is_ticket_available;

	public void SetData(JSONObject json)
	{
		JSONObject jSONObject = null;
		jSONObject = json.GetField("set_id");
		if (jSONObject != null)
		{
			set_id = (int)jSONObject.n;
		}
		jSONObject = json.GetField("price");
		if (jSONObject != null)
		{
			price = (int)jSONObject.n;
		}
		jSONObject = json.GetField("price_gacha_point");
		if (jSONObject != null)
		{
			price_gacha_point = (int)jSONObject.n;
		}
		jSONObject = json.GetField("stack");
		if (jSONObject != null)
		{
			stack = (int)jSONObject.n;
		}
		jSONObject = json.GetField("is_purchase_available");
		if (jSONObject != null)
		{
			is_purchase_available = jSONObject.b;
		}
		jSONObject = json.GetField("is_coin_available");
		if (jSONObject != null)
		{
			is_coin_available = jSONObject.b;
		}
		jSONObject = json.GetField("is_ticket_available");
		if (jSONObject != null)
		{
			is_ticket_available = jSONObject.b;
		}
	}
}
public class GachaPrize
{
	public int product_id;

	public string product_name;

	public int game_id;

	public string category;

	public int icon_id;

	public string explain1;

	public int prize_id;

	public bool is_purchased;

	public int stack;

	public string product_type;

	public int rare;

	public void SetData(JSONObject json)
	{
		JSONObject jSONObject = null;
		jSONObject = json.GetField("product_id");
		if (jSONObject != null)
		{
			product_id = (int)jSONObject.n;
		}
		jSONObject = json.GetField("product_name");
		if (jSONObject != null)
		{
			product_name = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20")));
		}
		jSONObject = json.GetField("game_id");
		if (jSONObject != null)
		{
			if (jSONObject.str != null)
			{
				// Unlike the int.Parse used in the other classes, TryParse sets game_id to 0 when
				// the string is not an integer and does not throw.
				int.TryParse(jSONObject.str, out game_id);
			}
			else
			{
				game_id = (int)jSONObject.n;
			}
		}
		jSONObject = json.GetField("category");
		if (jSONObject != null)
		{
			category = Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20"));
		}
		jSONObject = json.GetField("icon_id");
		if (jSONObject != null)
		{
			icon_id = (int)jSONObject.n;
		}
		jSONObject = json.GetField("explain1");
		if (jSONObject != null)
		{
			explain1 = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20")));
		}
		jSONObject = json.GetField("prize_id");
		if (jSONObject != null)
		{
			prize_id = (int)jSONObject.n;
		}
		jSONObject = json.GetField("type");
		if (jSONObject != null)
		{
			product_type = jSONObject.str;
		}
		jSONObject = json.GetField("rare");
		if (jSONObject != null)
		{
			rare = (int)jSONObject.n;
		}
	}
}
public class GachaProductObtain
{
	public string product_obtain_code;

	public int product_id;

	public string product_name;

	public int game_id;

	public int icon_id;

	public int rare;

	/// <summary>
	/// SetData does not set addStatusInfos or isReceivedAddStatus, so they keep whatever value they
	/// had before the call.
	/// </summary>
	public InventoryListResponsePacket.AdditionalStatus_New[] addStatusInfos;

	public bool isReceivedAddStatus;

	public void SetData(JSONObject json)
	{
		JSONObject jSONObject = null;
		jSONObject = json.GetField("product_obtain_code");
		if (jSONObject != null)
		{
			// The obtain code is stored as received, without the '+' replacement and unescaping
			// that product_name gets.
			product_obtain_code = jSONObject.str;
		}
		jSONObject = json.GetField("product_id");
		if (jSONObject != null)
		{
			product_id = (int)jSONObject.n;
		}
		jSONObject = json.GetField("product_name");
		if (jSONObject != null)
		{
			product_name = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20")));
		}
		jSONObject = json.GetField("game_id");
		if (jSONObject != null)
		{
			if (jSONObject.str != null)
			{
				game_id = int.Parse(jSONObject.str);
			}
			else
			{
				game_id = (int)jSONObject.n;
			}
		}
		jSONObject = json.GetField("icon_id");
		if (jSONObject != null)
		{
			icon_id = (int)jSONObject.n;
		}
		jSONObject = json.GetField("rare");
		if (jSONObject != null)
		{
			rare = (int)jSONObject.n;
		}
	}
}
public class GachaInfo
{
	public int gacha_id;

	public string name;

	public string category;

	public bool new_flag;

	public bool campaign_flag;

	public bool recommend_flag;

	public bool popular_flag;

	public int gacha_icon_id1;

	public string explain1;

	public int gacha_ticket;

	public int coin;

	public GachaSet[] gacha_set;

	public int free_remaining;

	public byte category_no;

	public GachaInfo()
	{
	}

	/// <summary>
	/// Copies every field except gacha_icon_id1, which is set to 0. gacha_set receives the same
	/// array reference as det, so changes to its elements show in both objects. The empty catch
	/// swallows any exception; a null det fails on the first line and leaves every field at its
	/// default.
	/// </summary>
	public GachaInfo(GachaDetailInfo det)
	{
		try
		{
			gacha_id = det.gacha_id;
			name = det.name;
			category = det.category;
			new_flag = det.new_flag;
			campaign_flag = det.campaign_flag;
			recommend_flag = det.recommend_flag;
			popular_flag = det.popular_flag;
			gacha_icon_id1 = 0;
			explain1 = det.explain1;
			gacha_ticket = det.gacha_ticket;
			coin = det.coin;
			free_remaining = det.free_remaining;
			category_no = det.category_no;
			gacha_set = det.gacha_set;
		}
		catch
		{
		}
	}

	public void SetData(JSONObject json)
	{
		JSONObject jSONObject = null;
		jSONObject = json.GetField("gacha_id");
		if (jSONObject != null)
		{
			gacha_id = (int)jSONObject.n;
		}
		jSONObject = json.GetField("name");
		if (jSONObject != null)
		{
			name = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20")));
		}
		jSONObject = json.GetField("category");
		if (jSONObject != null)
		{
			category = Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20"));
		}
		jSONObject = json.GetField("new_flag");
		if (jSONObject != null)
		{
			new_flag = jSONObject.b;
		}
		jSONObject = json.GetField("campaign_flag");
		if (jSONObject != null)
		{
			campaign_flag = jSONObject.b;
		}
		jSONObject = json.GetField("recommend_flag");
		if (jSONObject != null)
		{
			recommend_flag = jSONObject.b;
		}
		jSONObject = json.GetField("popular_flag");
		if (jSONObject != null)
		{
			popular_flag = jSONObject.b;
		}
		// The key is "gacha_icon_id", and its value fills gacha_icon_id1.
		jSONObject = json.GetField("gacha_icon_id");
		if (jSONObject != null)
		{
			gacha_icon_id1 = (int)jSONObject.n;
		}
		jSONObject = json.GetField("explain1");
		if (jSONObject != null)
		{
			explain1 = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(jSONObject.str.Replace("+", "%20")));
		}
		jSONObject = json.GetField("gacha_ticket");
		if (jSONObject != null)
		{
			gacha_ticket = (int)jSONObject.n;
		}
		jSONObject = json.GetField("coin");
		if (jSONObject != null)
		{
			coin = (int)jSONObject.n;
		}
		// The array is always replaced by a new one sized to the list, so an empty list gives an
		// empty array. If the key is missing, any previous gacha_set is kept.
		jSONObject = json.GetField("available_list");
		if (jSONObject != null)
		{
			int count = jSONObject.list.Count;
			gacha_set = new GachaSet[count];
			int num = 0;
			while (num < count)
			{
				gacha_set[num] = new GachaSet();
				JSONObject json2 = jSONObject.list[num];
				gacha_set[num].SetData(json2);
				num++;
			}
			// The comparer set2.stack - set1.stack sorts by stack from largest to smallest; for
			// example, stacks 1, 10, 5 become 10, 5, 1. List.Sort is not stable, so sets with
			// equal stack may change order. With 0 or 1 sets there is nothing to sort, so the copy
			// is skipped.
			if (gacha_set.Length > 1)
			{
				System.Collections.Generic.List<GachaSet> list = new System.Collections.Generic.List<GachaSet>(gacha_set);
				list.Sort((GachaSet set1, GachaSet set2) => set2.stack - set1.stack);
				gacha_set = list.ToArray();
			}
		}
		jSONObject = json.GetField("free_remaining");
		if (jSONObject != null)
		{
			free_remaining = (int)jSONObject.n;
		}
		// category_no is not read from JSON; SetData always resets it to 0, even on an instance
		// copied from a GachaDetailInfo.
		category_no = 0;
	}
}
