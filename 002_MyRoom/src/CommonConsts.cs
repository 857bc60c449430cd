/// <summary>
/// Builds the request packets that CommonApi sends, one method a request.
/// </summary>
public static class CommonConsts
{
	/// <summary>
	/// Returns a new packet on every call with nothing cached or shared, and the same holds for
	/// every builder here, so a caller may change a returned packet without affecting any later
	/// request.
	/// </summary>
	public static AchieveStatusListRequest MakeAchieveStatusListRequest()
	{
		return new AchieveStatusListRequest();
	}

	public static AchieveClearListRequest MakeAchieveClearListRequest()
	{
		return new AchieveClearListRequest();
	}

	/// <summary>
	/// Overload of the parameterless builder that passes character_no straight to the packet's
	/// constructor; no range or sign check is made here.
	/// </summary>
	public static AchieveClearListRequest MakeAchieveClearListRequest(int character_no)
	{
		return new AchieveClearListRequest(character_no);
	}

	public static AchieveEventRequest MakeAchieveEventRequest(AchieveEvent ev, long param)
	{
		return new AchieveEventRequest(ev, param);
	}

	/// <summary>
	/// achieve_no and to_garage reach the constructor unchanged and unchecked.
	/// </summary>
	public static AchieveGainRequest MakeAchieveGainRequest(int achieve_no, bool to_garage)
	{
		return new AchieveGainRequest(achieve_no, to_garage);
	}

	public static BlackListGetRequest MakeBlackListGetRequest()
	{
		return new BlackListGetRequest();
	}

	public static BlackListChangeRequest MakeBlackListChangeRequest(int character_no, bool enable)
	{
		return new BlackListChangeRequest(character_no, enable);
	}

	/// <summary>
	/// comment and chat_text are handed over exactly as given, including null or empty strings; no
	/// trimming or length check happens in this method.
	/// </summary>
	public static BlackReportRequest MakeBlackReportRequest(int character_no, string comment, string chat_text)
	{
		return new BlackReportRequest(character_no, comment, chat_text);
	}

	public static CharSpecialBonusInfoRequest MakeCharSpecialBonusInfoRequest()
	{
		return new CharSpecialBonusInfoRequest();
	}

	public static EverydayLoginGetInfoRequest MakeEverydayLoginGetInfoRequest()
	{
		return new EverydayLoginGetInfoRequest();
	}

	public static LoginBonusGetRequestPacket MakeLoginBonusGetRequest()
	{
		return new LoginBonusGetRequestPacket();
	}

	public static MailLoadRequest MakeMailLoadRequest(MailGroup group)
	{
		return new MailLoadRequest(group);
	}

	/// <summary>
	/// Arguments reach the constructor in the same order; tgt_no, item_uid and item_count are not
	/// checked, so a zero count or uid reaches the packet as given.
	/// </summary>
	public static MailPostRequest MakePostMailRequest(MailGroup group, int tgt_no, string title, string message, long item_uid, int item_count)
	{
		return new MailPostRequest(group, tgt_no, title, message, item_uid, item_count);
	}

	public static MailDeleteRequest MakeMailDeleteRequest(MailGroup group, long id)
	{
		return new MailDeleteRequest(group, id);
	}

	public static MailGainItemRequest MakeMailGainItemRequest(MailGroup group, long id, int amount, bool to_garage)
	{
		return new MailGainItemRequest(group, id, amount, to_garage);
	}

	/// <summary>
	/// startIndex and count are short, so a caller paging with int values must cast them, and
	/// values above 32767 do not fit.
	/// </summary>
	public static FriendMailRequestPacket MakeGetFriendMailListRequest(short startIndex, short count)
	{
		return new FriendMailRequestPacket(startIndex, count);
	}

	public static GuildMailRequestPacket MakeGetGuildMailListRequest(short startIndex, short count)
	{
		return new GuildMailRequestPacket(startIndex, count);
	}

	public static FriendSendMailRequestPacket MakeGetSendFriendMailListRequest(short startIndex, short count)
	{
		return new FriendSendMailRequestPacket(startIndex, count);
	}

	public static GuildSendMailRequestPacket MakeGetSendGuildMailListRequest(short startIndex, short count)
	{
		return new GuildSendMailRequestPacket(startIndex, count);
	}

	/// <summary>
	/// The sendNos array is passed on without being copied in this method, and a null or empty
	/// array is not rejected here.
	/// </summary>
	public static DeleteSendFriendMailRequestPacket MakeDeleteSendFriendMailRequest(int[] sendNos)
	{
		return new DeleteSendFriendMailRequestPacket(sendNos);
	}

	public static DeleteSendGuildMailRequestPacket MakeDeleteSendGuildMailRequest(int[] sendNos)
	{
		return new DeleteSendGuildMailRequestPacket(sendNos);
	}

	public static GuildLevelUpCheckRequest MakeGuildLevelUpCheckRequest()
	{
		return new GuildLevelUpCheckRequest();
	}

	public static GuildMessageListRequest MakeGuildMessageListRequest()
	{
		return new GuildMessageListRequest();
	}

	/// <summary>
	/// Overload taking a paging window of limit_start and row_count, passed without range checks;
	/// the parameterless overload leaves the window to the packet's default constructor.
	/// </summary>
	public static GuildMessageListRequest MakeGuildMessageListRequest(int limit_start, int row_count)
	{
		return new GuildMessageListRequest(limit_start, row_count);
	}

	public static GuildMessagePostRequest MakeGuildMessagePostRequest(string message)
	{
		return new GuildMessagePostRequest(message);
	}

	public static GuildSkillListRequest MakeGuildSkillListRequest()
	{
		return new GuildSkillListRequest();
	}

	public static GuildSkillUseRequest MakeGuildSkillUseRequest(int skill_no)
	{
		return new GuildSkillUseRequest(skill_no);
	}

	public static InventoryFullListRequestPacket MakeInventoryFullListRequest(InventoryType type, bool not_clear)
	{
		return new InventoryFullListRequestPacket(type, not_clear);
	}

	public static ItemLockRequest MakeItemLockRequest(long item_uid, bool locked)
	{
		return new ItemLockRequest(item_uid, locked);
	}

	public static MainTowerTransportRequest MakeMainTowerTransportRequest(int transport_id)
	{
		return new MainTowerTransportRequest(transport_id);
	}

	/// <summary>
	/// Overload that adds item_uid; the shorter overload builds the request from transport_id
	/// alone.
	/// </summary>
	public static MainTowerTransportRequest MakeMainTowerTransportRequest(int transport_id, long item_uid)
	{
		return new MainTowerTransportRequest(transport_id, item_uid);
	}

	/// <summary>
	/// radius_max comes before radius_min, in the constructor's order; nothing here checks that max
	/// is not below min.
	/// </summary>
	public static MapRadarRequest MakeMapRadarRequest(float radius_max, float radius_min)
	{
		return new MapRadarRequest(radius_max, radius_min);
	}

	public static NearCharacterInfoRequest MakeNearCharacterInfoRequest()
	{
		return new NearCharacterInfoRequest();
	}

	public static TechnicalBattleBestRankingListRequest MakeTechnicalBattleBestRankingRequest(int course, bool is_last_week)
	{
		return new TechnicalBattleBestRankingListRequest(course, is_last_week);
	}
}
