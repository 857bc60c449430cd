/*
 * Maps each packet type to the response class or classes its body is read as. Unprompted server
 * pushes go through pushTypes, one class per type, and GetResponseType gives null for any type not
 * listed there. Replies heard through the receive event go through heardReplyTypes, where a type
 * can list several candidate classes for the listeners to choose among. Both tables are static
 * readonly dictionaries filled once when the class is first used, and after that they are only
 * read.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// サーバから一方的に届くパケットの型。要求の応答は待っている要求の型で復号する。
/// </summary>
public static class ResponsePacketFactory
{
	/// <summary>
	/// Some types share one class: GETIN_INFO and CHRINFO both read as ChrInfoResponsePacket, the
	/// three dungeon enemy count notices as DungeonEnemyRest, and COMMAND and COMMAND_INFO as
	/// CommandPacket. Entries mapped to UnknownResponsePacket still count as listed, so
	/// GetResponseType returns that class for them and not null. The collection initializer calls
	/// Add, so a key entered twice throws while the type initializes, and the first use of the
	/// class then fails with a TypeInitializationException.
	/// </summary>
	private static readonly Dictionary<PacketType, Type> pushTypes = new Dictionary<PacketType, Type>
	{
		{ PacketType.PACKET_TYPE_PORTAL_SPAWN, typeof(PortalSpawnResponsePacket) },
		{ PacketType.PACKET_TYPE_MOVE_LIGHT, typeof(MoveLightResponsePacket) },
		{ PacketType.PACKET_TYPE_SYSMSG, typeof(SysMsgResponsePacket) },
		{ PacketType.PACKET_TYPE_ADJUSTMOVE, typeof(AdjustMoveResponsePacket) },
		{ PacketType.PACKET_TYPE_GETIN_INFO, typeof(ChrInfoResponsePacket) },
		{ PacketType.PACKET_TYPE_CHRINFO, typeof(ChrInfoResponsePacket) },
		{ PacketType.PACKET_TYPE_ROLLING, typeof(RollingResponsePacket) },
		{ PacketType.PACKET_TYPE_FORCE_ENEMY_REMOVE, typeof(ForceEnemyRemoveResponse) },
		{ PacketType.PACKET_TYPE_FORCE_WARP, typeof(ForceWarpResponsePacket) },
		{ PacketType.PACKET_TYPE_CHRAVATAR, typeof(ChrAvatarResponsePacket) },
		{ PacketType.PACKET_TYPE_CHRAVATAR2, typeof(ChrAvatar2ResponsePacket) },
		{ PacketType.PACKET_TYPE_PING, typeof(PingResponsePacket) },
		{ PacketType.PACKET_TYPE_CHRSTAT, typeof(ChrStatResponsePacket) },
		{ PacketType.PACKET_TYPE_EXP, typeof(ExpResponsePacket) },
		{ PacketType.PACKET_TYPE_MOVE_POS, typeof(MovePosResponsePacket) },
		{ PacketType.PACKET_TYPE_MOVE_DIR_Y, typeof(MoveDirResponsePacket) },
		{ PacketType.PACKET_TYPE_MOVE_POS_SHORT, typeof(MovePosShortResponsePacket) },
		{ PacketType.PACKET_TYPE_MOVE_DETAIL, typeof(MoveDetailResponsePacket) },
		{ PacketType.PACKET_TYPE_JUMP, typeof(JumpResponsePacket) },
		{ PacketType.PACKET_TYPE_MOBINFO, typeof(MobInfoResponsePacket) },
		{ PacketType.PACKET_TYPE_TEAM_TYPE_CHANGE_NOTIFY, typeof(TeamTypeChangeNotifyResponsePacket) },
		{ PacketType.PACKET_TYPE_EQUIP_RELOAD, typeof(EquipReloadResponse) },
		{ PacketType.PACKET_TYPE_BAG_FULL_ICON_NOTIFY, typeof(BagFullIconNotifyResponsePacket) },
		{ PacketType.PACKET_TYPE_BAG_FREE_ICON_NOTIFY, typeof(BagFreeIconNotifyResponsePacket) },
		{ PacketType.PACKET_TYPE_MOBFIELDCHANGE, typeof(MobfieldChangeResponsePacket) },
		{ PacketType.PACKET_TYPE_CASTSPELL, typeof(CastSpellResponsePacket) },
		{ PacketType.PACKET_TYPE_INVOKESKILL, typeof(InvokeSkillResponsePacket) },
		{ PacketType.PACKET_TYPE_HITSKILL, typeof(HitSkillResponsePacket) },
		{ PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION, typeof(InvokeSkillWithDirectionResponsePacket) },
		{ PacketType.PACKET_TYPE_CASTSPELL_WEAPON_KBN, typeof(CastSpellInWeaponResponsePacket) },
		{ PacketType.PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON, typeof(MoveWvWWeaponResponsePacket) },
		{ PacketType.PACKET_TYPE_HEAD_ICON_SET, typeof(HeadIconSetResponsePacket) },
		{ PacketType.PACKET_TYPE_PORTALTOUCH, typeof(PortalTouchResposePacket) },
		{ PacketType.PACKET_TYPE_REFILE_FORCED_MOVE_MAP, typeof(ReliefForcedMoveMapNoticeResponsePacket) },
		{ PacketType.PACKET_TYPE_PET_EQUPPING_STATE, typeof(PetEquippingStateResponse) },
		{ PacketType.PACKET_TYPE_INSPECTION_NOTIFY, typeof(InspectionNotifyResponsePacket) },
		{ PacketType.PACKET_TYPE_CHAT, typeof(ChatResponsePacket) },
		{ PacketType.PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY, typeof(DungeonEnemyRest) },
		{ PacketType.PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY_2, typeof(DungeonEnemyRest) },
		{ PacketType.PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY_3, typeof(DungeonEnemyRest) },
		{ PacketType.PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE, typeof(AutoHuntStatusNotice) },
		{ PacketType.PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION, typeof(ForceShowSessionResponse) },
		{ PacketType.PACKET_TYPE_PVP_NOTIFY, typeof(PvpNotifyResponsePacket) },
		{ PacketType.PACKET_TYPE_SIEGE_FORT_ROOM_STATE, typeof(SiegeFortRoomStateResponsePacket) },
		{ PacketType.PACKET_TYPE_FRIEND_ASK_KBN, typeof(FriendAskRespons) },
		{ PacketType.PACKET_TYPE_MYTOWER_INFO, typeof(MyTowerInfoResponsePacket) },
		{ PacketType.PACKET_TYPE_MYROOM_KICKED_OUT_NOTIFY, typeof(MyRoomKickedOutNotifyResponsePacket) },
		{ PacketType.PACKET_TYPE_MYROOM_LAYOUT_CHANGE_NOTIFY, typeof(MyRoomLayoutChangeNotifyResponsePacket) },
		{ PacketType.PACKET_TYPE_COMMAND, typeof(CommandPacket) },
		{ PacketType.PACKET_TYPE_COMMAND_INFO, typeof(CommandPacket) },
		{ PacketType.PACKET_TYPE_CHRCOND, typeof(CharConditionPacket) },
		{ PacketType.PACKET_TYPE_CHRBUF, typeof(CharBufPacket) },
		{ PacketType.PACKET_TYPE_CHRBUF_MIN, typeof(CharBufMinimumPacket) },
		{ PacketType.PACKET_TYPE_LONGTIMESKILLINFO, typeof(LongTimeSkillInfoPacket) },
		{ PacketType.PACKET_TYPE_TRAP_KBN, typeof(TrapInfoResponsePacket) },
		{ PacketType.PACKET_TYPE_SKILL_STATUS_INFO, typeof(SkillAdjustStatusResponse) },
		{ PacketType.PACKET_TYPE_ACHIEVE_NOTIFY, typeof(AchieveNotifyResponsePacket) },
		{ PacketType.PACKET_TYPE_EVERYDAYLOGIN_NOTIFY, typeof(EverydayLoginNotifyResponsePacket) },
		{ PacketType.PACKET_TYPE_MOBFIELDOUT, typeof(MobfieldOutResponse) },
		{ PacketType.PACKET_TYPE_MOBDROP_ITEM, typeof(MobdropResponsePacket) },
		{ PacketType.PACKET_TYPE_EMOTION_KBN, typeof(EmotionResponsePacket) },
		{ PacketType.PACKET_TYPE_CREATION_KBN, typeof(CreationResponsePacket) },
		{ PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE, typeof(NicoTeamGetTeamScoreResponse) },
		{ PacketType.PACKET_TYPE_ERROR, typeof(ErrorResponsePacket) },
		{ PacketType.PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON, typeof(WvWWeapon.WvWWeaponForceGetOutResponsePacket) },
		{ PacketType.PACKET_TYPE_INVENTORYNOTIFYFULL, typeof(UnknownResponsePacket) },
		{ PacketType.PACKET_TYPE_INVENTORYNOTIFY_REDUCE, typeof(UnknownResponsePacket) },
		{ PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START, typeof(UnknownResponsePacket) },
		{ PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH, typeof(UnknownResponsePacket) },
	};

	/// <summary>
	/// 応答を待たずに送り、受信イベントで聞く要求の応答 (武器・防具の個体情報、冒険団一覧のバーごとの
	/// 冒険団情報): 聞く側が型と固有番号で選ぶので、読める型ごとに届ける。
	/// </summary>
	private static readonly Dictionary<PacketType, Type[]> heardReplyTypes = new Dictionary<PacketType, Type[]>
	{
		{ PacketType.PACKET_TYPE_ITEMINFO, new[] { typeof(ItemInfoWeaponResponsePacket), typeof(ItemInfoClothingResponsePacket) } },
		{ PacketType.PACKET_TYPE_AUCTION_ITEM_DETAIL_KBN, new[] { typeof(ItemInfoWeaponResponsePacket), typeof(ItemInfoClothingResponsePacket) } },
		{ PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, new[] { typeof(GuildInfoGetRespons) } },
	};

	/// <summary> 受信イベントで聞かれる応答の型。それ以外のタイプは空。 </summary>
	public static Type[] GetHeardReplyTypes(PacketType type)
	{
		// ITEMINFO and AUCTION_ITEM_DETAIL_KBN both give the weapon class and then the clothing
		// class, in that order. GUILD_INFO_GET_KBN gives a single class.
		Type[] result;
		// TryGetValue avoids a KeyNotFoundException. An unlisted type gives Type.EmptyTypes, an
		// empty array, so callers can loop over the result without a null check. A listed type
		// returns the table's own array, so writing into it changes what later calls return.
		return heardReplyTypes.TryGetValue(type, out result) ? result : Type.EmptyTypes;
	}

	/// <summary> 一方的に届くパケットの型。知らないタイプは null。 </summary>
	public static Type GetResponseType(PacketType type)
	{
		// Unlike GetHeardReplyTypes, this gives null, not an empty value, for an unlisted type, so
		// callers must check for null before using the result.
		Type result;
		// For example, PACKET_TYPE_ITEMINFO is not in pushTypes, so it gives null here even though
		// GetHeardReplyTypes lists two classes for it. PACKET_TYPE_PING gives PingResponsePacket.
		return pushTypes.TryGetValue(type, out result) ? result : null;
	}
}
