/*
 * Decodes another character's display info: seat, name, body and color bytes, profession, player
 * number, level, guild, team and charge speed, then a run of trailing fields, each read only while
 * bytes remain. The nullable level, guild_no, teamType and hp_rate_100 start null; a completed
 * read sets the first three, while hp_rate_100 stays null if the response ends early.
 */
using UnityEngine;

public class ChrInfoResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public byte inPhysicsNo;

	public ushort inHairStyle;

	public byte inHairColor;

	public byte inBodyColor;

	public byte inProfession;

	public int inPlayerNo;

	public float base_chargeSpeed;

	public int? level = null;

	public int? guild_no = null;

	public GameConstants.TeamType? teamType = null;

	public string inCharaName = string.Empty;

	public string guild_name = string.Empty;

	public int? hp_rate_100 = null;

	public int eventstaff_type;

	public int alli_no;

	public int reincarnationCount;

	public float move_speed_rate;

	public byte autorun_status;

	private int wvw_rank;

	private int wvw_team;

	public int WvWRank => wvw_rank;

	public int WvWTeam => wvw_team;

	public ChrInfoResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inSeatNumber = response.ReadSeatNoLo();
		inCharaName = response.ReadStdString(false);
		inPhysicsNo = response.ReadByte();
		// The one-byte hair style is kept only as a fallback for responses lacking the later
		// 16-bit style.
		byte legacyHairStyle = response.ReadByte();
		inHairColor = response.ReadByte();
		inBodyColor = response.ReadByte();
		inProfession = response.ReadByte();
		inPlayerNo = response.ReadInt();
		level = response.ReadShort();
		guild_no = response.ReadInt();
		guild_name = response.ReadStdString(false);
		teamType = (GameConstants.TeamType)response.ReadByte();
		base_chargeSpeed = response.ReadFloat();
		if (!response.EndOfStream())
		{
			hp_rate_100 = response.ReadByte();
		}
		if (!response.EndOfStream())
		{
			eventstaff_type = response.ReadByte();
		}
		if (!response.EndOfStream())
		{
			alli_no = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			reincarnationCount = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			move_speed_rate = response.ReadFloat();
		}
		if (!response.EndOfStream())
		{
			// When present, this int overwrites the team type read from a single byte above.
			teamType = (GameConstants.TeamType)response.ReadInt();
		}
		// A response ending here sets inHairStyle from the legacy byte, so byte 7 gives 7.
		if (!response.EndOfStream())
		{
			inHairStyle = (ushort)response.ReadShort();
		}
		else
		{
			inHairStyle = legacyHairStyle;
		}
		if (!response.EndOfStream())
		{
			wvw_rank = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			wvw_team = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			autorun_status = response.ReadByte();
		}
		return true;
	}
}
