/*
 * Displays one purchasable room type in a highlightable list. Assigning MetaData looks up the type
 * by id, writes its name and housing level cost, tints the level red when the player's level is
 * too low, and shows or hides the purchased marker.
 */
using UnityEngine;

namespace MyRoom
{
public class PurchaseRoomBar : HighlightBarBase
{
	public class BarMetaData
	{
		public int id;
		public bool is_housing_level_not_enough;
		public bool is_purchased;
		public BarMetaData(){}
		public BarMetaData(int id, bool is_housing_level_not_enough, bool is_purchased)
		{
			this.id = id;
			this.is_housing_level_not_enough = is_housing_level_not_enough;
			this.is_purchased = is_purchased;
		}
	}
	[SerializeField]
	private UILabel m_name_label = null;

	[SerializeField]
	private UILabel m_housing_level_label = null;

	[SerializeField]
	private UILabel m_purchased_label = null;

	private BarMetaData m_meta_data = null;

	void Start()
	{
		m_purchased_label.text = StringTable.GetStringTable(StringTable.TableData.pb_saisein);
	}

	public override object MetaData {
		get {return m_meta_data;}
		set{
			// The assigned value must be a BarMetaData; other types fail the cast.
			m_meta_data = (BarMetaData)value;
			// If the id is unknown, both labels keep their previous text, but the purchased marker
			// is still updated.
			MyRoomTypeElement element = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(m_meta_data.id);
			if (element != null)
			{
				m_name_label.text = element.type_name;
				var level = element.cost_level.ToString();
				if (m_meta_data.is_housing_level_not_enough)
				{
					// Uses a rich-text color tag; for example, level 5 becomes
					// "<color=red>5</color>" before it is placed in the format string.
					level = string.Format("<color={0}>{1}</color>", "red", level);
				}
				m_housing_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.pb_jutakurankou), level);
			}
			m_purchased_label.gameObject.SetActive(m_meta_data.is_purchased);
		}
	}
}

}
