/*
 * Applies server pushes about players and the field to the client, one handler per packet type,
 * each casting the generic ResponsePacket to its concrete class first. Most handlers look up the
 * affected character by seat number and hand the data to that FieldPlayerController, silently
 * dropping packets for seats with no controller. Some packets may arrive before the client can use
 * them: a field change during login and a PvP notice before a dungeon controller exists. These are
 * parked in NetManager fields for later code to pick up. The remaining handlers update the local
 * player's level, status, drops and achievements and start the matching UI and effects.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;



public partial class NetManager : MonoBehaviour
{
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRAVATAR(PacketType packetType, ResponsePacket packet)
    {
        // Avatar packets for the local player's own seat are ignored; only other characters are
        // rebuilt here.
        ChrAvatarResponsePacket responsePacket = (ChrAvatarResponsePacket)packet;
        if (responsePacket.inSeatNumber == m_seatNo)
        {
            return;
        }

        // Sex, face, hair, colours and the four accessories are taken straight from the packet,
        // while head, tops, bottoms and both weapons start from the in-values and may be replaced
        // below.
        int sexType = responsePacket.inSex_no;
        int faceType = responsePacket.inFace_no;
        int hairType = responsePacket.inHair_no;
        int bodyColor = responsePacket.inBody_color_no;
        int hairColor = responsePacket.inHair_color_no;
        int headType = responsePacket.inHead_no;
        int topsType = responsePacket.inTops_no;
        int bottomsType = responsePacket.inBottoms_no;
        int leftType = responsePacket.inLeftweapon_no;
        int rightType = responsePacket.inRightweapon_no;
        int accessoryA = responsePacket.avatarAccessoryA_no;
        int accessoryB = responsePacket.avatarAccessoryB_no;
        int accessoryC = responsePacket.avatarAccessoryC_no;
        int accessoryD = responsePacket.avatarAccessoryD_no;

        // A nonzero avatar slot overrides the matching in-slot and zero keeps it. For example,
        // inHead_no 12 with avatarHead_no 0 gives head 12, and avatarHead_no 40 gives 40.
        if (responsePacket.avatarHead_no != 0)
        {
            headType = responsePacket.avatarHead_no;
        }
        if (responsePacket.avatarTops_no != 0)
        {
            topsType = responsePacket.avatarTops_no;
        }
        if (responsePacket.avatarBottoms_no != 0)
        {
            bottomsType = responsePacket.avatarBottoms_no;
        }
        if (responsePacket.avatarLeftweapon_no != 0)
        {
            leftType = responsePacket.avatarLeftweapon_no;
        }
        if (responsePacket.avatarRightweapon_no != 0)
        {
            rightType = responsePacket.avatarRightweapon_no;
        }
        AvatarDisplay data = new AvatarDisplay(sexType, faceType, hairType, headType, topsType, bottomsType, bodyColor, hairColor, rightType, leftType, accessoryA, accessoryB, accessoryC, accessoryD);

        // A controller that exists and is rendering gets the look applied as a reserved task.
        // Otherwise the data is stored in the OPC manager, keyed by seat, for later use.
        FieldPlayerController fpc = fieldPlayerManager.GetFieldPlayerBySeatId(responsePacket.inSeatNumber);
        if (fpc != null && fpc.isRendering)
        {
            // The weapon category comes from inRightweapon_no, not from the possibly overridden
            // rightType. If no item matches, the first weapon category entry is used.
            ItemElement weaponElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(responsePacket.inRightweapon_no);
            byte weaponCategory = (weaponElement != null ? (byte)weaponElement.itemsubKind : GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.elements[0].weaponCategoryNo);
            fpc.ReserveSetAvatarTask(data, weaponCategory, fpc.GetGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current));
        }
        else
        {
            opcManager.AddAvatarInfoTemp(responsePacket.inSeatNumber, data);
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_EXP(PacketType packetType, ResponsePacket packet)
    {
        ExpResponsePacket responsePacket = (ExpResponsePacket)packet;

        // Experience for a mob seat only feeds the experience display for that character and never
        // touches the local player's level.
        if (responsePacket.inIsMobSeatNumber)
        {
            FieldPlayerController targetTarget = fieldPlayerManager.GetFieldPlayerBySeatId(responsePacket.inMobSeatNumber);
            if (targetTarget != null)
            {
                UGUI.ExpView.Instance.AddExpDisp(responsePacket, targetTarget);
            }
            return;
        }

        // The level only moves upward. With a local level of 4 and a packet level of 6, a level-up
        // effect is queued and the level becomes 6, which passes the threshold of 5. An equal or
        // lower packet level does nothing.
        if(playerCtrl.playerStatus.level < responsePacket.inLevel)
        {
            playerCtrl.AddEffectStock(PlayerController.EffectType.LvUp);
            // The level is stored as a short, so the packet's int level is narrowed here.
            playerCtrl.playerStatus.level = (short)responsePacket.inLevel;
            int level = playerCtrl.playerStatus.level;
            if (level >= 5)
            {
                if(HelpBookManager.m_inst != null)
                {
                    HelpBookManager.m_inst.HelpUpdateMessage(HelpElement.HelpType.Open);
                }
            }
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRSTAT(PacketType packetType, ResponsePacket packet)
	{
		ChrStatResponsePacket packet_chrSt = (ChrStatResponsePacket)packet;

		// A packet with a max HP of zero leaves both the stored status and the HP rate unchanged.
		if(packet_chrSt.inMaxHP == 0)
		{
			return;
		}

		playerCtrl.playerStatus.UpdateStatus(packet_chrSt);
		playerCtrl.SetHpRate(packet_chrSt.inHP, packet_chrSt.inMaxHP);
	}

	private void ExcuteSystemPacketEvent_PACKET_SKILL_STATUS_INFO(PacketType packetType, ResponsePacket packet)
	{
		SkillAdjustStatusResponse response = (SkillAdjustStatusResponse)packet;
		// The whole info set replaces the player's previous adjusted-skill status; nothing is
		// merged.
		playerCtrl.skillAdjustStatusS = response.infoS;
	}

	private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDCHANGE(PacketType packetType, ResponsePacket packet)
	{
        MobfieldChangeResponsePacket responsePacket = (MobfieldChangeResponsePacket)packet;

        // 로그인 중에는 FieldChangePacket을 보류하고.
        // 로그인이 끝나기 전에는 패킷만 저장해두고 아무 일도 하지 않음.
        // 로그인 후 StartChangeField나 StartLogin가 되면 명시적 처리.
        if(isLoginProgress) {
            // Only one packet is kept, so a second field change during login replaces the first.
            fieldChangePacket = responsePacket;
            return;
        }
        StartChangeField(responsePacket);
    }

    void ExcuteSystemPacketEvent_PACKET_TYPE_PORTALTOUCH(PacketType packetType, ResponsePacket packet)
    {
        
        PortalTouchResposePacket responsePacket = (PortalTouchResposePacket)packet;

        // The invalid-play flag is cleared whatever the packet contains; its fields are not read.
        SceneManager.invalidGamePlay = false;
    }

    void ExcuteSystemPacketEvent_PACKET_TYPE_PORTAL_SPAWN(PacketType packetType, ResponsePacket packet)
    {
        PortalSpawnResponsePacket responsePacket = (PortalSpawnResponsePacket)packet;

        // The packet's three coordinates become the world position of the new portal.
        portalManager.AddNewMyTowerPortal(new Vector3(responsePacket.inX, responsePacket.inY, responsePacket.inZ));
    }

    // The tower's map and floor that the player plays on: the manager that offers the next floor
    // at the tower's portal.
    void ExcuteSystemPacketEvent_PACKET_TYPE_MYTOWER_INFO(PacketType packetType, ResponsePacket packet)
    {
        MyTowerInfoResponsePacket responsePacket = (MyTowerInfoResponsePacket)packet;

        // A playing manager is created from the packet's map name and floor number.
        MyTowerPlayingManager.CreateMyTowerPlayingManager(responsePacket.inMapName, responsePacket.inFloorNo);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBDROP_ITEM(PacketType packetType, ResponsePacket packet)
    {
        MobdropResponsePacket rp = (MobdropResponsePacket)packet;

        ItemElement getItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(rp.item_no);
        // A drop whose item number is not in the item data is ignored entirely, with no window,
        // effect or shortcut update.
        if (getItemElement == null)
        {
            return;
        }

        // All windows here report a count of 1. Image tickets pass true as the third argument and
        // currency and ordinary items pass false.
        InventoryType type = rp.gainInventoryType;
        switch(type)
        {
            case InventoryType.ImageTicket:
                UGUI.InformTextWindow.ShowGainItemWindow(getItemElement, 1, true);
                break;
                
            case InventoryType.Currency:
                UGUI.InformTextWindow.ShowGainItemWindow(getItemElement, 1, false);
                break;

            default:
                // While an evolution dungeon is in its Playing state, ordinary items show only a
                // text notice and shake the reward box if it exists. The early return also skips
                // the drop effects and shortcut update below.
                if(EvolutionDungeonController.m_inst != null && EvolutionDungeonController.m_inst.GetState() == PvController.PvState.Playing)
                {
                    UGUI.InformTextWindow.ShowText(StringTable.GetDataByID(StringTable.System, 2976), true);
                    if (RewardBoxIcon.inst != null)
                    {
                        RewardBoxIcon.inst.ShakeStart();
                    }
                    return;
                }
                UGUI.InformTextWindow.ShowGainItemWindow(getItemElement, 1, false);
                break;
        }

        // Currency always gets the currency effect and never the rare-drop effect, even if the
        // item is marked rare.
        if (type == InventoryType.Currency)
        {
            PlayerController.inst.AddEffectStock(PlayerController.EffectType.DigialCurrency);
        }
        else if (getItemElement.IsRareDrop)
        {
            PlayerController.inst.AddEffectStock(PlayerController.EffectType.RareDrop);
        }

        // Only items of kind 1 with a nonzero shortcut flag start the shortcut update coroutine
        // for that item number.
        if (getItemElement.itemKind == 1)
        {
            if (getItemElement.isShortCut != 0)
            {
                StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(rp.item_no));
            }
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_LONGTIMESKILLINFO(PacketType packetType, ResponsePacket packet)
    {
        LongTimeSkillInfoPacket responsePacket = (LongTimeSkillInfoPacket)packet;
        // This handler and the condition and buff handlers below share one pattern: an unknown
        // seat drops the packet, otherwise the controller applies it.
        FieldPlayerController fpc = fieldPlayerManager.GetFieldPlayerBySeatId(responsePacket.seatNo);
        if(fpc != null)
        {
            fpc.SetLogTimeSkill(responsePacket);
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRCOND(PacketType packetType, ResponsePacket packet)
    {
        CharConditionPacket responsePacket = (CharConditionPacket)packet;
        FieldPlayerController fpc = fieldPlayerManager.GetFieldPlayerBySeatId(responsePacket.seatNo);
        if (fpc != null)
        {
            fpc.SetCondition(responsePacket);
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF(PacketType packetType, ResponsePacket packet)
    {
        CharBufPacket responsePacket = (CharBufPacket)packet;
        FieldPlayerController fpc = fieldPlayerManager.GetFieldPlayerBySeatId(responsePacket.seatNo);
        if (fpc != null)
        {
            fpc.SetBuf(responsePacket);
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF_MIN(PacketType packetType, ResponsePacket packet)
    {
        CharBufMinimumPacket responsePacket = (CharBufMinimumPacket)packet;
        FieldPlayerController fpc = fieldPlayerManager.GetFieldPlayerBySeatId(responsePacket.seatNo);
        if (fpc != null)
        {
            // The minimum buff packet goes to a SetBuf overload that takes the smaller packet
            // type.
            fpc.SetBuf(responsePacket);
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_FRIEND_ASK_KBN(PacketType packetType, ResponsePacket packet)
    {
        FriendAskRespons response = (FriendAskRespons)packet;
        List<int> senderList = FriendManager.m_inst.ApplySendPlayer;
        // A result is passed on only when the character number is in the list of players the local
        // player sent requests to; all others are ignored.
        if(senderList.Exists( (r) => r == (int)response.charactor_no))
        {
            FriendManager.m_inst.FriendResult(response.result, response.userResult, response.charactor_no);
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_EMOTION_KBN(PacketType packetType, ResponsePacket packet)
    {
        if (!isLogined) {
            // 새로고침 과정에서 들어온 표현이므로 스킵
            return;
        }
        EmotionResponsePacket response = (EmotionResponsePacket)packet;
        FieldPlayerController fpc = fieldPlayerManager.GetFieldPlayerBySeatId(response.seatNo);

		if (fpc != null)
		{
            // A mob takes emotion_no_two unless it is -1, in which case emotion_no is used.
            if (fpc.IsMob)
			{
				if (response.emotion_no_two == -1)
				{
					fpc.SetMobEmotion(response.emotion_no);
				}
				else
				{
					fpc.SetMobEmotion(response.emotion_no_two);
				}
			}
			else
			{
                // For players, an emotion number of zero or below ends an emotion that is already
                // playing, and does nothing otherwise.
                if (response.emotion_no <= 0)
                {
                    if (fpc.getIsEmotioning())
                    {
                        fpc.SetEmotionEndFrom();
                    }
                }
                else
                {
                    // Starting an emotion on another player who is not being rendered returns
                    // early, so that player's alive time is not reset.
                    if (fpc.fieldPlayer.playerType == GameConstants.PlayerType.OtherPlayer && fpc.isRendering == false)
                    {
                        return;
                    }

                    if (response.emotion_no_two == -1)
                    {
                        fpc.SetEmotionStartFrom(response.emotion_no, response.random_value);
                    }
                    else
                    {
                        fpc.SetEmotionStartFrom(response.emotion_no_two, response.random_value);
                    }
                }
			}
            // Every other path that found a controller ends by resetting its alive time.
            fpc.ResetAliveTime();
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_HEAD_ICON_SET(PacketType packetType, ResponsePacket packet)
    {
        if (!isLogined)
        {
            // 최초로그인시 오픈되지 않은 정보
            // 새로고침 시 클라에서 자동초기화되지 않기때문에
            return;
        }

        HeadIconSetResponsePacket response = (HeadIconSetResponsePacket)packet;
        // Icons are looked up through the OPC manager, so only characters it tracks by seat can
        // get a head icon.
        FieldPlayerController fpc = opcManager.GetOPCBySeatId(response.seatNo);
        if (fpc != null)
        {
            HeadIconSetResponsePacket.ICON_TYPE iconType = (HeadIconSetResponsePacket.ICON_TYPE)response.type;
            if (iconType == HeadIconSetResponsePacket.ICON_TYPE.NONE)
            {
                fpc.DeleteGeneralIcon();
            }
            else if (iconType == HeadIconSetResponsePacket.ICON_TYPE.MOVIE)
            {
               // A movie always shows the same chat icon at 80 by 80; any other icon type does
               // nothing.
               fpc.CreateGeneralIcon(AtlasResources.inst.main_atlas2, "chat_icon_1", new Vector2(80, 80));
            }
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_PVP_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        PvpNotifyResponsePacket responsePacket = (PvpNotifyResponsePacket)packet;
        
        if (GameSystem.inst.dungeonController == null)  //통신순서에 따라 미리들어옴.
        {
            // Only the latest early notice is kept. Once a dungeon controller exists, the stored
            // notice is cleared and the new type is delivered at once.
            pvpNotifyResponsePacket = responsePacket;
            return;
        }
        pvpNotifyResponsePacket = null;

        GameSystem.inst.dungeonController.ResponseNotify(responsePacket.type);
    }
    private void ExcuteSystemPacketEvent_PACKET_TYPE_ACHIEVE_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        AchieveNotifyResponsePacket responsePacket = (AchieveNotifyResponsePacket)packet;

        //  * 앱스플라이어 이벤트 집계 *
        if (responsePacket.achive_no == 32)
        {
            Torrelix.Services.appsFlyerService.SendTutorialFinish();
        }
        else if (responsePacket.achive_no == 201)
        {
            Torrelix.Services.appsFlyerService.SendTowerFirstArrival();
        }
        else if (responsePacket.achive_no == 203)
        {
            Torrelix.Services.appsFlyerService.SendTowerArrival(3);
        }
        else if (responsePacket.achive_no == 207)
        {
            Torrelix.Services.appsFlyerService.SendTowerArrival(7);
        } 
        else if (responsePacket.achive_no == 210)
        {
            Torrelix.Services.appsFlyerService.SendTowerArrival(10);
        }

        if (HelpBookManager.m_inst == null)
        {
            return;
        }
        if (AchievementManager.m_inst == null)
        {
            return;
        }
        // When the current server info sets the skip flag, no achievement UI or quest handling
        // runs.
        if (ServerInfo.currentServerInfo != null && ServerInfo.currentServerInfo.isSkipAchievementNotify)
        {
            return;
        }

        AchievementElement achievementData = GlobalResources.GLOBAL_RESOURCES.achievementData.find(responsePacket.achive_no);
        // An achievement number that is not in the achievement data is ignored after the analytics
        // step.
        if (achievementData != null)
        {
            GameSystem.inst.questManager.OnClearAchievement(responsePacket.achive_no);
            AppMovieSystem.GetInstance().HandleRequest(MovieSystem.Phenomenon.Achievement, achievementData.achive_no);
            SceneManager.questProgressManager.ReservationAchieveQuestProgressCheck(0f);
            // A hide value of 2 still runs the quest, movie and progress-check steps above. It
            // skips the buff, message, category mark, effect, quest target and platform unlock.
            if (achievementData.hide == 2)
            {
                return;
            }
            AchievementManager.m_inst.AchieveBuffCreate(achievementData);
            // The headline is a UI text entry followed directly by the achievement name, with
            // nothing added between them.
            string headMessage = StringTable.GetDataByID(StringTable.UIText, 1078) + achievementData.name;
            TweenMessageManager.Instance.AddAchieveQueue(new AchieveMessage.Info(headMessage, achievementData.achive_no));
            // Each category is added to the new-category list at most once.
            if (!AchievementManager.m_inst.newCategoryList.Contains(achievementData.categoryName))
            {
                AchievementManager.m_inst.newCategoryList.Add(achievementData.categoryName);
            }
            playerCtrl.AddEffectStock(PlayerController.EffectType.Achieve);
            SceneManager.questProgressManager.SetTargetAchieveInfo(achievementData.achive_no);
            GooglePlayGameServicesUtil.UnlockAchievement(achievementData);
        }
	}

    /// <summary>
    /// Moves the player to another field: the map change command, sent without waiting for a
    /// reply (the server's map change push does the rest).
    /// </summary>
    public void MoveField(int fieldNo)
    {
        // The field number is passed unchanged as the argument of the change-map command.
        GameCommandApi.RequestCommand(GameCommandApi.COMMAND_CHANGE_MAP, fieldNo);
    }
}
