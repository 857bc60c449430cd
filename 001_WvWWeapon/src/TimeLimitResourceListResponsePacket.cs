/// <summary>
/// Decodes a time-limited resource list: an int result code kept as a raw int in m_result, then an
/// int count and that many ResourceData entries of three ints each (type, masterId, quantity).
/// m_resourceArray starts as an empty array, and a count of zero leaves it empty. The loop runs to
/// arrayNum, which always equals the new array's length.
/// </summary>
public class TimeLimitResourceListResponsePacket : ResponsePacket
{
    public struct ResourceData
	{
	    public int type;
        public int masterId;
        public int quantity;
    }
    
    /// <summary>
    /// 結果
    /// </summary>
    public int m_result;
    
    /// <summary>
    /// リソースデータ
    /// </summary>
    public ResourceData[] m_resourceArray = new ResourceData[0];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TimeLimitResourceListResponsePacket()
        : base()
    {
    }

    /// <summary>
    /// レスポンス情報のデシリアライズ
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.m_result = response.ReadInt();
        int arrayNum = response.ReadInt();
        this.m_resourceArray = new ResourceData[arrayNum];
        for(int i = 0 ; i < arrayNum ; ++i)
        {
            this.m_resourceArray[i].type = response.ReadInt();
            this.m_resourceArray[i].masterId = response.ReadInt();
            this.m_resourceArray[i].quantity = response.ReadInt();
        }
        
        return true;
    }
}
