/*
 * Shows a facility's name, rank, description and rental cost, and lets the user pick a rental
 * length with a counter. SetFacilityInfo fills the labels from the facility's element and resets
 * the counter to the minimum day. SetGP stores the owned GP. Both of these, and every counter
 * change wired up in Start, go through CounterCallBack. It refreshes the day and cost labels and
 * passes the day, needed GP and owned GP to the owner's callback. The per-day cost is stored only
 * by SetFacilityInfo, so the rate stays 0 until that has run.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	// 施設の詳細を表示するUI.
	public class FacilityDetailUI : MonoBehaviour
	{
		[SerializeField] private UILabel m_title_label;
		[SerializeField] private UILabel m_rank_label;
		[SerializeField] private UILabel m_description_label;
		[SerializeField] private CountUpDown m_counter;
		[SerializeField] private UILabel m_period_label;
		[SerializeField] private UILabel m_time_label;
		[SerializeField] private UILabel m_need_gp_label;
		[SerializeField] private UILabel m_need_gp_value_label;
		[SerializeField] private UILabel m_possession_gp_label;
		[SerializeField] private UILabel m_possession_gp_value_label;

		/// <summary>
		/// Per-day rental cost copied from element.cost in SetFacilityInfo; it stays 0 until then.
		/// </summary>
		private int m_rental_gp_par_day;
		/// <summary>
		/// Owned GP, written only by SetGP and compared with the needed GP to colour the cost
		/// label.
		/// </summary>
		private long m_now_gp;
		
		/// <summary>
		/// Receives (rental day, needed GP, owned GP) on every recalculation; when null, nobody is
		/// notified.
		/// </summary>
		private Action<int, int, long> m_call_back = null;
		public Action<int, int, long> call_back
		{
			set 
			{
				m_call_back = value;
			}
		}

		private void Start()
		{
			m_period_label.text = StringTable.GetStringTable(StringTable.TableData.PERIOD_LABEL);
			m_need_gp_label.text = StringTable.GetStringTable(StringTable.TableData.FACILITY_DETAIL_NEED_GP_LABEL);
			m_possession_gp_label.text = StringTable.GetStringTable(StringTable.TableData.FACILITY_DETAIL_POSSESION_GP_LABEL);
			// From here on, user changes on the counter recompute the cost; changes made before
			// Start runs do not reach this class.
			m_counter.call_back = CounterCallBack;
		}

		/// <summary>
		/// 施設の情報を設定する.
		/// </summary>
		/// <param name="facility_info">設定する施設の情報.</param>
		public void SetFacilityInfo(Facility facility_info)
		{
			GuildRoomFarmLevelUpElement now_level_info = null;
			int now_level = 0;
			GuildRoomFarmLevelUpElement next_level_info = null;
			int next_to_exp = 0;

			var element = facility_info.facility_element;
			// With no element the method returns before touching any label, so the previous
			// facility's values stay on screen.
			if (element == null)
			{
				return;
			}

			m_title_label.text = element.name;
			m_counter.min = element.min_rental_day;
			m_counter.max = element.max_rental_day;
			// The level is looked up from the experience; when no table entry matches, the level
			// is treated as 0.
			now_level_info = element.GetLevelUpTableInExp(facility_info.exp);

			if (now_level_info != null)
			{
				now_level = now_level_info.level;
			}
			else
			{
				now_level = 0;
			}

			// 次のレベルまでの経験値.
			next_level_info = element.GetLevelUpTableInLevel(now_level + 1);
			// The target is the next level's exp. At the top level there is no next entry, so the
			// current level's exp is shown instead, and 0 if neither exists. Example: exp 150 at
			// level 2 looks up level 3 and shows its exp.
			if (next_level_info != null)
			{
				next_to_exp = next_level_info.exp;
			}
			else if (now_level_info != null)
			{
				next_to_exp = now_level_info.exp;
			}
			else
			{
				next_to_exp = 0;
			}
			
			// The format arguments are level, current exp and target exp, in that order.
			m_rank_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RANK_TEXT), now_level, facility_info.exp, next_to_exp);
			m_description_label.text = element.description;
			// The counter is reset to the minimum rental day each time a facility is set.
			m_counter.now_value = element.min_rental_day;
			m_rental_gp_par_day = element.cost;
			// Recomputes at once so the labels and the callback match the new facility without
			// waiting for user input.
			CounterCallBack(m_counter.now_value);
		}

		/// <summary>
		/// GPを設定する.
		/// </summary>
		/// <param name="gp">設定するGP.</param>
		public void SetGP(long gp)
		{
			m_possession_gp_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ONE_STRING_FORMAT_GP_TEXT), gp);
			m_now_gp = gp;
			// Recomputes so the cost colour and the owner's state reflect the new GP at the
			// current day count.
			CounterCallBack(m_counter.now_value);
		}

		#region private メソッド

		/// <summary>
		/// カウンタが変更されたときに行うコールバック.
		/// </summary>
		/// <param name="rentalDay">レンタルする日設定された値.</param>
		private void CounterCallBack(int rentalDay)
		{
			UpdateLabelInfo(rentalDay);

			if (m_call_back != null)
			{
				// Uses the same calculation as UpdateLabelInfo, so the value passed on matches the
				// label the user sees.
				var need_gp = CommonApi.CalculateGuildFacilityRentalGP(m_rental_gp_par_day, rentalDay);
				m_call_back(rentalDay, need_gp, m_now_gp);
			}
		}

		/// <summary>
		/// ラベルの情報を更新する.
		/// </summary>
		/// <param name="rentalDay">Rental day.</param>
		private void UpdateLabelInfo(int rentalDay)
		{
			m_time_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RENTAL_DAY_VALUE_TEXT), rentalDay);
			
			var need_gp = CommonApi.CalculateGuildFacilityRentalGP(m_rental_gp_par_day, rentalDay);
			m_need_gp_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ONE_STRING_FORMAT_GP_TEXT), need_gp);
		
			// 必要なGPを所持GP比較した時の色を更新する.
			var color = Color.white;
			// Example: needing 500 with 300 owned turns the label red; needing exactly the owned
			// amount stays white.
			if (need_gp <= m_now_gp) 
			{
				color = Color.white;
			}
			else 
			{
				color = Color.red;
			}
			m_need_gp_value_label.color = color;
		}

		/// <summary>
		/// このクラスで作ったフォーカスを受けているするオブジェクトのリストを取得する.
		/// </summary>
		/// <returns>フォーカスを受けているすべてのオブジェクトのリスト</returns>
		public GameObject[] GetFocusObjects()
		{
			// Returns only the counter's focus objects; the window adds its own buttons to these.
			return m_counter.GetFocusObjects();
		}

		#endregion
	}
}
