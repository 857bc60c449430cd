using UnityEngine;
using Xunit;

/// <summary>
/// Quests: the quest manager's caches as the server's lists fill them, through NetManager and the
/// stand-in game server.
/// </summary>
[Collection("Engine")]
public class QuestTests
{
	// Job 13: the full refresh asks the server for the accepted, cleared and achievement lists;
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
