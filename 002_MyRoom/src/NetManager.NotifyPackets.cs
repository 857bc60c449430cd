/*
 * Handles incoming notification packets for the partial NetManager class. Each
 * ExcuteSystemPacketEvent_ handler casts the generic ResponsePacket to the concrete type for its
 * packet and passes the fields on to scene-level singletons such as SceneManager, GameSystem,
 * PlayerController and the field, mob and OPC managers. Many handlers look up the affected
 * character by seat number and return quietly when no controller or owning manager exists, so
 * notices for characters that are not loaded are dropped. SendAttack goes the other way: it builds
 * a hit request through MakeHitMessage and sends it only while logged in and while game play is
 * not marked invalid.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using InstallationWeapon;
using UGUI;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
	/// <summary>
	/// Pairs with the REDUCE handler below, which resets the message that this handler shows.
	/// </summary>
	private void ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFYFULL(PacketType packetType, ResponsePacket packet)
	{
		SceneManager.ShowInventoryNotifyFullMessage();
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFY_REDUCE(PacketType packetType, ResponsePacket packet)
	{
		SceneManager.ResetInventoryNotifyFullMessage();
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_EVERYDAYLOGIN_NOTIFY(PacketType packetType, ResponsePacket packet)
	{
		// The cast assumes the dispatcher routed the matching packet type here; any other
		// ResponsePacket subtype would throw InvalidCastException.
		EverydayLoginNotifyResponsePacket obj = (EverydayLoginNotifyResponsePacket)packet;
		LoginBonus.ShowBornusMessage(obj.chain_total_gain_count);
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION(PacketType packetType, ResponsePacket packet)
	{
		ForceShowSessionResponse obj = (ForceShowSessionResponse)packet;
		// The third argument is true here, while the other calls to GetFieldPlayerCtrlWithRequest
		// in this file pass false for both flags.
		GetFieldPlayerCtrlWithRequest(obj.seatNo, obj.pos, true, false, null);
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_ENEMY_REMOVE(PacketType packetType, ResponsePacket packet)
	{
		ForceEnemyRemoveResponse obj = (ForceEnemyRemoveResponse)packet;
		// Only mob seats are searched, so a seat held by a player or OPC is left untouched.
		FieldPlayerController fieldPlayerController = mobManager.GetMobBySeatId(obj.seatNo);
		if (fieldPlayerController == null)
		{
			return;
		}
		mobManager.Remove(fieldPlayerController);
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_PET_EQUPPING_STATE(PacketType packetType, ResponsePacket packet)
	{
		// Returns before the cast when no scene exists, so the packet is dropped.
		if (SceneManager.inst == null)
		{
			return;
		}
		PetEquippingStateResponse petEquippingStateResponse = (PetEquippingStateResponse)packet;
		// Pet numbers missing from the pet table are ignored without changing any state.
		PetsElement petsElement = GlobalResources.GLOBAL_RESOURCES.petsData.find(petEquippingStateResponse.pet_no);
		if (petsElement == null)
		{
			return;
		}
		// The local player's seat is applied to playerCtrl directly; every other seat is looked up
		// through opcManager.
		if (petEquippingStateResponse.seatNo == m_seatNo)
		{
			// In PvP modes that use a fixed avatar for the player's team, the pet is neither
			// stored nor shown.
			if (PvController.m_inst != null && PvController.m_inst.IsUseFixedAvatar(playerCtrl.fieldPlayer.teamType))
			{
				return;
			}
			playerCtrl.TakePetNo = petEquippingStateResponse.pet_no;
			playerCtrl.SetPetInfo(petsElement);
			return;
		}
		// Seats unknown to opcManager, such as mobs, are ignored.
		FieldPlayerController fieldPlayerController = opcManager.GetOPCBySeatId(petEquippingStateResponse.seatNo);
		if (fieldPlayerController == null)
		{
			return;
		}
		if (PvController.m_inst != null && PvController.m_inst.IsUseFixedAvatar(fieldPlayerController.fieldPlayer.teamType))
		{
			return;
		}
		fieldPlayerController.TakePetNo = petEquippingStateResponse.pet_no;
		// The pet number is stored on other players even when pet display hides it. Only the shown
		// model depends on the ALL / PARTY setting.
		if (SceneManager.inst.PetDispSetting == OptionGraphicSettingWindow.PetDisp.ALL || (SceneManager.inst.PetDispSetting == OptionGraphicSettingWindow.PetDisp.PARTY && PartyManager.inst.IsPartyMemberBySeatId(petEquippingStateResponse.seatNo)))
		{
			fieldPlayerController.SetPetInfo(petsElement);
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_NICOTEAM_GET_SCORE(PacketType packetType, ResponsePacket packet)
	{
		// Acts only while the Nico event menu exists and the packet type matches this handler.
		if (!(NicoEventMenuManager.m_instance == null) && packetType == PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE)
		{
			NicoTeamGetTeamScoreResponse nicoTeamGetTeamScoreResponse = (NicoTeamGetTeamScoreResponse)packet;
			NicoEventMenuManager.m_instance.SetScoreInfo(nicoTeamGetTeamScoreResponse.RestTime, nicoTeamGetTeamScoreResponse.InfoS, nicoTeamGetTeamScoreResponse.RestStartTime);
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON(PacketType packetType, ResponsePacket packet)
	{
		// Outside the play-off WvW event the notice is ignored, and a player who is not boarding
		// is left alone.
		if (ServerInfo.currentServerInfo.IsInGamePlayOffAndWvWEvent)
		{
			if (!PlayerController.inst.IsBoarding)
			{
				return;
			}
			InstallationWeapon.InstallationWeaponExec.Depianing();
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON(PacketType packetType, ResponsePacket packet)
	{
		if (ServerInfo.currentServerInfo.IsInGamePlayOffAndWvWEvent)
		{
			MoveWvWWeaponResponsePacket moveWvWWeaponResponsePacket = (MoveWvWWeaponResponsePacket)packet;
			// Resolves the crew member's controller at the packet's position, then updates the
			// boarded weapon with that controller.
			FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(moveWvWWeaponResponsePacket.crewSeatNumber, moveWvWWeaponResponsePacket.inPos, false, false, null);
			InstallationWeaponExec.UpdateBoardingWeaponWhithFieldPlayer(moveWvWWeaponResponsePacket, fieldPlayerCtrlWithRequest);
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL_WEAPON_KBN(PacketType packetType, ResponsePacket packet)
	{
		// Casts that arrive before login are dropped.
		if (isLogined)
		{
			CastSpellInWeaponResponsePacket castSpellInWeaponResponsePacket = (CastSpellInWeaponResponsePacket)packet;
			Vector3 newTgtPos = new Vector3(castSpellInWeaponResponsePacket.inX, castSpellInWeaponResponsePacket.inY, castSpellInWeaponResponsePacket.inZ);
			FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(castSpellInWeaponResponsePacket.inSeatNumber, newTgtPos, false, false, null);
			// Battle-type players show the cast only while rendering; all other player types show
			// it whenever a controller was found.
			if (fieldPlayerCtrlWithRequest != null && (fieldPlayerCtrlWithRequest.fieldPlayer.playerType != GameConstants.PlayerType.BATTLE || fieldPlayerCtrlWithRequest.isRendering))
			{
				fieldPlayerCtrlWithRequest.SetCastSpell(newTgtPos, new Vector3(castSpellInWeaponResponsePacket.inTargetX, castSpellInWeaponResponsePacket.inTargetY, castSpellInWeaponResponsePacket.inTargetZ), castSpellInWeaponResponsePacket.inSkillID, castSpellInWeaponResponsePacket.targetPostSelected);
				// Resets the controller's alive time after applying the cast.
				fieldPlayerCtrlWithRequest.ResetAliveTime();
			}
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_REFILE_FORCED_MOVE_MAP(PacketType packetType, ResponsePacket packet)
	{
		ReliefForcedMoveMapNoticeResponsePacket reliefForcedMoveMapNoticeResponsePacket = (ReliefForcedMoveMapNoticeResponsePacket)packet;
		OkWindowExec.Create(null, StringTable.GetStringTable((StringTable.TableData)5805), StringTable.GetStringTable((StringTable.TableData)5806));
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_INSPECTION_NOTIFY(PacketType packetType, ResponsePacket packet)
	{
		InspectionNotifyResponsePacket inspectionNotifyResponsePacket = (InspectionNotifyResponsePacket)packet;
		// Hands the old and new inspection values to TweenMessageManager's queue rather than
		// showing them at once.
		TweenMessageManager.Instance.AddInspectionQueue(inspectionNotifyResponsePacket.oldInspection, inspectionNotifyResponsePacket.nowInspection);
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_EQUIP_RELOAD(PacketType packetType, ResponsePacket packet)
	{
		EquipReloadResponse equipReloadResponse = (EquipReloadResponse)packet;
		FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(equipReloadResponse.seatId);
		if (fieldPlayerBySeatId == null)
		{
			return;
		}
		// Sex, face, hair and body colour come from the avatar's original ids, so a reload changes
		// only the equipment.
		AvatarDisplay avatar = fieldPlayerBySeatId.GetAvatar;
		int sex = avatar.sex_no;
		int face = avatar.face_id_org;
		int hair = avatar.hair_id_org;
		int hair2 = avatar.hair_color_id_org;
		int body = avatar.body_color_id_org;
		// Prefers the avatar (appearance) item when its number is positive and otherwise falls
		// back to the real item. For example, avatarTopsItemNo 0 with TopsItemNo 1200 gives 1200,
		// while avatarTopsItemNo 3400 gives 3400.
		Func<int, int, int> func = delegate(int avatarWeaponItemNo, int weaponItemNo)
		{
			if (avatarWeaponItemNo <= 0)
			{
				avatarWeaponItemNo = weaponItemNo;
			}
			return avatarWeaponItemNo;
		};
		int cap = func(equipReloadResponse.avatarCapsItemNo, equipReloadResponse.CapsItemNo);
		int avatarTopsItemNo = equipReloadResponse.avatarTopsItemNo;
		int weaponItemNo2 = equipReloadResponse.TopsItemNo;
		int top = func(avatarTopsItemNo, weaponItemNo2);
		int avatarBottomsItemNo = equipReloadResponse.avatarBottomsItemNo;
		weaponItemNo2 = equipReloadResponse.BottomsItemNo;
		int bottom = func(avatarBottomsItemNo, weaponItemNo2);
		int avatarWeapon1ItemNo = equipReloadResponse.avatarWeapon1ItemNo;
		weaponItemNo2 = equipReloadResponse.Weapon1ItemNo;
		int weapon1 = func(avatarWeapon1ItemNo, weaponItemNo2);
		int avatarWeapon2ItemNo = equipReloadResponse.avatarWeapon2ItemNo;
		weaponItemNo2 = equipReloadResponse.Weapon2ItemNo;
		int weapon2 = func(avatarWeapon2ItemNo, weaponItemNo2);
		// Accessories take the avatar slot values as they are, with no fallback to equipped items.
		int accessories1 = equipReloadResponse.avatarAccessory1ItemNo;
		int accessories2 = equipReloadResponse.avatarAccessory2ItemNo;
		int accessories3 = equipReloadResponse.avatarAccessory3ItemNo;
		int accessories4 = equipReloadResponse.avatarAccessory4ItemNo;
		AvatarDisplay displayParam = new AvatarDisplay(sex, face, hair, cap, top, bottom, body, hair2, weapon1, weapon2, accessories1, accessories2, accessories3, accessories4);
		// The weapon category comes from the real Weapon1ItemNo, not the avatar override; an
		// unknown item falls back to the first entry of weaponCategoryData.
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(equipReloadResponse.Weapon1ItemNo);
		byte weaponCategoryNo = (itemElement != null) ? (byte)itemElement.itemsubKind : GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.elements[0].weaponCategoryNo;
		var param = fieldPlayerBySeatId.GetGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current);
		// Replaces the pending avatar rebuild task, using the graphics quality from the current
		// option setting.
		fieldPlayerBySeatId.OverWriteReserveAvatarTask(displayParam, weaponCategoryNo, param);
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FULL_ICON_NOTIFY(PacketType packetType, ResponsePacket packet)
	{
		// Only sets the flag; the icon is drawn wherever isBagFull is read.
		GameSystem.inst.isBagFull = true;
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FREE_ICON_NOTIFY(PacketType packetType, ResponsePacket packet)
	{
		GameSystem.inst.isBagFull = false;
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY(PacketType packetType, ResponsePacket packet)
	{
		DungeonEnemyRest dungeonEnemyRest = (DungeonEnemyRest)packet;
		// Counts arrive as remaining and max and are dropped when no dungeon controller is active.
		if (!(GameSystem.inst.dungeonController == null))
		{
			GameSystem.inst.dungeonController.ReceiveEnemyCountNotify(dungeonEnemyRest.remainingCount, dungeonEnemyRest.maxCount);
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START(PacketType packetType, ResponsePacket packet)
	{
		// The start and finish effects are skipped when the guild battle controller is absent.
		if (GameSystem.inst.asfGuildBattleEventController != null)
		{
			GameSystem.inst.asfGuildBattleEventController.CreateStartEffect();
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH(PacketType packetType, ResponsePacket packet)
	{
		if (GameSystem.inst.asfGuildBattleEventController != null)
		{
			GameSystem.inst.asfGuildBattleEventController.CreateFinishEffect();
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_TEAM_TYPE_CHANGE_NOTIFY(PacketType packetType, ResponsePacket packet)
	{
		TeamTypeChangeNotifyResponsePacket teamTypeChangeNotifyResponsePacket = (TeamTypeChangeNotifyResponsePacket)packet;
		FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(teamTypeChangeNotifyResponsePacket.seatNo);
		if (fieldPlayerBySeatId == null)
		{
			return;
		}
		// The team is stored before the branches below so that the life bar refreshes read the new
		// value.
		fieldPlayerBySeatId.fieldPlayer.teamType = teamTypeChangeNotifyResponsePacket.teamType;
		// For another character only that character is refreshed, with mobs also running the
		// summon team event. When the local player's team changes, every OPC and mob life bar is
		// refreshed through the managers instead.
		if (fieldPlayerBySeatId != PlayerController.inst)
		{
			if (fieldPlayerBySeatId.IsOPC)
			{
				fieldPlayerBySeatId.LifeBarUpdate(false, false);
				return;
			}
			if (fieldPlayerBySeatId.IsMob)
			{
				fieldPlayerBySeatId.LifeBarUpdate(false, false);
				if (SceneManager.mobManager != null)
				{
					SceneManager.mobManager.ExecuteSummonMobTeamEvent(fieldPlayerBySeatId);
				}
			}
			return;
		}
		if (SceneManager.opcManager != null)
		{
			SceneManager.opcManager.UpdateLifeBarPanel(false, false);
		}
		if (SceneManager.mobManager != null)
		{
			SceneManager.mobManager.UpdateLifeBarPanel(false, false);
			SceneManager.mobManager.UpdateSummonMobTeamEvent();
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_KBN(PacketType packetType, ResponsePacket packet)
	{
		// Ignored while the equip evolution menu is open.
		if (EquipEvolutionMenuManager.Inst == null)
		{
			CreationResponsePacket creationResponsePacket = (CreationResponsePacket)packet;
			ItemElement itemElement = null;
			ClientRecipesElement clientRecipesElement = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.find(creationResponsePacket.recipe_no);
			// An OK result with a known item updates item shortcuts for itemKind 1 and plays the
			// success effect. An OK result whose item is unknown plays the failure effect. Cost
			// shortfalls and FAIL show SystemUI13 with different flags. Any other result shows a
			// generic message and the failure effect.
			if (creationResponsePacket.result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(creationResponsePacket.item_no);
				if (itemElement != null)
				{
					if (itemElement.itemKind == 1)
					{
						StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(itemElement.itemNo));
					}
					Vector3 playerPos = PlayerController.inst.transform.position;
					if (clientRecipesElement != null)
					{
						// The effect id is appended to a prefix in uppercase hexadecimal, so id 26
						// becomes "1A", and the whole command is sent for the player's seat and
						// position.
						GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId, playerPos, Module.gxn<string>(2745755077u) + clientRecipesElement.success_effect_id.ToString("X"));
					}
				}
				else
				{
					Vector3 playerPos = PlayerController.inst.transform.position;
					if (clientRecipesElement != null)
					{
						GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId, playerPos, Module.gxl<string>(174761206u) + clientRecipesElement.failue_effect_id.ToString("X"));
					}
				}
			}
			else if (creationResponsePacket.result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY || creationResponsePacket.result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_COSTITEM)
			{
				UGUI.InformTextWindow.ShowText(StringTable.SystemUI13, true);
			}
			else if (creationResponsePacket.result == ServerApiResult.GAMEAPIRESULT_FAIL)
			{
				UGUI.InformTextWindow.ShowText(StringTable.SystemUI13, false);
			}
			else
			{
				UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)1166), false);
				Vector3 playerPos = PlayerController.inst.transform.position;
				if (clientRecipesElement != null)
				{
					GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId, playerPos, Module.gxm<string>(1303848997u) + clientRecipesElement.failue_effect_id.ToString("X"));
				}
			}
			// Runs for every result; itemElement stays null unless the result was OK and the item
			// was found.
			UGUI.InformTextWindow.ShowGainItemWindow(itemElement, creationResponsePacket.amount);
		}
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE(PacketType packetType, ResponsePacket packet)
	{
		AutoHuntStatusNotice autoHuntStatusNotice = (AutoHuntStatusNotice)packet;
		// target_seat_no is cast to SeatNo before the lookup.
		FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId((SeatNo)autoHuntStatusNotice.target_seat_no);
		if (fieldPlayerBySeatId != null)
		{
			// Any non-zero status shows the auto icon and zero hides it.
			fieldPlayerBySeatId.ShowAutoIcon(autoHuntStatusNotice.autohunt_status != 0);
		}
	}

	public void SendAttack(int skill_no, int hitAreaNo, SeatNo seatId, float length, Vector3 hit_pos, Vector3 col_angle, int partNumber)
	{
		// Attacks are dropped silently when not logged in or when game play is invalid.
		if (isLogin)
		{
			if (!SceneManager.invalidGamePlay)
			{
				SendPacket(MakeHitMessage(skill_no, hitAreaNo, seatId, length, hit_pos, col_angle, partNumber), true);
			}
		}
	}

	/// <summary>
	/// Copies the arguments unchanged into the request packet.
	/// </summary>
	private static HitAttackRequestPacket MakeHitMessage(int skill_no, int hitAreaNo, SeatNo seatId, float length, Vector3 hit_pos, Vector3 col_angle, int partNumber)
	{
		return new HitAttackRequestPacket(skill_no, hitAreaNo, seatId, length, hit_pos, col_angle, partNumber);
	}
}
