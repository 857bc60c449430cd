/// <summary>
/// One row of ClientRecipesData.
/// </summary>
public class ClientRecipesElement
{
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
	public int createMaterialInfos;
	public int createProductInfos;
	public int create_cost;
	public string recipe_name;
	public int key_material_info;
	public int failue_effect_id;
	public int shop_no;
	public int success_effect_id;
	public bool isPermitLocale;
	public bool hide;
	public int recipeType;
	public int releas_level_min;
	public int releas_level_max;
	public string jpName;
	public bool isAccessory;
	public int upgMaxLv;
	public string category_name;
	public int usable_skill;
}
