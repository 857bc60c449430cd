/// <summary>
/// Asks for siege info detail. Only the packet type identifies this request, and WriteRequestBody
/// writes no body bytes.
/// </summary>
public class FortInfoDetailRequest : RequestPacket
{
    public FortInfoDetailRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_INFO_DETAIL;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
