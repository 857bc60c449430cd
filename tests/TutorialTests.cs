using UnityEngine;
using Xunit;

/// <summary>
/// Tutorial: the tutorial NPC's step as the player's saved progress picks it, and which field
/// logins start the tutorial flow, as NetManager's map login asks it.
/// </summary>
[Collection("Engine")]
public class TutorialTests
{
	static ConstElement Row(string name, string value)
	{
		var row = new ConstElement { const_name = name };
		row.value[0] = value;
		return row;
	}

	// Job 14: talking to the tutorial NPC plays the step the player's saved progress is at (the
	// field scene holds the tutorial manager): a player just come in gets the tutorial's canvas,
	// and the talk waits on it until it is closed.
	[Fact]
	public void TutorialNpcShowsTheStepOfThePlayersProgress()
	{
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession((player) => new GameObject("TutorialManager").AddComponent<TutorialManager>()))
		{
			ShopTests.MakeMainUI();
			EngineLoop.Step(2);
			var npc = new NPCElement { npcNo = 30, npcType = (int)NPCType.NPC_TUTORIAL, name = "Trainer" };
			Coroutine talk = EngineLoop.StartCoroutine(NPCController.ExecNPCFunctionTask(npc, 0, null));
			GameObject canvas = null;
			Assert.True(EngineLoop.StepUntil(() => (canvas = GameObject.Find("TutorialCanvas(Clone)")) != null, 100));
			Assert.Equal(TutorialManager.TutorialProgress.FIELD_IN, TutorialManager.inst.m_Progress);
			EngineLoop.Step(3);
			Assert.False(EngineLoop.IsDone(talk));

			Object.Destroy(canvas);
			Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(talk), 100));
		}
		PlayerPrefs.DeleteAll();
	}

	// The login to a field starts the tutorial flow only where the constant table names
	// that field as one of the tutorial's; a row that is not a number matches no field.
	[Fact]
	public void TutorialFlowStartsOnlyOnTheFieldsTheConstantTableNames()
	{
		ConstData consts = GlobalResources.GLOBAL_RESOURCES.constData;
		ConstElement[] shipped = consts.elements;
		int shippedCount = consts.element_count;
		consts.elements = new[] { Row("tutorial_FieldNo_Grassland", "20100"), Row("tutorial_FieldNo_Mine", "x"), Row("tutorial_FieldNo_Revere", "10002") };
		consts.element_count = consts.elements.Length;
		try
		{
			Assert.True(TutorialFlowManager.IsGeneratable(20100));
			Assert.True(TutorialFlowManager.IsGeneratable(10002));
			Assert.False(TutorialFlowManager.IsGeneratable(20002));
			Assert.False(TutorialFlowManager.IsGeneratable(1));
		}
		finally
		{
			consts.elements = shipped;
			consts.element_count = shippedCount;
		}
	}
}
