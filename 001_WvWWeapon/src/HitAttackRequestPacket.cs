/*
 * Reports an attack hit: the hit area, defender seat, length, skill, hit position, collision angle
 * and part number are written in a fixed, interleaved order.
 */
using UnityEngine;

public class HitAttackRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_HITATTACK;
		}
	}

	public HitAttackRequestPacket(int skill_no, int hitAraeNo, SeatNo defenderSeatNumber, float length, Vector3 hit_pos, Vector3 col_angle, int _partNumber)
	{
		this.out_hitAraeNo = hitAraeNo;
		this.out_defenderSeatNumber = defenderSeatNumber;
		this.out_length = length;
		this.skill_no = skill_no;
		this.hit_pos = hit_pos;
		this.col_angle = col_angle;
		this.partNumber = _partNumber;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.out_hitAraeNo);
		// The defender's seat number is written in two calls, WriteSeatNoLo here and WriteSeatNoHi
		// after hit_pos, so two separate positions in the body carry parts of it.
		request.WriteSeatNoLo(this.out_defenderSeatNumber);
		request.WriteJavaFloat(this.out_length);
		request.WriteInt(this.skill_no);
		request.WriteVector3(this.hit_pos);
		request.WriteSeatNoHi(this.out_defenderSeatNumber);
		request.WriteVector3(this.col_angle);
		request.WriteInt(this.partNumber);
	}

	public int skill_no;

	public int out_hitAraeNo;

	public SeatNo out_defenderSeatNumber;

	public float out_length;

	public Vector3 hit_pos;

	public Vector3 col_angle;

	public int partNumber;
}
