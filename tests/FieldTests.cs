using Torrelix.AutoGuide;
using Torrelix.AutoGuide.ActionNode;
using UnityEngine;
using Xunit;

/// <summary>
/// The field's own rules, through the first commit's classes: how an auto-guide condition node
/// picks its branch from the values the guide shares, and how a wait node counts engine frames.
/// </summary>
[Collection("Engine")]
public class FieldTests
{
	[Fact]
	public void CustomConditionNodeTakesTheBranchThatTheSharedValueSelects()
	{
		var whenTrue = new SetVariableActionNode();
		var whenFalse = new SetVariableActionNode();
		var node = new CustomConditionActionNode
		{
			valueType = ParameterType.HpRatio,
			comparisonType = CustomConditionActionNode.ComparisonType.LessThan,
			comparisonValue = 50,
			TrueNode = whenTrue,
			FalseNode = whenFalse,
		};
		try
		{
			GlobalParameter.Set(ParameterType.HpRatio, 30);
			node.OnStart();
			Assert.True(node.IsFinish);
			Assert.Same(whenTrue, node.NextNode);

			// The comparison is strict: the boundary value goes the false way.
			GlobalParameter.Set(ParameterType.HpRatio, 50);
			node.OnStart();
			Assert.Same(whenFalse, node.NextNode);

			node.comparisonType = CustomConditionActionNode.ComparisonType.LessOrEqual;
			node.OnStart();
			Assert.Same(whenTrue, node.NextNode);
		}
		finally
		{
			GlobalParameter.Clear();
		}
	}

	[Fact]
	public void WaitNodeFinishesOnlyAfterItsDurationHasPassedInFrames()
	{
		// Each frame advances game time by 10 ms, after a first frame that ends the gap since the last test.
		EngineLoop.FixedFrameTime = 0.01f;
		try
		{
			EngineLoop.Step();
			var node = new WaitForSecondsActionNode { Duration = 0.05f };
			node.OnStart();
			Assert.False(node.IsFinish);

			int frames = 0;
			Assert.True(EngineLoop.StepUntil(() => { frames++; node.OnUpdate(); return node.IsFinish; }, 1000));
			Assert.InRange(frames, 5, 6);

			// Starting again rewinds the countdown.
			node.OnStart();
			Assert.False(node.IsFinish);
		}
		finally
		{
			EngineLoop.FixedFrameTime = 0f;
		}
	}
}
