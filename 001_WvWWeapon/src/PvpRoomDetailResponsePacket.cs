/// <summary>
/// One battle room in full, after a flag that says whether the room exists: its settings, then a
/// short count of teams, the players, the result and limits, then the content's master id
/// (tech battle, defense, quest, ranking event), the team search numbers, the dungeon floor,
/// the finish time and the reincarnation and combat-power limits.
/// </summary>
public class PvpRoomDetailResponsePacket : ResponsePacket
{
	public PvpRoomDetailInfo? data;

	public override bool ReadResponse(BinaryInputStream response)
	{
		data = null;
		if (!response.ReadBool())
		{
			return true;
		}
		PvpRoomDetailInfo info = new PvpRoomDetailInfo();
		info.room_uid = response.ReadLongLong();
		info.rule = (FieldVsRule)response.ReadShort();
		info.rule_option = response.ReadInt();
		info.duration_sec = response.ReadInt();
		info.display_no = response.ReadInt();
		info.waitTime_sec = response.ReadInt();
		info.maximum_join = response.ReadInt();
		info.map_no = response.ReadInt();
		info.comment = response.ReadStdString();
		info.password = response.ReadStdString();
		info.teamInfoS = new PvpRoomTeamInfo[response.ReadShortAsInt()];
		for (int i = 0; i < info.teamInfoS.Length; i++)
		{
			info.teamInfoS[i].team_type = (GameConstants.TeamType)response.ReadByteAsInt();
			info.teamInfoS[i].all_kill_count = response.ReadInt();
			info.teamInfoS[i].all_dead_count = response.ReadInt();
			info.teamInfoS[i].score = response.ReadInt();
			info.teamInfoS[i].leader_character_no = response.ReadInt();
			info.teamInfoS[i].guild_no = response.ReadInt();
			info.teamInfoS[i].rankingScore = response.ReadInt();
		}
		info.playerInfoS = PvpRoomPlayerDetailResponsePacket.ReadPlayers(response);
		info.finished = response.ReadBool();
		info.winTeamIndex = response.ReadInt();
		info.isMission = response.ReadBool();
		info.mission_no = response.ReadInt();
		info.mission_time_score = response.ReadInt();
		info.limit_lv_min = response.ReadInt();
		info.limit_lv_max = response.ReadInt();
		info.roomMode = (PvpRoomMode)response.ReadByteAsInt();
		info.TeamType = (PvRuleElement.TeamType)response.ReadByteAsInt();
		info.inspection_ok = response.ReadBool();
		info.roomName = response.ReadStdString();
		info.any_master_id = response.ReadInt();
		info.team1_search_no = response.ReadLongLong();
		info.team2_search_no = response.ReadLongLong();
		info.search_no = response.ReadLongLong();
		info.floor_id = response.ReadInt();
		info.finished_time = response.ReadInt();
		info.limit_reincarnation_count_min = response.ReadInt();
		info.limit_reincarnation_count_max = response.ReadInt();
		info.combatPowerMin = response.ReadInt();
		info.combatPowerMax = response.ReadInt();
		data = info;
		return true;
	}
}
