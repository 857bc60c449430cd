/// <summary>
/// Battle rooms: the wait time, then a short count of rooms and each room's settings and state.
/// </summary>
public class PvpListRoomResponsePacket : ResponsePacket
{
	public long waitTime;

	public PvpRoomInfo[] rooms = new PvpRoomInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		waitTime = response.ReadLongLong();
		rooms = new PvpRoomInfo[response.ReadShortAsInt()];
		for (int i = 0; i < rooms.Length; i++)
		{
			rooms[i].room_uid = response.ReadLongLong();
			rooms[i].rule = (FieldVsRule)response.ReadShort();
			rooms[i].rule_option = response.ReadInt();
			rooms[i].duration_sec = response.ReadInt();
			rooms[i].display_no = response.ReadInt();
			rooms[i].waitTime_sec = response.ReadInt();
			rooms[i].maximum_join = response.ReadInt();
			rooms[i].map_no = response.ReadInt();
			rooms[i].comment = response.ReadStdString();
			rooms[i].has_password = response.ReadBool();
			rooms[i].current_join = response.ReadInt();
			rooms[i].mission_no = response.ReadInt();
			rooms[i].rest_time_sec = response.ReadInt();
			rooms[i].team_amount = response.ReadInt();
			rooms[i].team_capacity = response.ReadInt();
			rooms[i].inspection_ok = response.ReadBool();
			rooms[i].teamType = (PvRuleElement.TeamType)response.ReadByteAsInt();
			rooms[i].find_ally = response.ReadBool();
			rooms[i].roomName = response.ReadStdString();
			rooms[i].campaign_id = response.ReadInt();
		}
		return true;
	}
}
