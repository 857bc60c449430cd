/*
 * One row of the crystal purchase list: each step of its counter buys a fixed pack of crystals,
 * and every step is checked against a count manager shared by all rows. When the manager refuses a
 * step, the counter is set back, so the row's label keeps the last accepted value.
 */
using UnityEngine;

namespace WvW
{
	public class CrystalChangeBar : BarBase
	{
		[SerializeField]
		UILabel                     m_name_label;
		[SerializeField]
		UILabel                     m_cost_label;
		[SerializeField]
		UILabel                     m_count_label;
		[SerializeField]
		CountUpDown                 m_counter;
		BarMetaData                 m_meta_data;
		/// <summary>
		/// Last counter value the shared manager accepted.
		/// </summary>
		int                         m_now_count;

		public class BarMetaData
		{
			public int                  crystal_count;
			public CrystalCountManager  crystal_counter;
			public int                  cost;
			public BarMetaData()
			{}
			public BarMetaData(int crystal_count, CrystalCountManager crystal_counter, int cost)
			{
				this.crystal_count = crystal_count;
				this.crystal_counter = crystal_counter;
				this.cost = cost;
			}
		}

		public override System.Object MetaData
		{
			get 
			{
				return m_meta_data;
			}
			set
			{
				m_meta_data = (CrystalChangeBar.BarMetaData)value;
				m_name_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData._4084_CRYSTAL_CHANGE_BAR_CRYSTAL_FORMAT), m_meta_data.crystal_count);
				m_cost_label.text = CommonUtil.GetTextOfMoneyAmount(m_meta_data.cost, false);
				m_count_label.text = m_counter.now_value.ToString();
				m_counter.now_value = m_counter.now_value;
			}
		}

		void Awake()
		{
			m_counter.call_back = CounterValueChanged;
		}

		public void CounterValueChanged(int now_value)
		{
			// An unchanged value does nothing, which also ends the call made by the revert below
			// if the counter reports that value back.
			if (now_value - m_now_count == 0)
			{
				return;
			}
			// With packs of 10 crystals, stepping from 2 to 3 asks for +10, and stepping from 3 to
			// 1 asks for -20.
			int count_difference = (now_value - m_now_count) * m_meta_data.crystal_count;
			if (m_meta_data.crystal_counter.FluctuateCount(count_difference) == false)
			{
				m_counter.now_value = m_now_count;
				return;
			}
			m_now_count = now_value;
			m_count_label.text = now_value.ToString();
		}

		public GameObject[] GetFocusObjects()
		{
			return m_counter.GetFocusObjects();
		}
	}
}
