/// <summary>
/// Asks for the siege call-for-job list. Unlike the by-name variant, it sends no body.
/// </summary>
public class SiegeGetCallForJobListRequest : RequestPacket
{
    public SiegeGetCallForJobListRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_GET_CALL_FOR_JOB_LIST;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
