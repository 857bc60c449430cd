/*
 * Displays one recipe in a highlightable list. Assigning MetaData looks up the recipe by recipe_id
 * and shows the name of the item it creates.
 */
using UnityEngine;

namespace MyRoom
{
public class RecipeBar : HighlightBarBase
{
	public class BarMetaData
	{
		public int recipe_id;
		public RecipeMaterialBar.BarMetaData[] deliver_infos;
		public BarMetaData(){}
		public BarMetaData(int recipe_id, RecipeMaterialBar.BarMetaData[] deliver_infos)
		{
			this.recipe_id = recipe_id;
			this.deliver_infos = deliver_infos;
		}
	}
	[SerializeField]
	private UILabel m_name_label = null;

	private BarMetaData m_meta_data = null;

	public override object MetaData {
		get {return m_meta_data;}
		set{
			m_meta_data = (BarMetaData)value;
			// An unknown recipe id leaves the name label unchanged.
			MyRoomRecipeElement recipe = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData.Find(m_meta_data.recipe_id);
			if (recipe != null)
			{
				m_name_label.text = recipe.create_item_name;
			}
		}
	}
}
}
