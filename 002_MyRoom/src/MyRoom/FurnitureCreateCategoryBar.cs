/*
 * A bar in the furniture creation category list. Assigning MetaData stores the bar data and shows
 * the name of the recipe category matching its id.
 */
using UnityEngine;

namespace MyRoom
{
public class FurnitureCreateCategoryBar : FurnitureCategoryBar
{
	public override object MetaData
	{
		get
		{
			return m_meta_data;
		}

		set
		{
			m_meta_data = (BarMetaData)value;

			MyRoomRecipeCategoryElement element = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeCategoryData.Find(m_meta_data.category_id);
			// If no recipe category matches, the label keeps its earlier text.
			if (element != null)
			{
				m_name_label.text = element.name;
			}
		}
	}

	[SerializeField]
	UILabel			m_name_label;

	BarMetaData		m_meta_data;
}
}
