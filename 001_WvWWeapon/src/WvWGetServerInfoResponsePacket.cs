/// <summary>
/// サーバー所属の取得
/// </summary>
public class WvWGetServerInfoResponsePacket : ResponsePacket
{
    /// <summary>
    /// 結果
    /// </summary>
    public int group_no;
    /// <summary>
    /// Host and port form the address of the assigned server, read between two ints.
    /// </summary>
    public string host;
    public int port;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public WvWGetServerInfoResponsePacket()
        : base()
    {
    }

    /// <summary>
    /// レスポンス情報のデシリアライズ
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        // There is no result code. The first int is the group number.
        group_no = response.ReadInt();
        host = response.ReadStdString(true);
        port = response.ReadInt();
        return true;
    }
}
