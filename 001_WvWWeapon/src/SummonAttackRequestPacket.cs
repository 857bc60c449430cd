/*
 * Reports a summon's attack hit. Each seat number is written in two pieces: WriteSeatNoLo near the
 * start and WriteSeatNoHi after the hit position. Both passes keep the defender before the
 * attacker, so reordering either pass mixes up the two seats.
 */
using UnityEngine;
using System;

public class SummonAttackRequestPacket : RequestPacket
{
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_ATTACK_SUMMON;
        }
    }

    /// <summary>
    /// skill_no is the first constructor argument, but it is written after the length, not first.
    /// </summary>
    public int skill_no;
    public int out_hitAraeNo;		// 攻撃判定ID
    public SeatNo out_defenderSeatNumber;	// 被弾者SeatNumber
    public SeatNo attackerSeatNumber;	// 召喚者SeatNumber
    public float out_length;		// 判定時の距離補正
    public Vector3 hit_pos;
    public Vector3 col_angle;
    public int partNumber;   //召喚者の何番目の部分の攻撃判定か

    public SummonAttackRequestPacket(int skill_no,
                                     int hitAraeNo,
                                     SeatNo attackerSeatNumber,
                                     SeatNo defenderSeatNumber,
                                     float length,
                                     Vector3 hit_pos,
                                     Vector3 col_angle,
                                     Int32 _partNumber)
    {
        out_hitAraeNo = hitAraeNo;
        out_defenderSeatNumber = defenderSeatNumber;
        out_length = length;
        this.skill_no = skill_no;
        this.attackerSeatNumber = attackerSeatNumber;
        this.hit_pos = hit_pos;
        this.col_angle = col_angle;
        this.partNumber = _partNumber;
    }
    /// <summary>
    /// The write order fixes the body layout: hit area id, both Lo seat pieces, length, skill, hit
    /// position, both Hi seat pieces, collision angle, then part number.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(out_hitAraeNo);
        request.WriteSeatNoLo(this.out_defenderSeatNumber);
        request.WriteSeatNoLo(this.attackerSeatNumber);
        request.WriteJavaFloat(this.out_length);
        request.WriteInt(skill_no);
        request.WriteVector3(hit_pos);
        request.WriteSeatNoHi(this.out_defenderSeatNumber);
        request.WriteSeatNoHi(this.attackerSeatNumber);
        request.WriteVector3(col_angle);
        request.WriteInt(this.partNumber);
    }
}
