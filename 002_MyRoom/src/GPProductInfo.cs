/*
 * Holds one product's id, display name, currency code and price as public fields, all set once by
 * the constructor.
 */
using UnityEngine;

//サーバー上の商品情報を保存するクラス
public class GPProductInfo
{
	public string productId;
	public string itemName;
	public string itemPriceCurrency;
	public double itemPrice;

	public GPProductInfo(string in_productId, string in_itemName, string in_itemPriceCurrency, double in_itemPrice)
	{
		productId			= in_productId;
		itemName			= in_itemName;
		itemPriceCurrency	= in_itemPriceCurrency;
		itemPrice			= in_itemPrice;
	}
}
