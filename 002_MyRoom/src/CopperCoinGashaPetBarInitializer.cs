/*
 * Fills a lineup bar for a pet item: it looks up the pet by the item's generalValue1, then shows
 * the pet's name, the name of its rarity enum value, its rank stars and its pet icon, and tags the
 * bar PET.
 */
using UnityEngine;

public class CopperCoinGashaPetBarInitializer : CopperCoinGashaLineupBarInitializer
{
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele)
	{
		bar.element = ele;

		PetsElement petInfo = GlobalResources.GLOBAL_RESOURCES.petsData.find(ele.generalValue1);

		bar.name_label.text = petInfo.pet_name;

		bar.status_label1.gameObject.SetActive(false);
		bar.status_label2.gameObject.SetActive(false);

		bar.rarity_label.text = ((PetsElement.PetRarity)petInfo.rare).ToString();
		bar.rarity_label.gameObject.SetActive(true);

		bar.ShowStarIcon(petInfo.rank);

		bar.SetPetIcon(petInfo);

		bar.kind = CopperCoinGashaWindow.LineupBarKind.PET;
	}
}
