using System;

/// <summary>
/// One guild member as the guild info reply sends it.
/// </summary>
public struct GuildMemberInfo
{
	public int charactor_no;
	public string name;
	public short lv;
	public byte job_no;
	public short job_lv;
	public bool permission_scout;
	public byte permission_garage;
	public bool login_active;
	public byte login_channel;
	public int sub_leader_flg;
	public DateTime login_date;
	public uint total_payment;
	public long total_payment_new;
	public int autohunt_flag;
}
