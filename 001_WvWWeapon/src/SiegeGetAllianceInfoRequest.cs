/// <summary>
/// Asks for siege alliance info. The body is alli_no from the constructor, written as a single int.
/// </summary>
public class SiegeGetAllianceInfoRequest : RequestPacket
{
    public int alli_no;
    public SiegeGetAllianceInfoRequest(int alli_noW)
    {
        alli_no = alli_noW;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_INFO;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(alli_no);
    }
}
