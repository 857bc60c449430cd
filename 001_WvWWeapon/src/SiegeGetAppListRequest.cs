/// <summary>
/// Asks for the siege application list. The request has no parameters, so the body is empty.
/// </summary>
public class SiegeGetAppListRequest : RequestPacket
{
    public SiegeGetAppListRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_GET_APP_LIST;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
