/*
 * Helpers of the network manager that chain server requests and apply their results to the field:
 * avatar dressing from equipment and inventory, a timed damage guard, a PvP start timer, and a
 * siege fort ownership check. Each coroutine yields on one request before it uses that result in
 * the next step, so the methods must run as coroutines. Retry bookkeeping reads the class fields
 * charaInfoRequestList and opcInfoReqRetryWaitList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

public partial class NetManager : MonoBehaviour
{
	IEnumerator EquipListInitTask(FieldPlayerController fieldPlayerCtrl)
	{
		EquipListResponsePacket eq_res = null;
		yield return NetManager.inst.ExchangePacket(
			(EquipListResponsePacket obj) => eq_res = obj,
			new EquipListRequestPacket()
		);
		// Starts as an empty array, so avatar setup still gets a non-null bag list if the
		// inventory callback never sets it.
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		yield return CommonApi.GetInventoryItemListStart(
			(InventoryListResponsePacket obj) => bags = obj.inBag
		);
		//レスポンスで帰ってきた装備アイテムの情報を元に着せ替えを行う
		yield return AvatarUtil.SetAvatarTask(fieldPlayerCtrl, eq_res, bags);
	}

	IEnumerator FieldPlayerControllerCoroutineTask(float time)
	{
		// The flag stays set for the given number of seconds and is cleared when the wait ends.
		isDamageAnnul = true;
		yield return new WaitForSeconds(time);
		isDamageAnnul = false;
	}

	private void ChrStatResFunc(ChrStatResponsePacket res)
	{
		playerCtrl.SetHpRate(res.inHP, res.inMaxHP);
	}

	private void SetBuffinfo(CharSpecialBonusInfo buffInfo)
	{
		playerCtrl.SetLoginBornusBuf(buffInfo);
	}

	int RetryNumFor(CharaInfoPlayerType type)
	{
		// Counts the pending requests of one player type, for example two entries of that type
		// give 2.
		int result = 0;
		charaInfoRequestList.ForEach(item =>
		{
			if (item.playerType == type)
			{
				result++;
			}
		});
		return result;
	}

	CharaInfoRequest? FindByFromSeatIdRetryState(SeatNo seatId)
	{
		int idx = charaInfoRequestList.FindIndex(item => item.seatId == seatId);
		// Gives the first entry for the seat, or null when no entry matches.
		return charaInfoRequestList.Count > 0 && idx >= 0 ? (CharaInfoRequest?)charaInfoRequestList[idx] : null;
	}

	public void RemoveRetrySeatId(SeatNo seatId)
	{
		// FindIndex returns -1 for an absent seat, and RemoveAt then throws, so the seat must be
		// in the wait list.
		opcInfoReqRetryWaitList.RemoveAt(opcInfoReqRetryWaitList.FindIndex((ChrInfoRetryWait item) => item.seatId == seatId));
	}

	IEnumerator Exit2TitleTask(string _title)
	{
		// The log is sent only while logged in, inside a StartAuth and EndAuth pair.
		if (isLogin)
		{
			yield return StartAuth();
			CommonApi.SendClientLog("TITLE Back" + _title + " for UnityVer:" + Application.platform.ToString() + " deviceModel:" + SystemInfo.deviceModel + " tableLang:" + StringTable.languageType.ToString());
			EndAuth();
		}
	}

	//フリーキャストくんに位置を与える
	void SetFreeCastPosition(FieldPlayerController arg1, SiegeObjectElement wvwEle)
	{
		arg1.transform.position = new Vector3(wvwEle.pos.x, wvwEle.pos.y, wvwEle.pos.z);
		arg1.siegeObjectID = wvwEle.id;
	}

	//イベントへの参加的なやつ
	void SetFreeCastEvent(FieldPlayerController arg1, Vector3 pos, int raid_uid)
	{
		arg1.transform.position = new Vector3(pos.x, pos.y, pos.z);
		arg1.userRaidUID = raid_uid;
		arg1.userRaidRewardAutoDelete = true;
	}

	//スイッチアクション
	private void ActionSwitch(int id)
	{
		// Once the action is built, it is registered under the id and that id's action-start state
		// is cleared.
		SwitchActionFactory.AddAction(delegate (ISwitchAction result)
		{
			SceneManager.switchConditionManager.AddAction(id, result);
			SceneManager.switchConditionManager.ClearActionInActionStart(id);
		}, id);
	}

	//ギルドフィールドイベントルームへ行くやつ
	void GuildEventChange(int guild_room_map_no)
	{
		CommonApi.MapChange(guild_room_map_no, 0);
	}

	IEnumerator PvpStartTimerTask()
	{
		long id = 0;
		int time = 0;
		yield return CommonApi.PvpListRoomStart((long roomId, PvpRoomInfo[] rooms) => id = roomId);
		// A room id of 0 means no room was found, so no timer is made.
		if (id == 0)
		{
			yield break;
		}
		yield return CommonApi.PvpGetRoomDetailStart((PvpRoomDetailInfo? res) =>
		{
			if (!res.HasValue)
			{
				return;
			}
			time = res.Value.waitTime_sec;
		}, id);
		UnityEngine.Object prefab = Resources.Load("");
		// A timer is created and initialised only when none exists, so a running timer is left
		// alone.
		if (!PvStartTimer.inst)
		{
			UnityEngine.Object.Instantiate(prefab);
			PvStartTimer.inst.Init(time, id);
		}
	}

	IEnumerator CheckSiegeFortOwnerTask(Action<bool> dest)
	{
		if (dest == null)
		{
			// A no-op callback lets the later calls skip null checks.
			dest = (bool res) => { };
		}
		SiegeFortsElement siegeFortsElement = GlobalResources.GLOBAL_RESOURCES.siegeFortsData.FindFort(channelFieldNo);
		if (siegeFortsElement == null)
		{
			// A field with no fort, or a fort missing from the server list, counts as owned.
			dest(true);
			yield break;
		}
		SiegeFortSimpleInfo? fortInfo = null;
		yield return CommonApi.FortInfoListingStart((SiegeFortSimpleInfo[] res) =>
		{
			int idx = Array.FindIndex(res, item => item.fort_no == siegeFortsElement.fort_no);
			if (idx >= 0)
			{
				fortInfo = res[idx];
			}
		});
		if (!fortInfo.HasValue)
		{
			dest(true);
			yield break;
		}
		int alliNo = 0;
		yield return CommonApi.SiegeGetAllianceInfo((AllianceData arg1) => alliNo = arg1.alli_no, 0);
		// Having no alliance gives false, the owning alliance gives true, and any other alliance
		// shows a dialog and gives false when it closes.
		if (alliNo <= 0)
		{
			dest(false);
		}
		else if (alliNo == fortInfo.Value.owner_allience_no)
		{
			dest(true);
		}
		else
		{
			OkWindowExec.Create(
				_ => dest(false),
				StringTable.GetStringTable(StringTable.TableData.TableData03543),
				string.Format(StringTable.GetStringTable(StringTable.TableData.TableData03544), siegeFortsElement.fort_name)
			);
		}
	}
}
