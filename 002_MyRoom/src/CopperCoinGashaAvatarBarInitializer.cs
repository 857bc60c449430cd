/*
 * Fills a lineup bar for an avatar item: it stores the element, shows its name and item icon,
 * hides both status labels, the rarity and every star, then tags the bar AVATER.
 */
using UnityEngine;

public class CopperCoinGashaAvatarBarInitializer : CopperCoinGashaLineupBarInitializer
{
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele)
	{
		bar.element = ele;

		bar.name_label.text = ele.jpName;
		bar.status_label1.gameObject.SetActive(false);
		bar.status_label2.gameObject.SetActive(false);
		bar.rarity_label.gameObject.SetActive(false);
		bar.SetItemIcon(ele);

		foreach (var star_icon in bar.star_icon_list)
		{
			star_icon.gameObject.SetActive(false);
		}

		bar.kind = CopperCoinGashaWindow.LineupBarKind.AVATER;
	}
}
