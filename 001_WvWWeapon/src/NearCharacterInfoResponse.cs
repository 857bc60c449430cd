/*
 * Parses a count-prefixed list of nearby characters. Each is read as a name, a 16-bit level, a job
 * byte, a player number and the low part of a seat number. If bytes remain, a second pass in the
 * same order supplies the high part of each seat number.
 */
using UnityEngine;

public class NearCharacterInfoResponse : ResponsePacket
{
    // 近くにいるキャラクターの情報
    public struct NearCharacterInfo
    {
        public string name;
        public int player_no;
        public SeatNo seat_no;
        public int level;
        public int job_no;
    }

    public NearCharacterInfo[] infoS;

    public NearCharacterInfoResponse()
    {
        infoS = new NearCharacterInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        infoS = new NearCharacterInfo[response.ReadShortAsInt()];

        for (int i = 0; i < infoS.Length; i++)
        {
            infoS[i].name = response.ReadStdString();
            infoS[i].level = response.ReadShortAsInt();
            infoS[i].job_no = response.ReadByteAsInt();
            infoS[i].player_no = response.ReadInt();
            infoS[i].seat_no = response.ReadSeatNoLo();
        }

        if (response.EndOfStream() == false)
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                // Takes the low part read in the first loop as input.
                infoS[i].seat_no = response.ReadSeatNoHi(infoS[i].seat_no);
            }
        }

        return true;
    }


}
