/*
 * Reports a summon hit. The attacker seat is split into WriteSeatNoLo and WriteSeatNoHi pieces
 * around the hit position. The defender seat is written whole by WriteSeatNoWord at the very end.
 */
using UnityEngine;

public class SummonHitRequestPacket : RequestPacket
{
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_HIT_SUMMON;
        }
    }

    public int skill_no;
    public int out_hitAraeNo;		// 攻撃判定ID
    public SeatNo attackerSeatNumber;	// 攻撃者(召喚者)SeatNumber
    public SeatNo defSeatNumber;        // くらった相手のSeatNo
    public float out_length;		// 判定時の距離補正
    public Vector3 hit_pos;
    public Vector3 col_angle;

    /// <summary>
    /// hitAraeNo and length are stored in the out_ fields that WriteRequestBody reads.
    /// </summary>
    public SummonHitRequestPacket(int skill_no, int hitAraeNo, SeatNo attackerSeatNumber, SeatNo defenderSeatNumber, float length, Vector3 hit_pos, Vector3 col_angle)
    {
        out_hitAraeNo = hitAraeNo;
        out_length = length;
        this.skill_no = skill_no;
        this.attackerSeatNumber = attackerSeatNumber;
        this.defSeatNumber = defenderSeatNumber;
        this.hit_pos = hit_pos;
        this.col_angle = col_angle;
    }
    /// <summary>
    /// Layout: hit area id, attacker Lo piece, length, skill, hit position, attacker Hi piece,
    /// collision angle, then the defender seat.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(out_hitAraeNo);
        request.WriteSeatNoLo(this.attackerSeatNumber);
        request.WriteJavaFloat(this.out_length);
        request.WriteInt(skill_no);
        request.WriteVector3(hit_pos);
        request.WriteSeatNoHi(this.attackerSeatNumber);
        request.WriteVector3(col_angle);
        request.WriteSeatNoWord(this.defSeatNumber);
    }
}
