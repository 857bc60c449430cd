/*
 * Handles chat, system-message, mob-leave, skill-hit and mob-info packets for NetManager, each
 * handler casting the generic ResponsePacket to its concrete type. The hit handler updates the
 * target's HP rate and damage display, and runs death handling only once the reported HP percent
 * reaches zero. The mob-info handler takes the pending request for the seat from
 * charaInfoRequestList, picks a position and range check, then either queues a retry in
 * mobInfoReqRetryWaitList or creates and initializes the mob through mobManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// ネット関連
/// </summary>
public partial class NetManager : MonoBehaviour {

	//============================================================
	/// <summary>
	/// SystemPacket
	/// </summary>
	void ExcuteSystemPacketEvent_PACKET_TYPE_PING(PacketType packetType, ResponsePacket packet) {
	}
	//============================================================
	void ExcuteSystemPacketEvent_PACKET_TYPE_CHAT(PacketType packetType, ResponsePacket packet) {
		ChatResponsePacket chatResponsePacket = (ChatResponsePacket)packet;
        // Chat is dropped while login is in progress or when the sender's character number is
        // blacklisted.
        if (!isLoginProgress && BlackListManager.NotContains(chatResponsePacket.inCharacterNo))
        {
            Chat.AddMessage(
				chatResponsePacket.inName, 
				chatResponsePacket.inMessage, 
				(ChatType)chatResponsePacket.inChatType, 
				chatResponsePacket.inCharacterNo, 
				chatResponsePacket.inCharacterIsGm, 
				chatResponsePacket.inTargetCharacterNo);
        }
    }
	//============================================================
	void ExcuteSystemPacketEvent_PACKET_TYPE_SYSMSG(PacketType packetType, ResponsePacket packet) {
		SysMsgResponsePacket sysMsgResponsePacket = (SysMsgResponsePacket)packet;
		Chat.AddSystemMessage(sysMsgResponsePacket.inMessage);
	}
	//============================================================
	void ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDOUT(PacketType packetType, ResponsePacket packet) {
		MobfieldOutResponse mobfieldOutResponse = (MobfieldOutResponse)packet;
		// Removal is keyed by seat id.
		fieldPlayerManager.Remove(mobfieldOutResponse.seatId);
	}
	//============================================================
	void ExcuteSystemPacketEvent_PACKET_TYPE_HITSKILL(PacketType packetType, ResponsePacket packet) {
		HitSkillResponsePacket hitSkillResponsePacket = (HitSkillResponsePacket)packet;

		// A hit on a seat with no known controller is ignored.
		FieldPlayerController target = fieldPlayerManager.GetFieldPlayerBySeatId(hitSkillResponsePacket.inHitSeatNumber);
		if (target == null)
		{
			return;
		}
		FieldPlayer targetPlayer = target.fieldPlayer;
		if (targetPlayer == null)
		{
			return;
		}

		FieldPlayerController parent = fieldPlayerManager.GetFieldPlayerBySeatId(hitSkillResponsePacket.res_owner_seat_no);
		// damageNo stays 0 when the attacker's seat is not found, and GetDamageDraw gets that 0.
		var damageNo = 0;
		if (parent != null && parent.fieldPlayer != null)
		{
			damageNo = parent.fieldPlayer.playerNo;
		}

		bool isPlayer = targetPlayer.playerType == GameConstants.PlayerType.PLAYER;

		target.stHpRate = hitSkillResponsePacket.inHitHpPercent;
		if (isPlayer)
		{
			var PC = target as PlayerController;
			// Only PLAYER targets keep an absolute hp, reduced by the damage; others get only the
			// percentage set above.
			PC.playerStatus.hp -= hitSkillResponsePacket.inDamage;
		}
		target.overheadPanel.lifebar.UpdateHpRate();

		bool isDamageDraw = SceneManager.inst.GetDamageDraw(targetPlayer.playerNo, damageNo);
		bool isTowerKill = false;
		// In a tech battle room, a tower hit whose owner seat is 0 shows no damage number and
		// later dies through KillException instead of Kill.
		if (TechBattleRoomController.instance != null &&
			targetPlayer.playerType == GameConstants.PlayerType.TOWER &&
			hitSkillResponsePacket.res_owner_seat_no == 0)
		{
			isDamageDraw = false;
			isTowerKill = true;
		}

		// Player targets show damage whenever drawing is allowed; other targets also need
		// viewDamage, active rendering and CheckOtherPlayerShowDamege.
		if (isDamageDraw)
		{
			// ダメージ表示させる
			if (isPlayer)
			{
				UGUI.DamageView.Instance.AddDamageDisp(hitSkillResponsePacket, target, isPlayer);
			}
			else if (hitSkillResponsePacket.viewDamage &&
				targetPlayer.FieldPlayerCtrl.isRendering &&
				CheckOtherPlayerShowDamege(targetPlayer))
			{
				UGUI.DamageView.Instance.AddDamageDisp(hitSkillResponsePacket, target, isPlayer);
				targetPlayer.FieldPlayerCtrl.SetHpBarShowStartTime();
			}
		}

		// Any positive percent ends here; 0 or below falls through to death handling.
		if (hitSkillResponsePacket.inHitHpPercent > 0)
		{
			return;
		}

		if (isPlayer)
		{
			var player = target as PlayerController;
			// The subtraction can go below zero, e.g. hp 30 minus damage 50 gives -20, so hp is
			// set to 0 on death.
			player.playerStatus.hp = 0;
			// In the tutorial, death moves progress to BATTLE_RETRY and saves it, skipping the
			// dead check and the return dialog.
			if (TutorialManager.inst != null)
			{
				player.Kill();
				TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE_RETRY;
				TutorialManager.inst.SaveProgress();
				return;
			}
			// Stops a repeated lethal packet from killing the player twice and reopening the
			// dialog.
			if (player.isDead)
			{
				return;
			}
			if (TowerAttackController.m_inst != null)
			{
				TowerAttackController.m_inst.DestroyObjReviveUI();
			}
			player.Kill();
			StartReturnHomePointDialog();
			return;
		}

		if (isTowerKill)
		{
			targetPlayer.FieldPlayerCtrl.KillException();
		}
		else
		{
			targetPlayer.FieldPlayerCtrl.Kill();
		}

		// A non-player death in the tutorial marks the tutorial as ended.
		if (TutorialManager.inst != null)
		{
			TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.TUTORIAL_END;
			TutorialManager.inst.SaveProgress();
		}
	}

	void ExcuteSystemPacketEvent_PACKET_TYPE_MOBINFO(PacketType packetType, ResponsePacket packet)
	{
		MobInfoResponsePacket response = (MobInfoResponsePacket)packet;

		// The request is removed as soon as it matches, even if the mob already exists or is not
		// created, so each request is used once.
		var reqIndex = charaInfoRequestList.FindIndex(e => e.seatId == response.inSeatNumber);

		CharaInfoRequest? req = null;
		if (reqIndex >= 0)
		{
			req = charaInfoRequestList[reqIndex];
			charaInfoRequestList.RemoveAt(reqIndex);
		}

		FieldPlayerController mob = mobManager.GetMobBySeatId(response.inSeatNumber);
		if (mob != null)
		{
			return;
		}

		bool isMySummon = response.playerSummonerSeatNo == mainPlayer.SeatId;

		// Without a request, and when not the player's own summon, the mob gets this fixed
		// position.
		Vector3 pos = new Vector3(sqrDisplayPriorityOverThreshold, sqrDisplayPriorityOverThreshold, -10000f);
		Vector3 rotation = Vector3.zero;
		bool ignoreRange = false;
		bool forcePrefer = false;
		if (req.HasValue)
		{
			ignoreRange = req.Value.ignore_range;
			if (req.Value.chrInfoReqRot.HasValue)
			{
				rotation = req.Value.chrInfoReqRot.Value;
			}
			pos = req.Value.position;
			forcePrefer = req.Value.forcePrefer;
		}
		else if (isMySummon)
		{
			pos = playerCtrl.transform.localPosition;
		}

		var sqrDistanceFromPlayer = Vector3.SqrMagnitude(pos - PlayerController.inst.transform.localPosition);
		// Squared distances avoid a square root: an offset of (3,4,0) gives 25, compared with the
		// squared radius. Own summons and ignore-range requests skip the check.
		bool inRange = ignoreRange || isMySummon || sqrDistanceFromPlayer <= playerCtrl.sqr_xxxx_recieve_radius;

		if (!inRange || !CheckAddMob(response.inSeatNumber, pos, forcePrefer, isMySummon))
		{
			// 感知範囲外でも後から読み込めるので後で再取得する
			mobInfoReqRetryWaitList.Add(new ChrInfoRetryWait(response.inSeatNumber, Time.realtimeSinceStartup + 10f, forcePrefer));
			// The retry becomes due 10 seconds later in real time; a reported HP rate of 0 or less
			// also cancels pending creation for the seat.
			if (response.hp_rate_100.HasValue && response.hp_rate_100.Value <= 0)
			{
				mobManager.CancelCreateMobID(null, response.inSeatNumber);
			}
			return;
		}

		Monster mobData = GlobalResources.GLOBAL_RESOURCES.monsterData.find(response.inMonsterNumber);
		if (mobData == null)
		{
			// マスターデータが足りていない
			SceneManager.invalidGamePlay = true;
			// Missing monster master data marks the game play invalid and shows a message box
			// whose callback closes the socket.
			StartCoroutine(CommonApiBase.MessageBoxStart(() => CloseSocket(), StringTable.SystemUI9, StringTable.SystemUI11, true));
			mobManager.CancelCreateMobID(null, response.inSeatNumber);
			return;
		}

		// A null resource load ends here without queuing a retry.
		if (mobManager.loadResouceExtra(mobData.msh_name) == null)
		{
			return;
		}

		// On WvW servers, installation weapons are created through AddNewWvWMob; other objects use
		// the normal path.
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			if (GlobalResources.GLOBAL_RESOURCES.wvwObjectData == null)
			{
				// wvwObjectのマスターデータが足りていない
				CloseSocket();
				return;
			}

			var wvwObjectElement = GlobalResources.GLOBAL_RESOURCES.wvwObjectData.FindByID(response.inMonsterNumber);
			if (wvwObjectElement != null && wvwObjectElement.isInstallationWeapon)
			{
				mob = mobManager.AddNewWvWMob(response.inSeatNumber, pos, wvwObjectElement);
			}
			else
			{
				mob = mobManager.AddNewMob(response.inSeatNumber, response.playerSummonerSeatNo, pos);
			}
		}
		else
		{
			mob = mobManager.AddNewMob(response.inSeatNumber, response.playerSummonerSeatNo, pos);
		}

		mob.ResetAliveTime();
		mobManager.loadResouceExtra(mobData.msh_name);

		// A false result from InitMob (its model not loaded or not set up) means the mob is discarded instead of being added.
		if (mob.InitMob(response, mobData, mobManager) == false)
		{
			Destroy(mob.gameObject);
			return;
		}

		if (response.level.HasValue && response.level.Value > 0)
		{
			mob.stBaseLevel = response.level.Value;
		}

		// 状態異常
		mob.SetSpeedBuf(response.moveSpeed - 1f, float.MaxValue);
		mob.SetAttackSpeedBuf(response.attackSpeed - 1f, float.MaxValue);
		mob.SetCastSpeedBuf(response.castSpeed - 1f, float.MaxValue);
		// Null HP rate or team type keeps the value already on the mob.
		mob.stHpRate = response.hp_rate_100 ?? mob.stHpRate;

		mob.fieldPlayer.teamType = response.teamType ?? mob.fieldPlayer.teamType;

		mob.IgnoreRangeDisp = ignoreRange;
		mob.SetPositionImmediate(pos, rotation);

		mobManager.ExecuteSummonMobSpawnEvent(mob);
		// Mobs beyond the radius that were let in by ignoreRange get the spawn and team events but
		// not this display event.
		if (isMySummon || sqrDistanceFromPlayer <= playerCtrl.sqr_xxxx_recieve_radius)
		{
			// 表示の実行
			mobManager.ExecuteSummonMobDispEvent(mob, SceneManager.inst.SummonDispSetting);
		}
		// 召喚ステータスの更新を実行
		mobManager.ExecuteSummonMobTeamEvent(mob);

		// The overhead panel is created only after InitMob has succeeded.
		mob.overheadPanel = UIManager.inst.overheadRoot.AddPanelOPC(mob);
		mob.overheadPanel.InitAll();

		SceneManager.mobManager.CheckCreateSeatIDMob(mob);
		// onAdd listeners run last, after the mob is fully set up.
		SceneManager.mobManager.onAdd.Invoke(mob);
	}

}
