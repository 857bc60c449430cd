/// <summary>
/// Asks for the siege call-for-job list filtered by guild name. The body is that name, written by
/// WriteStdString with false as its second argument.
/// </summary>
public class SiegeGetCallForJobListFromNameRequest : RequestPacket
{
    private string guildName;
    public SiegeGetCallForJobListFromNameRequest(string guildName)
    {
        this.guildName = guildName;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_GET_CALL_FOR_JOB_LIST_FROM_NAME;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteStdString(guildName, false);
    }
}
