using Xunit;

/// <summary>
/// Character growth: the server calls that the status, skill, job, pet and hair salon screens
/// make, through CommonApi on a signed-in session with the stand-in game server.
/// </summary>
[Collection("Engine")]
public class GrowthTests
{
	/// <summary>Job 23: SkillWindowManager lists the learned skills (none yet on a new character).</summary>
	[Fact]
	public void SkillWindowLoadsTheLearnedSkills()
	{
		using (new StandInSession())
		{
			int[] learned = null;
			StandInSession.Wait(CommonApi.LerningSkillLoadListStart(list => learned = list));
			Assert.Empty(learned);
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
