using System;

/// <summary> 認証応答。inResult が 16 で認証済み、3 はメンテナンス中。 </summary>
public class AuthResponse : ResponsePacket
{
	public int inResult;
	public long account_no;
	public bool gmFlag;
	public int inBanLevelNo;
	public int banLevel;
	public DateTime banStartTime;
	public int banLostHour;
	public int banTradeLostHour;
	public bool isInspection;
	public bool isBanAccountMove;
	public string tosAgreeTime = string.Empty;
	public string accountCreateTime = string.Empty;

	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = response.ReadInt();
		account_no = response.ReadLongLong();
		gmFlag = response.ReadBool();
		inBanLevelNo = response.ReadInt();
		banLevel = response.ReadInt();
		banStartTime = DateTimeOffset.FromUnixTimeSeconds(response.ReadLongLong()).LocalDateTime;
		banLostHour = response.ReadInt();
		banTradeLostHour = response.ReadInt();
		isInspection = response.ReadBool();
		isBanAccountMove = response.ReadBool();
		tosAgreeTime = response.ReadStdString(false);
		accountCreateTime = response.ReadStdString(false);
		return true;
	}
}
