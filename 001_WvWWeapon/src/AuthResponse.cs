using System;

/// <summary>
/// The game server's answer to signing in: the result code (16 when signed in), whether the
/// account is a GM, and its ban state, maintenance flag, terms-of-service agreement and creation
/// time. The ban start is Unix milliseconds; 0 is none.
/// </summary>
public class AuthResponse : ResponsePacket
{
	public int inResult;

	public bool gmFlag;

	public int banLevel;

	public int inBanLevelNo;

	public DateTime banStartTime;

	public int banLostHour;

	public int banTradeLostHour;

	public bool isInspection;

	public bool isBanAccountMove;

	public string tosAgreeTime = string.Empty;

	public string accountCreateTime = string.Empty;

	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = response.ReadByteAsInt();
		if (response.EndOfStream())
		{
			return true;
		}
		gmFlag = response.ReadBool();
		banLevel = response.ReadInt();
		inBanLevelNo = response.ReadInt();
		long banStart = response.ReadLongLong();
		banStartTime = banStart > 0 ? DateTimeOffset.FromUnixTimeMilliseconds(banStart).LocalDateTime : default(DateTime);
		banLostHour = response.ReadInt();
		banTradeLostHour = response.ReadInt();
		isInspection = response.ReadBool();
		isBanAccountMove = response.ReadBool();
		tosAgreeTime = response.ReadStdString();
		accountCreateTime = response.ReadStdString();
		return true;
	}
}
