/// <summary>
/// Reads a count with ReadByteAsInt, then for each entry a long item number and an analyze rate
/// read with ReadByteAsInt.
/// </summary>
public class CollectBookDisplayListResponse : ResponsePacket
{
	public struct CollectBookItemInfo
	{
		public long item_no;

		public int analyze_rate;
	}

	public CollectBookItemInfo[] infoS;

	public override bool ReadResponse(BinaryInputStream response)
	{
		int num = response.ReadByteAsInt();
		infoS = new CollectBookItemInfo[num];
		for (int i = 0; i < num; i++)
		{
			infoS[i].item_no = response.ReadLongLong();
			infoS[i].analyze_rate = response.ReadByteAsInt();
		}
		return true;
	}
}
