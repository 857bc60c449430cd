/*
 * Coroutines that prepare the paid shop and open its detail views, reporting through callbacks or
 * by changing window state. Initialize optionally clears the image cache, WaitSysmotionLoad waits
 * on an asset bundle flag, and PaidShopBillingInit sets up billing, consumes pending receipts and
 * refreshes coin counts, stopping at the first failure with a matching InitResult. The two detail
 * tasks set the frame title and back button, block window interaction while layout and data load,
 * then start the detail window's open coroutine and restore interaction.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using System;

namespace PaidShop
{
    public partial class PaidShopManager : MonoBehaviour
    {
        public IEnumerator Initialize(System.Action<InitResult> resultAction)
        {
            // The cache root is removed recursively only when imageRefresh is set. A delete
            // failure reports Fail_DeleteCache and ends the coroutine before Okay, so the caller
            // gets one result either way.
            if (this.imageRefresh)
            {
                if (Directory.Exists(PaidShopUtil.imageCacheRootPath))
                {
                    try
                    {
                        Directory.Delete(PaidShopUtil.imageCacheRootPath, true);
                    }
                    catch (Exception ex)
                    {
                        resultAction.Invoke(InitResult.Fail_DeleteCache);
                        yield break;
                    }
                }
            }

            resultAction.Invoke(InitResult.Okay);
        }

        public IEnumerator WaitSysmotionLoad(System.Action<InitResult> resultAction)
        {
            // WaitWhile re-checks the condition each frame, so this resumes once
            // IsDoneLoadSysmotion turns true, with no timeout.
            yield return new WaitWhile(() => !SceneManager.dlAssetBundle.IsDoneLoadSysmotion);

            resultAction.Invoke(InitResult.Okay);
        }

        public IEnumerator PaidShopBillingInit(Action<InitResult> resultAction)
        {
            // Billing init is skipped when an unpaid receipt exists. On both paths the flag below
            // is set and receipts are consumed before coins are refreshed.
            if (!BillingUtil.ExistUnpaidReceipt())
            {
                bool isSuccess = false;
                var initTask = BillingUtil.InitBilling((isSuc) => { isSuccess = isSuc;}, GameSystem.inst);
                yield return initTask;

                if(!isSuccess)
                {
                    resultAction.Invoke(InitResult.Fail_InitBilling);
                    yield break;
                }
            }

            // Set before receipts are consumed, so a later Fail_GetGem still leaves it true.
            this.isBuillingInitialized = true;

            var consumeTask = ACShopWindowManager.ConsumeReceiptTask();
            yield return consumeTask;

            bool getCoinOk = false;
            yield return UpdateCoinInfo((gem, ticket, okay) => { getCoinOk = okay; });

            if(!getCoinOk)
            {
                resultAction.Invoke(InitResult.Fail_GetGem);
                yield break;
            }

            resultAction.Invoke(InitResult.Okay);
        }

        public IEnumerator InnerShopMoveTask(bool enableLoginBonus, GachaDetailInfo info)
        {
            // Only the first line of explain1 is used as the link, so "a\nb" gives "a". Text with
            // no newline is used whole.
            var link = info.explain1.Split('\n')[0];
            var loginShopTask = PaidShopWebViewWindow.LoginWebShop(link);
            this.isBusy = true;
            CommonUtilBase.CreateConnectDialog();
            // Polls one frame at a time while the login task evaluates true. The connect dialog
            // and isBusy stay up until the coin refresh also finishes.
            while (loginShopTask)
            {
                yield return null;
            }
            bool getCoinOk = false;
            yield return UpdateCoinInfo((gem, tiket, okay) => { getCoinOk = okay; });
            CommonUtilBase.DeleteConnectDialog();
            this.isBusy = false;

            if(!getCoinOk)
            {
                // The close coroutine is started, not awaited, so this task ends right away.
                this.StartCoroutine(this.InitFailCloseTask(InitResult.Fail_GetGem));
            }
        }

        public IEnumerator GachaSetDetailShowTask(bool enableLoginBonus, GachaDetailInfo info)
        {
            this.window.frameArea.SetTitle(StringTable.GetStringTable(StringTable.TableData._5861));
            this.window.frameArea.SetBackButton(PaidShopFrameArea.ButtonType.Back);

            bool isEnableGem = true;
            // Tickets show only if the platform setting allows them and at least one gacha set has
            // is_ticket_available. Gems are always shown.
            bool isEnableTicket = TorrelixSetting.Instance.GetDataOnPlatform().EnableGachaTicket &&
                                  Array.Find(info.gacha_set, (set) => { return set.is_ticket_available; }) != null;
            this.window.frameArea.SetGemEnable(isEnableGem, isEnableTicket);

            this.window.interactable = false;
            {
                // When prices switch, IsGachaOpen runs before UpdatePrice so the window shows the
                // refreshed price.
                if (info.switch_prices)
                {
                    yield return this.IsGachaOpen(info, null);
                    this.window.UpdatePrice();
                }

                this.detailWindow.UpdateLayout();

                if (info.box_flg)
                {
                    CommonUtilBase.CreateConnectDialog();
                    {
                        yield return this.GetGachaAcquired(info, null);
                    }
                    CommonUtilBase.DeleteConnectDialog();
                }

                // The open runs on its own coroutine, so SetGachaInfo and re-enabling interaction
                // happen without waiting for it.
                this.StartCoroutine(this.detailWindow.OpenTask());
                this.detailWindow.SetGachaInfo(this.imageManager, info);
            }
            this.window.interactable = true;

            yield break;
        }
        
        public IEnumerator ProductSetDetailShowTasK(bool enableLoginBonus, ProductData info)
        {
            this.window.frameArea.SetTitle(StringTable.GetStringTable(StringTable.TableData._5861));
            this.window.frameArea.SetBackButton(PaidShopFrameArea.ButtonType.Back);

            this.window.interactable = false;
            {
                // Waits one frame before layout. Products always show gems but never tickets.
                yield return null;
                this.detailWindow.UpdateLayout();
                this.detailWindow.SetProductInfo(this.imageManager, info);
                this.window.frameArea.SetGemEnable(true, false);
                this.StartCoroutine(this.detailWindow.OpenTask());
            }
            this.window.interactable = true;
        }
    }
}
