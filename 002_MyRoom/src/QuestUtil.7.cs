using System;
using System.Collections;
using UnityEngine;

public sealed partial class QuestUtil : QuestUtilBase
{
	public static IEnumerator CheckGuerrillaRaidQuest(int quest_id, Action<bool> _dst)
	{
		bool _ret = false;
		QuestElement data = GlobalResources.GLOBAL_RESOURCES.questData.find(quest_id);
		if (data == null || !data.isGuerrillaRaidQuest || data.isGuerrillaRaidLimitQuest)
		{
			_dst(_ret);
			yield break;
		}
		// API_ERROR_RELIEVE counts as accepted alongside API_OK, so the boss map is still created
		// when the server answers with that code.
		yield return CommonApi.QuestAcceptStart(delegate(int _res)
		{
			ServerApiResult serverApiResult = (ServerApiResult)_res;
			_ret = (serverApiResult == ServerApiResult.GAMEAPIRESULT_OK || serverApiResult == ServerApiResult.API_ERROR_RELIEVE);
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

	public static IEnumerator EnterWorldBossQuest(long _room_uid)
	{
		// A room uid of 0 means no room was given; one is looked up from the server, and whatever
		// uid it returns, even 0, is entered.
		if (_room_uid == 0L)
		{
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.WorldBossQuestListRoomStart(delegate(long arg1, PvpRoomInfo[] arg2)
			{
				_room_uid = arg1;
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
