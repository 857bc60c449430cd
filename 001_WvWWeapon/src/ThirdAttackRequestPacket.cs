/*
 * Reports a third attack hit. Each seat number is sent as a WriteSeatNoLo piece early and a
 * WriteSeatNoHi piece after the hit position, with the attacker before the defender in both
 * passes.
 */
using UnityEngine;

public class ThirdAttackRequestPacket : RequestPacket
{
	public PacketType	packetType{
		get
		{
			return PacketType.PACKET_TYPE_HIT_THIRDATTACK_KBN;
		}
	}

    public int skill_no;
	public int out_hitAraeNo;		// 攻撃判定ID
	public SeatNo out_defenderSeatNumber;	// 被弾者SeatNumber
	public SeatNo atackerSeatNumber;	// 攻撃者SeatNumber
	public float out_length;		// 判定時の距離補正
    public Vector3 hit_pos;
    public Vector3 col_angle;

		/// <summary>
		/// The constructor takes the attacker and then the defender, and the body keeps that order;
		/// SummonAttackRequestPacket writes the defender first instead.
		/// </summary>
		public ThirdAttackRequestPacket(int skill_no, int hitAraeNo, SeatNo atackerSeatNumber, SeatNo defenderSeatNumber, float length, Vector3 hit_pos, Vector3 col_angle)
		{
		out_hitAraeNo			= hitAraeNo;
		out_defenderSeatNumber	= defenderSeatNumber;
		out_length				= length;
		this.skill_no 			= skill_no;
		this.atackerSeatNumber	= atackerSeatNumber;
        this.hit_pos            = hit_pos;
        this.col_angle          = col_angle;
		}
			public void WriteRequestBody (BinaryOutputStream request)
			{
			    request.WriteInt(out_hitAraeNo);
				request.WriteSeatNoLo(this.atackerSeatNumber);		
		        request.WriteSeatNoLo(this.out_defenderSeatNumber);		
		        request.WriteJavaFloat(this.out_length);
		        request.WriteInt(skill_no);  
			    request.WriteVector3(hit_pos);	  
				request.WriteSeatNoHi(this.atackerSeatNumber);		
		        request.WriteSeatNoHi(this.out_defenderSeatNumber);		
		        // col_angle is the final field; unlike the summon attack, no part number follows
		        // it.
		        request.WriteVector3(col_angle);
			}
	}
