/*
 * Tracks user raid state on the client: it runs the join prompt for a raid, remembers where the
 * player stood before entering so they can be sent back, and records which start, clear and fail
 * notifications have been shown. IsEnableNewUserRaidNotify re-reads a constant on every call and
 * chooses between two stores for those notification flags. One store is PlayerPrefs integer keys
 * built from player number and raid uid; the other is the in-memory notifyList of RaidNotifyInfo
 * records. ChangeMapUserRaidReception reads back the position saved by SaveReceptionBackInfo, and
 * falls back to the home field when the saved field number is not found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class UserRaidUtil
{
	#region Notify

	/// <summary>
	/// In-memory notification record for one player and raid uid, used only while the new notify
	/// mode is enabled; each flag is true once that kind of notification has been marked with a
	/// value of 1.
	/// </summary>
	private class RaidNotifyInfo
	{
		public RaidNotifyInfo(int player_no, int raid_uid)
		{
			this.raid_uid = raid_uid;
			this.player_no = player_no;
		}

		public override string ToString()
		{
			return string.Format("player_no = {0}, raid_uid = {1}, notify_start = {2}, notify_clear = {3}, notify_fail = {4}", player_no, raid_uid, notify_start, notify_clear, notify_fail);
		}

		public int player_no;
		public int raid_uid;
		public bool notify_start;
		public bool notify_clear;
		public bool notify_fail;

		public enum NotifyType : int
		{
			Start = 0,
			Clear,
			Fail
		}
	}

	/// <summary>
	/// Returns false when the constant is missing, since the value then defaults to 0; only a
	/// parsed value above 0 turns the new mode on.
	/// </summary>
	public static bool IsEnableNewUserRaidNotify()
	{
		ConstElement con = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USE_NEW_USER_RAID_NOTIFY);
		int val = (con != null) ? int.Parse(con.value[0]) : 0;

		return val > 0;
	}

	/// <summary>
	/// Builds one line of raid status text from string table entries. The remaining HP rate is
	/// scaled and truncated, so 0.456 becomes 45, and the remaining time is truncated to whole
	/// minutes. The boss name is only inserted, after an opening bracket, when the monster number
	/// is found.
	/// </summary>
	private static string GetUserRaidInfoString(UserRaidInfoResponsePacket response)
	{
		Monster boss_mob = GlobalResources.GLOBAL_RESOURCES.monsterData.find(response.bossMobNo);

		string ret = string.Format("{0}{1}{2}{3}.{4}{5}。",
			string.Format(StringTable.GetStringTable((StringTable.TableData)(4325)), response.receptionIndex),
			((boss_mob != null) ? ("「" + boss_mob.monster_jname) : string.Empty),
			StringTable.GetStringTable((StringTable.TableData)(4334)),
			(int)(response.restHpRate * 100.0f),
			StringTable.GetStringTable((StringTable.TableData)(286)),
			string.Format(StringTable.GetStringTable((StringTable.TableData)(2059)), (int)response.restTime.TotalMinutes));

		return ret;
	}

	/// <summary>
	/// Coroutine that fetches raid info, shows a yes/no window and waits until the window is gone.
	/// While the window is open it refreshes the message about every 10 seconds of accumulated
	/// frame time. It reports true through _dst only when the player chose yes and the accept call
	/// returned GAMEAPIRESULT_OK.
	/// </summary>
	public static IEnumerator UserRaidPortalExec(System.Action<bool> _dst, int raid_uid)
	{
		bool ret_ = false;
		UserRaidInfoResponsePacket response = null;

		yield return CommonApi.UserRaidGetInfoStart(delegate(UserRaidInfoResponsePacket res) {
			response = res;
		} , raid_uid);

		bool yes = false;

		YesNoWindowWithFrame yes_no_window = YesNoWindowWithFrame.Create(delegate(bool in_res) {
			yes = in_res;
		});
		yes_no_window.SetUserRaidInfoLayout();
		yes_no_window.SetButtonLabel(StringTable.GetStringTable((StringTable.TableData)(11)), StringTable.GetStringTable((StringTable.TableData)(12)));
		yes_no_window.SetMsgLabel(StringTable.GetStringTable((StringTable.TableData)(4330)), StringTable.GetStringTable((StringTable.TableData)(4333)), GetUserRaidInfoString(response), string.Empty);

		float wait = 0f;
		while (yes_no_window != null)
		{
			wait += Time.deltaTime;
			// Resetting wait to 0 restarts the 10 second count after each refresh request.
			if (10f < wait)
			{
				wait = 0f;

				yield return CommonApi.UserRaidGetInfoStart(delegate(UserRaidInfoResponsePacket res) {
					yes_no_window.SetMsgLabel(StringTable.GetStringTable((StringTable.TableData)(4330)), StringTable.GetStringTable((StringTable.TableData)(4333)), GetUserRaidInfoString(res), string.Empty);
				} , raid_uid);
			}

			yield return null;
		}

		if (yes == true)
		{
			// The connect dialog stays up for the whole accept request and is removed before the
			// result is passed on.
			CommonUtilBase.CreateConnectDialog();

			yield return CommonApi.UserRaidAcceptStart(delegate(UserRaidAcceptResponsePacket res) {
				ret_ = (res.result == ServerApiResult.GAMEAPIRESULT_OK);
			} , raid_uid);

			CommonUtilBase.DeleteConnectDialog();
		}
		else
		{
			ret_ = false;
		}

		_dst(ret_);
	}

	/// <summary>
	/// Saves the current field number, position and Y rotation under keys suffixed with the player
	/// number, so each player on the device keeps a separate return point.
	/// </summary>
	public static void SaveReceptionBackInfo()
	{
		Vector3 pos = PlayerController.inst.transform.position;

		PlayerPrefs.SetInt(StringConstantData.UserRaidBackFieldNo + NetManager.inst.mainPlayer.playerNo, NetManager.inst.channelFieldNo);
		PlayerPrefs.SetFloat(StringConstantData.UserRaidBackFieldX + NetManager.inst.mainPlayer.playerNo, pos.x);
		PlayerPrefs.SetFloat(StringConstantData.UserRaidBackFieldY + NetManager.inst.mainPlayer.playerNo, pos.y);
		PlayerPrefs.SetFloat(StringConstantData.UserRaidBackFieldZ + NetManager.inst.mainPlayer.playerNo, pos.z);
		PlayerPrefs.SetFloat(StringConstantData.UserRaidBackFieldAngle + NetManager.inst.mainPlayer.playerNo, PlayerController.inst.transform.rotation.eulerAngles.y);
	}

	public static void ChangeMapUserRaidReception()
	{
		ChangeMapUserRaidReception(null);
	}

	/// <summary>
	/// Does nothing unless the current channel field is a reception field or the given room is in
	/// UserRaid mode. With a null room, only the reception-field check can pass.
	/// </summary>
	public static void ChangeMapUserRaidReception(PvpRoomDetailInfo? roomDetailInfo)
	{
		int field_no = 0;
		Vector3 pos = Vector3.zero;
		float angle = 0;

		if (isUserRaidReceptionMap() == false && isUserRaidMap(roomDetailInfo) == false)
		{
			return;
		}

		// Defaults to -1 when no return point was saved, and the field lookup below decides
		// between the saved spot and the home field.
		field_no = PlayerPrefs.GetInt(StringConstantData.UserRaidBackFieldNo + NetManager.inst.mainPlayer.playerNo, -1);

		FieldElement field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(field_no);

		if (field != null)
		{
			pos.x = PlayerPrefs.GetFloat(StringConstantData.UserRaidBackFieldX + NetManager.inst.mainPlayer.playerNo, 0);
			pos.y = PlayerPrefs.GetFloat(StringConstantData.UserRaidBackFieldY + NetManager.inst.mainPlayer.playerNo, 0);
			pos.z = PlayerPrefs.GetFloat(StringConstantData.UserRaidBackFieldZ + NetManager.inst.mainPlayer.playerNo, 0);
			angle = PlayerPrefs.GetFloat(StringConstantData.UserRaidBackFieldAngle + NetManager.inst.mainPlayer.playerNo, 0);
			
			GameCommandApi.RequestCommand("ChangeMap", new object [] { field_no, pos.x, pos.y, pos.z, angle });
		}
		else
		{
			GameCommandApi.RequestCommand("ChangeMap", new object [] { NetManager.inst.homeFieldNo });
		}
	}
	
	public static bool isUserRaidReceptionMap()
	{
		ConstElement field_con = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USER_RAID_RECEPTION_FIELD_NO);
		ConstElement num_con = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USER_RAID_MAX_NUM);
		
		int cur_field = NetManager.inst.channelFieldNo;

		if (field_con == null || num_con == null)
		{
			return false;
		}

		int start_field = int.Parse(field_con.value[0]);
		int num_field = int.Parse(num_con.value[0]);

		// Both ends are inclusive. For example, with a start of 100 and a count of 5, fields 100
		// through 105 all match.
		return (start_field <= cur_field) && (cur_field <= start_field + num_field);
	}

	public static bool isUserRaidMap(PvpRoomDetailInfo? roomDetailInfo)
	{
		if (roomDetailInfo != null)
		{
			PvpRoomDetailInfo info = roomDetailInfo.Value;

			return info.roomMode == PvpRoomMode.UserRaid;
		}

		return false;
	}

	// 参戦者総数
	public static void SaveUserRaidTotalNum(int _num)
	{
		if (IsEnableNewUserRaidNotify() == true)
		{
			return;
		}

		int num = PlayerPrefs.GetInt(StringConstantData.UserRaidTotalNum);

		if (num < _num)
		{
			PlayerPrefs.SetInt(StringConstantData.UserRaidTotalNum, _num);
		}
	}

	// 加戦通知済み
	public static bool isExistUserRaidStartKey(int _player_no, int _raid_uid)
	{
		if (IsEnableNewUserRaidNotify() == true)
		{
			return (FindNotifyInfo(_player_no, _raid_uid) != null);
		}

		return (PlayerPrefs.HasKey(StringConstantData.UserRaidStart + _player_no + StringConstantData.UserRaidRaidUid + _raid_uid));
	}
	public static void SetIntUserRaidStart(int _player_no, int _raid_uid, int _num)
	{
		if(IsEnableNewUserRaidNotify() == true)
		{
			AddNotifyInfo(_player_no, _raid_uid, _num, RaidNotifyInfo.NotifyType.Start);

			return;
		}

		PlayerPrefs.SetInt(StringConstantData.UserRaidStart + _player_no + StringConstantData.UserRaidRaidUid + _raid_uid, _num);
	}
	/// <summary>
	/// Returns true while a start notification is still due. That is the case when there is no
	/// record or the flag is unset, or in PlayerPrefs mode when the key is missing or holds 0,
	/// because GetInt then returns 0.
	/// </summary>
	public static bool isUserRaidStartNotify(int _player_no, int _raid_uid)
	{
		if(IsEnableNewUserRaidNotify() == true)
		{
			RaidNotifyInfo info = FindNotifyInfo(_player_no, _raid_uid);

			return (info == null || info.notify_start == false);
		}

		// 通知OFF
		return (PlayerPrefs.GetInt(StringConstantData.UserRaidStart + _player_no + StringConstantData.UserRaidRaidUid + _raid_uid) == 0);
	}

	// クリアー通知済み
	public static bool isExistUserRaidClearKey(int _player_no, int _raid_uid)
	{
		if (IsEnableNewUserRaidNotify() == true)
		{
			return (FindNotifyInfo(_player_no, _raid_uid) != null);
		}

		return (PlayerPrefs.HasKey(StringConstantData.UserRaidClear + _player_no + StringConstantData.UserRaidRaidUid + _raid_uid));
	}
	public static void SetIntUserRaidClear(int _player_no, int _raid_uid, int _num)
	{
		if(IsEnableNewUserRaidNotify() == true)
		{
			AddNotifyInfo(_player_no, _raid_uid, _num, RaidNotifyInfo.NotifyType.Clear);

			return;
		}

		PlayerPrefs.SetInt(StringConstantData.UserRaidClear + _player_no + StringConstantData.UserRaidRaidUid + _raid_uid, _num);
	}
	/// <summary>
	/// Returns true while the clear notification is still due, under the same rules as the start
	/// check.
	/// </summary>
	public static bool isUserRaidClearNotify(int _player_no, int _raid_uid)
	{
		if(IsEnableNewUserRaidNotify() == true)
		{
			RaidNotifyInfo info = FindNotifyInfo(_player_no, _raid_uid);

			return (info == null || info.notify_clear == false);
		}

		// 通知OFF
		return (PlayerPrefs.GetInt(StringConstantData.UserRaidClear + _player_no + StringConstantData.UserRaidRaidUid + _raid_uid) == 0);
	}

	public static bool isExistUserRaidFailKey(int _player_no, int _raid_uid)
	{
		if (IsEnableNewUserRaidNotify() == true)
		{
			return (FindNotifyInfo(_player_no, _raid_uid) != null);
		}

		return (PlayerPrefs.HasKey(StringConstantData.UserRaidFail + _player_no + StringConstantData.UserRaidRaidUid + _raid_uid));
	}
	public static void SetIntUserRaidFail(int _player_no, int _raid_uid, int _num)
	{
		if(IsEnableNewUserRaidNotify() == true)
		{
			AddNotifyInfo(_player_no, _raid_uid, _num, RaidNotifyInfo.NotifyType.Fail);

			return;
		}

		PlayerPrefs.SetInt(StringConstantData.UserRaidFail + _player_no + StringConstantData.UserRaidRaidUid + _raid_uid, _num);
	}
	/// <summary>
	/// Returns true while the fail notification is still due, under the same rules as the start
	/// check.
	/// </summary>
	public static bool isUserRaidFailNotify(int _player_no, int _raid_uid)
	{
		if (IsEnableNewUserRaidNotify() == true)
		{
			RaidNotifyInfo info = FindNotifyInfo(_player_no, _raid_uid);

			return (info == null || info.notify_fail == false);
		}

		// 通知OFF
		return (PlayerPrefs.GetInt(StringConstantData.UserRaidFail + _player_no + StringConstantData.UserRaidRaidUid + _raid_uid) == 0);
	}

	// テーブルをクリアー
	public static void UserRaidNotifyClear(int _player_no)
	{
		if(IsEnableNewUserRaidNotify() == true)
		{
			// リストクリア
			if(notifyList != null)
			{
				notifyList.RemoveAll(info => (info.player_no == _player_no));
			}
		}

		// 加戦通知済み
		// クリアー通知済み
		int total_num = PlayerPrefs.GetInt(StringConstantData.UserRaidTotalNum);

		for (int loop = 1; loop <= total_num; loop ++)
		{
			if (isExistUserRaidStartKey(_player_no, loop) == true)
			{
				SetIntUserRaidStart(_player_no, loop, 0);
			}

			if (isExistUserRaidClearKey(_player_no, loop) == true)
			{
				SetIntUserRaidClear(_player_no, loop, 0);
			}

			if (isExistUserRaidFailKey(_player_no, loop) == true)
			{
				SetIntUserRaidFail(_player_no, loop, 0);
			}
		}
	}

	/// <summary>
	/// Shared static list, created once with the class and never reassigned in this class.
	/// </summary>
	private static List<RaidNotifyInfo> notifyList = new List<RaidNotifyInfo>();

	/// <summary>
	/// Returns null whenever the new mode is off, so callers cannot read stale records after the
	/// constant changes.
	/// </summary>
	private static RaidNotifyInfo FindNotifyInfo(int _player_no, int _raid_uid)
	{
		RaidNotifyInfo ret = null;

		if(IsEnableNewUserRaidNotify() == false)
		{
			return ret;
		}

		if(notifyList != null)
		{
			int index = notifyList.FindIndex((RaidNotifyInfo info) => (info.player_no == _player_no && info.raid_uid == _raid_uid));

			if(0 <= index)
			{
				ret = notifyList[index];
			}
		}

		return ret;
	}

	private static void AddNotifyInfo(int _player_no, int _raid_uid, int _num, RaidNotifyInfo.NotifyType _type)
	{
		if(IsEnableNewUserRaidNotify() == false)
		{
			return;
		}

		// Only a value of exactly 1 sets a flag; 0 or any other value leaves it false.
		bool notify = (_num == 1);

		notifyList.Clear();

		// 検索
		int index = notifyList.FindIndex((RaidNotifyInfo info) => (info.player_no == _player_no && info.raid_uid == _raid_uid));

		if(index < 0)
		{
			RaidNotifyInfo notifyInfo = new RaidNotifyInfo(_player_no, _raid_uid);

			// Only the flag matching _type is set on a new record; the other two stay false, so
			// the other notifications still count as due.
			if(_type == RaidNotifyInfo.NotifyType.Start)
			{
				notifyInfo.notify_start = notify;
			}
			else if(_type == RaidNotifyInfo.NotifyType.Clear)
			{
				notifyInfo.notify_clear = notify;
			}
			else if(_type == RaidNotifyInfo.NotifyType.Fail)
			{
				notifyInfo.notify_fail = notify;
			}

			notifyList.Add(notifyInfo);
		}
		else
		{
			// ある
			if(_type == RaidNotifyInfo.NotifyType.Start)
			{
				notifyList[index].notify_start = notify;
			}
			else if(_type == RaidNotifyInfo.NotifyType.Clear)
			{
				notifyList[index].notify_clear = notify;
			}
			else if(_type == RaidNotifyInfo.NotifyType.Fail)
			{
				notifyList[index].notify_fail = notify;
			}
		}
	}
	#endregion
}
