using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PaidShop
{
    public partial class PaidShopManager : MonoBehaviour
    {
        public IEnumerator ShowWindowCoroutine()
        {
            isBusy = true;
            var webViewWindow = PaidShopWebViewWindow.LoginWebShop(Module.gxo<string>(1963744753u));
            // The loop waits until the web view window has been destroyed, because a destroyed
            // Unity object tests false.
            while (webViewWindow)
                yield return null;
            CommonUtilBase.CreateConnectDialog();
            bool isCourseChanged = false;
            // The course refresh runs only outside the editor. In the editor, isCourseChanged
            // stays false and the course is never re-applied.
            if (!Application.isEditor)
            {
                yield return CommonUtilBase.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo((obj) =>
                {
                    isCourseChanged = obj;
                }, GameSystem.inst));
                // The course is re-applied only when the refresh reported a change and the player
                // is still logged in.
                if (isCourseChanged && NetManager.inst.isLogin)
                {
                    // 選び直し処理
                    yield return CommonApi.ShopCourseAffectStart(obj =>
                    {
                    });
                }
            }
            // isBusy is cleared only after the connect dialog is deleted. A coroutine stopped
            // before this point leaves isBusy true.
            CommonUtilBase.DeleteConnectDialog();
            isBusy = false;
        }

        public IEnumerator WindowCloseTask()
        {
            window.frameArea.SetTitle(StringTable.GetStringTable(StringTable.TableData.gemshop_title));
            window.frameArea.SetBackButton(PaidShopFrameArea.ButtonType.Close);
            window.frameArea.SetGemEnable(true, TorrelixSetting.Instance.GetDataOnPlatform().EnableGachaTicket);
            yield return detailWindow.CloseTask();
            detailWindow.ReleaseInfo(imageManager);
            window.interactable = true;
        }

        public IEnumerator ShowDetail(int? productId)
        {
            if (productId.HasValue)
            {
                var icon = window.GetProductIcon(productId.Value);
                // A missing icon, or one of type Cource or WebView, closes the detail window
                // first. For any other type the old info is released and the window is made
                // interactable again.
                if (!icon || icon.type == IconType.Cource || icon.type == IconType.WebView)
                {
                    yield return CloseDetailTask();
                }
                else
                {
                    detailWindow.ReleaseInfo(imageManager);
                    window.interactable = true;
                }
                // This is reached even when icon is null, so the null case depends on how the icon
                // reference behaves here.
                icon.onClick.Invoke(icon);
            }
            else
            {
                detailWindow.UpdateBounds();
            }
        }

        /// <summary>
        /// 購入結果を表示
        /// </summary>
        IEnumerator BuyGachaResult(GachaSpinData spinData, bool isContinue)
        {
            // Input stays off for the whole result sequence. It is turned back on only at the end,
            // after every set has played.
            window.interactable = false;

            string expire = spinData.expire;
            string contentExpire = spinData.contentExpire;
            System.Text.StringBuilder itemMessage = null;
            GachaSet[] setList = GachaManager.CreateSetList(spinData);
            bool isAllKeyDefault4 = true;
            // Only the first set with a nonzero spinCount decides isAllKeyDefault4; sets with
            // spinCount 0 are played later as direction only and never add to the message.
            GachaSet notUnLimitedSet = setList.ToList().Find(set => set.spinCount != 0);
            if (notUnLimitedSet != null)
            {
                foreach (var item in notUnLimitedSet.keyConfig)
                {
                    // Stays true only if every key of that set is -1 or 4, so one other key turns
                    // it off. With no such set, or an empty keyConfig, it stays true.
                    isAllKeyDefault4 &= (item == -1 || item == 4);
                }
            }

            foreach (var set in setList)
            {
                // A set with spinCount 0 only plays its direction and skips the purchase result,
                // missions and obtain window below.
                if (set.spinCount == 0)
                {
                    var info = GachaDirectingBuilder.Create(set.keyConfig, int.MinValue);
                    yield return new WaitForGachaDirection(info, info.AllKeyCount == 4 || isAllKeyDefault4);

                    continue;
                }
                int i = 0;
                for (;;)
                {
                    // The item message is built only on the first pass of each set. Later sets are
                    // joined to earlier text through CreateTrimOutput instead of starting a new
                    // builder.
                    if (i <= 0)
                    {
                        if (itemMessage != null && itemMessage.Length > 0)
                        {
                            itemMessage.Append(CommonUtilBase.CreateTrimOutput());
                        }
                        else
                        {
                            itemMessage = new System.Text.StringBuilder();
                        }

                        itemMessage.AppendLine(SetItem(set.getProduct));
                        itemMessage.Append(SetItem(set.getMedal));
                    }

                    // int.MinValue in nextFreeGachaSec is passed on as 0. The set with spinCount 0
                    // above passes int.MinValue straight through.
                    var info = GachaDirectingBuilder.Create(set.keyConfig, spinData.nextFreeGachaSec == int.MinValue ? 0 : (int)spinData.nextFreeGachaSec);

                    var purchaseInfo = new GachaPurchaseInfo
                    {
                        result = info.HasWinStamp ? GachaPurchaseInfo.PurchaseResult.SuccessFestivalEventStamp : GachaPurchaseInfo.PurchaseResult.Success,
                        spinCount = set.spinCount,
                        costDiaType = spinData.costDiaType,
                        costEventMedal = spinData.costEventMedal,
                        resultMedal = spinData.resultMedal,
                        costCrystal = spinData.costCrystal,
                        nextFreeGachaSec = spinData.nextFreeGachaSec,
                        currentFestivalStampCount = spinData.currentFestivalStampCount,
                        freeGachaExpireTime = spinData.freeGachaExpireTime,
                    };

                    var thread = MissionManager.Instance.ThreadInProcess(new Mission.ThreadGachaDone(purchaseInfo));

                    yield return new WaitForThread(thread);

                    bool completedTutorialPhase = false;
                    if (TutorialStep.Instance.IsTutorial && TutorialStep.Instance.GetActTypeStepID() == 502)
                    {
                        completedTutorialPhase = true;
                    }
                    System.Predicate<GachaSet> whereAfterList = null;
                    // At tutorial step 206 the filter keeps cut frame entries whose getProduct is
                    // false. Outside it, the filter keeps those whose getProduct is true.
                    if (TutorialStep.Instance.IsTutorial && TutorialStep.Instance.GetActTypeStepID() == 206)
                    {
                        whereAfterList = (afterSet) => afterSet.getProduct == false;
                    }
                    else
                    {
                        whereAfterList = (afterSet) => afterSet.getProduct == true;
                    }
                    GachaPurchaseInfo resultValues = GachaPurchaseInfo.ToEachValues(purchaseInfo.spinCount, purchaseInfo.result, purchaseInfo.resultMedal, expire, contentExpire, spinData.secretLabot, completedTutorialPhase, isContinue, spinData.select_cut_frame_ids.Where(whereAfterList.Invoke).ToList(), GameSystem.inst);
                    yield return CommonUtilBase.StartCoroutine(ObtainWindow.Instance.Open(resultValues, !info.IsFanfare, info.IsMovie, 0, false));

                    var detailSets = setList.ToList().FindAll(s => s.getProduct == true);
                    int selectCutFrame = 1;
                    var cutFrameSets = AvatarSelectionData.Instance.select_cut_frame_ids.ToArray();
                    if (TutorialStep.Instance.IsTutorial && TutorialStep.Instance.GetActTypeStepID() == 206)
                    {
                        // At step 206 the random offset is taken only when a third product set
                        // exists. With 5 product sets selectCutFrame falls in 1..3, since
                        // Random.Range with ints excludes its upper bound.
                        if (detailSets.ElementAtOrDefault(selectCutFrame + 1) != null)
                        {
                            selectCutFrame += UnityEngine.Random.Range(0, detailSets.Count - 2);
                        }
                    }
                    else
                    {
                        // With 3 product sets this gives 1 or 2. With 0 or 1 sets the range is
                        // empty or reversed, and selectCutFrame stays at or near 1.
                        selectCutFrame += UnityEngine.Random.Range(0, detailSets.Count - 1);
                    }

                    var resultScene = UnusedRobby.LottoResult.Instance.sceneState;
                    // The next button is shown and awaited only when this set's spinCount equals
                    // the number of sets and a result scene exists.
                    if (set.spinCount == setList.Length && resultScene != null)
                    {
                        if (TutorialStep.Instance.IsTutorialPhase(GameSystem.TutorialType.StoryActivity) && info.IsBoxGacha && TutorialStep.Instance.NowStepCheckChangeTournamentTop())
                            yield return GameSystem.inst.NextTutorialPhase(GameSystem.TutorialType.StoryActivity, true);

                        var otherButton = resultScene.Button_Next;
                        otherButton.SetActive(true);

                        if (note != null)
                            note.newMesPassing(108, true);

                        yield return resultScene.WaitNext();

                        if (note != null)
                            note.endPassing();

                        otherButton.SetActive(false);
                    }

                    TorrelixCodeManager.Instance.Update();
                    foreach (var item in spinData.secretLabot)
                    {
                        yield return AchievementProvider.SendLeagueLabotClear(item.key);
                        yield return EadLabo.Instance.NextResultAnimation();
                    }

                    ++i;

                    // The loop ends after one pass unless set.multi is true, and then after
                    // spinCount passes. Every further pass fetches a new spin, so expire,
                    // contentExpire and isContinue follow that spin.
                    if (!set.multi || i >= set.spinCount)
                    {
                        break;
                    }
                    spinData = GachaManager.CreateResultStepSPIN(true);
                    expire = spinData.expire;
                    contentExpire = spinData.contentExpire;
                    isContinue = true;
                }

            }
            window.interactable = true;
        }
    }
}
