/*
 * Coroutines on the network manager for reconnecting to a channel, fixing the home field at login,
 * the death return-or-revive dialog, and draining queued async work. ReturnHomePointDialog waits
 * for login and shop or my-page loading to finish. It gathers revival items when the field allows
 * revival, shows the choice dialog, then sends the matching dead-return request. The
 * returnHomeDialog field and the login and loading flags are shared between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
    /// <summary>
    /// パブリックチャンネルへ接続
    /// </summary>
    private IEnumerator ChannelChangeInternal(int in_ChannelNo)
    {
        // An open return-home dialog is destroyed before the socket closes and login is retried on
        // the given channel.
        if (returnHomeDialog != null)
        {
            DestroyImmediate(returnHomeDialog.gameObject, allowDestroyingAssets: true);
            returnHomeDialog = null;
        }
        CloseSocket();
        yield return StartLogin(null, in_RetryLogin: true, in_ChannelNo);
    }

    public IEnumerator SetHomeWhenLogin(Action result)
    {
        yield return CommonApi.GetHomeInfoStart(delegate (int mapNo, int entranceNo)
        {
            homeFieldNo = mapNo;
        });
        // With no home (map number zero or below), the system lobby becomes home; the change
        // request is not awaited and homeFieldNo is set locally at once.
        if (homeFieldNo <= 0)
        {
            CommonApi.ChangeHomeStart(delegate
            {
            }, FieldSpecialInfo.SystemFieldLoby.fieldId, 1);
            homeFieldNo = FieldSpecialInfo.SystemFieldLoby.fieldId;
        }
        result();
    }

    public IEnumerator ReturnHomePointDialog()
    {
        if (returnHomeDialog != null)
        {
            DestroyImmediate(returnHomeDialog.gameObject, allowDestroyingAssets: true);
            returnHomeDialog = null;
        }
        if (isLoginProgress)
        {
            yield return new WaitUntil(() => !isLoginProgress);
        }
        if (isAcShopReading || isMypageReading)
        {
            yield return new WaitUntil(() => !isAcShopReading && !isMypageReading);
        }
        // Ends without a dialog if the wait finished while logged out.
        if (!isLogin)
        {
            yield break;
        }
        List<InventoryListResponsePacket.Bag> revivalItems = new List<InventoryListResponsePacket.Bag>();
        InventoryListResponsePacket.Bag? defaultSelectBag = null;
        FieldElement findFieldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(inst.channelFieldNo);
        // Revival items are looked up only on non-PvP revivable fields; elsewhere the dialog gets
        // an empty array and a null default.
        if (!CheckPvPField(inst.channelFieldNo) && findFieldEle.is_revive)
        {
            yield return ExchangePacket(delegate (InventoryListResponsePacket res)
            {
                if (res != null)
                {
                    ItemElement itemEle = null;
                    foreach (InventoryListResponsePacket.Bag bag in res.inBag)
                    {
                        ItemElement itemEle2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
                        if (itemEle2 != null && itemEle2.itemsubKind == 24)
                        {
                            revivalItems.Add(bag);
                            // Picks the lowest-level revival item as default: levels 3, 1, 2
                            // select the level-1 bag, and on equal levels the first found stays.
                            if (itemEle == null || itemEle.itemLv > itemEle2.itemLv)
                            {
                                itemEle = itemEle2;
                                defaultSelectBag = bag;
                            }
                        }
                    }
                }
            }, new InventoryListRequestPacket());
        }
        ReturnType? type = null;
        yield return ShowReturnHomeOrRevivalDialog(delegate (ReturnType? res)
        {
            type = res;
        }, revivalItems.ToArray(), defaultSelectBag);
        // true asks for a return and false for a revive; a null choice sends nothing.
        if (type == ReturnType.Return)
        {
            yield return CommonApi.DoDeadReturnStart(delegate (ServerApiResult respons)
            {
            }, true);
        }
        else if (type == ReturnType.Revive)
        {
            yield return CommonApi.DoDeadReturnStart(delegate (ServerApiResult respons)
            {
            }, false);
        }
        else if (type == ReturnType.Retry)
        {
            yield return null;
            StartCoroutine(StartReturnHomePointDialogInternal());
        }
    }

    public IEnumerator ProcessAsyncRequests()
    {
        // Each queued coroutine finishes before the next is dequeued, so they run in order,
        // including ones queued meanwhile.
        while (asyncProcessOrderQueue.Count > 0)
        {
            IEnumerator item = asyncProcessOrderQueue.Dequeue();
            yield return StartCoroutine(item);
        }
        isDuringAsyncProcessing = false;
    }
}
