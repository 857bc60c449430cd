/*
 * Reads a count via ReadShortAsInt, then for each entry an item uid, a status-up number and a
 * short amount.
 */
using System. Collections. Generic;

public class GetItemStatusInfoListResponse : ResponsePacket
{
	public ItemStatusInfo[] infoS = new ItemStatusInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new ItemStatusInfo[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].item_uid = response.ReadLongLong();
			infoS[i].statusup_no = response.ReadShortAsInt();
			infoS[i].amount = response.ReadShort();
		}
		return true;
	}
}
