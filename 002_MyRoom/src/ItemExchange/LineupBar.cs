/*
 * Displays one exchange lineup entry: its item icon and name, the cost item's name, and the owned
 * versus needed cost counts. The cost labels turn red when too few are owned. BarMetaData wraps a
 * lineup element together with the player's owned count of the cost item, and assigning MetaData
 * refreshes every label from it.
 */
using UnityEngine;

namespace ItemExchange
{
	public class LineupBar : BarBase
	{
		public class BarMetaData
		{
			private ItemExchangeLineupElement lineupElement;

			public BarMetaData()
			{
			}

			public BarMetaData(ItemExchangeLineupElement element, int cost_item_possession_count)
			{
				this.lineupElement = element;
				this.costItemPossessionCount = cost_item_possession_count;
			}

			public int itemExchangeId
			{
				get
				{
					return lineupElement.id;
				}
			}

			public int itemNo
			{
				get
				{
					return lineupElement.item_id;
				}
			}

			public int costItemNo
			{
				get
				{
					return lineupElement.cost_item_id;
				}
			}

			public int costItemNeedCount
			{
				get
				{
					return lineupElement.cost_item_count;
				}
			}

			public int costItemPossessionCount { get; set; }

			/// <summary>
			/// True when the owned count covers the need: needing 3 with 3 owned is exchangeable,
			/// while needing 3 with 2 owned is not.
			/// </summary>
			public bool Exchangeable()
			{
				return lineupElement.cost_item_count <= costItemPossessionCount;
			}
		}

		[SerializeField]
		private UISprite m_icon_sprite;

		[SerializeField]
		private UISprite m_icon_frame_sprite;

		[SerializeField]
		private UILabel m_item_name_label;

		[SerializeField]
		private UILabel m_cost_item_name_label;

		[SerializeField]
		private UILabel m_colon_label;

		[SerializeField]
		private UILabel m_cost_item_count_label;

		[SerializeField]
		private Transform itemIconRoot;

		private BarMetaData m_meta_data;

		private ItemIcon itemIcon;

		/// <summary>
		/// The icon created here is used by the MetaData setter, so metadata must be assigned after
		/// Awake.
		/// </summary>
		private void Awake()
		{
			itemIcon = ItemIcon.Create(itemIconRoot);
		}

		private void Start()
		{
			m_colon_label.text = StringTable.GetStringTable(StringTable.TableData.Common);
		}

		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				m_meta_data = (BarMetaData)value;
				// A missing item id leaves the icon and the name label as they were; the cost item
				// lookup below behaves the same way.
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_meta_data.itemNo);
				if (itemElement != null)
				{
					itemIcon.SetItemInfo(itemElement);
					m_item_name_label.text = itemElement.jpName;
				}
				itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_meta_data.costItemNo);
				if (itemElement != null)
				{
					m_cost_item_name_label.text = itemElement.jpName;
				}
				// The format receives the owned count first, then the needed count.
				m_cost_item_count_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ItemExchange_CostCount), m_meta_data.costItemPossessionCount, m_meta_data.costItemNeedCount);
				Color color = m_meta_data.Exchangeable() ? Color.white : Color.red;
				m_cost_item_name_label.color = color;
				m_colon_label.color = color;
				m_cost_item_count_label.color = color;
			}
		}
	}
}
