/// <summary>
/// The quest rules that QuestUtil stands on and that the quest menus call by this name: which
/// shop's menu lists a quest, and the key the quest list sorts by.
/// </summary>
public class QuestUtilBase
{
	/// <summary>
	/// Whether the quest belongs to one of the shops the menu was opened for. The player's own
	/// menu passes SplShopNo.ALL_QUEST, which takes every quest.
	/// </summary>
	public static bool isEqualShopNo(QuestElement _questElement, int[] _shopNo)
	{
		if (_questElement == null || _shopNo == null)
		{
			return false;
		}
		foreach (int shopNo in _shopNo)
		{
			if (shopNo == (int)QuestUtilInfo.SplShopNo.ALL_QUEST || shopNo == _questElement.shop_no)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The ordinal sort key of a quest in the list: the menu's own shop's quests first, then by
	/// recommended level, then by quest id.
	/// </summary>
	public static string GetQuestSortName(QuestElement _questElement, int[] _shopNo)
	{
		// The recommended level is a text; one that is empty or no number sorts as 0.
		int recommendLevel;
		int.TryParse(_questElement.recommend_Level, out recommendLevel);
		return string.Format("{0}{1:D6}{2:D10}", isEqualShopNo(_questElement, _shopNo) ? 0 : 1, System.Math.Max(0, recommendLevel), _questElement.quest_id);
	}

	/// <summary>
	/// Clears what the player was told of the guerrilla raids he accepted, as the login of a
	/// character does (beside UserRaidUtil.UserRaidNotifyClear). Nothing in this build records a
	/// guerrilla raid's acceptance notice, so there is nothing to clear.
	/// </summary>
	public static void GuerrillaAcceptNotifyClear(int _player_no)
	{
	}
}
