/*
 * Reports a defense hit with the same body layout as the attack hit report, except that no part
 * number is written at the end.
 */
using UnityEngine;

public class HitDefenseRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_HITDEFENSE;
		}
	}

	public HitDefenseRequestPacket(int skill_no, int hitAraeNo, SeatNo defenderSeatNumber, float length, Vector3 hit_pos, Vector3 col_angle)
	{
		this.out_hitAraeNo = hitAraeNo;
		this.out_defenderSeatNumber = defenderSeatNumber;
		this.out_length = length;
		this.skill_no = skill_no;
		this.hit_pos = hit_pos;
		this.col_angle = col_angle;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.out_hitAraeNo);
		// As in the attack report, the seat number is split between WriteSeatNoLo here and
		// WriteSeatNoHi after hit_pos.
		request.WriteSeatNoLo(this.out_defenderSeatNumber);
		request.WriteJavaFloat(this.out_length);
		request.WriteInt(this.skill_no);
		request.WriteVector3(this.hit_pos);
		request.WriteSeatNoHi(this.out_defenderSeatNumber);
		request.WriteVector3(this.col_angle);
	}

	public int skill_no;

	public int out_hitAraeNo;

	public SeatNo out_defenderSeatNumber;

	public float out_length;

	public Vector3 hit_pos;

	public Vector3 col_angle;
}
