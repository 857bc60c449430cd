using System;

/// <summary>
/// One friend as the friend list sends it.
/// </summary>
public struct FriendInfo
{
	public int inCharaNo;
	public string inCharaName;
	public short inLevel;
	public byte inJobNo;
	public byte inFriendly;
	public bool inLogined;
	public int login_channel;
	public DateTime login_date;
	public int autohunt_flag;
}
