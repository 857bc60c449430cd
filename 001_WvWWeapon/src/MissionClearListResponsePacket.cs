/*
 * Parses a count-prefixed list of pairs into infoS, each a mission number and a best clear time
 * read as 32-bit ints. A zero count gives an empty array.
 */
using UnityEngine;

public class MissionClearListResponsePacket : ResponsePacket
{
    public MissionClearInfo[] infoS;

    public MissionClearListResponsePacket()
    {
        infoS = new MissionClearInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        infoS = new MissionClearInfo[response.ReadShortAsInt()];
        for (int i = 0; i < infoS.Length; i++)
        {
            infoS[i].mission_no = response.ReadInt();
            infoS[i].best_clear_time_ms = response.ReadInt();
        }

        return true;
    }

}
