/*
 * Decodes a mob record in which only the low seat-number part and the monster number are required.
 * Every later field is read only while bytes remain, strictly in the order shown. A shorter
 * payload therefore leaves the speeds at 1 and teamType, hp_rate_100 and level at null. Because
 * the checks run in sequence, a payload can only carry level if it also carries all three speeds,
 * the team byte and the hp byte.
 */
using UnityEngine;

public class MobInfoResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public int inMonsterNumber;

	public GameConstants.TeamType? teamType;

	public int? hp_rate_100;

	public int? level;

	private int wvwObjectId;

	public SeatNo playerSummonerSeatNo;

	/// <summary>
	/// Stays at 1 when the payload ends right after the monster number.
	/// </summary>
	public float moveSpeed = 1f;

	public float attackSpeed = 1f;

	public float castSpeed = 1f;

	public int WvwObjectId
	{
		get
		{
			return this.wvwObjectId;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inSeatNumber = response.ReadSeatNoLo();
		this.inMonsterNumber = response.ReadInt();
		if (!response.EndOfStream())
		{
			this.moveSpeed = response.ReadFloat();
		}
		if (!response.EndOfStream())
		{
			this.attackSpeed = response.ReadFloat();
		}
		if (!response.EndOfStream())
		{
			this.castSpeed = response.ReadFloat();
		}
		if (!response.EndOfStream())
		{
			this.teamType = new GameConstants.TeamType?((GameConstants.TeamType)response.ReadByte());
		}
		if (!response.EndOfStream())
		{
			this.hp_rate_100 = new int?((int)response.ReadByte());
		}
		if (!response.EndOfStream())
		{
			this.level = new int?(response.ReadShortAsInt());
		}
		if (!response.EndOfStream())
		{
			// Takes the low part read first, so this must come after it; the seat number otherwise
			// keeps only that low part.
			this.inSeatNumber = response.ReadSeatNoHi(this.inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			this.wvwObjectId = response.ReadInt();
		}
		else
		{
			// Set explicitly here, whereas absent speeds and nullable fields keep whatever the
			// object already held.
			this.wvwObjectId = 0;
		}
		if (!response.EndOfStream())
		{
			this.playerSummonerSeatNo = response.ReadSeatNoWord();
		}
		else
		{
			// Falls back to SeatNo.None when the payload stops before the summoner seat.
			this.playerSummonerSeatNo = SeatNo.None;
		}
		return true;
	}
}
