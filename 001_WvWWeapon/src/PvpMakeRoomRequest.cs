/*
 * Builds a PvP room creation request. The two constructors differ in what they take. The first
 * takes a room name and always sends partyOnly as false. The second takes partyOnly and always
 * sends an empty room name. Both fill every other field. WriteRequestBody then writes every field
 * in one fixed sequence, and that sequence alone sets the body layout.
 */
using UnityEngine;
using System;

public class PvpMakeRoomRequest : RequestPacket
{
	int	map_no						= new						int();
	int	maximum_jon					= new						int();
	int	timeLimit_sec				= new						int();
	int	waitTime_sec				= new						int();
	/// <summary>
	/// The comment and password fields start as empty strings, but the constructors replace them
	/// with whatever is passed, null included.
	/// </summary>
	string		comment				= "";
	string		password			= "";
	FieldVsRule	rule				= new	FieldVsRule();
	int			rule_option			= new						int();
	PvpRoomMode	mode				= new	PvpRoomMode();
	int			mission_no			= new						int();

	int	limit_lv_min				= new						int();
	int	limit_lv_max				= new						int();
	bool inspection_ok  			= false;

	PvRuleElement.TeamType teamSplitType = PvRuleElement.TeamType.SEACH_INVALID; //場の種類

	bool countMode = false; //カウントモードか

	bool partyOnly = false;//パーティ限定か

	int	limit_reincarnation_count_min				= new						int(); //いくつ以降から戦えるようにするか
	int	limit_reincarnation_count_max				= new						int(); //いくつより前からは戦えないようにするか

	string roomName			= "";	//部屋名
	bool guildOnly          =false; //ギルド限定
	/// <summary>
	/// campaign_id has no initializer; both constructors set it from campaignId.
	/// </summary>
	int campaign_id;		//ゲリフェイキャンペーンID

	int combatPowerMin		= new int();
	int combatPowerMax		= new int();

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_PVP_MAKE_ROOM;
		}
	}

	/// <summary>
	/// Here guildOnly follows roomName, after the reincarnation limits. Many arguments share int or
	/// bool types, so a misplaced one still compiles.
	/// </summary>
	public PvpMakeRoomRequest(int map_no,
	                          int maximum_jon,
	                          int timeLimit_sec,
	                          int waitTime_sec,
	                          string comment,
	                          string password,
	                          FieldVsRule rule,
	                          int rule_option,
	                          PvpRoomMode mode,
	                          int mission_no,

	                          int limit_lv_min,
	                          int limit_lv_max,
	                          bool inspection_ok,
							  PvRuleElement.TeamType teamSplitType,
							  bool countMode,
							  
							  int limit_rein_min,
							  int limit_rein_max,
							  string roomName,
							  bool guildOnly,
							  int campaignId,
							  int combatPowerMin,
							  int combatPowerMax)
	{
		this.map_no = map_no;
		this.maximum_jon = maximum_jon;
		this.timeLimit_sec = timeLimit_sec;
		this.waitTime_sec = waitTime_sec;
		this.comment = comment;
		this.password = password;
		this.rule = rule;
		this.rule_option = rule_option;
		this.mode = mode;
		this.mission_no = mission_no;

		this.limit_lv_min = limit_lv_min;
		this.limit_lv_max = limit_lv_max;
		this.inspection_ok = inspection_ok;

		this.teamSplitType = teamSplitType;
		this.countMode = countMode;
		this.partyOnly = false;

		this.limit_reincarnation_count_min = limit_rein_min;
		this.limit_reincarnation_count_max = limit_rein_max;
		this.roomName = roomName;
		this.guildOnly = guildOnly;
		this.campaign_id = campaignId;
		this.combatPowerMin = combatPowerMin;
		this.combatPowerMax = combatPowerMax;
	}

	/// <summary>
	/// The parameter order differs from the first constructor: partyOnly and guildOnly come before
	/// the reincarnation limits, and there is no roomName, so a call moved between the overloads
	/// must be reordered.
	/// </summary>
	public PvpMakeRoomRequest(int map_no,
	                          int maximum_jon,
	                          int timeLimit_sec,
	                          int waitTime_sec,
	                          string comment,
	                          string password,
	                          FieldVsRule rule,
	                          int rule_option,
	                          PvpRoomMode mode,
	                          int mission_no,
	                          
	                          int limit_lv_min,
	                          int limit_lv_max,
	                          bool inspection_ok,
	                          PvRuleElement.TeamType teamSplitType,
	                          bool countMode,
	                          bool partyOnly,

							  bool guildOnly,
	                          int limit_rein_min,
	                          int limit_rein_max,

							  int campaignId,
							  int combatPowerMin,
							  int combatPowerMax)
	{
		this.map_no = map_no;
		this.maximum_jon = maximum_jon;
		this.timeLimit_sec = timeLimit_sec;
		this.waitTime_sec = waitTime_sec;
		this.comment = comment;
		this.password = password;
		this.rule = rule;
		this.rule_option = rule_option;
		this.mode = mode;
		this.mission_no = mission_no;
		
		this.limit_lv_min = limit_lv_min;
		this.limit_lv_max = limit_lv_max;
		this.inspection_ok = inspection_ok;
		
		this.teamSplitType = teamSplitType;
		this.countMode = countMode;
		this.partyOnly = partyOnly;

		this.limit_reincarnation_count_min = limit_rein_min;
		this.limit_reincarnation_count_max = limit_rein_max;
		this.roomName = "";
		this.guildOnly = guildOnly;
		this.campaign_id = campaignId;
		this.combatPowerMin = combatPowerMin;
		this.combatPowerMax = combatPowerMax;
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteInt(map_no);
		request.WriteInt(maximum_jon);
		request.WriteInt(timeLimit_sec);
		request.WriteInt(waitTime_sec);
		// comment and roomName are written with the true flag and password with false; none of
		// them is checked for null here.
		request.WriteStdString(comment,true);
		request.WriteStdString(password,false);
		// rule is sent as a 32-bit int but mode only as a byte, so mode values above 255 lose
		// their high bits.
		request.WriteInt((Int32)rule);
		request.WriteInt(rule_option);
		request.WriteByte((Byte)mode);
		request.WriteInt(mission_no);
		// The level and reincarnation limits are stored as int but sent as 16-bit shorts; for
		// example, 40000 would go out as -25536.
		request.WriteShort((Int16)limit_lv_min);
		request.WriteShort((Int16)limit_lv_max);
		request.WriteBool(inspection_ok);
		// teamSplitType defaults to SEACH_INVALID in its field initializer, but both constructors
		// overwrite it with the argument.
		request.WriteByte((byte)teamSplitType);
		request.WriteBool(countMode);
		request.WriteBool(partyOnly);

		request.WriteShort((short)limit_reincarnation_count_min);
		request.WriteShort((short)limit_reincarnation_count_max);

		request.WriteStdString(roomName, true);
		request.WriteBool(guildOnly);

		request.WriteInt(campaign_id);

		// The combat power bounds go last, as full 32-bit ints.
		request.WriteInt(combatPowerMin);
		request.WriteInt(combatPowerMax);
	}
}
