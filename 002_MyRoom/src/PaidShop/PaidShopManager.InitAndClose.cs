/*
 * Builds and tears down the in-game paid shop. Init runs a fixed chain of setup coroutines one
 * after another, each reporting an InitResult through a callback, while a loading gauge shows
 * progress. The first result that is not Okay stops the chain and hands over to InitFailCloseTask,
 * which closes billing, shows an error dialog and then calls Close. When every step succeeds, the
 * shop window, detail window and gacha direction are built from the data the steps filled in, and
 * events are registered. Close saves the gacha list with its revisions to the XML cache that
 * InitGachaInfo reads on the next open, destroys what was created and reports back to the caller.
 */
namespace PaidShop
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    using UGUI;
    /// <summary>
    /// ゲーム内課金ウィンドウの制御を行います
    /// </summary>
    public partial class PaidShopManager : MonoBehaviour
    {
        #region Public Methods
        /// <summary>
        /// ゲーム内課金ウィンドウの初期化を行います
        /// </summary>
        public IEnumerator Init()
        {
            // ローディングゲージの作成.
            this.loadingGauge = UGUI.LoadingWindow.Create();

            // 一般ロード中・・・
            this.loadingGauge.ChangeACShopLoadMode();

            //初期化処理(物によってはロードが走る)
            var initTaskList
                = new List<Func<Action<InitResult>, IEnumerator>>();

            // The steps run in this order, and later steps and the window setup read fields that
            // earlier steps fill in, such as gemData, shopData and productDatas.
            initTaskList.Add(this.StartTask_CreateDirectory);
            initTaskList.Add(this.CheckMaintenance);
            // This is the Init overload that takes a result callback, chosen by the delegate type,
            // not this parameterless coroutine.
            initTaskList.Add(this.Init);
            initTaskList.Add(this.InitGem);
            initTaskList.Add(this.InitRevision);
            initTaskList.Add(this.InitShopList);
            initTaskList.Add(this.Initialize);
            initTaskList.Add(this.WaitSysmotionLoad);
            initTaskList.Add(this.PaidShopBillingInit);

            var progCnt = 0;

            while (progCnt < initTaskList.Count)
            {
                // パーセント表示を更新する
                var percent = (float)progCnt / initTaskList.Count;
                // Progress is set before each step runs. With nine steps, the third step (progCnt
                // 2) shows 2/9, about 0.22, and 1 is only reached after the loop.
                this.loadingGauge.SetMainProgress(percent);

                // Starts as Fail, so a step that ends without calling its callback counts as a
                // failure.
                var initResult = InitResult.Fail;

                // 課金ウィンドウセンテンスを開始する
                yield return initTaskList[progCnt](
                    res => initResult = res
                );

                // 行う処理に失敗した場合、抜ける
                if (initResult != InitResult.Okay)
                {
                    // The failure close runs as its own coroutine, and the gauge is left in place
                    // for Close to destroy.
                    this.StartCoroutine(this.InitFailCloseTask(initResult));

                    yield break;
                }

                ++progCnt;
            }

            this.loadingGauge.SetMainProgress(1f);

            // One frame passes with the full gauge shown before it is destroyed.
            yield return null;

            Destroy(this.loadingGauge.gameObject);

            //課金ウィンドウオブジェクトを生成
            this.window = PaidShopWindow.Create();

            //全てのタスクが完了した場合にウィンドウを開く
            this.window.frameArea.SetTitle(
                StringTable.GetStringTable(
                    StringTable.TableData.SHOP_WINDOW_TITLE
                )
            );
            this.window.frameArea.SetBackButton(
                PaidShopFrameArea.ButtonType.Close
            );
            //前半がガチャチケ対応用
            this.window.frameArea.SetGem(
                this.gemData.gem,
                this.gemData.ticket
            );
            //ゲーム内課金ウィンドウに項目をセット
            this.window.frameArea.SetGemEnable(
                true,
                TorrelixSetting.Instance.GetDataOnPlatform().EnableGachaTicket
            );
            // The loading indicator follows whatever image loading is still running when the
            // window opens.
            this.window.frameArea.SetLoadingState(
                this.imageManager.isLoading
            );
            this.window.SetInfo(
                this.imageManager,
                this.shopData.gachaList,
                this.productDatas,
                this.inGameGachaList,
                this.freeGachaRemainData
            );

            // Waits one frame after SetInfo before the first page is shown.
            yield return null;

            // The default category's page must be shown before SelectProduct below can pick an
            // item on it.
            this.window.SwitchPage(this.defaultCategory, true);
            this.detailWindow = PaidShopDetailWindow.Create(
                this.window.detailArea.transform,
                this.previewPack
            );
            // The lambda reads isBusy each time it is called, so the detail window sees the
            // manager's current state rather than a copy.
            this.detailWindow.isManagerBusy = new Func<bool>(() =>
            {
                return this.isBusy;
            });

            // The detail window starts hidden.
            this.detailWindow.gameObject.SetActive(false);

            // The direction gets the shop window's canvas group.
            this.direction = GachaDirection.GachaDirection.Create(
                this.gemData,
                this.previewPack,
                new CanvasGroup[] { this.window.CanvasGroup() }
            );
            this.direction.isManagerBusy = new Func<bool>(() =>
            {
                return this.isBusy;
            });

            // The events are registered once the list, the detail window and the direction exist
            // (RegistEvent registers only the windows that exist).
            this.RegistEvent();
            // 特定商品を指定していたら、表示
            // (once its page is shown and the icons' selection is registered)
            if (this.defaultProductId != null)
            {
                // defaultProductId is nullable and is only used when set.
                this.window.SelectProduct((int)this.defaultProductId);
            }
            // Resource preloading runs as a separate coroutine, so Init finishes without waiting
            // for it.
            this.StartCoroutine(this.direction.StartPreloadResource());
        }

        public IEnumerator InitGachaInfo(Action<bool> dst)
        {
            // The saved list is used again while its revision matches the server's; otherwise the
            // list is fetched anew. Images are refreshed when the image revision changed.
            this.shopData = CommonUtilBase.LoadFromXml<ShopData>(PaidShopUtil.gachaInfoDatasCachePath);
            // Images need refreshing when there is no cache or the cached image revision differs
            // from the current one.
            this.imageRefresh = this.shopData == null || this.shopData.imageRevision != this.imageRevision;

            // The cache is replaced when it is missing, holds no list, or its data revision
            // differs from the server revision.
            if (this.shopData == null || this.shopData.gachaList == null || this.shopData.dataRevision != this.webGachaRevision)
            {
                bool isSuccess = false;
                List<GachaDetailInfo> list = null;
                yield return PaidShopUtil.GetGachaDetailList((res, ok) =>
                {
                    list = res;
                    isSuccess = ok;
                }, string.Empty, string.Empty, 0, this);

                // On a failed fetch the result is false and the free-play count is not rebuilt.
                if (!isSuccess || list == null)
                {
                    dst(false);
                    yield break;
                }

                this.shopData = new ShopData();
                this.shopData.gachaList = list;
            }

            // Gachas whose sale has ended by the shop's start time are dropped.
            this.shopData.UpdateByPurchaseEndDate(this.shopStartTime);

            // 無料ガチャの残り回数
            int freeRemain = 0;
            // Free plays are summed over all remaining gachas. For example, lists with 1 and 2
            // remaining give 3, which Close later checks to decide whether the free-gacha menu
            // icon stays.
            foreach (var info in this.shopData.gachaList)
            {
                freeRemain += info.free_remaining;
            }
            this.freeGachaRemainData = new FreeGachaRemainData(freeRemain);

            // dst is called without a null check, so callers must pass one.
            dst(true);
        }

        public IEnumerator InitItemInfo(Action<bool> dst)
        {
            bool result = false;
            yield return this.GetProduct(res => result = res);

            // Unlike InitGachaInfo, the callback here is optional.
            if (dst != null) { dst(result); }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// キャッシュ用のディレクトリを作成します
        /// </summary>
        /// <param name="resultAction">処理結果を返すコールバック</param>
        IEnumerator StartTask_CreateDirectory(Action<InitResult> resultAction)
        {
            // The result starts as the directory failure, so only a completed try body reports
            // Okay.
            var result = InitResult.Fail_CreateDirectory;

            try
            {
                var path = Path.GetDirectoryName(PaidShopUtil.gachaInfoDatasCachePath);

                // File.Exists is false for a directory, so this branch runs whenever the path is
                // not a file. Directory.CreateDirectory does nothing for a directory that already
                // exists.
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                result = InitResult.Okay;
            }
            catch
            {
                // Any exception from the path lookup or the directory creation becomes this
                // result.
                result = InitResult.Fail_CreateDirectory;
            }

            resultAction(result);

            // The step completes in the same frame it starts.
            yield break;
        }

        /// <summary>
        /// ヘルプを開く処理を行います
        /// </summary>
        /// <returns></returns>
        private IEnumerator HelpTask()
        {
            // The help window opens one frame after the request.
            yield return null;
            //ヘルプを開く処理
            var helpView = PaidShopWebViewWindow.CreateAndOpenWebView(PaidShopUtil.GetHelpUrl(this.window.currentCategory));
            // A destroyed window tests false, so this waits until the help is closed.
            yield return new WaitWhile(() => helpView);
        }

        /// <summary>
        /// ゲーム内ガチャウィンドウを閉じます
        /// </summary>
        private IEnumerator CloseTask()
        {
            try
            {
                // Close sits in finally, so it still runs if this iterator is disposed before the
                // billing close finishes.
                yield return StartCoroutine(CloseBillingTask());
            }
            finally
            {
                this.Close();
            }
        }

        private IEnumerator InitFailCloseTask(InitResult reason)
        {
            var message = string.Empty;

            yield return StartCoroutine(CloseBillingTask());

            // Maintenance has its own text; every failing step shows the failure text.
            switch (reason)
            {
                // Every reason other than Maintenance falls to the failure text, including
                // Fail_CreateDirectory through the default label.
                case InitResult.Maintenance:
                    message = StringTable.GetStringTable(
                        StringTable.TableData.MNB_WEB_SHOP_MAINTENANCE_WAIT
                    );
                    break;
                default:
                case InitResult.Fail:
                    message = StringTable.GetStringTable(
                        StringTable.TableData.SHOP_INIT_FAIL
                    );
                    break;
                case InitResult.Fail_WebState:
                    message = StringTable.GetStringTable(
                        StringTable.TableData.SHOP_INIT_FAIL
                    );
                    break;
                case InitResult.Fail_GetImage:
                    message = StringTable.GetStringTable(
                        StringTable.TableData.SHOP_INIT_FAIL
                    );
                    break;
            }
            var dialog = OkDialog.Create(null,
                StringTable.GetStringTable(StringTable.TableData.SHOP_WINDOW_TITLE),
                message
            );
            // The shop is closed once the player has closed the dialog.
            yield return new WaitWhile(() => dialog);
            // Close runs after a failed init too, so the cache save and object cleanup below must
            // cope with objects that were never created.
            this.Close();
        }

        /// <summary>
        /// 課金ウィンドウを閉じる時の処理を行います
        /// </summary>
        private void Close()
        {
            // The free-gacha menu icon is removed only when the free-play data was built and
            // reports nothing left.
            if (this.freeGachaRemainData != null)
            {
                if (this.freeGachaRemainData.isRemaining == false)
                {
                    MenuIconExec.DeleteIcon(
                        MenuIconDatas.IconKind.FreeGacha
                    );
                }
            }

            // The cache is written only when a list exists. The stored revisions are what
            // InitGachaInfo compares against on the next open.
            if (this.shopData != null)
            {
                if (this.shopData.gachaList != null)
                {
                    //更新時に使用するリビジョンを保存
                    this.shopData.dataRevision = this.webGachaRevision;
                    this.shopData.imageRevision = this.imageRevision;

                    //表示していたガチャ情報などを保存
                    CommonUtilBase.SaveToXml(
                        PaidShopUtil.gachaInfoDatasCachePath,
                        this.shopData
                    );
                }
            }

            // Events are unregistered before the windows they belong to are destroyed.
            this.UnregistEvent();

            //ウィンドウオブジェクトを削除
            if (this.window)
            {
                // The checks use Unity's object test, so objects that were never created or were
                // already destroyed are skipped.
                Destroy(this.window.gameObject);
                this.window = null;
            }

            //ガチャ演出オブジェクトの削除
            if (this.direction)
            {
                Destroy(this.direction.gameObject);
                this.direction = null;
            }

            //ロードオブジェクトも削除
            if (this.loadingGauge)
            {
                Destroy(this.loadingGauge.gameObject);
                this.loadingGauge = null;
            }

            // The main UI and gameplay are restored only while logged in.
            if (NetManager.inst.isLogin)
            {
                UIManager.MainUIVisible = true;

                SceneManager.invalidGamePlay = false;
            }

            //処理が完了したことを元のスクリプトに伝える
            if (this.resultAction != null)
            {
                // The caller is told OK on both the normal and the failure close.
                this.resultAction(GameConstants.WindowResult.OK);
            }

            GameSystem.UnloadUnusedAsset();

            // The manager's own object is destroyed last, after the callback and the asset unload.
            Destroy(this.gameObject);
        }

        private IEnumerator CloseBillingTask()
        {
            // Billing is closed once; OnDestroy checks the same flag.
            if (this.isBuillingInitialized)
            {
                BillingUtil.CloseBilling();
                this.isBuillingInitialized = false;
            }
            // One frame passes after billing is closed before the caller continues.
            yield return null;
        }

        #endregion
    }
}
