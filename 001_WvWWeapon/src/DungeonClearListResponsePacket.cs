/// <summary>
/// Parses a count-prefixed list of pairs into infoS, each pair being a mission number and a best
/// clear time, both 32-bit ints. A count of zero leaves the array empty.
/// </summary>
public class DungeonClearListResponsePacket : ResponsePacket
{
    public DungeonClearInfo[] infoS;

    public DungeonClearListResponsePacket()
    {
        infoS = new DungeonClearInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        infoS = new DungeonClearInfo[response.ReadShortAsInt()];
        for (int i = 0; i < infoS.Length; i++)
        {
            infoS[i].mission_no = response.ReadInt();
            infoS[i].best_clear_time_ms = response.ReadInt();
        }

        return true;
    }
}
