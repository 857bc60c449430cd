/// <summary>
/// Decodes a ranking list response into infoS: a count read with ReadShortAsInt, then that many
/// records of three ints (id, min_score, max_score) in that order. infoS starts as an empty array,
/// so a packet never read shows length zero rather than null.
/// </summary>
public class TechnicalBattleBestRankingListResponsePacket : ResponsePacket
{
    /// <summary>
    /// 情報
    /// </summary>
    public TechnicalBattleBestRankingInfo[] infoS = new TechnicalBattleBestRankingInfo[0];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TechnicalBattleBestRankingListResponsePacket()
        : base()
    {
    }

    /// <summary>
    /// レスポンス情報のデシリアライズ
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
		int num = response.ReadShortAsInt();
        this.infoS = new TechnicalBattleBestRankingInfo[num];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            this.infoS[i].id        = response.ReadInt();
            this.infoS[i].min_score = response.ReadInt();
            this.infoS[i].max_score = response.ReadInt();
        }

        return true;
    }
}
