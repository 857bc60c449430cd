/// <summary>
/// Decodes a count read from one byte, then for each BuffExInfo seven ints in fixed order: id, end
/// and use times, item number, absolute end and use times, and target item number.
/// </summary>
public class BuffExListResponsePacket : ResponsePacket
{
	public BuffExInfo[] BuffEx = new BuffExInfo[0];

	public BuffExListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		int count = response.ReadByteAsInt();
		BuffEx = new BuffExInfo[count];
		for (int i = 0; i < count; i++)
		{
			BuffEx[i].id = response.ReadInt();
			BuffEx[i].time_end = response.ReadInt();
			BuffEx[i].time_use = response.ReadInt();
			BuffEx[i].item_no = response.ReadInt();
			BuffEx[i].time_abs_end = response.ReadInt();
			BuffEx[i].time_abs_use = response.ReadInt();
			BuffEx[i].target_item_no = response.ReadInt();
		}
		return true;
	}
}
