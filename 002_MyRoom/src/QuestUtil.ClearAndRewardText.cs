/*
 * Builds the display text for a quest's clear conditions and its rewards. The clear-info method
 * picks the condition text from the world-multi, space and Gld flags and the order category, and
 * joins helper strings onto a fixed label. The reward-info overload lists what was actually
 * granted, including a separate coloured list of items not sent to the bag. The two campaign
 * overloads build possible-reward text from the quest's min/max fields through shared helpers, and
 * only the debug one has a separate path for world-style quests.
 */
using System.Text;

public sealed partial class QuestUtil : QuestUtilBase
{
	/// <summary>
	/// クリア情報テキスト変換処理.
	/// </summary>
	private static string ConvertClearInfoString(QuestElement _questElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo)
	{
		// Every path except the early non-Gld return keeps this label plus a full-width space as
		// its prefix.
		string text = string.Empty + StringTable.GetStringTable((StringTable.TableData)2774) + "　";
		// Expired quests get only the prefix, one more full-width space and the expired text, with
		// no progress shown.
		if (_questElement.isExpired)
		{
			text = text + "　" + StringTable.GetStringTable((StringTable.TableData)2786);
			return text;
		}
		// World-multi, space and Gld quests are settled entirely inside this block and never reach
		// the NO_ORDER or regular order-list branches, so NO_ORDER for them returns just the
		// prefix.
		if (_questElement.isWorldMultiQuest || _questElement.isSpaceQuest || _questElement.isGldQuest)
		{
			// 依頼リストの場合
			if (_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR)
			{
				// Without accept info, the count is taken as 0. Non-Gld quests then replace the
				// whole text, prefix included, with the number of acceptances still needed. For
				// example, world_start_num 10 and accept_cnt 3 shows 7, and no accept info shows
				// 10. Gld quests fall through to normal progress text.
				if (!_acceptQuestInfo.HasValue || _acceptQuestInfo.Value.world_accept_info.accept_cnt < _questElement.world_start_num)
				{
					if (!_questElement.isGldQuest)
					{
						int acceptCount = _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_accept_info.accept_cnt : 0;
						int world_start_num = _questElement.world_start_num;
						text = "(" + string.Format(StringTable.GetStringTable((StringTable.TableData)2788), world_start_num - acceptCount) + ")";
						return text;
					}
				}
				// Space and Gld quests show defeat progress plus a line break, while world-multi
				// quests show collected world-item progress instead.
				if (!_questElement.isWorldMultiQuest)
				{
					text = text + GetDefeatMobString(_questElement, _acceptQuestInfo) + "<br>";
				}
				else
				{
					text += GetCollectWorldItemString(_questElement, _acceptQuestInfo);
				}
				if (_questElement.isGldQuest)
				{
					// The "/" in this custom format is replaced by the current culture's date
					// separator.
					text = text + string.Format("{0}{1}", StringTable.GetStringTable((StringTable.TableData)2799), _questElement.endDateTime.ToString("yyyy/MM/dd HH:mm")) + "　";
				}
				return text;
			}
			// Any category other than CLEAR_ORDER returns just the prefix here.
			if (_category == QuestUtilInfo.OrderCategory.CLEAR_ORDER)
			{
				text += GetQuestCompleteString(_questElement);
			}
			return text;
		}
		// NO_ORDER passes null accept info and null bag data, so progress-free condition text is
		// shown.
		if (_category == QuestUtilInfo.OrderCategory.NO_ORDER)
		{
			text += GetDefeatMobString(_questElement, null);
			text += GetCollectItemString(_questElement, null, null);
			if (_questElement.isAchieveKind)
			{
				text += GetAchievementString(_questElement);
			}
			return text;
		}
		// 依頼リストの場合
		if (_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR)
		{
			// The first matching kind wins. Event collection quests show only world-item progress,
			// and achievement quests show only achievement text. All others show defeat progress
			// followed by item counts read from bag and equipment data.
			if (_questElement.isEventColQuest)
			{
				text += GetCollectWorldItemString(_questElement, _acceptQuestInfo);
				return text;
			}
			if (_questElement.isAchieveKind)
			{
				text += GetAchievementString(_questElement);
				return text;
			}
			text += GetDefeatMobString(_questElement, _acceptQuestInfo);
			text += GetCollectItemString(_questElement, _bag, _eqinfo);
			return text;
		}
		// CLEAR_ORDER adds the completion text, and any remaining category returns the prefix
		// alone.
		if (_category == QuestUtilInfo.OrderCategory.CLEAR_ORDER)
		{
			text += GetQuestCompleteString(_questElement);
		}
		return text;
	}

