/// <summary>
/// Requests a siege alliance to be made. No data is sent beyond the packet type.
/// </summary>
public class SiegeMakeAllianceRequest : RequestPacket
{
    public SiegeMakeAllianceRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_MAKE_ALLIANCE;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
