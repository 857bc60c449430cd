/*
 * Loads pet food records, each with an item id, a pet id and an exp value, keyed by item id. It
 * picks the record that applies to an item and pet, and lists the food items a pet can use.
 */
using Torrelix;
using System;
using System.Collections.Generic;

public class PetFoodItemData : DataDicAbstract<int, PetFoodItemElement>
{
	public override bool Create(byte[] bytes)
	{
		return base.Create(bytes, new Func<BinaryStreamReader, int>(this.ReadKey), new Func<BinaryStreamReader, PetFoodItemElement>(this.ReadElement), new Func<PetFoodItemElement, int>(this.KeyGet));
	}

	private int KeyGet(PetFoodItemElement element)
	{
		return element.item_id;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private PetFoodItemElement ReadElement(BinaryStreamReader reader)
	{
		return new PetFoodItemElement
		{
			item_id = reader.ReadInt(),
			pet_id = reader.ReadInt(),
			exp = reader.ReadInt()
		};
	}

	public PetFoodItemElement Find(int item_no, int pet_id)
	{
		// Collects every record for the item; the loop below then prefers one whose pet_id
		// matches.
		List<PetFoodItemElement> list = this.FindAllInternal((PetFoodItemElement check) => check.item_id == item_no);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].pet_id == pet_id)
			{
				return list[i];
			}
		}
		// Falls back to the first record for the item, whatever its pet, or null when the item has
		// none.
		return (list.Count <= 0) ? null : list[0];
	}

	public List<int> GetUseFoodList(int petId)
	{
		List<int> foodItemIds = new List<int>();
		// A pet_id of 0 matches any pet, so those foods are included for every petId.
		List<PetFoodItemElement> foods = this.FindAllInternal((PetFoodItemElement check) => petId == check.pet_id || check.pet_id == 0);
		for (int i = 0; i < foods.Count; i++)
		{
			foodItemIds.Add(foods[i].item_id);
		}
		return foodItemIds;
	}
}
