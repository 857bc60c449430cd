using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CommonUtil : CommonApiBase
{
	
	/// <summary>
	/// Starts one coroutine per weapon, armor or jewel item, then polls once per frame until the
	/// two dictionaries together hold as many entries as requests were started. On success it calls
	/// dst with both dictionaries; if the user cancels, it calls cancel instead.
	/// </summary>
	public static IEnumerator GetItemUniqueInfo(List<InventoryListResponsePacket.Bag> itemList, MonoBehaviour coroutineObj, System.Action<CompactDictionary<long,CommonUtilBase.WeaponUniqueInfos>,CompactDictionary<long,CommonUtilBase.ClothUniqueInfos>> dst, Action cancel)
	{
		// Counts only the requests actually started. Items that are neither weapons nor armor or
		// jewels are skipped and not counted.
		int serverInfoNum = 0;
		var wepDic = new CompactDictionary<long,CommonUtilBase.WeaponUniqueInfos>();
		var clothDic = new CompactDictionary<long,CommonUtilBase.ClothUniqueInfos>();
		foreach(var item in itemList)
		{
			var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			if(itemElement.isWeapon)
			{
				coroutineObj.StartCoroutine(GetWeaponUniqueInfo(item,uniqueInfo =>
				{
					CommonUtilBase.WeaponUniqueInfos info = new CommonUtilBase.WeaponUniqueInfos();
					// Only the first info received for a given uid is stored.
					if(!wepDic.TryGetValue(uniqueInfo.uid,out info))
					{
						wepDic.Add(uniqueInfo.uid,uniqueInfo);
					}
				}));
				++serverInfoNum;
			}
			else if( itemElement.isArmor || itemElement.isJewel)
			{
				coroutineObj.StartCoroutine(GetClothUniqueInfo(item,uniqueInfo =>
				{
				CommonUtilBase.ClothUniqueInfos info = new CommonUtilBase.ClothUniqueInfos();
				if(!clothDic.TryGetValue(uniqueInfo.uid,out info))
				{
					clothDic.Add(uniqueInfo.uid,uniqueInfo);
				}
				}));
				++serverInfoNum;
			}
		}
		// The first prompt appears once 15 seconds have passed. Choosing yes at time t raises
		// waitTime to 30 and sets limit_time to t + 30.
		var waitTime = 15.0f;
		var addTime = 15.0f;
		var limit_time = Time.time + waitTime;
		YesNoExec yesNo = null;
		OkWindowExec okw = null;
		bool isCancel = false;

		while(serverInfoNum > wepDic.Count + clothDic.Count)
		{
			// The yesNo check means the wait prompt is created only once, because yesNo is never
			// set back to null.
			if(limit_time < Time.time && yesNo == null)
			{
				yesNo = YesNoExec.Create((bool res) =>
				{
					if(res)
					{
						waitTime += addTime;
						limit_time = waitTime + Time.time;
						// After a retry, this window stays open. Its single button, relabelled as
						// cancel, ends the wait through isCancel.
						okw = OkWindowExec.Create((bool okRes) =>
						{
							isCancel = true;
							return;
						},StringTable.GetStringTable(StringTable.TableData.request_timeout), StringTable.GetStringTable(StringTable.TableData.retry));
						okw.transform.SetLocalPosZ(-599);
						okw.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.cancel));
					}
					else
					{
						isCancel = true;
					}
				},StringTable.GetStringTable(StringTable.TableData.wait_connection), StringTable.GetStringTable(StringTable.TableData.wait_connection_confirm));
				yesNo.transform.SetLocalPosZ(-599);
				if(ConnectingDialogBase.Inst != null)
				{
					ConnectingDialogBase.Inst.transform.SetLocalPosY(225);
				}
			}
			// On cancel, the cancel callback runs and the coroutine ends without calling dst.
			if(isCancel)
			{
				cancel();
				yield break;
			}
			yield return null;
		}
		// Once every reply is in, a timeout prompt or cancel window still open is closed.
		if(yesNo != null)
		{
			GameObject.Destroy(yesNo.gameObject);
		}
		if(okw != null)
		{
			GameObject.Destroy(okw.gameObject);
		}
		dst(wepDic,clothDic);
	}

	/// <summary>
	/// Gets the item unique info.
	/// </summary>
	/// <param name="item_unique_ids">Unique identifier.</param>
	/// <param name="dst">Dst.</param>
	public static void GetFullItemUniqueInfo( long[] item_unique_ids, System.Action<FullItemInfo[]> dst)
	{
		// Fetches the full item list and matches each requested uid at the same index. A uid that
		// is not found leaves its slot at the default FullItemInfo.
		PlayerInventoryCommunicator.RequestFullItemListTask(false, false, false, response =>
		{
			FullItemInfo[] full_item_info = new FullItemInfo[item_unique_ids.Length];

			for(int i = full_item_info.Length - 1; i >= 0; i--)
			{
				var info = response.find_by_uid( item_unique_ids[i] );
				if(info.HasValue) full_item_info[i] = info.Value;
			}

			dst(full_item_info);
		});
	}

	/// <summary>
	/// 所レア強化の確認ウィンドウが閉じられた際のコールバックを設定する。
	/// </summary>
	/// <param name="is_hide_parent_window">ウィンドウが閉じられた際に親画面を再表示するかどうか</param>
	/// <param name="dst">ウィンドウが閉じられた際のコールバック</param>
	public static bool OverWriteUpdateValuableItemWindow(bool is_hide_parent_window, GameObject game_object ,System.Action<ValuableItemConfirmationResult> dst)
	{
		// Registers a one-time close callback. When is_hide_parent_window is true, game_object is
		// reactivated before the result is passed on.
		WindowData.UpdateValuableItem.SetOneTimeCallbackOnceClosed( result =>
		{
			if(is_hide_parent_window)
			{
				game_object.SetActive(true);
			}
			dst(result);
		});
		// The method returns true after registering the callback.
		return true;
	}

}