	/// <summary>
	/// A null quest gives an empty string. Otherwise each EXP, JEXP and money amount above zero
	/// goes through RoutineCampaignUtil together with its campaign bonus, and each is followed by a
	/// full-width space.
	/// </summary>
	public static string ConvertQuestRewardString(QuestElement _questElement, QuestRewardInfo _rewardInfo)
	{
		string text = string.Empty;
		if (_questElement == null)
		{
			return text;
		}
		// 通常報酬.
		if (_rewardInfo.add_exp > 0)
		{
			text = text + RoutineCampaignUtil.GetEXPValue(_rewardInfo.add_exp, _rewardInfo.addCampaignReward.exp) + "　";
		}
		if (_rewardInfo.add_jexp > 0)
		{
			text = text + RoutineCampaignUtil.GetJEXPValue(_rewardInfo.add_jexp, _rewardInfo.addCampaignReward.jexp) + "　";
		}
		if (_rewardInfo.add_money > 0)
		{
			text = text + RoutineCampaignUtil.GetMoneyValue(_rewardInfo.add_money, _rewardInfo.addCampaignReward.money, false) + "　";
		}
		// アイテム報酬.
		QuestUtil.RewardItemGetInfo[] rewardItems = new QuestUtil.RewardItemGetInfo[3]
		{
			new QuestUtil.RewardItemGetInfo(_questElement.rewardItem1, _rewardInfo.item1_get, _rewardInfo.item1_send_bag),
			new QuestUtil.RewardItemGetInfo(_questElement.rewardItem2, _rewardInfo.item2_get, _rewardInfo.item2_send_bag),
			new QuestUtil.RewardItemGetInfo(_questElement.rewardItem3, _rewardInfo.item3_get, _rewardInfo.item3_send_bag)
		};
		// ランキング報酬.
		if (_questElement.isWorldMultiQuest || _questElement.isSpaceQuest || _questElement.isGldQuest)
		{
			// Slot 0 takes the ranking reward's id and count, but item1's get and send_bag flags
			// still decide whether and where it appears.
			rewardItems[0].reward.id = _questElement.rankingReward.itemID;
			rewardItems[0].reward.num = _questElement.rankingReward.num;
		}
		string unsentItemText = string.Empty;
		bool isFirstUnsent = true;
		QuestUtil.RewardItemGetInfo[] rewardItemList = rewardItems;
		for (int i = 0; i < rewardItemList.Length; i++)
		{
			QuestUtil.RewardItemGetInfo rewardItemGetInfo = rewardItemList[i];
			// Items not obtained, or whose id is absent from item data, appear in neither list.
			if (!rewardItemGetInfo.get)
			{
				continue;
			}
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(rewardItemGetInfo.reward.id);
			if (itemElement == null)
			{
				continue;
			}
			text += string.Format("　{0}x{1}", itemElement.jpName, rewardItemGetInfo.reward.num);
			// Bag-sent items appear only on the main line.
			if (rewardItemGetInfo.send_bag)
			{
				continue;
			}
			// Items with send_bag unset are also gathered into a second, coloured list that is
			// shown under its own heading after the main line; isFirstUnsent keeps a separator off
			// the first entry.
			unsentItemText = unsentItemText + (isFirstUnsent ? string.Empty : "　") + string.Format("<color=#edd38a>{0}</color>x{1}", itemElement.jpName, rewardItemGetInfo.reward.num);
			isFirstUnsent = false;
		}
		// Shop coins and gacha tickets come from the quest definition, not from the reward info's
		// get flags, so they are shown whenever the quest defines them.
		if (_questElement.rewardShopCoin > 0)
		{
			text += string.Format("　{0}{1}", StringTable.GetStringTable((StringTable.TableData)2860), _questElement.rewardShopCoin);
		}
		if (_questElement.rewardGachaTicket > 0)
		{
			text += string.Format("　{0}x{1}", StringTable.GetStringTable((StringTable.TableData)2861), _questElement.rewardGachaTicket);
		}
		if (unsentItemText != string.Empty)
		{
			// The unsent list goes last, after a line break and its heading, so it follows the
			// coin and ticket entries.
			text = text + "<br>" + StringTable.GetStringTable((StringTable.TableData)2857) + "<br>" + unsentItemText;
		}
		return text;
	}

