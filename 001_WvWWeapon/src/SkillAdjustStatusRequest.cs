/// <summary>
/// Asks for skill status info. The request has no fields and writes no body.
/// </summary>
public class SkillAdjustStatusRequest : RequestPacket
{
    public SkillAdjustStatusRequest()
    {
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SKILL_STATUS_INFO;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
    
}
