/// <summary>
/// Requests that an equipment set be loaded; the body is only the set number, written as an int.
/// </summary>
public class EquipSetLoadRequest : RequestPacket
{
	private int setNo;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EQUIP_SET_LOAD;
		}
	}

	public EquipSetLoadRequest(int setNo)
	{
		this.setNo = setNo;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(setNo);
	}
}
