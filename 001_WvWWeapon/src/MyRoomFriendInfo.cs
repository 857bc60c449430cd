/*
 * Immutable record of one character entry with seven fields, all set only by the constructor.
 * GetFriendInfo copies it into a FriendInfo object, and ToStringMembers renders it as text.
 */
using UnityEngine;

public class MyRoomFriendInfo
{
	private int characterNo;

	private string name;

	private int level;

	private int job_no;

	private bool enable;

	private bool login_flg;

	private int login_channel;

	public MyRoomFriendInfo(int characterNo, string name, int level, int job_no, bool enable, bool login_flg, int login_channel)
	{
		this.characterNo = characterNo;
		this.name = name;
		this.level = level;
		this.job_no = job_no;
		this.enable = enable;
		this.login_flg = login_flg;
		this.login_channel = login_channel;
	}

	public int CharacterNo
	{
		get
		{
			return this.characterNo;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
	}

	public int Level
	{
		get
		{
			return this.level;
		}
	}

	public int JobNo
	{
		get
		{
			return this.job_no;
		}
	}

	public bool Enable
	{
		get
		{
			return this.enable;
		}
	}

	public bool LoginFlg
	{
		get
		{
			return this.login_flg;
		}
	}

	public int LoginChannel
	{
		get
		{
			return this.login_channel;
		}
	}

	/// <summary>
	/// Copies six of the fields into FriendInfo; enable is not carried over. level is narrowed to
	/// short and job_no to byte with explicit casts, which in an unchecked context wrap
	/// out-of-range values, e.g. a job_no of 300 becomes 44.
	/// </summary>
	public FriendInfo GetFriendInfo()
	{
		return new FriendInfo
		{
			inCharaNo = this.characterNo,
			inCharaName = this.name,
			inLevel = (short)this.level,
			inJobNo = (byte)this.job_no,
			inLogined = this.login_flg,
			login_channel = this.login_channel
		};
	}

	/// <summary>
	/// Labels are separated by single spaces, e.g. "CharacterNo:10 Name:abc Level:5 JobNo:2
	/// Enable:True LoginFlg:False LoginChannel:1".
	/// </summary>
	public string ToStringMembers
	{
		get
		{
			return string.Concat(new object[]
			{
				"CharacterNo:",
				this.CharacterNo,
				" Name:",
				this.Name,
				" Level:",
				this.Level,
				" JobNo:",
				this.JobNo,
				" Enable:",
				this.Enable,
				" LoginFlg:",
				this.LoginFlg,
				" LoginChannel:",
				this.LoginChannel
			});
		}
	}
}
