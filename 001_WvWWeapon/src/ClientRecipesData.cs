/*
 * Loads the recipe table and looks recipes up. create clears old rows, reads the header and count,
 * then seeks to each record and reads its byte-counted material and product lists, its fixed
 * fields and two date texts. After all rows it rebuilds the category name lists. Lookups take a
 * recipe number or a predicate, and FindAll gathers every match.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of ClientRecipesElement rows, one a record, read by seekElementAt; rows are looked up by recipe_no.
/// </summary>
public class ClientRecipesData
{
	public int element_count;
	public ClientRecipesElement[] elements;

	public ClientRecipesData()
	{
		element_count = 0;
		elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	public bool create(InputStream ist)
	{
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new ClientRecipesElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			ClientRecipesElement element = elements[i] = new ClientRecipesElement();
			element.recipe_no = dis.readInt();
			// The material count is one byte read ahead of the materials, each of three ints, and
			// the product list below follows the same pattern with five ints each.
			element.createMaterialInfos = new ClientRecipesElement.CreateMaterialInfo[dis.readByte()];
			for (int j = 0; j < element.createMaterialInfos.Length; j++)
			{
				ClientRecipesElement.CreateMaterialInfo material = element.createMaterialInfos[j] = new ClientRecipesElement.CreateMaterialInfo();
				material.item_no = dis.readInt();
				material.item_level = dis.readInt();
				material.need_count = dis.readInt();
			}
			element.createProductInfos = new ClientRecipesElement.CreateProductInfo[dis.readByte()];
			for (int j = 0; j < element.createProductInfos.Length; j++)
			{
				ClientRecipesElement.CreateProductInfo product = element.createProductInfos[j] = new ClientRecipesElement.CreateProductInfo();
				product.item_no = dis.readInt();
				product.num = dis.readInt();
				product.min_num = dis.readInt();
				product.max_num = dis.readInt();
				product.probability = dis.readInt();
			}
			element.create_cost = dis.readInt();
			element.recipe_name = dis.readUtf8Len1();
			// key_material_info is created with the element, so its fields can be set in place.
			element.key_material_info.item_no = dis.readInt();
			element.key_material_info.item_level = dis.readInt();
			element.key_material_info.need_count = dis.readInt();
			element.failue_effect_id = dis.readInt();
			element.shop_no = dis.readInt();
			element.success_effect_id = dis.readInt();
			element.isPermitLocale = dis.readBool();
			element.hide = dis.readByte();
			element.recipeType = (ClientRecipesElement.RecipeType)dis.readInt();
			element.releas_level_min = dis.readInt();
			element.releas_level_max = dis.readInt();
			element.jpName = dis.readUtf8Len1();
			element.isAccessory = dis.readBool();
			element.upgMaxLv = dis.readInt();
			element.category_name = dis.readUtf8Len1();
			element.usable_skill = dis.readInt();
			// The period is written as "yyyy/MM/dd HH:mm:ss" text; an empty one leaves year 1 (no
			// limit on that side).
			DateTime.TryParse(dis.readUtf8Len1(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.startDateTime);
			DateTime.TryParse(dis.readUtf8Len1(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.endDateTime);
			element.is_origin_check = dis.readBool();
		}
		// The lists are built only after the loop, since CategoryNames walks every loaded row, and
		// with no rows both come out empty.
		npc_category_name_list = CategoryNames(false);
		skill_category_name_list = CategoryNames(true);
		return true;
	}

	/// <summary>
	/// The category names of the skill recipes (or of all others), in the order their first recipe
	/// stands in the table: the order the category screen sorts its categories by.
	/// </summary>
	public List<string> npc_category_name_list = new List<string>();
	/// <summary>
	/// Each create assigns new lists rather than clearing these, so a list held from an earlier
	/// load keeps its old names.
	/// </summary>
	public List<string> skill_category_name_list = new List<string>();

	/// <summary>
	/// Keeps each name at its first sighting. For example, rows A (SKILL), B (NPC), A (SKILL), C
	/// (EVOLVE) give [A] for skill and [B, C] otherwise, since EVOLVE counts as not skill.
	/// </summary>
	List<string> CategoryNames(bool skill)
	{
		List<string> names = new List<string>();
		// Only create calls this, after elements is filled, so the array is never null here.
		foreach (ClientRecipesElement element in elements)
		{
			if ((element.recipeType == ClientRecipesElement.RecipeType.SKILL) == skill && !names.Contains(element.category_name))
			{
				names.Add(element.category_name);
			}
		}
		return names;
	}

	public ClientRecipesElement find(int recipe_no)
	{
		if (elements == null)
		{
			return null;
		}
		// The earliest row with this recipe number wins, and the result is null when none matches.
		return Array.Find(elements, element => element.recipe_no == recipe_no);
	}

	public ClientRecipesElement Find(Predicate<ClientRecipesElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public List<ClientRecipesElement> FindAll(Predicate<ClientRecipesElement> match)
	{
		// Always returns a new list the caller may change, empty and never null before loading.
		return elements == null ? new List<ClientRecipesElement>() : new List<ClientRecipesElement>(Array.FindAll(elements, match));
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
