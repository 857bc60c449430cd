/// <summary>
/// Sends the siege recruit on/off request. It carries no data, only its packet type.
/// </summary>
public class SiegeRecuitFlgOnOffRequest : RequestPacket
{
    public SiegeRecuitFlgOnOffRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_RECRUIT_ON_OFF;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
