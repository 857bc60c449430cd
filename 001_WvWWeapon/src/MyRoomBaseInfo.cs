/*
 * Immutable holder for six room values that are set only through its constructors and read through
 * getters. MyRoomGetBaseInfoResponsePacket builds it either from parsed fields or with the
 * all-zero constructor.
 */
using UnityEngine;

public class MyRoomBaseInfo
{
	private int myroom_type;

	private int housing_level;

	private int housing_exp;

	private int max_obj_count;

	private bool friend_enter_room_flg;

	private int capacity;

	/// <summary>
	/// All-zero, false state, used when the reply did not carry room data.
	/// </summary>
	public MyRoomBaseInfo()
	{
		this.myroom_type = 0;
		this.housing_level = 0;
		this.housing_exp = 0;
		this.max_obj_count = 0;
		this.friend_enter_room_flg = false;
		this.capacity = 0;
	}

	/// <summary>
	/// housing_exp comes before housing_level here, unlike the field order, so callers must pass
	/// arguments in this parameter order or the two values get swapped.
	/// </summary>
	public MyRoomBaseInfo(int myroom_type, int housing_exp, int housing_level, int max_obj_count, bool friend_enter_room_flg, int capacity)
	{
		this.myroom_type = myroom_type;
		this.housing_level = housing_level;
		this.housing_exp = housing_exp;
		this.max_obj_count = max_obj_count;
		this.friend_enter_room_flg = friend_enter_room_flg;
		this.capacity = capacity;
	}

	public int MyRoomType
	{
		get
		{
			return this.myroom_type;
		}
	}

	public int HousingLevel
	{
		get
		{
			return this.housing_level;
		}
	}

	public int HousingExp
	{
		get
		{
			return this.housing_exp;
		}
	}

	public int MaxObjCount
	{
		get
		{
			return this.max_obj_count;
		}
	}

	public bool FriendEnterRoomFlg
	{
		get
		{
			return this.friend_enter_room_flg;
		}
	}

	public int Capacity
	{
		get
		{
			return this.capacity;
		}
	}

	/// <summary>
	/// Joins labelled values with single spaces, e.g. "MyRoomType:2 HousingLevel:5 HousingExp:120
	/// MaxObjCount:30 FriendEnterRoomFlg:True".
	/// </summary>
	public string ToStringMembers
	{
		get
		{
			return string.Concat(new object[]
			{
				"MyRoomType:",
				this.MyRoomType,
				" HousingLevel:",
				this.HousingLevel,
				" HousingExp:",
				this.HousingExp,
				" MaxObjCount:",
				this.MaxObjCount,
				" FriendEnterRoomFlg:",
				this.FriendEnterRoomFlg
			});
		}
	}
}