	/// <summary>
	/// World-multi, space and Gld quests get only per-slot totals and the ranking reward, with no
	/// header. Other quests always get the header, even when no reward line follows, and use the
	/// ForDebug currency and ticket helpers.
	/// </summary>
	public static string ConvertQuestRewardStringForDebug(QuestElement _questElement, RoutineCampaignElement _campaignElement)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (_questElement.isWorldMultiQuest || _questElement.isSpaceQuest || _questElement.isGldQuest)
		{
			stringBuilder.Append("<br>");
			stringBuilder.Append("　");
			stringBuilder.Append(GetWorldRewardNumString(_questElement.totalRewardItem1));
			stringBuilder.Append("　");
			stringBuilder.Append(GetWorldRewardNumString(_questElement.totalRewardItem2));
			stringBuilder.Append("　");
			stringBuilder.Append(GetWorldRewardNumString(_questElement.totalRewardItem3));
			stringBuilder.Append("<br>");
			stringBuilder.Append(GetWorldRankingRewardString(_questElement.rankingReward));
			return stringBuilder.ToString();
		}
		// Each non-empty helper result is appended with no separator, so the helpers must supply
		// their own spacing and line breaks.
		string text = string.Empty;
		stringBuilder.Append(StringTable.GetStringTable((StringTable.TableData)2842));
		stringBuilder.AppendLine();
		if (_questElement.hasRewardExp)
		{
			text = GetRewardEXPString(_questElement.reward_min_exp, _questElement.reward_max_exp, _campaignElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		if (_questElement.hasRewardJexp)
		{
			text = GetRewardJEXPString(_questElement.reward_min_jexp, _questElement.reward_max_jexp, _campaignElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		if (_questElement.hasRewardMoney)
		{
			text = GetRewardMoneyString(_questElement.reward_min_money, _questElement.reward_max_money, _campaignElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		if (_questElement.hasRewardCurrency)
		{
			text = GetRewardCurrencyForDebug(_questElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		if (_questElement.hasRewardGachaTicket)
		{
			text = GetRewardGachaTicketForDebug(_questElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		if (_questElement.hasRewardItem)
		{
			text = GetRewardItemString(_questElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reward strings are collected first, and the header is written only when something was
	/// collected. A quest without reward text therefore yields an empty string rather than a bare
	/// header.
	/// </summary>
	public static string ConvertQuestRewardString(QuestElement _questElement, RoutineCampaignElement _campaignElement)
	{
		StringBuilder stringBuilder = new StringBuilder();
		string text = string.Empty;
		if (_questElement.hasRewardExp)
		{
			text = GetRewardEXPString(_questElement.reward_min_exp, _questElement.reward_max_exp, _campaignElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		if (_questElement.hasRewardJexp)
		{
			text = GetRewardJEXPString(_questElement.reward_min_jexp, _questElement.reward_max_jexp, _campaignElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		if (_questElement.hasRewardMoney)
		{
			text = GetRewardMoneyString(_questElement.reward_min_money, _questElement.reward_max_money, _campaignElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		if (_questElement.hasRewardCurrency)
		{
			text = GetRewardCurrency(_questElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		// ガチャチケット
		if (_questElement.hasRewardGachaTicket)
		{
			text = GetRewardGachaTicket(_questElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		if (_questElement.hasRewardItem)
		{
			text = GetRewardItemString(_questElement);
			if (!string.IsNullOrEmpty(text))
			{
				stringBuilder.Append(text);
			}
		}
		string rewardText = stringBuilder.ToString();
		if (!string.IsNullOrEmpty(rewardText))
		{
			// Clearing the builder lets the saved rewardText be re-appended after the header, the
			// campaign banner (written only when a campaign element is given) and two blank lines.
			stringBuilder.Length = 0;
			stringBuilder.AppendLine(StringTable.GetStringTable((StringTable.TableData)2842));
			if (_campaignElement != null)
			{
				stringBuilder.AppendLine(RoutineCampaignUtil.routineCampaignText);
			}
			stringBuilder.AppendLine();
			stringBuilder.AppendLine();
			stringBuilder.Append(rewardText);
		}
		return stringBuilder.ToString();
	}
}
