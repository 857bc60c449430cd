// =============================================================
// トータルポイントランキングイベントリザルト
public class TotalPointRankingEventResultResponsePacket : ResponsePacket
{
	/// <summary>
	/// result is always read, while info is filled only when more data follows it.
	/// </summary>
	public ServerApiResult					result;
	public TotalPointRankingEventResult		info;
	
	public TotalPointRankingEventResultResponsePacket() : base()
	{
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		this.result = (ServerApiResult)response.ReadInt();
        // The detail block is optional: if the server sends only the result code, the stream ends
        // here and info keeps its previous values.
        if( response.EndOfStream() == false )
        {
            info.damageRate          = response.ReadFloat();
            info.rankingPoint        = response.ReadInt();
            info.addRankingPoint     = response.ReadInt();
            info.totalRankingPoint   = response.ReadInt();
            info.isPointRewardGet    = response.ReadBool();		
            
            // Reward items, shop coin and reward ID are present only when the flag just read is
            // true; when it is false, pointRewardItemS is not assigned by this method.
            if( info.isPointRewardGet == true )
            {
                // The item count is read with ReadShortAsInt; each item is then two ints (id, cnt)
                // followed by three bools for bag, garage and mail delivery.
                info.pointRewardItemS = new TotalPointRankingEventResult.PointRewardItem[response.ReadShortAsInt()];
                for( int i = 0; i < info.pointRewardItemS.Length; ++i )
                {
                    info.pointRewardItemS[i].id        = response.ReadInt();
                    info.pointRewardItemS[i].cnt       = response.ReadInt();
                    info.pointRewardItemS[i].sendBag   = response.ReadBool();
                    info.pointRewardItemS[i].sendGarage= response.ReadBool();
                    info.pointRewardItemS[i].sendMail  = response.ReadBool();
                }
                // The coin and reward ID come after the item list, so they must be read after the
                // loop.
                info.pointRewardShopCoin = response.ReadInt();
                info.pointRewardID       = response.ReadInt();
            }
        }
        
		return true;
	}
}
// トータルポイントランキングイベントリザルト
// =============================================================
