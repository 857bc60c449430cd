/// <summary>
/// Requests a PvP preset copy for one preset number, sent as a single int; m_preset_no is public
/// and is read at write time.
/// </summary>
public class PresetPvPWorldOverCopyRequestPacket : RequestPacket
{
	public PresetPvPWorldOverCopyRequestPacket(int preset_no)
	{
		this.m_preset_no = preset_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PRESET_PVP_COPY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.m_preset_no);
	}

	public int m_preset_no;
}
