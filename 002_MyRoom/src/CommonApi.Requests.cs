/// <summary>
/// The request makers that CommonApi's calls use, one method a request.
/// </summary>
public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// Each factory here returns a new packet object per call. It passes its arguments to that
	/// packet's constructor in the same order and checks nothing. The
	/// AccountEmotionListRequestPacket coroutine sends this one through
	/// NetManager.inst.ExchangePacket.
	/// </summary>
	public static AccountEmotionListRequestPacket CreateAccountEmotionListRequest()
	{
		return new AccountEmotionListRequestPacket();
	}

	public static AccountVoiceListRequestPacket CreateAccountVoiceListRequest()
	{
		// AccountVoiceList sends this packet and passes the response's voice_id array to its
		// callback.
		return new AccountVoiceListRequestPacket();
	}

	public static AuthenticationCookieRequest CreateAuthenticationCookieRequest(string cookie)
	{
		// The cookie string is forwarded as given. IsAuthenticationCookie is the caller that sends
		// it.
		return new AuthenticationCookieRequest(cookie);
	}

	public static AuthenticationSeedRequest CreateAuthenticationSeedRequest()
	{
		return new AuthenticationSeedRequest();
	}

	public static CreatinRequest CreateCreationRequest(CreatinRequest.CreationMode npc_mode, int recipe_no, long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, bool ignore_lock, int[] rewrite_items)
	{
		// All six values are positional. Their order here must match the CreatinRequest
		// constructor.
		return new CreatinRequest(npc_mode, recipe_no, cost_item_uidS, spc_cost_itemS, ignore_lock, rewrite_items);
	}

	public static CrystalCaseCrystallizeRequest CreateCrystalCaseCrystallizeRequest(long item_uid, int amount, InventoryType src_inventory, long cost_item_uid)
	{
		// item_uid and cost_item_uid are both long, so swapping them at a call site still compiles
		// but sends the wrong items. CrystalCaseCrystallizeStart is the caller.
		return new CrystalCaseCrystallizeRequest(item_uid, amount, src_inventory, cost_item_uid);
	}

	public static CrystalCaseRestoreRequest CreateCrystalCaseRestoreRequest(long item_uid, int amount, InventoryType dst_inventory, long cost_item_uid)
	{
		// Same shape as the crystallize request, except the inventory argument is the destination
		// rather than the source. CrystalCaseRestoreStart sends it.
		return new CrystalCaseRestoreRequest(item_uid, amount, dst_inventory, cost_item_uid);
	}

	public static CrystalCaseListRequest CreateCrystalCaseListRequest()
	{
		return new CrystalCaseListRequest();
	}

	public static CrystalCaseGetAddStatusRequest CreateCrystalCaseGetAddStatusRequest()
	{
		return new CrystalCaseGetAddStatusRequest();
	}

	public static EventCharacterResetRequest CreateEventCharacterResetRequest()
	{
		// EventCharacterReset sends this packet and saves its local flag only when the result is
		// GAMEAPIRESULT_OK.
		return new EventCharacterResetRequest();
	}

	public static FriendMailMultiPostRequestPacket CreateFriendMailMultiPostRequest(int[] send_list, string title, string message)
	{
		// title and message are both strings, so swapped arguments compile silently.
		// FriendMailMultiPost forwards send_list unchecked.
		return new FriendMailMultiPostRequestPacket(send_list, title, message);
	}

	public static GarageListRequest CreateGarageListRequest(InventoryType type)
	{
		return new GarageListRequest(type);
	}

	public static GarageListByPageRequest CreateGarageListByPageRequest(InventoryType type, int page, short version)
	{
		// page and version are passed as int and short respectively.
		return new GarageListByPageRequest(type, page, version);
	}

	public static GarageMovetoBagRequest CreateGarageMoveRequest(InventoryType type, long item_uid, int amount, InventoryType to_type = InventoryType.BAG)
	{
		// If to_type is omitted the item goes to InventoryType.BAG. Passing another InventoryType
		// sends it there instead.
		return new GarageMovetoBagRequest(type, item_uid, amount, to_type);
	}

	public static InventoryListByPageRequest CreateInventoryListByPageRequest(InventoryType type, int page)
	{
		return new InventoryListByPageRequest(type, page);
	}

	public static InventoryItemDumpRequestPacket CreateInventoryItemDumpResponsePacketRequest(long item_uid, int item_count, InventoryType type)
	{
		// Builds an InventoryItemDumpRequestPacket with item_uid, item_count and type in that
		// order.
		return new InventoryItemDumpRequestPacket(item_uid, item_count, type);
	}

	public static ItemBuildup2Request CreateItemBuildup2Request(long item_uid, long[] cost_item_uidS, int[] cost_amountS)
	{
		return new ItemBuildup2Request(item_uid, cost_item_uidS, cost_amountS);
	}

	public static GuildCreateRequest CreateGuildCreateRequest(string name, int cost_money)
	{
		return new GuildCreateRequest(name, cost_money);
	}

	public static GuildDeleteRequest CreateGuildDeleteRequest()
	{
		return new GuildDeleteRequest();
	}

	public static GuildInfoGetRequest CreateGuildInfoGetRequest(int guild_no, bool include_member, bool request_login, bool request_ability)
	{
		// Three bools follow guild_no, so a swapped pair still compiles. Named arguments keep them
		// apart.
		return new GuildInfoGetRequest(guild_no, include_member, request_login, request_ability);
	}

	/// <summary>
	/// Fields left out go as 0 or an empty string, which the server reads as unchanged.
	/// </summary>
	public static GuildInfoSetRequest CreateGuildInfoSetRequest(int? guild_no = null, int? leader_no = null, string name = null, string message = null)
	{
		return new GuildInfoSetRequest(guild_no, leader_no, name, message);
	}

	public static GuildMemberAddRequest CreateGuildMemberAddRequest(int? guild_no = null, int charactor_no = 0)
	{
		// A null guild_no is forwarded as null, not replaced here. charactor_no defaults to 0.
		return new GuildMemberAddRequest(guild_no, charactor_no);
	}

	public static GuildMemberRemoveRequest CreateGuildMemberRemoveRequest(int? guild_no = null, int charactor_no = 0, string comment = "")
	{
		// comment defaults to an empty string rather than null.
		return new GuildMemberRemoveRequest(guild_no, charactor_no, comment);
	}

	public static GuildPermissionGetRequest CreateGuildPermissionGetRequest(int charactor_no)
	{
		return new GuildPermissionGetRequest(charactor_no);
	}

	public static GuildPermissionSetRequest CreateGuildPermissionSetRequest(int charactor_no, bool scout_permission, bool garage_permission)
	{
		return new GuildPermissionSetRequest(charactor_no, scout_permission, garage_permission);
	}

	public static GuildApplicationGetRequest CreateGuildApplicationGetRequest(int? charactor_no = null)
	{
		return new GuildApplicationGetRequest(charactor_no);
	}

	public static GuildApplicationSetRequest CreateGuildApplicationSetRequest(int? charactor_no = null, bool enable = false, int guild_no = 0, bool? last_result = null)
	{
		// last_result is a nullable bool, so it can carry true, false or no value. It stays null
		// unless given.
		return new GuildApplicationSetRequest(charactor_no, enable, guild_no, last_result);
	}

	public static GuildApplicationListRequest CreateGuildApplicationListRequest(int? guild_no = null)
	{
		return new GuildApplicationListRequest(guild_no);
	}

	public static GuildApplicationRefuseRequest CreateGuildApplicationRefuseRequest(int? guild_no = null, int charactor_no = 0)
	{
		return new GuildApplicationRefuseRequest(guild_no, charactor_no);
	}

	public static GuildRecruitGetRequest CreateGuildRecruitGetRequest(int? guild_no = null)
	{
		return new GuildRecruitGetRequest(guild_no);
	}

	public static GuildRecruitSetRequest CreateGuildRecruitSetRequest(int? guild_no = null, byte amount = 0, short lv_min = 0, short lv_max = 0, string message = "", int? policy = null, int min_inspection = 0, int max_inspection = 0)
	{
		// lv_min and lv_max are both short, and min_inspection and max_inspection are both int.
		// Named arguments avoid mixing up the bounds of each pair.
		return new GuildRecruitSetRequest(guild_no, amount, lv_min, lv_max, message, policy, min_inspection, max_inspection);
	}

	public static GuildRecruitListRequest CreateGuildRecruitListRequest(int start_guild_no)
	{
		return new GuildRecruitListRequest(start_guild_no);
	}

	public static GuildRecruitListRequestOrder CreateGuildOrderRecruitListRequest(int start_index, bool is_levele_check, bool is_inspection_check)
	{
		// start_index is followed by two bools whose order must match the constructor.
		return new GuildRecruitListRequestOrder(start_index, is_levele_check, is_inspection_check);
	}

	public static GuildRecruitListRecommended CreateGuildRecruitListRecommendedRequest()
	{
		return new GuildRecruitListRecommended();
	}

	public static GuildPaymentRequest CreateGuildPaymentRequest(long item_uid, int amount, bool is_garage = false)
	{
		// is_garage defaults to false when the caller omits it.
		return new GuildPaymentRequest(item_uid, amount, is_garage);
	}

	public static GuildPaymentListRequest CreateGuildPaymentListRequest(GuildPaymentListRequest.ListInfo[] infoS)
	{
		return new GuildPaymentListRequest(infoS);
	}

	public static GuildAllMailRequestPacket CreateGuildAllMailRequest(string title, string message)
	{
		// GuildAllMail sends this packet and reports only the response's result.
		return new GuildAllMailRequestPacket(title, message);
	}

	public static LerningGuildSkillRequest CreateLerningGuildSkillRequest(int skill_no)
	{
		return new LerningGuildSkillRequest(skill_no);
	}

	public static NicoTeamGetTeamDetailRequest CreateNicoTeamGetTeamDetailRequest()
	{
		// GetNicoTeamDetailList sends this packet and hands the whole response to its callback.
		return new NicoTeamGetTeamDetailRequest();
	}
}
