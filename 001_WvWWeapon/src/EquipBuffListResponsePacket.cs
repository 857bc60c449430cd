/// <summary>
/// Reads a count from one byte, then per BuffExInfo seven ints (id, end and use times, item number,
/// absolute end and use times, target item number) followed by a 64-bit target_item_uid.
/// </summary>
public class EquipBuffListResponsePacket : ResponsePacket
{
	public BuffExInfo[] BuffEx = new BuffExInfo[0];

	public EquipBuffListResponsePacket()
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
			BuffEx[i].target_item_uid = response.ReadLongLong();
		}
		return true;
	}
}
