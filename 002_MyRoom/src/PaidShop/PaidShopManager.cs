/*
 * Opens and runs the paid gacha shop. The static factory builds a GameObject, and Awake sets up
 * the preview pack and an image manager whose loading state is shown on the list window. Start
 * waits one frame and then runs Init. Button events from the list window, detail window and
 * direction window are wired in RegistEvent and removed in UnregistEvent. Most handlers drop a
 * click while isBusy or a window is busy, and otherwise start a coroutine. OnDestroy resets the
 * shop-reading flag, removes listeners, closes billing if it was opened and destroys the child
 * windows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using GachaDirection;
using UGUI;

namespace PaidShop
{
    /// <summary>
    /// ガチャショップマネージャー
    /// </summary>
    public partial class PaidShopManager : MonoBehaviour
    {
        //========================================
        //   static function
        //========================================

        /// <summary>
        /// ゲームオブジェクト作成
        /// </summary>
        /// <returns></returns>
        public static PaidShopManager Create(
            Action<GameConstants.WindowResult> result = null, 
            PaidShopCategory defaultCategory = PaidShopCategory.Pickup, int? defaultProductId = null)
        {
            // Unity runs Awake inside AddComponent, so Awake cannot see the defaults and callback
            // assigned below. Start, and the Init it launches, run later and can use them.
            var mng = new GameObject("PaidShopManager").AddComponent<PaidShopManager>();
            mng.defaultCategory = defaultCategory;
            mng.defaultProductId = defaultProductId;
            mng.resultAction = result;
            return mng;
        }

        //========================================
        //   member
        //========================================
        public PaidShopManager() { }

        /// <summary> ショップウインドウ </summary>
        PaidShopWindow window { get; set; }
        /// <summary> 詳細ウインドウ </summary>
        PaidShopDetailWindow detailWindow { get; set; }
        /// <summary> 演出 </summary>
        GachaDirection.GachaDirection direction { get; set; }
        /// <summary> 画像マネージャー </summary>
        PaidShopImageManager imageManager { get; set; }
        /// <summary> ロード中ウインドウ </summary>
        LoadingWindow loadingGauge { get; set; }
        /// <summary> 処理中フラグ </summary>
        bool isBusy { get; set; }
        /// <summary> ショップ開始UTC時間 </summary>
        DateTime shopStartTime { get; set; }
        /// <summary> ウェブガチャのリビジョン </summary>
        string webGachaRevision { get; set; }
        /// <summary> 画像のリビジョン </summary>
        string imageRevision { get; set; }
        /// <summary> 画像リフレッシュフラグ </summary>
        bool imageRefresh { get; set; }

        /// <summary> ショップデータ </summary>
        ShopData shopData { get; set; }
        /// <summary> 有償ガチャ情報 </summary>
        List<ProductData> productDatas { get; set; }
        /// <summary> ゲーム内ガチャ情報 </summary>
        List<GachaDetailInfo> inGameGachaList { get; set; }
        /// <summary> ジェムパック </summary>
        List<TimeLimitResourcePack> timeLimitResourceList { get; set; }
        /// <summary> 現在の所持ジェム情報 </summary>
        GemData gemData { get; set; }
        /// <summary> プレビューパック </summary>
        AvatarPreviewPack previewPack { get; set; }
        /// <summary> カテゴリ辞書 </summary>
        CompactDictionary<string, GachaWindowManager.GachaCategory> categoryDict { get; set; }
        /// <summary> 終了イベント </summary>
        Action<GameConstants.WindowResult> resultAction { get; set; }
        /// <summary> デフォルト選択カテゴリ </summary>
        PaidShopCategory defaultCategory { get; set; }
        /// <summary> デフォルト選択商品ID </summary>
        int? defaultProductId { get; set; }
        /// <summary> ウェブ無料ガチャ情報 </summary>
        FreeGachaRemainData freeGachaRemainData { get; set; }
        /// <summary> 直近にスピンしたガチャ（再演：次に比較に使用） </summary>
        GachaSpinData lastSpinGacha { get; set; }
        /// <summary> 課金初期化フラグ </summary>
        bool isBuillingInitialized { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        void Awake()
        {
            // This flag is set here and cleared in OnDestroy, so it stays true for the whole life
            // of the manager.
            NetManager.inst.isAcShopReading = true;
            
            //プレビューパック作成
            previewPack = new AvatarPreviewPack();

            //ログイン中はメインUIを非表示
            if (NetManager.inst.isLogin)
            {
                // The main UI is hidden only when logged in; when not logged in it is left as it
                // was.
                UIManager.MainUIVisible = false;
            }

            //画像マネージャー作成
            imageManager = gameObject.AddComponent<PaidShopImageManager>();
            // The image manager can report loading before the list window exists, which is why
            // OnLoadStateChanged checks the window for null.
            imageManager.onLoadStateChanged.AddListener(OnLoadStateChanged);
        }

        /// <summary>
        /// 開始
        /// </summary>
        IEnumerator Start()
        {
            // One frame is waited so Awake of other objects has run before the shop starts.
            yield return null;

            //タスク開始
            StartCoroutine(Init());
        }

        /// <summary>
        /// 破棄
        /// </summary>
        void OnDestroy()
        {
            //近日ウインドウのステート更新
            NetManager.inst.isAcShopReading = false;

            //登録イベント削除
            UnregistEvent();

            // UnregistEvent has already run while these references were still set. Each reference
            // is nulled after Destroy so nothing else uses a destroyed window.
            if (window != null)
            {
                Destroy(window.gameObject);
                window = null;
            }

            // OnClickKill clears this flag after starting CloseBillingTask, so a kill does not
            // lead to a second CloseBilling here.
            if (isBuillingInitialized)
            {
                BillingUtil.CloseBilling();
            }

            if (direction != null)
            {
                Destroy(direction.gameObject);
                direction = null;
            }

            if (loadingGauge != null)
            {
                Destroy(loadingGauge.gameObject);
                loadingGauge = null;
            }
        }

        /// <summary>
        /// イベント登録
        /// </summary>
        void RegistEvent()
        {
            // Each window is checked for null, so this can run with any mix of windows created.
            // The handlers themselves use window, detailWindow and direction directly, so those
            // windows are expected to exist by the time a button is clicked.
            if (window != null)
            {
                //リストウインドウ
                window.frameArea.onClickClose.AddListener(OnClickClose);

                //ジェム追加
                window.frameArea.onClickAddGem.AddListener(OnClickAddGem);

                //カテゴリヘルプ
                window.categoryArea.onClickHelp.AddListener(OnClickHelp);

                //アイコンを押した処理
                window.onSelect.AddListener(OnClickIconSelect);

                //キル
                window.frameArea.onClickKill.AddListener(OnClickKill);
            }

            //詳細ウインドウ
            if (detailWindow != null)
            {
                // OnClickKill is shared by all three windows, so a kill from any of them takes the
                // same path.
                detailWindow.onClickKill.AddListener(OnClickKill);
                detailWindow.onClickNext.AddListener(OnClickNext);
                detailWindow.onClickPrev.AddListener(OnClickPrev);
                detailWindow.onClickGacha.AddListener(OnClickSpinGacha);
                detailWindow.onClickProduct.AddListener(OnClickPurchseProduct);
            }

            //演出ウインドウ
            if (direction != null)
            {
                // The direction window's add-gem button reuses the list window's handler, so both
                // are blocked by the same isBusy check.
                direction.onClickClose.AddListener(OnClickDirectionClose);
                direction.onClickOneMore.AddListener(OnClickDirectionOneMore);
                direction.onClickKill.AddListener(OnClickKill);
                direction.onClickAddGem.AddListener(OnClickAddGem);
            }
        }

        /// <summary>
        /// 登録されたイベントを削除
        /// </summary>
        void UnregistEvent()
        {
            // This must match RegistEvent listener for listener, passing the same method groups,
            // or handlers stay attached to windows after the manager is gone.
            if (window != null)
            {
                //リストウインドウ
                window.frameArea.onClickClose.RemoveListener(OnClickClose);

                //ジェム追加
                window.frameArea.onClickAddGem.RemoveListener(OnClickAddGem);

                //カテゴリヘルプ
                window.categoryArea.onClickHelp.RemoveListener(OnClickHelp);

                //アイコンを押した処理
                window.onSelect.RemoveListener(OnClickIconSelect);

                //キル
                window.frameArea.onClickKill.RemoveListener(OnClickKill);
            }

            //詳細ウインドウ
            if (detailWindow != null)
            {
                detailWindow.onClickKill.RemoveListener(OnClickKill);
                detailWindow.onClickNext.RemoveListener(OnClickNext);
                detailWindow.onClickPrev.RemoveListener(OnClickPrev);
                detailWindow.onClickGacha.RemoveListener(OnClickSpinGacha);
                detailWindow.onClickProduct.RemoveListener(OnClickPurchseProduct);
            }

            //演出ウインドウ
            if (direction != null)
            {
                direction.onClickClose.RemoveListener(OnClickDirectionClose);
                direction.onClickOneMore.RemoveListener(OnClickDirectionOneMore);
                direction.onClickKill.RemoveListener(OnClickKill);
                direction.onClickAddGem.RemoveListener(OnClickAddGem);
            }
        }

        /// <summary>
        /// アイコンを押したとき
        /// </summary>
        void OnClickIconSelect(IconType type, GachaDetailInfo gachaInfo, ProductData productInfo)
        {
            //処理中
            if (isBusy || !window.interactable)
                return;

            // Types not listed here are ignored. The three gacha icon kinds share one detail task
            // and differ only in the gachaInfo they carry.
            switch (type)
            {
                case IconType.Gacha:
                case IconType.FreeGacha:
                case IconType.GameGacha:
                    StartCoroutine(GachaSetDetailShowTask(false, gachaInfo));
                    break;
                case IconType.Cource:
                    // A course icon ignores both gachaInfo and productInfo and just runs
                    // ShowWindowCoroutine.
                    StartCoroutine(ShowWindowCoroutine());
                    break;
                case IconType.Item:
                    StartCoroutine(ProductSetDetailShowTasK(false, productInfo));
                    break;
                case IconType.WebView:
                    // A web view icon is routed with gachaInfo, not productInfo.
                    StartCoroutine(InnerShopMoveTask(false, gachaInfo));
                    break;
            }
        }

        /// <summary>
        /// ゲム追加ボタンを押したとき
        /// </summary>
        void OnClickAddGem()
        {
            //処理中
            if (isBusy)
                return;

            //ジェム追加の処理
            StartCoroutine(LoginWebView());
        }

        /// <summary>
        /// クローズボタンを押したとき
        /// </summary>
        void OnClickClose()
        {
            //処理中
            if (isBusy || direction.isDirectioning)
                return;

            //詳細ウインドウが開いているときは詳細を閉じる
            if (!detailWindow.isBusy && detailWindow.gameObject.activeSelf)
            {
                // When the detail window is open and idle, Close shuts only the detail window and
                // the shop stays open. If the detail window is open but busy, the code falls
                // through and can end the whole shop once the list window is interactable.
                StartCoroutine(WindowCloseTask());
                return;
            }

            //操作不可
            if (!window.interactable)
                return;

            //中止で終了
            StartCoroutine(CloseTask());
        }

        /// <summary>
        /// kill押した際
        /// </summary>
        void OnClickKill()
        {
            //課金CLOSE
            StartCoroutine(CloseBillingTask());

            // StartCoroutine runs CloseBillingTask up to its first yield before returning, and
            // only then is the flag cleared. This order keeps OnDestroy from closing billing
            // again.
            isBuillingInitialized = false;
            //勝手に閉じる
            Close();
        }

        /// <summary>
        /// Opens help under the same guard as icon selection: nothing happens while busy or while
        /// the list window is not interactable.
        /// </summary>
        void OnClickHelp()
        {
            //処理中
            if (isBusy || !window.interactable)
                return;

            //中止で終了
            StartCoroutine(HelpTask());
        }

        /// <summary>
        /// スピンボタンを押したとき
        /// </summary>
        void OnClickSpinGacha(GachaSpinData data)
        {
            //ボタン操作不可
            if (isBusy || detailWindow.isBusy)
                return;

            //何も無い時→通信
            if (data.type == SpinType.Game)
            {
                // Game-type spins go to DispGacha instead of SpinExec. Every other spin type goes
                // to SpinExec with false, while the one-more button passes true.
                StartCoroutine(DispGacha(data));
                return;
            }

            //スタート
            StartCoroutine(SpinExec(data, false));
        }

        /// <summary>
        /// 有償品を購入ボタン押下時
        /// </summary>
        void OnClickPurchseProduct(ProductData data, int num)
        {
            //ボタン操作不可
            if (isBusy || detailWindow.isBusy)
                return;

            //購入タスク実行
            StartCoroutine(Purchase(data, num));
        }

        /// <summary>
        /// もう一回押した時
        /// </summary>
        void OnClickDirectionOneMore()
        {
            //ボタン操作不可
            if (isBusy)
                return;

            //再度スピン
            if (lastSpinGacha != null)
            {
                // Replays the last spin with the flag set to true. Closing the direction window
                // nulls lastSpinGacha, so one-more after a close does nothing.
                StartCoroutine(SpinExec(lastSpinGacha, true));
            }
        }

        /// <summary>
        /// 演出ウインドウを閉じるとき
        /// </summary>
        void OnClickDirectionClose()
        {
            //ボタン操作不可
            if (isBusy)
                return;

            //終了タスク
            StartCoroutine(direction.EndDirectionTask());

            //直近に選択したのを解除
            lastSpinGacha = null;
        }

        /// <summary>
        /// Passes the image manager's loading state to the list window's frame. The state is
        /// dropped if the window does not exist yet.
        /// </summary>
        void OnLoadStateChanged(bool isLoading)
        {
            if (window != null)
            {
                window.frameArea.SetLoadingState(isLoading);
            }
        }

        /// <summary>
        /// 次へ押下時
        /// </summary>
        void OnClickNext()
        {
            //処理中の場合は終了
            if (isBusy ||
                detailWindow.isBusy)
            {
                // A blocked Next click still refreshes the detail window's bounds, then returns
                // without changing the selection.
                detailWindow.UpdateBounds();
                return;
            }

            //選択
            StartCoroutine(ShowDetail(window.GetNextProduct()));
        }

        /// <summary>
        /// Works like OnClickNext but steps with GetPrevProduct. When busy it also calls
        /// UpdateBounds and keeps the current product.
        /// </summary>
        void OnClickPrev()
        {
            //処理中の場合は終了
            if (isBusy ||
                detailWindow.isBusy)
            {
                detailWindow.UpdateBounds();
                return;
            }

            //選択
            StartCoroutine(ShowDetail(window.GetPrevProduct()));
        }

    }
}
