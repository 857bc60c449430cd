/// <summary>
/// Sends a siege application to an alliance. The body is alliance_no as a single int.
/// </summary>
public class SiegeSendAppRequest : RequestPacket
{
    public int alliance_no;
    public SiegeSendAppRequest(int alliance_noW)
    {
        alliance_no = alliance_noW;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_SEND_APP;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(alliance_no);
    }
}
