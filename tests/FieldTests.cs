using System.Diagnostics;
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
		var node = new WaitForSecondsActionNode { Duration = 0.05f };
		node.OnStart();
		Assert.False(node.IsFinish);

		var clock = Stopwatch.StartNew();
		Assert.True(EngineLoop.StepUntil(() => { node.OnUpdate(); return node.IsFinish; }, 1000, 2));
		Assert.True(clock.Elapsed.TotalSeconds >= 0.04);

		// Starting again rewinds the countdown.
		node.OnStart();
		Assert.False(node.IsFinish);
	}
}
