/*
 * Builds the request packets for account, guild room farm and house, event, push notification and
 * my room calls, one static method per request. Each method only constructs a new packet and
 * passes its arguments to the constructor unchanged and in the same order. Nothing is checked or
 * sent here, so a caller gets a fresh packet on every call and hands it on to be sent.
 */
using UnityEngine;

/// <summary>
/// Builds the guild room, my room, push notification and event requests that CommonApi sends,
/// one method a request.
/// </summary>
public static class MakeRequestPacket
{
	public static AccountDailyCharacterDeleteCountRequestPacket AccountCharacterTodayDeleteCount()
	{
		return new AccountDailyCharacterDeleteCountRequestPacket();
	}

	/// <summary>
	/// The farm slot is given by facility_type, farm_kind and farm_index, the same three values
	/// that the harvest, harvest gain, single get, time item and harvest clear requests below take.
	/// The seed is named by both item_id, an int, and item_unique_id, a long.
	/// </summary>
	public static GuildRoomFarmPlantSeedPacket GuildRoomFarmPlantSeed(int facility_type, int farm_kind, int farm_index, int item_id, long item_unique_id)
	{
		return new GuildRoomFarmPlantSeedPacket(facility_type, farm_kind, farm_index, item_id, item_unique_id);
	}

	/// <summary>
	/// The method name says PlantHarvest but it returns a GuildRoomFarmHarvestRequestPacket.
	/// Callers looking for the packet type should search for it by that type name.
	/// </summary>
	public static GuildRoomFarmHarvestRequestPacket GuildRoomFarmPlantHarvest(int facility_type, int farm_kind, int farm_index)
	{
		return new GuildRoomFarmHarvestRequestPacket(facility_type, farm_kind, farm_index);
	}

	/// <summary>
	/// harvest_index, is_gain, is_bag and gain_count are forwarded after the three slot values. The
	/// two bools sit next to each other, so swapping them still compiles and changes the request
	/// without any error.
	/// </summary>
	public static GuildRoomFarmHarvestGainRequestPacket GuildRoomFarmPlantHarvestGain(int facility_type, int farm_kind, int farm_index, int harvest_index, bool is_gain, bool is_bag, int gain_count)
	{
		return new GuildRoomFarmHarvestGainRequestPacket(facility_type, farm_kind, farm_index, harvest_index, is_gain, is_bag, gain_count);
	}

	public static GuildRoomFarmSingleGetRequestPacket GuildRoomFarmSingleGet(int facility_type, int farm_kind, int farm_index)
	{
		return new GuildRoomFarmSingleGetRequestPacket(facility_type, farm_kind, farm_index);
	}

	public static GuildRoomFarmTimeItemRequestPacket GuildRoomFarmTimeItem(int facility_type, int farm_kind, int farm_index, long item_unique_id)
	{
		return new GuildRoomFarmTimeItemRequestPacket(facility_type, farm_kind, farm_index, item_unique_id);
	}

	public static GuildRoomFarmHarvestClearRequestPacket GuildRoomFarmHarvestClear(int facility_type, int farm_kind, int farm_index)
	{
		return new GuildRoomFarmHarvestClearRequestPacket(facility_type, farm_kind, farm_index);
	}

	/// <summary>
	/// Firniture is spelled this way in both the method and the packet type. item_no is a long.
	/// </summary>
	public static GuildRoomFirnitureSelRequestPacket GuildRoomFirnitureSel(long item_no)
	{
		return new GuildRoomFirnitureSelRequestPacket(item_no);
	}

	public static GuildRoomPeltaTrofoRequestPacket GuildRoomPeltaTrofoGet()
	{
		return new GuildRoomPeltaTrofoRequestPacket();
	}

	public static GuildRoomMaterialInfoRequestPacket GuildRoomMaterialInfoGet()
	{
		return new GuildRoomMaterialInfoRequestPacket();
	}

	public static GuildRoomFacilityEnableRentalRequestPacket GuildRoomFacilityEnableRental()
	{
		return new GuildRoomFacilityEnableRentalRequestPacket();
	}

	public static GuildRoomRentalSectionOpenRequestPacket GuildRoomRentalSectionOpen(int section_no)
	{
		return new GuildRoomRentalSectionOpenRequestPacket(section_no);
	}

	public static GuildRoomHouseSlotInfoRequestPacket GuildRoomHouseSlotInfoGet()
	{
		return new GuildRoomHouseSlotInfoRequestPacket();
	}

	/// <summary>
	/// HouseSlotLock and HouseCreate take a slot_index, while HouseSlotOpen and HouseTimeItem take
	/// a slot_id. Callers must pass the kind of value that each parameter name asks for.
	/// </summary>
	public static GuildRoomHouseSlotLockRequestPacket GuildRoomHouseSlotLock(int slot_index, bool lock_start)
	{
		return new GuildRoomHouseSlotLockRequestPacket(slot_index, lock_start);
	}

	public static GuildRoomHouseSlotOpenRequestPacket GuildRoomHouseSlotOpen(int slot_id)
	{
		return new GuildRoomHouseSlotOpenRequestPacket(slot_id);
	}

	public static GuildRoomHouseTimeItemRequestPacket GuildRoomHouseTimeItem(int slot_id, long item_unique_id)
	{
		return new GuildRoomHouseTimeItemRequestPacket(slot_id, item_unique_id);
	}

