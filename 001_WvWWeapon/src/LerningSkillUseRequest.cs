/// <summary>
/// Builds a skill use request: the skill item number as an int, followed by the enable flag as a
/// bool.
/// </summary>
public class LerningSkillUseRequest : RequestPacket
{
    private int skillitem_no;
    private bool enable;
    public LerningSkillUseRequest(int skillitem_no, bool enable)
    {
        this.skillitem_no = skillitem_no;
        this.enable = enable;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SKILL_USE;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(skillitem_no);
        request.WriteBool(enable);
    }
}
