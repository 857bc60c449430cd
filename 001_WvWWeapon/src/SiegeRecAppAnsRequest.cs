/// <summary>
/// Sends the siege rec app ans request. It has no fields, and its body is empty.
/// </summary>
public class SiegeRecAppAnsRequest : RequestPacket
{
    public SiegeRecAppAnsRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_REC_APP_ANS;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
