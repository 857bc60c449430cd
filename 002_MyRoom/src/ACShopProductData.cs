/*
 * Holds one shop product built from a string-keyed dictionary of web API response fields. The
 * dictionary constructor copies each present key into its field. Integers go through int.TryParse,
 * text and flags go through CommonApiBase.GetWebAPIResponseText, and product_contents goes through
 * a nested JSON parse into PackContentType entries. An absent key leaves its field at the default,
 * so a missing value looks the same as zero, null or false, except for sale_limit_date.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ACShopProductData
{
	public int product_id;

	public string name;

	public int game_product_id;

	public int game_id;

	public int icon_id;

	public string category;

	public string sub_category;

	public string product_type;

	public string explain1;

	public string explain2;

	public string explain3;

	public string explain4;

	public bool new_flg;

	public bool campaign_flg;

	public bool recommend_flg;

	public bool popular_flg;

	public int price;

	public int stack;

	public string game_product_unit_code;

	public string game_product_name;

	public int purchase_limit;

	public int purchase_number;

	public int refine;

	public string grade;

	public int slot;

	public string product_obtain_code;

	public int coin;

	public PackContentType[] product_contents;

	public int? sale_limit_date;

	/// <summary>
	/// Leaves every field at its default, so product_contents is null here, whereas a non-null
	/// dictionary always gets an array.
	/// </summary>
	public ACShopProductData()
	{
	}

	public ACShopProductData(Dictionary<string, string> dictionary)
	{
		// A null dictionary gives the same all-default object as the parameterless constructor,
		// with product_contents left null.
		if (dictionary == null)
		{
			return;
		}
		if (dictionary.ContainsKey("product_id"))
		{
			// If the value does not parse, for example "12a" or "", TryParse writes 0 to the
			// field.
			int.TryParse(dictionary["product_id"], out product_id);
		}
		if (dictionary.ContainsKey("name"))
		{
			name = CommonApiBase.GetWebAPIResponseText(dictionary["name"]);
		}
		if (dictionary.ContainsKey("game_product_id"))
		{
			int.TryParse(dictionary["game_product_id"], out game_product_id);
		}
		if (dictionary.ContainsKey("game_id"))
		{
			int.TryParse(dictionary["game_id"], out game_id);
		}
		if (dictionary.ContainsKey("icon_id"))
		{
			int.TryParse(dictionary["icon_id"], out icon_id);
		}
		if (dictionary.ContainsKey("category"))
		{
			category = CommonApiBase.GetWebAPIResponseText(dictionary["category"]);
		}
		if (dictionary.ContainsKey("sub_category"))
		{
			sub_category = CommonApiBase.GetWebAPIResponseText(dictionary["sub_category"]);
		}
		if (dictionary.ContainsKey("product_type"))
		{
			product_type = CommonApiBase.GetWebAPIResponseText(dictionary["product_type"]);
		}
		if (dictionary.ContainsKey("explain1"))
		{
			explain1 = CommonApiBase.GetWebAPIResponseText(dictionary["explain1"]);
		}
		if (dictionary.ContainsKey("explain2"))
		{
			explain2 = CommonApiBase.GetWebAPIResponseText(dictionary["explain2"]);
		}
		if (dictionary.ContainsKey("explain3"))
		{
			explain3 = CommonApiBase.GetWebAPIResponseText(dictionary["explain3"]);
		}
		if (dictionary.ContainsKey("explain4"))
		{
			explain4 = CommonApiBase.GetWebAPIResponseText(dictionary["explain4"]);
		}
		if (dictionary.ContainsKey("new_flg"))
		{
			// A flag is true only when the processed text equals "true" exactly, so "True", "1" or
			// any other value gives false.
			new_flg = CommonApiBase.GetWebAPIResponseText(dictionary["new_flg"]) == "true";
		}
		if (dictionary.ContainsKey("campaign_flg"))
		{
			campaign_flg = CommonApiBase.GetWebAPIResponseText(dictionary["campaign_flg"]) == "true";
		}
		if (dictionary.ContainsKey("recommend_flg"))
		{
			recommend_flg = CommonApiBase.GetWebAPIResponseText(dictionary["recommend_flg"]) == "true";
		}
		if (dictionary.ContainsKey("popular_flg"))
		{
			popular_flg = CommonApiBase.GetWebAPIResponseText(dictionary["popular_flg"]) == "true";
		}
		if (dictionary.ContainsKey("price"))
		{
			int.TryParse(dictionary["price"], out price);
		}
		if (dictionary.ContainsKey("stack"))
		{
			int.TryParse(dictionary["stack"], out stack);
		}
		if (dictionary.ContainsKey("game_product_unit_code"))
		{
			game_product_unit_code = CommonApiBase.GetWebAPIResponseText(dictionary["game_product_unit_code"]);
		}
		if (dictionary.ContainsKey("game_product_name"))
		{
			game_product_name = CommonApiBase.GetWebAPIResponseText(dictionary["game_product_name"]);
		}
		if (dictionary.ContainsKey("purchase_limit"))
		{
			int.TryParse(dictionary["purchase_limit"], out purchase_limit);
		}
		if (dictionary.ContainsKey("purchase_number"))
		{
			int.TryParse(dictionary["purchase_number"], out purchase_number);
		}
		if (dictionary.ContainsKey("refine"))
		{
			int.TryParse(dictionary["refine"], out refine);
		}
		if (dictionary.ContainsKey("grade"))
		{
			grade = CommonApiBase.GetWebAPIResponseText(dictionary["grade"]);
		}
		if (dictionary.ContainsKey("slot"))
		{
			int.TryParse(dictionary["slot"], out slot);
		}
		if (dictionary.ContainsKey("product_obtain_code"))
		{
			product_obtain_code = CommonApiBase.GetWebAPIResponseText(dictionary["product_obtain_code"]);
		}
		if (dictionary.ContainsKey("coin"))
		{
			int.TryParse(dictionary["coin"], out coin);
		}
		if (dictionary.ContainsKey("product_contents"))
		{
			// The value is itself JSON, and each element of its list becomes one PackContentType
			// built from that element's dictionary form.
			JSONObject jSONObject = new JSONObject(dictionary["product_contents"]);
			product_contents = new PackContentType[jSONObject.list.Count];
			// Filling from the last index down still puts element i at index i, so the list order
			// is kept: for three items, indexes 2, 1 and 0 are written in that order.
			for (int num = product_contents.Length - 1; num >= 0; num--)
			{
				JSONObject jSONObject2 = jSONObject.list[num];
				product_contents[num] = new PackContentType(jSONObject2.ToDictionary());
			}
		}
		else
		{
			// An absent key gives an empty array, so code reading a dictionary-built object can
			// loop over it without a null check.
			product_contents = new PackContentType[0];
		}
		// sale_limit_date stays null when the key is absent, but a present value that fails to
		// parse becomes 0, so absent and unparseable stay distinguishable.
		if (dictionary.ContainsKey("sale_limit_date"))
		{
			int result = 0;
			int.TryParse(dictionary["sale_limit_date"], out result);
			sale_limit_date = result;
		}
	}
}
