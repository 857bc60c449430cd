/*
 * Applies server packets about characters in the field: a character-info reply creates and sets up
 * the local controller for another player, and move, skill, jump, rolling and warp packets are
 * passed on to existing controllers. Character-info replies are matched by seat against pending
 * entries in charaInfoRequestList, and refused additions are queued in opcInfoReqRetryWaitList for
 * a later retry. Every handler here except the trap one drops its packet until isLogined is set.
 * Action handlers share one pattern: resolve the controller with GetFieldPlayerCtrlWithRequest,
 * skip other players that are not rendering, apply the action, then reset the alive time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

using System.Xml.Linq;

public partial class NetManager : MonoBehaviour
{
	void ExcuteSystemPacketEvent_PACKET_TYPE_CHRINFO(PacketType packetType, ResponsePacket packet)
	{
		ChrInfoResponsePacket response = (ChrInfoResponsePacket)packet;

		// The pending request for this seat is taken out before any early return, so it is
		// consumed even when the reply is later ignored, including replies for spectators.
		int requestIndex = charaInfoRequestList.FindIndex(a => a.seatId == response.inSeatNumber);
		CharaInfoRequest? request = null;
		if (requestIndex >= 0)
		{
			request = charaInfoRequestList[requestIndex];
			charaInfoRequestList.RemoveAt(requestIndex);
		}

		if (OPCManager.inst.IsSpectator(response.teamType))
			return;

		// For the local player only the charge speed is refreshed; no controller is created.
		if (response.inPlayerNo == mainPlayer.playerNo)
		{
			// 自身
			mainPlayer.FieldPlayerCtrl.SetPassib_chargeSpeed(response.base_chargeSpeed);
			return;
		}

		if ((int)response.inSeatNumber == (int)m_seatNo)
			return;

		// A seat that already has a controller is left alone, so a repeated reply never creates a
		// second controller.
		FieldPlayerController fpc = opcManager.GetOPCBySeatId(response.inSeatNumber);
		if (fpc != null)
			return;

		bool blackListAdd = false;
		// CheckAddBlackListRegist receives the player number by ref and reports through
		// blackListAdd; when it returns true the seat is recorded once in BlackListSeatNos, and
		// the flag is later copied to the controller's IsBlackList.
		if (opcManager.CheckAddBlackListRegist(ref response.inPlayerNo, out blackListAdd))
		{
			if (BlackListManager.BlackListSeatNos.Contains(response.inSeatNumber) == false)
			{
				BlackListManager.BlackListSeatNos.Add(response.inSeatNumber);
			}
		}

		// Any nonzero eventstaff_type counts as event staff.
		bool isEventStaff = !(response.eventstaff_type == 0);

		// With no matching request the position stays this fallback built from
		// sqrDisplayPriorityOverThreshold with z -10000, and forcePrefer stays false even for
		// event staff.
		Vector3 position = new Vector3(sqrDisplayPriorityOverThreshold, sqrDisplayPriorityOverThreshold, -10000f);
		bool forcePrefer = false;
		if (null != request)
		{
			position = request.Value.position;
			forcePrefer = request.Value.forcePrefer || isEventStaff;
		}

		if (isEventStaff == false)
		{
			// Squared distances are compared to avoid a square root; if sqr_xxxx_recieve_radius
			// were 2500, a character 60 units away (3600) would be dropped. Event staff skip this
			// range test.
			float sqrDistance = Vector3.SqrMagnitude(position - PlayerController.inst.transform.position);
			if (sqrDistance > playerCtrl.sqr_xxxx_recieve_radius)
				return;
		}

		// When CheckAddOtherPlayer refuses, the seat is queued to retry 10 seconds from now,
		// keeping the forcePrefer value.
		if (CheckAddOtherPlayer(response.inSeatNumber, position, forcePrefer, response.teamType) == false)
		{
			opcInfoReqRetryWaitList.Add(new ChrInfoRetryWait(response.inSeatNumber, Time.time + 10f, forcePrefer));
			return;
		}

		// The controller is created first, and then the remaining reply fields are copied onto it.
		fpc = opcManager.AddNewOPC(
			ref response.inSeatNumber,
			GameConstants.PlayerType.OtherPlayer,
			ref position,
			ref response.inPlayerNo,
			ref response.inCharaName,
			(int)response.guild_no,
			ref response.alli_no
			);

		fpc.stBaseLevel = response.level;
		fpc.jobNo = response.inProfession;
		fpc.guildName = response.guild_name;
		fpc.stHpRate = response.hp_rate_100.Value;
		fpc.fieldPlayer.teamType = response.teamType.Value;
		fpc.EventstaffType = response.eventstaff_type;
		fpc.ReincarnationCount = response.reincarnationCount;
		fpc.SetServerStatus_moveSpeed(response.move_speed_rate);
		fpc.SetWvWPlayerData(ToWvWPlayerData(response));
		fpc.SetPassib_chargeSpeed(response.base_chargeSpeed);

		// 生存時間をリセット
		fpc.ResetAliveTime();
		fpc.IsBlackList = blackListAdd;

		// The overhead panel is created and initialized before onAdd fires, so onAdd listeners
		// receive a controller that already has its panel.
		fpc.overheadPanel = UIManager.inst.overheadRoot.AddPanelOPC(fpc);
		fpc.overheadPanel.InitAll();
		SceneManager.opcManager.onAdd.Invoke(fpc);

		fpc.ShowAutoIcon(!(response.autorun_status == 0));
		// On success the seat leaves BlackListSeatNos; it stays there only when the method
		// returned early at the range or CheckAddOtherPlayer step.
		BlackListManager.BlackListSeatNos.Remove(response.inSeatNumber);
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		MovePosResponsePacket response = (MovePosResponsePacket)packet;

		// Position-only update; rotation and the prefer and range flags are left to
		// MoveCharacter's defaults.
		this.MoveCharacter(response.inSeatNumber, response.pos);
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_LIGHT(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		MoveLightResponsePacket response = (MoveLightResponsePacket)packet;

		// The rotation is built from X and Y with Z fixed at 0, and the packet's force_prefer and
		// ignore_range flags are passed through.
		this.MoveCharacter(response.inSeatNumber, response.inPos, new Vector3(response.inRotX, response.inRotY, 0.0f), response.force_prefer, response.ignore_range);
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DETAIL(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		MoveDetailResponsePacket response = (MoveDetailResponsePacket)packet;

		// The detail packet carries a full rotation but never forces preference or ignores range.
		this.MoveCharacter(response.inSeatNumber, response.inPos, response.inRot, false, false);
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS_SHORT(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		MovePosShortResponsePacket response = (MovePosShortResponsePacket)packet;

		this.MoveCharacter(response.inSeatNumber, response.pos, force_prefer: response.force_prefer, ignore_range: response.ignore_range);
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DIR_Y(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		MoveDirResponsePacket response = (MoveDirResponsePacket)packet;
		// Only the yaw is sent and no position is given, so this updates facing alone.
		this.MoveCharacter( response.inSeatNumber, rot: new Vector3(0.0f, response.inRotY, 0.0f), force_prefer: response.force_prefer, ignore_range: response.ignore_range);
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_WARP(PacketType packetType, ResponsePacket packet)
	{
		if (!isLogined) return;

		ForceWarpResponsePacket response = (ForceWarpResponsePacket)packet;

		// Goes through MoveCharacterImmediate instead of MoveCharacter, with no rotation or flags.
		this.MoveCharacterImmediate(response.inSeatNumber, response.inPos);
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_ADJUSTMOVE(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		AdjustMoveResponsePacket response = (AdjustMoveResponsePacket)packet;

		Vector3 position = new Vector3(response.inX, response.inY, response.inZ);

		// A null result drops the packet; other players whose isRendering is false are skipped,
		// while other player types continue.
		FieldPlayerController fieldPlayerCtrl = this.GetFieldPlayerCtrlWithRequest(response.inSeatNumber, position);
		if (fieldPlayerCtrl == null) return;
		if (fieldPlayerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OtherPlayer && fieldPlayerCtrl.isRendering == false) return;

        // The alive time is reset only after the action has been applied, so skipped packets leave
        // it unchanged.
        fieldPlayerCtrl.SetAdjustMove(position, new Vector3(response.inTargetX, response.inTargetY, response.inTargetZ), response.inSkillID, response.targetPostSelected);
		fieldPlayerCtrl.ResetAliveTime();
    }

	void ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		CastSpellResponsePacket response = (CastSpellResponsePacket)packet;

		Vector3 position = new Vector3(response.inX, response.inY, response.inZ);

		FieldPlayerController fieldPlayerCtrl = this.GetFieldPlayerCtrlWithRequest(response.inSeatNumber, position);
		if (fieldPlayerCtrl == null) return;
		if (fieldPlayerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OtherPlayer && fieldPlayerCtrl.isRendering == false) return;

		fieldPlayerCtrl.SetCastSpell(position, new Vector3(response.inTargetX, response.inTargetY, response.inTargetZ), response.inSkillID, response.targetPostSelected);
		fieldPlayerCtrl.ResetAliveTime();
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		InvokeSkillResponsePacket response = (InvokeSkillResponsePacket)packet;

		Vector3 position = response.inPos;

		FieldPlayerController fieldPlayerCtrl = this.GetFieldPlayerCtrlWithRequest(response.inSeatNumber, position);
		if (fieldPlayerCtrl == null) return;

		// For the local player's own controller, SetInvokeSkill is skipped but the skill is still
		// added as an interrupt below. A non-rendering other player returns before that step, so
		// it adds no interrupt.
		if (fieldPlayerCtrl != PlayerController.inst)
		{
			if (fieldPlayerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OtherPlayer && fieldPlayerCtrl.isRendering == false) return;

			// The plain packet has no direction, so Vector3.zero is passed where the directional
			// variant passes response.direction.
			fieldPlayerCtrl.SetInvokeSkill(position, new Vector3(response.inTarget.x, response.inTarget.y, response.inTarget.z), response.inSkillID, response.adjust, response.targetPostSelected, Vector3.zero);
			fieldPlayerCtrl.ResetAliveTime();
		}

		SkillElement skill = GlobalResources.GLOBAL_RESOURCES.skillData.find(response.inSkillID);
		PlayerController.inst.addInteruptSkill(skill);
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL_WITH_DIRECTION(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		InvokeSkillWithDirectionResponsePacket response = (InvokeSkillWithDirectionResponsePacket)packet;

		Vector3 position = response.inPos;

		FieldPlayerController fieldPlayerCtrl = this.GetFieldPlayerCtrlWithRequest(response.inSeatNumber, position);
		if (fieldPlayerCtrl == null) return;

		if (fieldPlayerCtrl != PlayerController.inst)
		{
			if (fieldPlayerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OtherPlayer && fieldPlayerCtrl.isRendering == false) return;

			// Same flow as the plain invoke-skill handler, except that the packet's own direction
			// is passed.
			fieldPlayerCtrl.SetInvokeSkill(position, new Vector3(response.inTarget.x, response.inTarget.y, response.inTarget.z), response.inSkillID, response.adjust, response.targetPostSelected, response.direction);
			fieldPlayerCtrl.ResetAliveTime();
		}

		SkillElement skill = GlobalResources.GLOBAL_RESOURCES.skillData.find(response.inSkillID);
		PlayerController.inst.addInteruptSkill(skill);
	}

	// _TRAP_KBN
	void ExcuteSystemPacketEvent_PACKET_TYPE_TRAP_KBN(PacketType packetType, ResponsePacket packet)
	{
		TrapInfoResponsePacket response = (TrapInfoResponsePacket)packet;

		// Each trap entry whose skill id is not found in skillData is skipped, and the remaining
		// entries still generate their collisions.
		for(int num = 0; num < response.trapInfoS.Length; num++)
        {
			var info = response.trapInfoS[num];
			SkillElement skill = GlobalResources.GLOBAL_RESOURCES.skillData.find(info.skill_id);

			if (skill == null) continue;			

			// Collisions are placed at the trap's own position and tagged with the owner's team
			// and seat and the trap uid, using the given start time.
			CommonApi.GenerateSkillAttackCollisions(GameSystem.inst.attackCollisionManager, info.trap_uid, info.owner_teamType, info.owner_seatId, null, skill, info.invokeStartTime, null, info.ownerTargetPostSelected, info.position, 1.0f);
		}
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_JUMP(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		JumpResponsePacket response = (JumpResponsePacket)packet;

		Vector3 position = new Vector3(response.inX, response.inY, response.inZ);

		FieldPlayerController fieldPlayerCtrl = this.GetFieldPlayerCtrlWithRequest(response.inSeatNumber, position);
		if (fieldPlayerCtrl == null) return;
		if (fieldPlayerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OtherPlayer && fieldPlayerCtrl.isRendering == false) return;

		// The jump is replayed from the reported position using the sender's horizontal and
		// vertical input values.
		fieldPlayerCtrl.SetJumpFrom(position, response.inInputH, response.inInputV);
		fieldPlayerCtrl.ResetAliveTime();
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_ROLLING(PacketType packetType, ResponsePacket packet)
	{
		if (isLogined == false) return;

		RollingResponsePacket response = (RollingResponsePacket)packet;

		Vector3 position = new Vector3(response.inX, response.inY, response.inZ);
		Vector3 rotation = new Vector3(response.inRotationX, response.inRotationY, response.inRotationZ);

		FieldPlayerController fieldPlayerCtrl = this.GetFieldPlayerCtrlWithRequest(response.inSeatNumber, position);
		if (fieldPlayerCtrl == null) return;
		if (fieldPlayerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OtherPlayer && fieldPlayerCtrl.isRendering == false) return;

		// Rolling is replayed from the reported position with the full three-axis rotation.
		fieldPlayerCtrl.SetRollingFrom(position, rotation);
		fieldPlayerCtrl.ResetAliveTime();
	}

	/// <summary> 他プレイヤー情報から WvW の階級を取り出す </summary>
	private static int ToWvWPlayerData(ChrInfoResponsePacket response)
	{
		// Passes the rank value through unchanged, so SetWvWPlayerData receives just this int.
		return response.WvWRank;
	}
}
