/// <summary>
/// Status reply whose two item-use fields are optional trailing data.
/// </summary>
public class TotalPointRankingEventStatusGetResponse : ResponsePacket
{
    /// <summary>
    /// 現在のスタミナ
    /// </summary>
    public int		stamina;
	
    /// <summary>
    /// 上限スタミナ
    /// </summary>
    public int		stamina_max;

    /// <summary>
    /// イベントID
    /// </summary>
	public int		event_id;
	
    /// <summary>
    /// ランキングポイント
    /// </summary>
	public int		ranking_point;
	
    /// <summary>
    /// ランキング順位
    /// </summary>
	public int		ranking_rank;
    
    /// <summary>
    /// トータルポイント戦でアイテムで使用した回数。updatedで返ってくるので、未使用の場合は引数がない。
    /// </summary>
	public int		item_use_count;
	
    /// <summary>
    /// 使用可能な上限回数。updatedで返ってくるので、未使用の場合は引数がない。
    /// </summary>
	public int		item_use_count_max;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TotalPointRankingEventStatusGetResponse() : base()
	{
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
        // The five mandatory ints come first, in this fixed order.
        this.stamina		= response.ReadInt();
        this.stamina_max	= response.ReadInt();
        this.event_id		= response.ReadInt();
		this.ranking_point	= response.ReadInt();
		this.ranking_rank	= response.ReadInt();
        
        // The item-use counts are only sent after an update. When they are absent, both fields
        // keep their previous values, which are 0 on a new packet.
        if( response.EndOfStream() == false )
        {
            this.item_use_count		= response.ReadInt();
            // Both counts are read as a pair, so a reply that ends after only one of them is not
            // expected.
            this.item_use_count_max	= response.ReadInt();
        }

		return true;
	}
}
