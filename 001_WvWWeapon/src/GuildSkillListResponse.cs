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
        int num = response.ReadShortAsInt();
        infoS = new GuildSkillInfo[num];

        for (int i = 0; i < infoS.Length; i++)
        {
            infoS[i].skill_no = response.ReadInt();
        }

        // Cooldowns are keyed by index into infoS, not by skill number. enable_time is the local
        // clock plus the remaining milliseconds, and unlisted skills keep the default.
        int num2 = response.ReadShortAsInt();
        for (int i = 0; i < num2; i++)
        {
            int num3 = response.ReadShortAsInt();
            infoS[num3].enable_time = System.DateTime.Now.AddMilliseconds(response.ReadInt());
        }

        return true;
    }
}
