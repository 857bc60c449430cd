/// <summary>
/// Parses a one-byte count of entries into infoS, each holding only a 32-bit character number. A
/// count of zero leaves the array empty.
/// </summary>
public class OPvPappListResponse : ResponsePacket
{
    public OfficialPvpAppData[] infoS;

    public OPvPappListResponse()
    {
        infoS = new OfficialPvpAppData[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        infoS = new OfficialPvpAppData[response.ReadByte()];
        for (int i = 0; i < infoS.Length; i++)
        {
			OfficialPvpAppData data = new OfficialPvpAppData();
			data.char_no = response.ReadInt();
            infoS[i] = data;
        }

        return true;
	}
}
