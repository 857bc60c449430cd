/*
 * Fills a lineup bar for a weapon or armor: it shows attack and magic attack ranges where present,
 * shows stars only for upgradeable equipment, and tags the bar WAPON_ARMOR.
 */
using UnityEngine;

public class CopperCoinGashaWeaponArmorBarInitializer : CopperCoinGashaLineupBarInitializer
{
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele)
	{
		bar.element = ele;

		bar.name_label.text = ele.jpName;

		// A zero max counts as no stat. Attack comes first, so magic attack moves into label 1
		// when attack is 0; for example, ATK 10 to 20 renders the attack string followed by 10～20.
		if (ele.maxATK != 0)
		{
			bar.status_label1.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_COMMON_ATTACK) + "{0}～{1}", ele.minATK, ele.maxATK);

			if (ele.maxMATK != 0)
			{
				bar.status_label2.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_COMMON_MAGIC_ATTACK) + "{0}～{1}", ele.minMATK, ele.maxMATK);
			} else {
				bar.status_label2.gameObject.SetActive(false);
			}
		} else if (ele.maxMATK != 0) {
			bar.status_label1.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_COMMON_MAGIC_ATTACK) + "{0}～{1}", ele.minMATK, ele.maxMATK);
			bar.status_label2.gameObject.SetActive(false);
		} else {
			bar.status_label1.gameObject.SetActive(false);
			bar.status_label2.gameObject.SetActive(false);
		}
		bar.rarity_label.gameObject.SetActive(false);
		bar.SetItemIcon(ele);

		// Non-upgradeable types pass 0, which hides every star.
		bar.ShowStarIcon( ele.isUpgradePossibleEquipType ? ele.itemLv : 0 );

		bar.kind = CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR;
	}
}
