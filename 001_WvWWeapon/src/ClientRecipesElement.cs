/// <summary>
/// One row of ClientRecipesData.
/// </summary>
public class ClientRecipesElement
{
	/// <summary>
	/// A material a recipe takes: the item, its level and how many.
	/// </summary>
	public class CreateMaterialInfo
	{
		public int item_no;
		public int item_level;
		public int need_count;
	}

	/// <summary>
	/// An item a recipe makes: the item, how many (from min_num to max_num) and the chance.
	/// </summary>
	public class CreateProductInfo
	{
		public int item_no;
		public int num;
		public int min_num;
		public int max_num;
		public int probability;
	}

	/// <summary>
	/// Who a recipe belongs to.
	/// </summary>
	public enum RecipeType
	{
		NPC = 0,
		SKILL,
		EVOLVE,
	}

	public int recipe_no;
	public CreateMaterialInfo[] createMaterialInfos = new CreateMaterialInfo[0];
	public CreateProductInfo[] createProductInfos = new CreateProductInfo[0];
	public int create_cost;
	public string recipe_name;
	public CreateMaterialInfo key_material_info = new CreateMaterialInfo();
	public int failue_effect_id;
	public int shop_no;
	public int success_effect_id;
	public bool isPermitLocale;
	/// <summary>How the recipe is listed; the category screen lists only values above 1.</summary>
	public byte hide;
	public RecipeType recipeType;
	public int releas_level_min;
	public int releas_level_max;
	public string jpName;
	public bool isAccessory;
	public int upgMaxLv;
	public string category_name;
	public int usable_skill;
	/// <summary>When the recipe can be made: from startDateTime, until (not at) endDateTime. Year 1 or 2 means no limit on that side.</summary>
	public System.DateTime startDateTime;
	public System.DateTime endDateTime;

	/// <summary>Whether time falls in the recipe's period.</summary>
	public bool isPeriod(System.DateTime time)
	{
		if (endDateTime.Year > 2 && endDateTime <= time)
		{
			return false;
		}
		return startDateTime <= time;
	}

	/// <summary>Whether the recipe counts when evolution groups are traced back to their first material.</summary>
	public bool is_origin_check;

	/// <summary>
	/// Whether one item is needed in more than one material slot (slot 0, the item being made over,
	/// aside); itemNo gets that item and count the total of its slots' need_count.
	/// </summary>
	public bool isMaterialDuplicate(ref int itemNo, ref int count)
	{
		for (int i = 1; i < createMaterialInfos.Length; i++)
		{
			int no = createMaterialInfos[i].item_no;
			if (no == 0)
			{
				continue;
			}
			int total = 0;
			int slots = 0;
			for (int j = 1; j < createMaterialInfos.Length; j++)
			{
				if (createMaterialInfos[j].item_no == no)
				{
					total += createMaterialInfos[j].need_count;
					slots++;
				}
			}
			if (slots > 1)
			{
				itemNo = no;
				count = total;
				return true;
			}
		}
		return false;
	}
}
