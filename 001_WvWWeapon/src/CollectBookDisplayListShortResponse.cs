/// <summary>
/// Uses the same entry layout as CollectBookDisplayListResponse, but the entry count comes from
/// ReadShortAsInt, so the two responses cannot be swapped on the wire.
/// </summary>
public class CollectBookDisplayListShortResponse : ResponsePacket
{
	public struct CollectBookItemInfo
	{
		public long item_no;

		public int analyze_rate;
	}

	public CollectBookItemInfo[] infoS;

	public override bool ReadResponse(BinaryInputStream response)
	{
		int num = response.ReadShortAsInt();
		infoS = new CollectBookItemInfo[num];
		for (int i = 0; i < num; i++)
		{
			infoS[i].item_no = response.ReadLongLong();
			infoS[i].analyze_rate = response.ReadByteAsInt();
		}
		return true;
	}
}
