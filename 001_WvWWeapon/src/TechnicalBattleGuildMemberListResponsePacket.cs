/// <summary>
/// Decodes a guild member list into infoS: an int count, then for each member an int character
/// number, an int level, a name read with ReadStdString(true) and an int job number, in that wire
/// order. MemberInfo is a struct, so each array slot is filled in place. infoS starts as an empty
/// array, and a count of zero also leaves it empty.
/// </summary>
public class TechnicalBattleGuildMemberListResponsePacket : ResponsePacket
{
    /// <summary>
    /// メンバー情報
    /// </summary>
    public struct MemberInfo
	{
        public int	    character_no;   //!< キャラクター番号
        public int      character_level;//!< キャラクターレベル
        public string   name;           //!< 名前
        public int      job_no;         //!< 職業
    }

    /// <summary>
    /// 情報
    /// </summary>
    public MemberInfo[] infoS = new MemberInfo[0];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TechnicalBattleGuildMemberListResponsePacket()
        : base()
    {
    }

    /// <summary>
    /// レスポンス情報のデシリアライズ
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        int num = response.ReadInt();
        this.infoS = new MemberInfo[num];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            this.infoS[i].character_no    = response.ReadInt();
            this.infoS[i].character_level = response.ReadInt();
            this.infoS[i].name            = response.ReadStdString(true);
            this.infoS[i].job_no          = response.ReadInt();
        }

        return true;
    }
}
