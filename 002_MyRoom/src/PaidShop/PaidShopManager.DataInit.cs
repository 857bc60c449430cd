/*
 * Coroutines that prepare the paid shop's data, each reporting its outcome as one InitResult
 * through the resultAction callback passed to it. Init records the shop start time, runs
 * authentication when not yet logged in, takes the server time, and then loads either the player's
 * character list or the time-limited resources and the in-game gacha list built from them. The
 * private steps check maintenance, load the gem balance, read the gacha and image revisions, and
 * load the gacha and product lists. The steps with several stages stop at the first failed stage
 * and report its specific failure code. Results are kept in fields of this partial class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torrelix;

namespace PaidShop
{
    /// <summary>
    /// 有料ショップ管理
    /// </summary>
    public partial class PaidShopManager : MonoBehaviour
    {
        /// <summary>
        /// メンテ確認
        /// </summary>
        /// <param name="resultAction">Result action.</param>
        private IEnumerator CheckMaintenance(Action<InitResult> resultAction)
        {
            string error = null;
            // Starts as true, so if the callback never writes (for example after the component is
            // destroyed) the check reports Maintenance rather than Okay.
            bool isMaintenance = true;

            object req = PaidShopUtil.GetIsACShopMaintenance((isMainte, errorMsg) =>
                    {
                        // Unity's bool conversion is false once this component is destroyed, so
                        // the values are then left at their defaults.
                        if (this) {
                            isMaintenance = isMainte;
                            error = errorMsg;
                        }
                    }, this);

            yield return req;

            // The error is checked first, so a failed request reports Fail_GetMaintenance whatever
            // the maintenance flag holds.
            if (error != null) {
                resultAction(InitResult.Fail_GetMaintenance);
                yield break;
            }

            if (isMaintenance) {
                resultAction(InitResult.Maintenance);
                yield break;
            }

            resultAction(InitResult.Okay);
        }

        /// <summary>
        /// 各データの初期化 (基本チェックなし)
        /// </summary>
        /// <param name="resultAction">Result action.</param>
        public IEnumerator Init(Action<InitResult> resultAction)
        {
            // The local clock is a fallback and is replaced by the server time only if that
            // callback runs while the component is still alive.
            shopStartTime = DateTime.Now;

            // Read once, so the same value decides both whether authentication is started here and
            // whether EndAuth is called at the end.
            bool isNotAuthLogin = !NetManager.inst.isAuthLogin;

            if (isNotAuthLogin) {
                yield return NetManager.inst.StartAuth();
            }

            yield return CommonApi.GetServerTimeOnLocale((t) => {
                        if (this) {
                            this.shopStartTime = t;
                        }
                    });

            // Without prior login only the character details for the preview are fetched, and the
            // resource and gacha lists are left untouched.
            if (isNotAuthLogin) {
                yield return CommonApi.GetMyCharaDetailList((dst) => {
                            if (this) {
                                this.previewPack.playerInfo = dst;
                            }
                        });
            } else {
                TimeLimitResourceListResponsePacket response = null;

                TimeLimitResourceData timeLimitResourceData = GlobalResources.GLOBAL_RESOURCES.timeLimitResourceData;

                GameGachasData gameGachasData = GlobalResources.GLOBAL_RESOURCES.gameGachasData;

                PaidShopGameGachaData paidShopGameGachaData =
                        GlobalResources.GLOBAL_RESOURCES.paidShopGameGachaData;

                yield return CommonApi.TimeLimitResourceListGetStart(res => response = res,
                    TimeLimitResourceElement.ResourceType.PaidShop);

                // If no response arrives, both lists keep whatever they held before.
                if (response != null) {
                    // 内部ガチャデータ
                    inGameGachaList = new List<GachaDetailInfo>();

                    timeLimitResourceList = new List<TimeLimitResourcePack>();

                    for (int i = 0; i < response.m_resourceArray.Length; ++i) {
                        TimeLimitResourceListResponsePacket.ResourceData resource =
                                response.m_resourceArray[i];

                        TimeLimitResourceElement metaData = timeLimitResourceData.find(resource.masterId);

                        // A resource with no master entry is left out of timeLimitResourceList,
                        // but its id is still used to look up gachas below.
                        if (metaData != null) {
                            timeLimitResourceList.Add(new TimeLimitResourcePack(metaData, resource));
                        }

                        List<GameGachasElement> info =
                                gameGachasData.FindFromTimeLimitResourceId(resource.masterId);

                        // One resource can map to several gachas. If two gachas match and only one
                        // has a paid-shop entry, exactly one GachaDetailInfo is added.
                        for (int k = 0; k < info.Count; ++k) {
                            PaidShopGameGachaElement element = paidShopGameGachaData.find(info[k].id);

                            if (element != null) {
                                GachaDetailInfo data = new GachaDetailInfo();
                                data.SetData(new PaidShopGameGachaElementPack(element, info[k]));
                                inGameGachaList.Add(data);
                            }
                        }
                    }
                }
            }

            if (isNotAuthLogin) {
                NetManager.inst.EndAuth();
            }

            // Init has no failure path of its own and always reports Okay once its requests
            // finish.
            resultAction(InitResult.Okay);
        }

        /// <summary>
        /// gem
        /// </summary>
        /// <param name="resultAction">Result action.</param>
        private IEnumerator InitGem(Action<InitResult> resultAction)
        {
            bool result = false;
            // gemData is replaced before the request, and success comes from the third argument of
            // the UpdateCoinInfo callback.
            gemData = new GemData();
            yield return UpdateCoinInfo((gem, ticket, res) => result = res);
            if (!result) {
                resultAction(InitResult.Fail_GetGem);
                yield break;
            }

            resultAction(InitResult.Okay);
        }

        /// <summary>
        /// ガチャバージョン、画像バージョン
        /// </summary>
        /// <param name="resultAction">Result action.</param>
        private IEnumerator InitRevision(Action<InitResult> resultAction)
        {
            // ガチャバージョン
            bool isSuccess = false;
            yield return PaidShopUtil.GetShopRevision((rev, success) =>
            {
                webGachaRevision = rev;
                isSuccess = success;
            });
            if (!isSuccess) {
                resultAction(InitResult.Fail_GetGachaVersion);
                yield break;
            }

            // 画像バージョン
            isSuccess = false;
            yield return PaidShopUtil.GetShopImageRevision((rev, success) =>
            {
                imageRevision = rev;
                isSuccess = success;
            });
            if (!isSuccess) {
                resultAction(InitResult.Fail_GetImageVersion);
                yield break;
            }

            resultAction(InitResult.Okay);
        }

        /// <summary>
        /// ガチャ、商品リスト
        /// </summary>
        /// <param name="resultAction">Result action.</param>
        private IEnumerator InitShopList(Action<InitResult> resultAction)
        {
            bool result = false;
            yield return InitGachaInfo(arg1 => result = arg1);
            if (!result) {
                resultAction(InitResult.Fail_GetGachaInfo);
                yield break;
            }

            // Product info is requested only after the gacha info has succeeded.
            yield return InitItemInfo(arg1 => result = arg1);
            if (!result) {
                resultAction(InitResult.Fail_GetProductInfo);
                yield break;
            }

            resultAction(InitResult.Okay);
        }
    }
}
