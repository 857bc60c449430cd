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

            // Creating the cache directory comes first so later steps and the save in Close have a
            // folder to write to.
            initTaskList.Add(this.StartTask_CreateDirectory);
            initTaskList.Add(this.StartTask_GetWebState);
            initTaskList.Add(this.StartTask_GetGemInfo);
            initTaskList.Add(this.StartTask_GetGachaRevision);
            initTaskList.Add(this.StartTask_GetGachaInfo);
            initTaskList.Add(this.StartTask_DeleteImage);
            initTaskList.Add(this.StartTask_WaitResourceLoad);
            initTaskList.Add(this.StartTask_Accounting);
            initTaskList.Add(this.StartTask_GetAuthedInfo);

            var progCnt = 0;

            // Tasks run strictly in list order, one at a time. Progress is the share already
            // finished, so with 9 tasks, task 3 starts at 3/9 ≈ 0.33 and the gauge only reaches 1
            // after the last one.
            while (progCnt < initTaskList.Count)
            {
                // パーセント表示を更新する
                var percent = (float)progCnt / initTaskList.Count;
                this.loadingGauge.SetMainProgress(percent);

                // Defaults to Fail, so a task that ends without invoking the callback is treated
                // as a failure.
                var initResult = InitResult.Fail;

                // 課金ウィンドウセンテンスを開始する
                yield return initTaskList[progCnt](
                    res => initResult = res
                );

                // 行う処理に失敗した場合、抜ける
                if (initResult != InitResult.Okay)
                {
                    // Stops at the first failing task; the remaining ones never run, and the close
                    // dialog is started as a separate coroutine.
                    this.StartCoroutine(this.InitFailCloseTask(initResult));

                    yield break;
                }

                ++progCnt;
            }

            this.loadingGauge.SetMainProgress(1f);

            // Waits one frame at 100% so the full gauge is drawn before it is destroyed.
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
            // 特定商品を指定していたら、表示
            if (this.defaultProductId != null)
            {
                // defaultProductId is nullable; the cast is only reached once it holds a value.
                this.window.SelectProduct((int)this.defaultProductId);
            }

            // Waits one frame after SetInfo before events are registered and the first page is
            // shown.
            yield return null;

            this.RegistEvent();

            this.window.SwitchPage(this.defaultCategory, true);
            this.detailWindow = PaidShopDetailWindow.Create(
                this.window.detailArea.transform,
                this.previewPack
            );
            // The detail window and the gacha direction query the manager's current busy state
            // through these delegates rather than a copied value.
            this.detailWindow.isManagerBusy = new Func<bool>(() =>
            {
                return this.isBusy;
            });

            this.detailWindow.gameObject.SetActive(false);

            this.direction = GachaDirection.GachaDirection.Create(
                this.gemData,
                this.previewPack,
                new CanvasGroup[] { this.window.CanvasGroup() }
            );
            this.direction.isManagerBusy = new Func<bool>(() =>
            {
                return this.isBusy;
            });
            // Resource preload runs in the background, so Init finishes before it does.
            this.StartCoroutine(this.direction.StartPreloadResource());
        }

        public IEnumerator InitGachaInfo(Action<bool> dst)
        {
            yield return this.StartTask(this.GachaSetUpdate(dst,this.window.detailArea.currentData));

            foreach (var data in this.shopData.gachaList)
            {
                foreach (var packPdId in data.packPdIds)
                {
                    var productDetailManager = ProductDetailManager.GetData(packPdId);
                    if (productDetailManager.rewardResourceDatas
                        .Any(item => TimeLimitedResourceKeeper.instance.IsTimeLimitedResource(item)))
                    {
                        // Runs once for each matching pack; with no time-limited rewards the
                        // resources are never refreshed here.
                        yield return this.UpdateTimeLimitResource(null);
                    }
                }
            }
        }

        public IEnumerator InitItemInfo(Action<bool> dst)
        {
            yield return this.StartTask(this.AddGemTaskWithConfirmDialog());

            if (this.detailWindow != null)
            {
                yield return StartCoroutine(this.BoxGachaInfoUpdate(null, this.detailWindow.currentData));

                // UpdateCoinInfo fetches gems again, so it only runs here when the earlier fetch
                // left gemData null. With no detail window it always runs.
                if (this.gemData == null)
                {
                    yield return StartCoroutine(this.UpdateCoinInfo());
                }
            }
            else
            {
                var info = this.window.detailArea.currentData;
                yield return StartCoroutine(this.BoxGachaInfoUpdate(null, info));
                yield return StartCoroutine(this.UpdateCoinInfo());
            }

            if (dst != null) { dst(true); }
            yield break;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// キャッシュ用のディレクトリを作成します
        /// </summary>
        /// <param name="resultAction">処理結果を返すコールバック</param>
        IEnumerator StartTask_CreateDirectory(Action<InitResult> resultAction)
        {
            var result = InitResult.Fail_CreateDirectory;

            try
            {
                var path = Path.GetDirectoryName(PaidShopUtil.gachaInfoDatasCachePath);

                // File.Exists is false for a directory, so CreateDirectory is always called; it
                // does nothing if the folder already exists.
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                result = InitResult.Okay;
            }
            catch
            {
                result = InitResult.Fail_CreateDirectory;
            }

            // The result is reported synchronously, before the coroutine's first step ends.
            resultAction(result);

            yield break;
        }

        private IEnumerator SpinGameGachaTask(GachaSpinData spinData)
        {
            // Waits for Init to create the direction object before a spin can be played.
            while (this.direction == null)
            {
                yield return null;
            }

            var gachaList = this.shopData.gachaList;
            // Returns -1 when the gacha id is not in the list, and this value is passed on as the
            // index.
            var index = gachaList.FindIndex(data => data.id == spinData.gachaID);
            var direction = this.direction;
            //ガチャ演出開始
            direction.SetSpinMode(1);
            direction.StartDirection(index);

            while (direction.isDirecting)
            {
                yield return null;
            }

            //スピンを戻す処理
            var spinDatas = gachaList[index].spinGameGacha;
            // Copies the returned spin value onto the first entry with a matching ID; later
            // duplicates are left unchanged.
            foreach (var data in spinDatas)
            {
                if (data.ID == spinData.ID)
                {
                    data.spinValue = spinData.spinValue;
                    break;
                }
            }

            this.window.edit.UpdateSpinCell(index);
            //条件を満たしていたらプレゼント画面へ
            bool condition =
                this.window.detailWindow.currentData.Id == spinData.gachaID &&
                this.window.detailWindow.currentData.IsUseRotate;

            if (condition)
            {
                this.window.detailWindow.SetInfo(this.window.detailWindow.currentData);
            }

        }

        /// <summary>
        ///  アイテム購入を行います
        /// </summary>
        /// <param name="data">購入商品情報</param>
        /// <param name="num">購入数量</param>
        /// <returns>コルーチン</returns>
        private IEnumerator BuyItemTask(ProductData data, int num)
        {
            if (this.window == null){yield break;}

            // The shop is closed before billing is shut down and the purchase starts.
            this.Close();

            yield return StartCoroutine(CloseBillingTask());

            this.window.detailWindow.SwitchMask(true);

            //アイテム購入を行う
            yield return StartCoroutine(Buyer.instance.Buy(data, num));

            if (AuthManager.Instance.isLogin)
            {
                //プレゼントが通知されているかどうかを確認
                yield return this.StartTask(Task.PresentListUpdate());
            }
        }

        /// <summary>
        /// ヘルプを開く処理を行います
        /// </summary>
        /// <returns></returns>
        private IEnumerator HelpTask()
        {
            yield return null;
            //ヘルプを開く処理
            Help.Open("shop", "productbanner");
        }

        /// <summary>
        /// ゲーム内ガチャウィンドウを閉じます
        /// </summary>
        private IEnumerator CloseTask()
        {
            // The finally block makes sure Close runs even if the coroutine is stopped while
            // waiting for billing to close.
            try
            {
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

            Action<ConfirmDialogLegacy.ButtonType, DialogLegacy.OnCloseInfo> callback
                = (type,info) =>
                {
                    // Only a Deactivate close tears the shop down; other close types leave it
                    // open.
                    if (info.closeType == DialogLegacy.CloseType.Deactivate)
                    {
                        this.Close();
                    }
                };


            yield return StartCoroutine(CloseBillingTask());

            // Reasons not listed here leave the message empty.
            switch (reason)
            {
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
            CableExtension.OpenNoneBlockDialog(
                ConfirmDialogLegacy.ButtonType.OK,
                message,
                callback
            );
        }

        /// <summary>
        /// 課金ウィンドウを閉じる時の処理を行います
        /// </summary>
        private void Close()
        {
            if (this.freeGachaRemainData != null)
            {
                if (this.freeGachaRemainData.isRemaining == false)
                {
                    MenuIconExec.DeleteIcon(
                        MenuIconDatas.IconKind.FreeGacha
                    );
                }
            }

            // Revisions are stamped onto the shop data before it is saved, so the next open can
            // compare them with the cached data.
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

            this.UnregistEvent();

            //ウィンドウオブジェクトを削除
            if (this.window)
            {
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

            // The main UI is restored only when logged in.
            if (NetManager.inst.isLogin)
            {
                UIManager.MainUIVisible = true;

                SceneManager.invalidGamePlay = false;
            }

            //処理が完了したことを元のスクリプトに伝える
            if (this.resultAction != null)
            {
                this.resultAction(GameConstants.WindowResult.OK);
            }

            // Unused assets are unloaded before this object is destroyed, as the last step of
            // closing.
            GameSystem.UnloadUnusedAsset();

            Destroy(this.gameObject);
        }

        private static IEnumerator CloseBillingTask()
        {
            // Polls every frame until the Buyer instance exists, with no timeout.
            while (Buyer.Instance == null) { yield return null; }
            yield return Buyer.Instance.CloseBilling();
            yield return null;
        }

        private IEnumerator BoxGachaInfoUpdate(Action<int> dst,GachaDetailInfo info)
        {
            // Starts from the cached balances, or 0 and 0 when gemData is null, and uses the
            // record's values only if that update succeeds.
            int gem = 0;
            int ticket = 0;
            if(gemData != null)
            {
                gem = gemData.gem;
                ticket = gemData.ticket;
            }

            //ガチャのアイテム確定回数
            yield return StartCoroutine(
                info.itemCountRecord.Update(CountRecordType.Last)
            );

            if (info.itemCountRecord.result == CountRecordResult.Okay)
            {
                gem = info.itemCountRecord.after.gem;
                ticket = info.itemCountRecord.after.ticket;
            }
            else if (info.itemCountRecord.result == CountRecordResult.AuthError)
            {
                CommonUtility.OpenLockDialog();
            }
            else
            {
                OpenUpdateFailDialogWithCallBack();
            }

            // The box gacha gem display is updated here only when gemData is null.
            if (this.gemData == null)
            {
                this.window.detailArea.UpdateBoxGachaGem(gem, ticket);
            }

            if (dst != null) { dst(gem); }
            yield break;
        }

        /// <summary>
        /// ガチャセット情報を更新する
        /// </summary>
        /// <param name="dst"></param>
        private IEnumerator GachaSetUpdate(Action<bool> dst,GachaDetailInfo info)
        {
            yield return StartCoroutine(info.ChickUnlockWait());
            
            yield return StartCoroutine(info.Update());

            if (info.result == GachaDetailInfo.Result.AuthError)
            {
                CommonUtility.OpenLockDialog();
            }
            else if (info.result != GachaDetailInfo.Result.Okay)
            {
                OpenUpdateFailDialogWithCallBack();
            }

            // The scroll is refreshed even after a failed update.
            info.UpdateScroll();

            if (dst != null)
            {
                dst(true);
            }
        }

        private IEnumerator UpdateTimeLimitResource(Action<bool> dst)
        {
            yield return TimeLimitedResourceKeeper
                .instance.UpdateFromCacheToLocal();

            // The window lookup and the resource list rebuild are skipped when nothing changed.
            if (TimeLimitedResourceKeeper.instance.isUpdated == false)
            {
                yield break;
            }

            while (true)
            {
                // Waits for the window to exist, since this can run before Init has created it.
                if (window)
                {
                    break;
                }

                yield return null;
            }

            window.detailArea.CreateResourceList();
        }

        private IEnumerator AddGemTaskWithConfirmDialog()
        {
            // Clearing gemData first makes a null afterwards mean that this fetch produced no gem
            // data, rather than leaving a stale value from an earlier fetch.
            gemData = null;

            bool result;

            while (true)
            {
                var task = StartCoroutine(AddGemTask());

                result = false;

                while (task != null)
                {
                    yield return null;

                    if (task.IsDone())
                    {
                        // The result is read from this.task, not from the local coroutine handle,
                        // so it depends on what that field holds when the local task finishes.
                        result = (bool)this.task.result;

                        break;
                    }
                }

                // A failed first attempt falls through to the retry dialog below. A success
                // returns early even when gemData stayed null.
                if (!result)
                {
                    break;
                }

                if (this.gemData == null)
                {
                    break;
                }

                this.window.frameArea.SetGem(this.gemData.gem, this.gemData.ticket);


                break;
            }

            if (result)
            {
                yield break;
            }

            this.window.detailArea.EndPageFade();

            this.window.frameArea.SetBackButton(
                PaidShopFrameArea.ButtonType.Close
            );

            while (true)
            {
                bool updated = false;
                var typeResult = DialogLegacy.CloseType.Deactivate;

                // Opens the retry dialog, then fetches again right away without waiting for a
                // button. The callback closes the dialog itself once the fetch has succeeded, and
                // before that it only records how the dialog closed.
                CableExtension.OpenConnectErrorDialog((type,info)=>{
                    var dialog = info.sender as ConfirmDialogLegacy;
                    if (updated)
                    {
                        dialog.animator.SetBool("close", true);
                    }
                    else
                    {
                        typeResult = info.closeType;
                    }
                },ConfirmDialogLegacy.ButtonType.Retry,ConfirmDialogLegacy.ButtonType.Close);
                
                var task = StartCoroutine(AddGemTask());

                result = false;

                while (task != null)
                {
                    yield return null;

                    if (task.IsDone())
                    {
                        result = (bool)this.task.result;

                        break;
                    }
                }

                updated = result;

                // Holds here until AddGemTask reports success; only then does a later dialog
                // callback close the dialog instead of recording its close type.
                while (!updated)
                {
                    yield return null;
                }

                if (result)
                {
                    if (this.gemData != null)
                    {
                        this.window.frameArea.SetGem(this.gemData.gem, this.gemData.ticket);

                        break;
                    }
                }

                var dialogAnimator = DialogLegacy.old_current.animator;

                while (!dialogAnimator.GetBool("close"))
                {
                    yield return null;
                }

                // Reached only after a successful fetch that still left gemData null, with the
                // dialog now closed. A close type other than Deactivate reports PaidShopInitFail
                // to the caller, and either way the retry loop runs again.
                if (typeResult != DialogLegacy.CloseType.Deactivate)
                {
                    resultAction(
                        GameConstants.WindowResult.PaidShopInitFail
                    );
                }
            }

            // True when tickets are enabled on this platform and the ticket count is 0, or when
            // gems are 0. This assumes gemData was set by the loop above.
            var shopMan = (TorrelixSetting.Instance.GetDataOnPlatform()
                .EnableGachaTicket && this.gemData.ticket == 0) ||
                this.gemData.gem == 0;
            this.window.frameArea.SetGemEnable(
                true,
                shopMan
            );

            if (this.detailWindow != null)
            {
                this.detailWindow.SetBackButtonEnable(true);
            }
        }

        /// <summary>
        /// ガチャ券を購入するタスク
        /// </summary>
        /// <returns></returns>
        private IEnumerator AddGemTask()
        {
            var task = StartCoroutine(GemAcquisition.instance.GetGemCoinInfo());

            // A handle that never finishes would keep this loop waiting forever; gemData is read
            // only after the fetch coroutine is done.
            while (task != null)
            {
                yield return null;

                if (task.IsDone()) { break; }
            }

            this.gemData = GemAcquisition.instance.gemDataUF;
        }

        #endregion
    }
}
