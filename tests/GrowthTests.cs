using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Character growth: the skill, job, pet and hair salon screens opened as the menu or their NPC
/// opens them, on a session with the stand-in game server.
/// </summary>
[Collection("Engine")]
public class GrowthTests
{
	/// <summary>
	/// Job 23 (skills): the menu's skill entry opens the skill window, which lists the skills the
	/// server says the player has learned, the one recharging with its state, and the skills
	/// learned through a slot after them.
	/// </summary>
	[Fact]
	public void SkillEntryListsTheLearnedSkills()
	{
		JobData jobs = GlobalResources.GLOBAL_RESOURCES.jobData;
		byte[] jobTable = MasterDataTests.Entry("SystemDat.zip", "JJobData");
		Assert.True(jobs.create(jobTable, jobTable.Length));
		try
		{
			using (var session = new MenuSession())
			{
				session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, (output) =>
				{
					output.WriteInt(1);
					output.WriteShort(2);
					output.WriteInt(101);
					output.WriteBool(false);
					output.WriteInt(102);
					output.WriteBool(true);
					output.WriteBool(true);
					output.WriteInt(3000);
					output.WriteShort(1);
					output.WriteInt(201);
					output.WriteShort(0);
					output.WriteShort(0);
				});
				session.AnswerStatus(1);
				session.Open(MainMenuExec.UIManagerKind.SKILL);
				Assert.True(EngineLoop.StepUntil(() => SkillWindowManager.m_inst != null && SkillWindowManager.m_inst.LearnSkills.Length == 3, 2000, 5));

				Assert.Equal(new[] { 101, 102, 201 }, Array.ConvertAll(SkillWindowManager.m_inst.LearnSkills, (skill) => skill.skillitem_no));
				Assert.Equal(102, SkillWindowManager.m_inst.RefreshSkill.Value.skillitem_no);
				Assert.False(UIManager.MainUIVisible);
			}
		}
		finally
		{
			jobs.elements = null;
			jobs.element_count = 0;
		}
	}

	/// <summary>
	/// Job 24: ReincarnationManager's reincarnation, and the bonus-skill change's check and list of
	/// learned bonus skills, each get the server's answer.
	/// </summary>
	[Fact]
	public void ReincarnationAndItsBonusSkillCheckAreAnswered()
	{
		using (new StandInSession())
		{
			ReinCarnationExecResponsePacket exec = null;
			ReinCarnationChangeCheckBonusSkillResponsePacket check = null;
			StandInSession.Wait(CommonApi.ReincarnationExecStart(res => exec = res));
			StandInSession.Wait(CommonApi.ReincarnationBonusSkillChangeCheckStart(res => check = res));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, exec.result);
			Assert.NotNull(check);

			// The bonus-skill change lists the learned bonus skills (none yet).
			var learned = new ReincarnationBonusSkillChange.LeaningBonusSkillListAcquisition();
			bool listed = false;
			StandInSession.Wait(learned.UpdateStart(() => listed = true));
			Assert.True(listed);
			Assert.Empty(learned.skill_items);
		}
	}

	/// <summary>Job 25: the pet window's sale reports the result and the price paid.</summary>
	[Fact]
	public void PetSaleReportsItsResultAndPrice()
	{
		using (new StandInSession())
		{
			ServerApiResult result = ServerApiResult.None;
			int price = -1;
			StandInSession.Wait(CommonApi.PetSellStart((res, sum) => { result = res; price = sum; }, new[] { 7L, 8L }));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, result);
			Assert.Equal(0, price);
		}
	}

	/// <summary>Job 26: the hair salon's change of hair, colours and face is answered.</summary>
	[Fact]
	public void HairSalonChangeIsAnswered()
	{
		using (new StandInSession())
		{
			ServerApiResult result = ServerApiResult.None;
			StandInSession.Wait(CommonApi.HairSalonModify(res => result = res, 3, 2, 1, 4, false));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, result);
		}
	}
}
