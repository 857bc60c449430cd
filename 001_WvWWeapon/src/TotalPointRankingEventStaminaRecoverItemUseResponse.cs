/// <summary>
/// Decodes a stamina item-use response: a single byte read with ReadByte and cast to
/// InventoryUseResponsePacket.Result, so that enum's values must fit the byte the server sends.
/// </summary>
public class TotalPointRankingEventStaminaRecoverItemUseResponse : ResponsePacket
{
    /// <summary>
    /// アイテム使用結果
    /// </summary>
    public InventoryUseResponsePacket.Result    result;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TotalPointRankingEventStaminaRecoverItemUseResponse()
        : base()
    {
    }

    /// <summary>
    /// レスポンス情報のデシリアライズ
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (InventoryUseResponsePacket.Result)response.ReadByte();

        return true;
    }
}
