/*
 * Looks up a fixed price and currency code for a product id and language. The language maps to an
 * index, currently only Jp at 0, which selects both the CurrencyCode entry and the element of each
 * product's price array, so these arrays must stay aligned. GetProductPrice scans the whole table
 * with the key helpers and returns 0 when no entry matches.
 */
using UnityEngine;

public class GooglePlayProductPriceSetting
{
	private enum LocaleSettingIndex
	{
		Jp = 0,
	}
	
	/// <summary>
	/// Indexed by LocaleSettingIndex; each product's price array needs one element per entry here.
	/// </summary>
	private static string[] CurrencyCode = { "JPY", };

	private static ProductPriceInfo[] productPriceInfo = new ProductPriceInfo[]
	{
		new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod5000", new double[]{    315 }),
		new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod10000", new double[]{    525 }),
		new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod15000", new double[]{    735 }),
	
		new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod1000", new double[]{    108 }),
	new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod3000", new double[]{    540 }),
	new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod6000", new double[]{    1080 }),
	new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod12000", new double[]{    2160 }),
	new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod30000", new double[]{    5400 }),
	new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod60000", new double[]{    10800 }),
	new ProductPriceInfo("com.examplestudio.mysexyplaymate.prod4000", new double[]{    720 }),
	};

	internal static string GetProductIdKey(string productId) { return productId; }
	internal static bool IsSameKey(string a, string b) { return a == b; }

	/// <summary>
	/// Every language, Japanese or not, yields Jp, so all callers get the yen column.
	/// </summary>
	private static GooglePlayProductPriceSetting.LocaleSettingIndex GetLocaleSettingIndex(LanguageType lang)
	{
		LocaleSettingIndex idx = LocaleSettingIndex.Jp;

		if (lang == LanguageType.Japanese)
		{
			idx = LocaleSettingIndex.Jp;
		}

		return idx;
	}

	public static string GetCurrencyCode(LanguageType lang)
	{
		int idx = (int)GetLocaleSettingIndex(lang);
		return CurrencyCode[idx];
	}

	public static double GetProductPrice(string productId, LanguageType lang)
	{
		int idx = (int)GetLocaleSettingIndex(lang);
		double rtnPrice = 0;

		ProductPriceInfo[] p = productPriceInfo;
		for (int i = 0; i < p.Length; i++)
		{
			ProductPriceInfo info = p[i];

			var askedFor = GetProductIdKey(productId);
			// The loop never breaks, so with duplicate ids the last match wins; an unknown id
			// leaves rtnPrice at 0.
			if (IsSameKey(info.productIdKey, askedFor))
			{
				rtnPrice = info.itemPrices[idx];
			}
		}

		return rtnPrice;
	}

	private class ProductPriceInfo
	{
		public string productIdKey;
		public double[] itemPrices;
		public ProductPriceInfo(string pidKey, double[] prices)
		{
			productIdKey = pidKey;
			itemPrices = prices;
		}
	}
}
