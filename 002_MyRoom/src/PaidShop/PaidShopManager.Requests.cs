/*
 * Coroutines for the paid shop screen that fetch products, gacha prize and sale status, and
 * time-limit resources through PaidShopUtil and CommonApi, then write the results into manager
 * fields or the passed GachaDetailInfo. Each one follows the same pattern: it starts a request
 * whose callback stores data in a captured local, yields on the returned work, and then reports to
 * the caller's callback once the request has finished. AddGem instead waits on a yes/no dialog and
 * may then continue into LoginWebView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torrelix;

namespace PaidShop
{
    /// <summary>
    /// PaidShopManager
    /// </summary>
    public partial class PaidShopManager : MonoBehaviour
    {
        /// <summary>
        /// Get products async
        /// </summary>
		IEnumerator GetProduct(Action<bool> dst)
        {
            // Stays false unless the callback reports success, so dst receives false when the
            // request fails.
            bool get_res = false;
            var work = PaidShopUtil.GetProduct((List<ProductData> arg1, bool arg2) => {

                get_res = arg2;
                if (arg2 == true && arg1 != null)
                {
                    // Replaced only on success with a non-null list, so a failed fetch keeps the
                    // previous products.
                    productDatas = arg1;
                }

            }, this);

            yield return work;

            dst(get_res);

            yield break;
        }

        /// <summary>
        /// Get acquired gacha products
        /// </summary>
		IEnumerator GetGachaAcquired(GachaDetailInfo info, Action<int> dst)
        {
            // Counts prize ids found in the acquired list, so an id listed there twice adds two.
            int closeCount = 0;

            //reset prize list
            if (info.gacha_prize == null || info.gacha_prize_count > info.gacha_prize.Length)
            {
                // Reloads the prizes when none are loaded or the expected count exceeds the loaded
                // array. The callback assigns the list whatever res is, which is why the status
                // callback checks gacha_prize for null.
                yield return PaidShopUtil.GetGachaPrizeList((GachaPrize[] list, bool res) => { info.gacha_prize = list; }, info.gacha_id, 0, true, this);
            }

            //get sale status
            var work = PaidShopUtil.GetGachaSaleStatus((GachaSaleStatus arg1, bool arg2) => {
                if (arg2 == true)
                {
                    if (info != null && info.gacha_id == arg1.gacha_id && info.gacha_prize != null)
                    {
                        for (int i = 0; i < info.gacha_prize.Length; i++)
                        {
                            //close acquired
                            if (arg1.acquired_gacha_prize != null)
                            {
                                for (int k = 0; k < arg1.acquired_gacha_prize.Length; k++)
                                {
                                    // An acquired prize is marked closed by zeroing its stack.
                                    if (info.gacha_prize[i].prize_id == arg1.acquired_gacha_prize[k])
                                    {
                                        closeCount++;
                                        info.gacha_prize[i].stack = 0;
                                    }
                                }
                            }

                            //copy stock
                            if (arg1.gacha_prize != null)
                            {
                                for (int s = 0; s < arg1.gacha_prize.Length; s++)
                                {
                                    // Uses gacha_prize and gacha_prize_stock as parallel arrays.
                                    // This runs after the acquired check, so if prize 7 is
                                    // acquired and also listed with stock 3, its stack ends at 3
                                    // while closeCount was still incremented.
                                    if (info.gacha_prize[i].prize_id == arg1.gacha_prize[s])
                                    {
                                        info.gacha_prize[i].stack = arg1.gacha_prize_stock[s];
                                    }
                                }
                            }
                        }
                    }
                }
            }, info.gacha_id, this);
            yield return work;

            // dst receives 0 when the status request fails or returns a different gacha id.
            if (dst != null) { dst(closeCount); }

            yield break;
        }


        /// <summary>
        /// Check whether the gacha is open
        /// </summary>
		IEnumerator IsGachaOpen(GachaDetailInfo info, Action<bool> dst)
        {
            bool result = false;

            //get sale status
            yield return PaidShopUtil.GetGachaSaleStatus((GachaSaleStatus arg1, bool arg2) => {
                // Reports only whether the request succeeded. The fields are copied only when the
                // returned gacha id matches.
                result = arg2;
                if (arg2 == true)
                {
                    if (info.gacha_id == arg1.gacha_id)
                    {
                        info.gacha_set = arg1.gacha_set;
                        info.free_remaining = arg1.free_remaining;
                    }
                }
            }, info.gacha_id, this);

            if (dst != null) { dst(result); }
            yield break;
        }


        IEnumerator GetLeakedTimeLimitResources(Action<bool> dst)
        {
            // A no-op callback lets the later steps call dst without null checks.
            if (dst == null) { dst = (bool result) => { }; }

            // Without a local list there is nothing to refresh, so the result is false.
            if (timeLimitResourceList == null)
            {
                dst(false);
                yield break;
            }

            //get remaining time
            TimeLimitResourceListResponsePacket response = null;
            Coroutine work;
            work = CommonApi.TimeLimitResourceListGetStart((res) => {
                response = res;
            }, TimeLimitResourceElement.ResourceType.PaidShop);
            yield return work;

            if (response == null)
            {
                dst(false);
                yield break;
            }

            for (int i = 0; i < response.m_resourceArray.Length; i++)
            {
                var packet = response.m_resourceArray[i];
                // Matches entries by masterId. Server entries with no local match are ignored, and
                // local entries missing from the response keep their old packet.
                var data = this.timeLimitResourceList.Find(check => check.packet.masterId == packet.masterId);
                if (data != null)
                {
                    data.packet = packet;
                }
            }

            dst(true);
            yield break;
        }

        IEnumerator AddGem()
        {
            isBusy = true;

            bool addGemRes = false;
            var dialog = UGUI.YesNoDialog.Create(
                (res) => { addGemRes = res; },
                StringTable.GetStringTable(StringTable.TableData.STORY_CONFIRM),
                StringTable.GetStringTable(StringTable.TableData.STORY_CONFIRM_INFO),
                UGUI.DialogBase.BackgroundType.YESNO);
            // Unity's bool conversion on the dialog object keeps this waiting until the dialog is
            // destroyed.
            yield return new WaitWhile(() => dialog);

            // Clears busy before LoginWebView runs, so that task is not covered by this flag.
            isBusy = false;

            //add gem
            if (addGemRes)
            {
                // Runs only when the player answered yes.
                yield return LoginWebView();
            }

            yield break;
        }
    }
}
