/*
 * Builds a PvP room list search. Both constructors fill the same six fields, and WriteRequestBody
 * always writes all of them. The first constructor sets the team type and count mode and leaves
 * tournamentNo at 0. The tournament constructor fixes the team type to SEACH_INVALID and count
 * mode to false.
 */
using UnityEngine;

public class PvpListRequest : RequestPacket
{
	int	serch_organize_type   = new int();
	PvpRoomMode serch_mode   = new PvpRoomMode();
	int	tournamentNo    = new int();
	bool is_inspection = false;
	PvRuleElement.TeamType search_teamType = PvRuleElement.TeamType.SEACH_INVALID; //場の種類
	bool is_count_mode = false; //カウントモードか

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_PVP_LIST_ROOM;
		}
	}

	public PvpListRequest(bool is_inspection, int serch_organize_type, PvpRoomMode serch_mode, PvRuleElement.TeamType search_teamType, bool is_count_mode)
	{
		this.is_inspection = is_inspection;
		this.serch_organize_type = serch_organize_type;
		this.serch_mode = serch_mode;
		this.tournamentNo = 0;
		this.search_teamType = search_teamType;
		this.is_count_mode = is_count_mode;
	}
	
	public PvpListRequest(bool is_inspection, int serch_organize_type,PvpRoomMode serch_mode,int tournamentNo)
	{
		this.is_inspection = is_inspection;
		this.serch_organize_type = serch_organize_type;
		this.serch_mode = serch_mode;
		this.tournamentNo = tournamentNo;
		this.search_teamType = PvRuleElement.TeamType.SEACH_INVALID;
		this.is_count_mode = false;
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
		// The organize type, mode and team type are narrowed to byte, so only values 0 to 255 go
		// out unchanged; 256 would be sent as 0.
		request.WriteByte((byte)serch_organize_type);
		request.WriteByte((byte)serch_mode);
		request.WriteInt(tournamentNo);
		request.WriteBool(is_inspection);
		request.WriteByte((byte)search_teamType);
		request.WriteBool(is_count_mode);
	}

}
