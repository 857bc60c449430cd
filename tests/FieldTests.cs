using System;
using System.Collections.Generic;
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

	// A condition packet body in network order: Java floats and ints are big-endian.
	static BinaryInputStream Body(params object[] fields)
	{
		var bytes = new List<byte>();
		foreach (var f in fields)
		{
			byte[] b = f is float x ? BitConverter.GetBytes(x) : f is int i ? BitConverter.GetBytes(i) : new[] { (byte)f };
			if (BitConverter.IsLittleEndian && b.Length > 1) Array.Reverse(b);
			bytes.AddRange(b);
		}
		return new BinaryInputStream(new ByteArrayInputStream(bytes.ToArray(), bytes.Count));
	}

	[Fact]
	public void ConditionPacketGivesTheConditionsAndTheLongestSkillSeal()
	{
		// Seat 0x0203 (low byte first), stun/poison/sleep/sick/silence, resistance, two sealed
		// skills, anti-heal, frostbite.
		var packet = new CharConditionPacket();
		Assert.True(packet.ReadResponse(Body((byte)3, 1.5f, 0f, 2f, 0f, 0f, (byte)2, 4f, 2, 101, 3f, 102, 7.5f, 6f, 0.5f)));
		Assert.Equal((SeatNo)0x0203, packet.seatNo);
		Assert.Equal(1.5f, packet.info.stun_restTime);
		Assert.Equal(2f, packet.info.sleep_restTime);
		Assert.Equal(4f, packet.info.resistcond_restTime);
		Assert.Equal(6f, packet.info.antiHeal_restTime);
		Assert.Equal(0.5f, packet.info.frostbite_restTime);
		Assert.True(packet.info.is_sealed_skill);
		Assert.Equal(7.5f, packet.info.longest_restrict_skill_rest_time);

		// An old server stops after the first block: no seal, nothing later set.
		var shortPacket = new CharConditionPacket();
		Assert.True(shortPacket.ReadResponse(Body((byte)5, 0f, 3f, 0f, 0f, 0f)));
		Assert.Equal(3f, shortPacket.info.poison_restTime);
		Assert.False(shortPacket.info.is_sealed_skill);
		Assert.Equal(0f, shortPacket.info.longest_restrict_skill_rest_time);
	}

	// A portal the server spawns (the player's tower entrance) is added by NetManager's
	// dispatch to the portal manager, which finds it for a player standing within its reach only.
	[Fact]
	public void SpawnedPortalIsFoundOnlyWithinItsReach()
	{
		using (var session = new FieldSession())
		{
			session.Server.Push(PacketType.PACKET_TYPE_PORTAL_SPAWN, (output) =>
			{
				output.WriteJavaFloat(10f);
				output.WriteJavaFloat(0f);
				output.WriteJavaFloat(20f);
			});
			Assert.True(EngineLoop.StepUntil(() => SceneManager.portalManager.ExistFromPortalId(0), 2000, 5));
			PortalController portal = SceneManager.portalManager.GetCollidedPortal(new Vector3(10.5f, 0f, 20f));
			Assert.NotNull(portal);
			Assert.Equal(PortalController.PortalType.MYTOWER, portal.portalType);
			Assert.Null(SceneManager.portalManager.GetCollidedPortal(new Vector3(12f, 0f, 20f)));
		}
	}

	// On Windows, one of the platforms where the shipped planner setting shows the
	// SyvoDex clerk (elsewhere the field entry removes it), the clerk that the field entry placed,
	// walked up to and touched, opens the SyvoDex's choice in place of the HUD; its close button
	// ends it and gives the HUD back.
	[Fact]
	public void TouchedSyvoDexClerkOpensTheSyvoDexUntilItIsClosed()
	{
		EngineLoop.Platform = RuntimePlatform.WindowsPlayer;
		try
		{
			using (var session = new FieldSession())
			{
				FieldSession.Visit("SyvoDex Clerk");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<SyvoDexSelectWindow>() != null, 2000, 5));
				Assert.NotNull(SyvoDexUIManager.inst);
				Assert.False(UIManager.MainUIVisible);

				CharacterTests.Tap<SyvoDexSelectWindow>("CloseButton");
				Assert.True(EngineLoop.StepUntil(() => SyvoDexUIManager.inst == null && !SceneManager.invalidGamePlay, 100));
				Assert.True(UIManager.MainUIVisible);
			}
		}
		finally
		{
			EngineLoop.Platform = null;
		}
	}
}
