/*
 * Fills one row of a league reward list with NGUI labels: a threshold or rank text, a reward
 * description and an optional "got it" marker. Each public Set…Info method first switches the
 * label layout through one of two private mode methods and then writes all three labels from a
 * single reward element. Item names come from the global item table by id. Rewards whose data
 * cannot be shown leave the labels blank.
 */
using UnityEngine;

public class LeagueRewardBar : MonoBehaviour {
	[SerializeField]
	private UILabel	m_pointLabel;

	[SerializeField]
	private UILabel m_itemLabel;

	[SerializeField]
	private UILabel m_getLabel;

	[SerializeField]
	private UISprite m_backSprite;

	#region class method
	/// <summary>
	/// Path string of this bar's prefab, exposed as a static member so callers can read it without
	/// an instance.
	/// </summary>
	public static string ResPath {
		get { return "Prefabs/League/LeagueRankingRewardBar"; }
	}

	/// <summary>
	/// Point-threshold reward row; get controls whether the obtained marker is shown. Elements
	/// flagged as neither PV nor GV are treated as bad data and produce a blank row.
	/// </summary>
	public void SetPointRewardInfo(LeaguePointRewardElement ele, bool get) {
		SetPointRewardMode();

		if(ele.isPvReward) {
			ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.item_id);
			// The assert only reports a missing item id. The null check below still blanks every
			// label, so the row never shows stale text.
			Debug.Assert(itemEle != null);

			if(itemEle != null) {
				m_pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_REWARD_POINT), ele.need_point);
				m_itemLabel.text = itemEle.jpName;
				// The count is appended only above one, so 3 gives "name x3" while 1 gives just
				// the name.
				if(ele.item_num > 1) {
					m_itemLabel.text = m_itemLabel.text + " " + "x" + ele.item_num;
				}
				m_getLabel.text = get ? StringTable.GetStringTable(StringTable.TableData.LEAGUE_REWARD_GET) : string.Empty;
			}
			else {
				m_pointLabel.text = string.Empty;
				m_itemLabel.text = string.Empty;
				m_getLabel.text = string.Empty;
			}
		}
		else if(ele.isGvReward) {
			// A GV reward with zero or negative GP has nothing to show, so the whole row is
			// cleared.
			if(ele.gain_gp > 0) {
				m_pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_REWARD_SCORE), ele.need_point);
				m_itemLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_GP), ele.gain_gp);
				m_getLabel.text = get ? StringTable.GetStringTable(StringTable.TableData.LEAGUE_REWARD_GET) : string.Empty;
			}
			else {
				m_pointLabel.text = string.Empty;
				m_itemLabel.text = string.Empty;
				m_getLabel.text = string.Empty;
			}
		}
		else {//data error
			m_pointLabel.text = string.Empty;
			m_itemLabel.text = string.Empty;
			m_getLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Ranking reward row for a single item. The labels are cleared before filling because a pooled
	/// or reused bar may still hold text from an earlier call.
	/// </summary>
	public void SetPvRankingRewardInfo(LeaguePvRankingRewardElement ele) {
		SetRankingRewardMode();
		ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.reward_item_id);

		m_pointLabel.text = string.Empty;
		m_itemLabel.text = string.Empty;
		m_getLabel.text = string.Empty;
		if(itemEle != null) {
			m_itemLabel.text = itemEle.jpName;
			if(ele.reward_item_num > 1) {
				m_itemLabel.text = m_itemLabel.text + " " + "x" + ele.reward_item_num;
			}
		}

		// Equal bounds, such as 1 and 1, use the single-rank format with one argument. Bounds such
		// as 4 and 10 use the range format with both values.
		if(ele.reward_min_rank == ele.reward_max_rank) {
			m_pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_SINGLE_RANKING), ele.reward_min_rank);
		}
		else {
			m_pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_RANKING_RANGE), ele.reward_min_rank, ele.reward_max_rank);
		}
	}

	public void SetGvRankingRewardInfo(LeagueGvRankingRewardElement ele) {
		SetRankingRewardMode();

		m_pointLabel.text = string.Empty;
		m_itemLabel.text = string.Empty;
		m_getLabel.text = string.Empty;

		if(ele.reward_min_rank == ele.reward_max_rank) {
			m_pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_SINGLE_RANKING), ele.reward_min_rank);
		}
		else {
			m_pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_RANKING_RANGE), ele.reward_min_rank, ele.reward_max_rank);
		}

		// If the GP is not positive, the item label stays empty while the rank text is still
		// shown.
		if(ele.reward_gain_gp > 0) {
			m_itemLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_GP), ele.reward_gain_gp);
		}
	}

	/// <summary>
	/// Builds a multi-line reward list from up to three items, gacha tickets and shop coins, in
	/// that order. Each part is skipped when missing or zero.
	/// </summary>
	public void SetRankingRewardInfo(LeagueRankingRewardElement ele) {
		SetRankingRewardMode();

		m_pointLabel.text = string.Empty;
		m_itemLabel.text = string.Empty;
		m_getLabel.text = string.Empty;

		if(ele.reward_min_rank == ele.reward_max_rank) {
			m_pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_SINGLE_RANKING), ele.reward_min_rank);
		}
		else {
			m_pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_RANKING_RANGE), ele.reward_min_rank, ele.reward_max_rank);
		}

		ItemElement itemEle1 = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.reward_item1_id);
		if (itemEle1 != null) {
			// A newline is added only when earlier text exists, so the first reward shown never
			// starts with a blank line.
			if(m_itemLabel.text != string.Empty) {
				m_itemLabel.text = m_itemLabel.text + "\n";
			}

			m_itemLabel.text = m_itemLabel.text + itemEle1.jpName ;
			if(ele.reward_item1_num > 1) {
				m_itemLabel.text = m_itemLabel.text + " " + "x" + ele.reward_item1_num;
			}
		}

		ItemElement itemEle2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.reward_item2_id);
		if (itemEle2 != null) {
			if (m_itemLabel.text != string.Empty)
			{
				m_itemLabel.text = m_itemLabel.text + "\n";
			}

			m_itemLabel.text = m_itemLabel.text + itemEle2.jpName;
			if (ele.reward_item2_num > 1)
			{
				m_itemLabel.text = m_itemLabel.text + " " + "x" + ele.reward_item2_num;
			}
	}

	ItemElement itemEle3 = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.reward_item3_id);
		if (itemEle3 != null) {
			if (m_itemLabel.text != string.Empty)
			{
				m_itemLabel.text = m_itemLabel.text + "\n";
			}

			m_itemLabel.text = m_itemLabel.text + itemEle3.jpName;
			if (ele.reward_item3_num > 1)
			{
				m_itemLabel.text = m_itemLabel.text + " " + "x" + ele.reward_item3_num;
			}
		}

		// Tickets and coins use the "×" character and always print their count, even when it is 1,
		// unlike the items above.
		if (ele.gacha_ticket > 0)
		{
			if (m_itemLabel.text != string.Empty)
			{
				m_itemLabel.text = m_itemLabel.text + "\n";
			}

			m_itemLabel.text = m_itemLabel.text + StringTable.GetStringTable(StringTable.TableData.LEAGUE_GACHA_TICKET) + "×" + ele.gacha_ticket;
		}

		if (ele.shop_coin > 0)
		{
			if (m_itemLabel.text != string.Empty)
			{
				m_itemLabel.text = m_itemLabel.text + "\n";
			}

			m_itemLabel.text = m_itemLabel.text + StringTable.GetStringTable(StringTable.TableData.LEAGUE_SHOP_COIN) + "×" + ele.shop_coin;
		}
	}

	#endregion

	#region local method
	/// <summary>
	/// Layout for point rewards: the item label is left-pivoted, and the get label is enabled to
	/// show the obtained marker.
	/// </summary>
	private void SetPointRewardMode() {
		m_pointLabel.pivot = UIWidget.Pivot.Right;
		// Right pivot at -175 with the item label left pivoted at -170 puts the points
		// right-aligned beside the items, with a small gap.
		m_pointLabel.transform.localPosition = new Vector3(-175, 0, -1);
		m_pointLabel.lineWidth = 180;

		m_itemLabel.pivot = UIWidget.Pivot.Left;
		m_itemLabel.transform.localPosition = new Vector3(-170, 0, -1);
		m_itemLabel.lineWidth = 470;

		m_getLabel.enabled = true;
	}

	/// <summary>
	/// Layout for ranking rewards: both labels are right-pivoted, so the item text ends at x 350.
	/// The get label is disabled because ranking rows have no obtained state.
	/// </summary>
	private void SetRankingRewardMode() {
		m_pointLabel.pivot = UIWidget.Pivot.Right;
		m_pointLabel.transform.localPosition = new Vector3(-125, 0, -1);
		m_pointLabel.lineWidth = 230;

		m_itemLabel.pivot = UIWidget.Pivot.Right;
		m_itemLabel.transform.localPosition = new Vector3(350, 0, -1);
		m_itemLabel.lineWidth = 470;

		m_getLabel.enabled = false;
	}
	#endregion
}
