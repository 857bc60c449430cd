/*
 * Category bar for the furniture purchase list. Assigning MetaData stores it and shows the
 * matching shop category's name, and leaves the label unchanged when the id has no category.
 */
using UnityEngine;
using GuildRoom;

namespace MyRoom
{
	public class FurniturePurchaseCategoryBar : FurnitureCategoryBar
	{
		[SerializeField]
		private UILabel m_name_label;

		private BarMetaData m_meta_data;
		/// <summary>
		/// 枠に設定されたメタデータを取得します。
		/// </summary>
		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}

			set
			{
				m_meta_data = (BarMetaData)value;
				var category = GlobalResources.GLOBAL_RESOURCES.myRoomShopItemCategoryData.Find(m_meta_data.category_id);
				if (category != null)
				{
					m_name_label.text = category.name;
				}
			}
		}
	}
}
