/*
 * Parses a one-byte count of radar entries. Each entry has a team type, the low part of a seat
 * number, and a position stored as three 16-bit values in tenths. Two optional passes follow when
 * bytes remain: first the high part of each seat number, then a 32-bit team type that replaces the
 * one-byte value.
 */
using UnityEngine;

public class MapRadarResponsePacket : ResponsePacket
{
    public MapRadarResponsePacket()
    {
        dataS = new MapRadarElement[0];
    }
    // 座標
    public struct MapRadarElement
    {
        public SeatNo seatNo;
        public GameConstants.TeamType teamType;
        public Vector3 pos;
    }

    // 全員の座標
    public MapRadarElement[] dataS;

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        int num = response.ReadByteAsInt();
        dataS = new MapRadarElement[num];

        for (int i = 0; i < dataS.Length; i++)
        {
            dataS[i].teamType = (GameConstants.TeamType)response.ReadByteAsInt();
            dataS[i].seatNo = response.ReadSeatNoLo();
            // The value is fixed-point in tenths, so a stored 125 becomes 12.5.
            dataS[i].pos.x = response.ReadShort() / 10f;
            dataS[i].pos.y = response.ReadShort() / 10f;
            dataS[i].pos.z = response.ReadShort() / 10f;

        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < dataS.Length; i++)
            {
                // ReadSeatNoHi takes the low part from the first loop as input, so this pass must
                // come after that loop.
                dataS[i].seatNo = response.ReadSeatNoHi(dataS[i].seatNo);
            }
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < dataS.Length; i++)
            {
                dataS[i].teamType = (GameConstants.TeamType)response.ReadInt();
            }
        }

        return true;
    }

}
