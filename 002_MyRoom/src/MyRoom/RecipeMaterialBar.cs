/*
 * Displays one material row of a recipe: the item name with its required count, and the delivered
 * count. Both labels are white when enough has been delivered and red otherwise.
 */
using UnityEngine;

namespace MyRoom
{
public class RecipeMaterialBar : BarBase
{
	public class BarMetaData
	{
		public int item_id;
		public int need_count;
		public int deliver_count;
		public BarMetaData(){}
		/// <summary>
		/// The item_amount parameter is stored as need_count.
		/// </summary>
		public BarMetaData(int item_id, int item_amount, int deliver_count)
		{
			this.item_id = item_id;
			this.need_count = item_amount;
			this.deliver_count = deliver_count;
		}
		public bool is_ok {
			// Satisfied when the delivered count reaches the need. For example, need 3 and
			// delivered 2 gives false, so the row is red; delivered 3 gives true.
			get { return need_count <= deliver_count;}
		}
	}
	[SerializeField]
	private UILabel m_material_label = null;

	[SerializeField]
	private UILabel m_deliver_count_label = null;

	private BarMetaData m_meta_data = null;


	public override object MetaData {
		get {return m_meta_data;}
		set {
			m_meta_data = (BarMetaData)value;
			// The item name comes from the item table entry for item_id; the need count is filled
			// into the pb_yoho format string.
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_meta_data.item_id);
			m_material_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.pb_yoho), item.jpName, m_meta_data.need_count);
			m_deliver_count_label.text = m_meta_data.deliver_count.ToString();

			var color = m_meta_data.is_ok ? Color.white : Color.red;
			m_material_label.color = color;
			m_deliver_count_label.color = color;
		}
	}
}
}
