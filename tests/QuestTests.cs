using UnityEngine;
using Xunit;

/// <summary>
/// Quests: the quest shop NPC's quest menu as the server's lists fill it, and the quest manager's
/// caches, through NetManager and the stand-in game server.
/// </summary>
[Collection("Engine")]
public class QuestTests
{
	// Job 13: the field's quest board (a quest shop NPC of shop 5), walked to and touched, opens
	// its quest menu, which lists the quests of that NPC's shop that the player may take: one whose
	// trigger quest the server reports cleared is listed; the cleared one, one whose trigger quest
	// is not cleared and one of another shop are not.
	[Fact]
	public void QuestShopNpcListsTheQuestsItsPlayerMayTake()
	{
		QuestData quests = null;
		QuestElement[] shipped = null;
		int shippedCount = 0;
		try
		{
			// The quests (in the master data that the start has loaded), and those the player has
			// cleared, which the login asks for.
			using (var session = new FieldSession((server) =>
			{
				quests = GlobalResources.GLOBAL_RESOURCES.questData;
				shipped = quests.elements;
				shippedCount = quests.element_count;
				quests.elements = new[] { Quest(1, 5, 0), Quest(2, 5, 1), Quest(3, 5, 4), Quest(4, 3, 0) };
				quests.element_count = quests.elements.Length;
				server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteShort(1);
					output.WriteInt(1);
				});
			}))
			{
				FieldPlayTests.Play(session);
				FieldSession.WalkTo("Quest Board");
				FieldSession.Touch("Quest Board");
				Assert.True(EngineLoop.StepUntil(() => QuestListMenu.instance != null && UnityEngine.Object.FindObjectsOfType<QuestBar>().Length > 0 && UnityEngine.Object.FindObjectsOfType<QuestBar>()[0].ListMenuItem.Children != null, 3000, 5));
				// The menu opens on the quests not yet taken, one genre bar holding them.
				QuestBar genre = Assert.Single(UnityEngine.Object.FindObjectsOfType<QuestBar>());
				Assert.Equal(QuestUtilInfo.OrderCategory.NO_ORDER, genre.OrderCategory);
				Assert.Equal(new[] { 2 }, genre.ListMenuItem.Children.ConvertAll(item => item.QuestElement.quest_id).ToArray());
				Assert.True(SceneManager.invalidGamePlay);
			}
		}
		finally
		{
			if (quests != null)
			{
				quests.elements = shipped;
				quests.element_count = shippedCount;
			}
		}
	}

	// A quest row of a shop, shown and open for taking, that needs its trigger quest cleared.
	static QuestElement Quest(int id, int shop, int trigger)
	{
		return new QuestElement { quest_id = id, shop_no = shop, trig_quest_id1 = trigger, genre = "story", quest_name = "Quest " + id, disp_flg = true, isTimeLimitSet = true, feature_nos = new byte[0], level_upper_limit = 99 };
	}

	// The quest manager's full refresh asks the server for the accepted, cleared and achievement lists;
	// the server's lists replace what the client held, and a single cleared-quest check waiting in
	// the queue is answered by the full list without a call of its own.
	[Fact]
	public void FullRefreshReplacesTheCachesAndAnswersAWaitingClearCheck()
	{
		using (var session = new FieldSession())
		{
			QuestManager quests = GameSystem.inst.questManager;
			quests.OnAcceptQuest(5);
			quests.OnProgressQuest(5, 40);
			Assert.Equal(40, quests.GetQuestProgress(5));

			bool answered = false;
			quests.BeginFullUpdate();
			quests.BeginUpdate(QuestManager.UpdateType.ClearedQuest, () => answered = true, 5);
			Assert.True(EngineLoop.StepUntil(() => answered && !quests.isCheckNow, 2000, 5));
			Assert.True(quests.isLoaded);
			Assert.False(quests.ContainsAcceptedQuest(5));
			Assert.Equal(0, quests.GetQuestProgress(5));
		}
	}
}
