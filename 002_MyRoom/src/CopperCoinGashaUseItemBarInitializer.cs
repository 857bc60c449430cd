/*
 * Fills a lineup bar for a usable item with only the name and item icon; the status labels, the
 * rarity and all stars are hidden, and the bar is tagged USE_ITEM.
 */
using UnityEngine;

public class CopperCoinGashaUseItemBarInitializer : CopperCoinGashaLineupBarInitializer
{
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele)
	{
		bar.element = ele;

		bar.name_label.text   = ele.jpName;
		bar.status_label1.gameObject.SetActive(false);
		bar.status_label2.gameObject.SetActive(false);
		bar.rarity_label.gameObject.SetActive(false);

		bar.SetItemIcon(ele);

		foreach (var star_icon in bar.star_icon_list)
		{
			star_icon.gameObject.SetActive(false);
		}

		bar.kind = CopperCoinGashaWindow.LineupBarKind.USE_ITEM;
	}
}
