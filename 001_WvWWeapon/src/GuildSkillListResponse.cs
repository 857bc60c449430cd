/// <summary>
/// Reads a count-prefixed list of skill numbers. It then reads a separate cooldown list whose
/// entries point back into that list by index.
/// </summary>
public class GuildSkillListResponse : ResponsePacket
{
    public GuildSkillInfo[] infoS;

    public GuildSkillListResponse()
    {
        infoS = new GuildSkillInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        int skillCount = response.ReadShortAsInt();
        infoS = new GuildSkillInfo[skillCount];

        for (int i = 0; i < infoS.Length; i++)
        {
            infoS[i].skill_no = response.ReadInt();
        }

        int cooldownCount = response.ReadShortAsInt();
        for (int i = 0; i < cooldownCount; i++)
        {
            int skillIndex = response.ReadShortAsInt();
            // The remaining milliseconds are added to the local clock, so 30000 gives an
            // enable_time 30 seconds from parse time. An index at or past skillCount throws.
            infoS[skillIndex].enable_time = System.DateTime.Now.AddMilliseconds(response.ReadInt());
        }

        return true;
    }
}