	/// <summary>
	/// The arguments are forwarded in this order: slot_index, category, use_guild_point,
	/// use_key_item, use_key_from_bag. The first four are ints, so a misordered call still
	/// compiles.
	/// </summary>
	public static GuildRoomHouseCreateRequestPacket GuildRoomHouseCreate(int slot_index, int category, int use_guild_point, int use_key_item, bool use_key_from_bag)
	{
		return new GuildRoomHouseCreateRequestPacket(slot_index, category, use_guild_point, use_key_item, use_key_from_bag);
	}

	public static GuildRoomHouseCreateCategoryGetRequestPacket GuildRoomHouseCreateCategoryGet()
	{
		return new GuildRoomHouseCreateCategoryGetRequestPacket();
	}

	public static GuildRoomHouseGarageGetRequestPacket GuildRoomHouseGarageGet()
	{
		return new GuildRoomHouseGarageGetRequestPacket();
	}

	public static GuildRoomHouseLevelGetRequestPacket GuildRoomHouseLevelGet()
	{
		return new GuildRoomHouseLevelGetRequestPacket();
	}

	public static GuildRoomHouseLayoutGetRequestPacket GuildRoomHouseLayoutGet()
	{
		return new GuildRoomHouseLayoutGetRequestPacket();
	}

	/// <summary>
	/// One request type serves both values of bStart; the flag is simply forwarded.
	/// </summary>
	public static GuildRoomHouseLayoutStartRequestPacket GuildRoomHouseLayoutStart(bool bStart)
	{
		return new GuildRoomHouseLayoutStartRequestPacket(bStart);
	}

	/// <summary>
	/// Eight values go through in this exact order. pos is the reason this file imports
	/// UnityEngine. direction, attach_point, position_1 and position_2 are all ints, so any two of
	/// them can be swapped without a compile error.
	/// </summary>
	public static GuildRoomHouseLayoutChangeRequestPacket GuildRoomHouseLayoutChange(long item_no, int change_type, Vector3 pos, int direction, long parent_item_no, int attach_point, int position_1, int position_2)
	{
		return new GuildRoomHouseLayoutChangeRequestPacket(item_no, change_type, pos, direction, parent_item_no, attach_point, position_1, position_2);
	}

	/// <summary>
	/// Despite the Start suffix on the three event methods, each one only builds its request and
	/// sends nothing. Only the reward icon request takes an argument, character_no.
	/// </summary>
	public static Event201509GetScoreRequest Event201509GetScoreStart()
	{
		return new Event201509GetScoreRequest();
	}

	public static Event201509GetResultRequest Event201509GetResultStart()
	{
		return new Event201509GetResultRequest();
	}

	public static Event201509GetRewardIconRequest Event201509GetRewardIconStart(int character_no)
	{
		return new Event201509GetRewardIconRequest(character_no);
	}

	/// <summary>
	/// The method name is spelled Notificatinos as it stands. recvMode is a short here and in
	/// SetReceptionModePushNotifications.
	/// </summary>
	public static PushNotificationSetupRequestPacket SetupPushNotificatinos(string token, short recvMode)
	{
		return new PushNotificationSetupRequestPacket(token, recvMode);
	}

	/// <summary>
	/// message, character_ids and title are forwarded in that order. The guild variant below keeps
	/// the same order but takes a single guild_id instead of the array.
	/// </summary>
	public static PushNotificationMessageRequestPacket SendPushNotificationsToFriends(string message, int[] character_ids, string title)
	{
		return new PushNotificationMessageRequestPacket(message, character_ids, title);
	}

	public static PushNotificationGuildMessageRequestPacket SendPushNotificationsToGuilds(string message, int guild_id, string title)
	{
		return new PushNotificationGuildMessageRequestPacket(message, guild_id, title);
	}

	public static PushNotificationModeRequestPacket SetReceptionModePushNotifications(short recvMode)
	{
		return new PushNotificationModeRequestPacket(recvMode);
	}

	public static MyRoomGetBaseInfoRequestPacket GetMyRoomBaseInfo(int character_no)
	{
		return new MyRoomGetBaseInfoRequestPacket(character_no);
	}

	public static MyRoomOpenRoomRequestPacket OpenMyRoom(int myroom_type)
	{
		return new MyRoomOpenRoomRequestPacket(myroom_type);
	}

	public static MyRoomGetSelectableTypeRequestPacket GetSelectableMyRoomTypes()
	{
		return new MyRoomGetSelectableTypeRequestPacket();
	}

	/// <summary>
	/// myroomType is forwarded as is, like myroom_type in OpenMyRoom.
	/// </summary>
	public static MyRoomChangeTypeRequestPacket ChangeMyRoomType(int myroomType)
	{
		return new MyRoomChangeTypeRequestPacket(myroomType);
	}

	public static MyRoomGetLayoutInfoRequestPacket GetMyRoomLayoutInfos(int character_no)
	{
		return new MyRoomGetLayoutInfoRequestPacket(character_no);
	}

	/// <summary>
	/// change_type comes before the layout info, and both go to the packet unchanged.
	/// </summary>
	public static MyRoomChangeLayoutRequestPacket ChangeMyRoomLayout(int change_type, MyRoomLayoutInfo layoutInfo)
	{
		return new MyRoomChangeLayoutRequestPacket(change_type, layoutInfo);
	}

	public static MyRoomFinishLayoutChangeRequestPacket FinishMyRoomLayoutChange()
	{
		return new MyRoomFinishLayoutChangeRequestPacket();
	}

	public static MyRoomGetHouseGarageRequestPacket GetMyRoomGarage()
	{
		return new MyRoomGetHouseGarageRequestPacket();
	}
}
