/*
 * Reads one item's uid, owner player number and arosal count, then a short-counted list of
 * status-up entries.
 */
using System. Collections. Generic;

public class GetItemStatusResponse : ResponsePacket
{
	public long item_uid;

	public int owner_player_no;

	public int arosal_count;

	public ItemStatusInfo[] statusup_infoS = new ItemStatusInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		item_uid = response.ReadLongLong();
		owner_player_no = response.ReadInt();
		arosal_count = response.ReadShortAsInt();
		statusup_infoS = new ItemStatusInfo[response.ReadShortAsInt()];
		for (int i = 0; i < statusup_infoS.Length; i++)
		{
			// The uid is not repeated per entry on the wire, so each entry copies item_uid from
			// the header.
			statusup_infoS[i].item_uid = item_uid;
			statusup_infoS[i].statusup_no = response.ReadShortAsInt();
			statusup_infoS[i].amount = response.ReadShort();
		}
		return true;
	}
}
