using System;
using System.Collections;
using UnityEngine;

public sealed partial class QuestUtil : QuestUtilBase
{
	// Time limit and start wait of a quest's own map room, in seconds.
	private const int INSTANCE_MAP_TIME_LIMIT_SEC = 3600;
	private const int INSTANCE_MAP_WAIT_SEC = 30;

	public static IEnumerator CheckGuerrillaRaidQuest(int quest_id, Action<bool> _dst)
	{
		bool _ret = false;
		QuestElement data = GlobalResources.GLOBAL_RESOURCES.questData.find(quest_id);
		if (data == null || !data.isGuerrillaRaidQuest || data.isGuerrillaRaidLimitQuest)
		{
			_dst(_ret);
			yield break;
		}
		// An answer that the quest is already accepted counts as accepted alongside OK, so the boss
		// map is still created when the server answers with that code.
		yield return CommonApi.QuestAcceptStart(delegate(int _res)
		{
			ServerApiResult serverApiResult = (ServerApiResult)_res;
			_ret = (serverApiResult == ServerApiResult.GAMEAPIRESULT_OK || serverApiResult == ServerApiResult.GAMEAPIRESULT_ALREADY_ACCEPT_QUEST);
		}, quest_id, true);
		if (!_ret)
		{
			_dst(_ret);
			yield break;
		}
		bool _success = false;
		yield return CommonUtilBase.StartCoroutine(QuestUtil.MakeInstanceWorldBossMap(delegate(ServerApiResult _res, MapApiResult _result_as_mapapi)
		{
			_success = (_res == ServerApiResult.GAMEAPIRESULT_OK);
		}, data));
		if (!_success)
		{
			_ret = false;
			_dst(_ret);
			yield break;
		}
		// The result is reported before entering the map, so the caller hears of success even if
		// entering later fails.
		_dst(_ret);
		yield return CommonUtilBase.StartCoroutine(QuestUtil.EnterInstanceWorldBossMap(0L));
	}

	/// <summary>
	/// Makes the quest's own map room (special defeat kind, on special_defeat_field_no, open to
	/// graid_capacity players or to one when no capacity is set) and, when the server makes it,
	/// enters the room it lists. dst gets the make result either way.
	/// </summary>
	public static IEnumerator MakeInstanceMap(Action<ServerApiResult> dst, QuestElement _questElement)
	{
		ServerApiResult result = ServerApiResult.None;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.SpecialDefeatQuestMakeRoomStart(delegate(ServerApiResult _res, MapApiResult _map)
		{
			result = _res;
		}, _questElement.special_defeat_field_no, Mathf.Max(1, _questElement.graid_capacity), INSTANCE_MAP_TIME_LIMIT_SEC, INSTANCE_MAP_WAIT_SEC, string.Empty, string.Empty, FieldVsRule.NORMAL, 0, _questElement.quest_id, 1, 999);
		CommonUtilBase.DeleteConnectDialog();
		dst(result);
		if (result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield break;
		}
		long room_uid = 0L;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.SpecialDefeatQuestListRoomStart(delegate(long _reserve_map_uid, PvpRoomInfo[] _infoS)
		{
			room_uid = _reserve_map_uid;
		}, 0);
		CommonUtilBase.DeleteConnectDialog();
		yield return EnterInstanceMap(room_uid);
	}

	/// <summary>
	/// Makes the world boss room of the quest on its map, open to graid_capacity players; dst gets
	/// the server and map results. Entering is left to the caller (EnterInstanceWorldBossMap).
	/// </summary>
	public static IEnumerator MakeInstanceWorldBossMap(Action<ServerApiResult, MapApiResult> dst, QuestElement _questElement)
	{
		ServerApiResult result = ServerApiResult.None;
		MapApiResult map = MapApiResult.Success;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.WorldBossQuestMakeRoomStart(delegate(ServerApiResult _res, MapApiResult _map)
		{
			result = _res;
			map = _map;
		}, _questElement.defeat_field_no, Mathf.Max(1, _questElement.graid_capacity), INSTANCE_MAP_TIME_LIMIT_SEC, INSTANCE_MAP_WAIT_SEC, string.Empty, string.Empty, FieldVsRule.NORMAL, 0, _questElement.quest_id, Mathf.Max(1, _questElement.graid_min_lv), _questElement.graid_max_lv > 0 ? _questElement.graid_max_lv : 999);
		CommonUtilBase.DeleteConnectDialog();
		dst(result, map);
	}

	public static IEnumerator EnterWorldBossQuest(long _room_uid)
	{
		// A room uid of 0 means no room was given; one is looked up from the server, and whatever
		// uid it returns, even 0, is entered.
		if (_room_uid == 0L)
		{
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.WorldBossQuestListRoomStart(delegate(long _reserve_map_uid, PvpRoomInfo[] _infoS)
			{
				_room_uid = _reserve_map_uid;
			}, 0);
			CommonUtilBase.DeleteConnectDialog();
		}
		CommonApi.PvpEnterMap(_room_uid);
	}

	public static IEnumerator UpdateBag()
	{
		// Without an open quest order menu there is nothing to refresh, so no inventory request is
		// made.
		if (QuestOrderCategoryMenu.instance != null)
		{
			yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket _obj)
			{
				QuestOrderCategoryMenu.instance.Bag = _obj.inBag;
			});
		}
	}
}
