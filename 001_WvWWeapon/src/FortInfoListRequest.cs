/// <summary>
/// Asks for the siege info list. Only the packet type identifies this request, and WriteRequestBody
/// adds nothing to the body.
/// </summary>
public class FortInfoListRequest : RequestPacket
{
    public FortInfoListRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_INFO_LIST;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
