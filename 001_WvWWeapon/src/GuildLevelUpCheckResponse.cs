/// <summary>
/// Reads a 32-bit result code, then a one-byte count of level-up conditions. Each condition starts
/// with a type byte, carries a payload that depends on that type, and ends with a title string.
/// </summary>
public class GuildLevelUpCheckResponse : ResponsePacket
{
    public ServerApiResult result;
    public GuildLevelUpCheckInfo[] infoS;

    public GuildLevelUpCheckResponse()
    {
        infoS = new GuildLevelUpCheckInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        int condCount = response.ReadByteAsInt();
        infoS = new GuildLevelUpCheckInfo[condCount];
        for (int i = 0; i < infoS.Length; i++)
        {
            // The type decides what follows. MEMBER carries a 16-bit member count. SKILL_LEARN
            // carries a skill list with a 32-bit count, then a one-byte learn count. Any other
            // type has nothing before the title.
            infoS[i].condType = (GuildLevelUpCondType)response.ReadByteAsInt();

            // ギルド規模
            if (infoS[i].condType == GuildLevelUpCondType.MEMBER)
            {
                infoS[i].member_cnt = response.ReadShortAsInt();
            }
            // スキル習得
            else if (infoS[i].condType == GuildLevelUpCondType.SKILL_LEARN)
            {
                int skillCount = response.ReadInt();
                infoS[i].skillarray = new int[skillCount];

                for (int j = 0; j < infoS[i].skillarray.Length; j++)
                {
                    infoS[i].skillarray[j] = response.ReadInt();
                }

                infoS[i].skill_learn_cnt = response.ReadByteAsInt();
            }

            // This is read for every condition whatever its type, so it must stay outside the
            // branches above.
            infoS[i].wordingTitle = response.ReadStdString();
        }

        return true;
    }
}
