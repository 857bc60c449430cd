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
            // Marks the shop as reading; OnDestroy always clears this flag again.
            NetManager.inst.isAcShopReading = true;
            
            //プレビューパック作成
            previewPack = new AvatarPreviewPack();

            //ログイン中はメインUIを非表示
            if (NetManager.inst.isLogin)
            {
                // The main UI is hidden only while logged in; nothing here shows it again.
                UIManager.MainUIVisible = false;
            }

            //画像マネージャー作成
            imageManager = gameObject.AddComponent<PaidShopImageManager>();
            // Loading state changes from the image manager are forwarded to the frame area once
            // the window exists.
            imageManager.onLoadStateChanged.AddListener(OnLoadStateChanged);
        }

        /// <summary>
        /// 開始
        /// </summary>
        IEnumerator Start()
        {
            // Start time is taken from server UTC time, not the device clock.
            uint time = NetManager.inst.NowTimeUTC;
            var timetuple = DateTimeUtility.ConvertUnixTimeToDateTime(time);
            shopStartTime = timetuple;

            // One frame is waited so Awake of other objects has run before the scene check.
            yield return null;

            // Detects the active character id when there is no scene script or the user is not
            // logged in.
            if (SceneScript.Instance == null || NetManager.inst.isLogin != true)
            {
                // シーンリストがないときはここでキャラIDを検知して
                SceneScript.UpdateActiveIdStatic();
            }

            //タスク開始
            StartCoroutine(StartTask());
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

            if (window != null)
            {
                // The window is destroyed explicitly because it may not be a child of this object.
                Destroy(window.gameObject);
                window = null;
            }

            // Billing is closed only when it was initialized; OnClickKill clears the flag after
            // closing billing itself so it is not closed twice.
            if (isBuillingInitialized)
            {
                BillingUtil.CloseBilling();
            }

            if (direction != null)
            {
                // Destroying the direction and loading gauge objects here keeps them from
                // outliving the manager.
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
        /// スタートタスク
        /// </summary>
        IEnumerator StartTask()
        {
            //UIの右側を調整
            UITransform.CurrentHorizontalMode = UITransform.HMode.Left;

            //ショップのタスク作成
            bool isStop = false;
            bool clickClose = false;
            // Tasks run strictly in this order; later tasks read fields filled by earlier ones,
            // such as productDatas from the gacha info task and loadingGauge from the resource
            // wait.
            IEnumerator[] tasks =
            {
                StartTask_CreateDirectory((result) =>
                {
                    //失敗で中止
                    if (result != InitResult.Okay)
                    {
                        isStop = true;
                        // Only Cancel sets clickClose; Error stops the sequence but leaves the
                        // shop open.
                        clickClose = (result == InitResult.Cancel);

                        return;
                    }
                }),
                StartTask_GetWebState((result)=>
                {
                    //失敗で中止
                    if(result != InitResult.Okay)
                    {
                        isStop = true;
                        clickClose = (result == InitResult.Cancel);

                        return;
                    }
                }),
                StartTask_GetAuthedInfo((result)=>
                {
                    //失敗で中止
                    if(result != InitResult.Okay)
                    {
                        isStop = true;
                        clickClose = (result == InitResult.Cancel);
                        return;
                    }
                }),
                StartTask_GetGemInfo((result)=>
                {
                    //失敗で中止
                    if(result != InitResult.Okay)
                    {
                        isStop = true;
                        clickClose = (result == InitResult.Cancel);
                        return;
                    }
                }),
                StartTask_GetGachaRevision((result)=>
                {
                    //失敗で中止
                    if(result != InitResult.Okay)
                    {
                        isStop = true;
                        clickClose = (result == InitResult.Cancel);
                        return;
                    }
                }),
                StartTask_GetGachaInfo((result)=>
                {
                    //失敗で中止
                    if(result != InitResult.Okay)
                    {
                        isStop = true;
                        clickClose = (result == InitResult.Cancel);
                        return;
                    }
                }),
                StartTask_DeleteImage((result)=>
                {
                    //失敗で中止
                    if(result != InitResult.Okay)
                    {
                        isStop = true;
                        clickClose = (result == InitResult.Cancel);
                        return;
                    }
                }),
                StartTask_Accounting((result)=>
                {
                    //失敗で中止
                    if(result != InitResult.Okay)
                    {
                        isStop = true;
                        clickClose = (result == InitResult.Cancel);
                        return;
                    }
                }),
                StartTask_WaitResourceLoad((result)=>
                {
                    //失敗で中止
                    if(result != InitResult.Okay)
                    {
                        isStop = true;
                        clickClose = (result == InitResult.Cancel);
                        return;
                    }
                }),
                new StartBillingTask()
                {
                    shopManager = this,
                    onCompleted = ()=>
                    {

                    }
                }
            };

            //タスク実行
            foreach (var task in tasks)
            {
                // One frame is yielded between tasks so each task starts on a fresh frame after
                // the previous one finished.
                yield return null;
                yield return task;

                //中止
                if (isStop)
                {
                    break;
                }
            }

            //キャンセル時は閉じる
            if (clickClose)
            {
                // A cancel result from any startup task closes the shop before any window is
                // built; other failures stop the remaining tasks but still build the window.
                yield return CloseTask();
                yield break;
            }

            //ウインドウ生成
            var windowObj = CreateUIObject("WindowObj");

            //親を設定
            bool keepWorld = true;
            // keepWorld is true, so the window keeps its world position when reparented under the
            // manager.
            windowObj.transform.SetParent(transform, keepWorld);

            //サイズを合わせる
            fsize.FillScale(windowObj.GetComponent<RectTransform>(), root: transform as RectTransform);

            //リソースロード
            var resource = "PaidShopWindow";
            var async = ResourceManager.LoadAsync<GameObject>(resource);
            yield return async;

            //エラー
            if (async.error != null || async.asset is not GameObject prefab)
            {
                // The list window prefab is required; without it the coroutine ends here and no
                // events are registered.
                Debug.LogError(async.error);
                yield break;
            }

            //生成
            window = Instantiate(prefab, windowObj.transform)?.GetComponentInChildren<PaidShopWindow>();
            
            //イベント登録
            RegistEvent();

            //詳細ウインドウ取得
            detailWindow = window.detailArea;

            //初期カテゴリを表示
            window.UpdateGachaList(defaultCategory);
            // Selects the first icon of the default category so the list never opens with nothing
            // chosen.
            window.OnClickIcon(0);
            window.UpdateBounds();

            //表示更新
            window.UpdateUI();

            //デフォルトIDが指定時は詳細を開く
            if (defaultProductId != null)
            {
                // Find returns null when no product has this display id, and that null is passed
                // on to the detail window unchanged.
                var data = productDatas.Find(x => x.dispId == defaultProductId);
                detailWindow.UpdateInfo(data);
                window.AnimationAction(data);
            }

            //初期ステートに設定
            SetBillingState(null);

            //ガチャ演出ウインドウ生成
            var directionWindowObj = CreateUIObject("GachaDirection");

            //親を設定
            directionWindowObj.transform.SetParent(window.transform, keepWorld);

            //サイズを合わせる
            fsize.FillScale(directionWindowObj.GetComponent<RectTransform>(), root: transform as RectTransform);

            //エフェクトロード
            resource = "VfxUiGachaShopStudio";
            async = ResourceManager.LoadAsync<GameObject>(resource);
            yield return async;

            //エラー
            if (async.error != null || async.asset is not GameObject gachaDirectionPrefab)
            {
                // A failed effect load is logged but does not stop the shop; direction stays null.
                Debug.LogError(async.error);
            }
            else
            {
                direction = Instantiate(gachaDirectionPrefab, directionWindowObj.transform)?.GetComponentInChildren<GachaDirection.GachaDirection>();
                // Scaled by the touch panel's main scale on X and Y only, keeping Z at 1.
                direction.transform.localScale = new Vector3(TouchPanel.mainScale, TouchPanel.mainScale, 1);
            }
            // Records the time the shop finished loading, in seconds since app start.
            NetManager.inst.acDataTime = UnityEngine.Time.realtimeSinceStartup;
        }

        IEnumerator StartTask_GetWebState(Action<InitResult> resultAction)
        {
            // check runs the web state request, the gacha data sync and the store list;
            // onCompleted is set to null to abort, and every later step tests it.
            IEnumerator check(Action onCompleted)
            {
                //状態確認
                bool finish = false;
                // Any message from the state request closes the shop; onMessage also quits the
                // application after the popup closes.
                yield return NetManager.inst.GetAcStateAsync(
                    onFinish: () =>
                    {
                        finish = true;
                    },
                    onMessage: (msg) =>
                    {
                        Action action = null;
                        action = () =>
                        {
                            PopupManager.ClosePopup(msg);
                            Application.Quit(0);
                        };

                        //クローズ
                        Close(action);

                        //中止
                        onCompleted = null;
                    },
                    onMessageManager: (msg) =>
                    {
                        Action action = null;
                        action = () =>
                        {
                            PopupManager.ClosePopup(msg);
                            // The action clears its own reference so it cannot run twice.
                            action = null;

                            //クローズ
                            Close();

                            //ノード遷移
                            window.FixedFadeOut(
                            onFinish: () =>
                                    {
                                        // When an adventure business start time is set, the next
                                        // scene becomes the stop scene and the stop time is taken
                                        // from the shop start time.
                                        if (QuestProperty.ADVENTURE_BUSINESS_START_TIME.HasValue == true)
                                        {
                                            //冒険部停止状態へ
                                            NetWWW.SetAdventureBusinessMaintenance(true);
                                            NetWWW.adventureBusinessStopEndDateTime = NetManager.inst.acStartTime.ToString();

                                            // ステートを置く
                                            if (BaseSingleton<AdventureBusinessTimeState>.Instance != null) BaseSingleton<AdventureBusinessTimeState>.Instance.Release();
                                            var adv = new AdventureBusinessTimeState();
                                            adv.Initialize(NetManager.inst.acStartTime);

                                            TopScript.nextSceneMode = TopScript.SceneMode.ADVENTURE_STOP;
                                        }
                                        else
                                        {
                                            // ふつうの遷移
                                            TopScript.nextSceneMode = TopScript.SceneMode.NONE;
                                        }

                                        MyFNSHelper.Close();
                                        PluginFNCommonBridge.SetNodeState(NetManager.inst.acNodeName, "ac-shop-update");
                                    },
                                animTime: 1f);
                        };

                        //ロック問題回避
                        UnityThread.executeInFixedUpdate(action);
                    });

                //情報取得
                NetWWW.GetGachaTop();

                // Waits until logged in and no request is in flight; an error popup for the gacha
                // fetch aborts the check.
                while (!NetManager.inst.isLogin || NetManager.inst.isWWWBusy)
                {
                    //エラー
                    if (PopupManager.IsExist(NetManager.POPUP_TITLE_ERROR + "採用ガチャ取得"))
                    {
                        Debug.LogError("ショップ外部情報取得失敗");
                        onCompleted = null;
                        yield break;
                    }

                    yield return null;
                }

                //ロード待機
                while (loadingGauge == null)
                {
                    yield return null;
                }

                //アレンジ可不可バナー更新
                var isLocked = PlayerInventoryData.userSettingData.copyright;
                var windowSp = window.transform;
                var buttonBaseWinSp = windowSp.Find("Window/ButtonBase_win");
                if(buttonBaseWinSp != null)
                {
                    buttonBaseWinSp.gameObject.SetActive(isLocked);
                }

                var buttonBaseSp = windowSp.Find("ButtonBase");
                if (buttonBaseSp != null)
                {
                    buttonBaseSp.gameObject.SetActive(!isLocked);
                }

                //中止
                if (onCompleted == null)
                    yield break;

                //ここから先は重い処理につき連投厳禁
                yield return new WaitForSeconds(2f);

                //タイトール時間取得
                DateTime pickup3_end = default;
                // An empty end time leaves the value at default, which later decides which gacha
                // list source is used.
                if (!string.IsNullOrEmpty(NetManager.inst.acPickup3EndTime))
                {
                    pickup3_end = DateTime.Parse(NetManager.inst.acPickup3EndTime);
                }
                DateTime timelimit_end = default;
                if (!string.IsNullOrEmpty(NetManager.inst.acTimelimitEndTime))
                {
                    timelimit_end = DateTime.Parse(NetManager.inst.acTimelimitEndTime);
                }

                //ガチャ情報をまとめて更新
                yield return NetManager.inst.SncWebviewGachaItems(
                    onLoading: (loading, type) =>
                    {
                        string message = null;

                        //ガチャ情報をもらう前ですぐ要求した場合は探さないとエラー
                        if (!loading && inGameGachaList is null)
                        {
                            return;
                        }

                        //判定
                        switch (type)
                        {
                            case NetWWWEnums.QuestsystemWebviewItemsLinkType.Gacha:
                                // Find is assumed to succeed here; a gacha id missing from the
                                // list would throw on the title access.
                                message = $"{inGameGachaList.Find(x => x.gachaId == loading.prm.gachaId).kdprdtitle}";
                                break;
                            case NetWWWEnums.QuestsystemWebviewItemsLinkType.Course:
                                //照合前
                                if (productDatas == null)
                                    break;

                                //照合
                                var preData = productDatas.Find(x => x.id == loading.id);
                                if (preData != null)
                                {
                                    message = preData.infotitle;
                                    break;
                                }
                                var postData = inGameGachaList.Find(x => x.kdprodid == loading.id);
                                if (postData != null)
                                {
                                    message = postData.kdprdtitle;
                                    break;
                                }
                                break;
                            default:
                                message = "詳細情報";
                                break;
                        }

                        //メッセージがあるとき、ローディング画面を表示
                        window.SetActiveHelpLoading(loading, message);
                    },
                    onCompleted: () =>
                    {
                        //中止
                        if (onCompleted == null)
                            return;

                        //有償品リスト
                        productDatas = new List<ProductData>();

                        //ゲーム内ガチャ情報
                        inGameGachaList = new List<GachaDetailInfo>();
                        
                        //タイトル時間取得
                        if (pickup3_end != default)
                        {
                            // A known pickup 3 end time makes the shop use the window list from
                            // the network manager directly.
                            inGameGachaList = NetManager.inst.kdgdGachaWindowList;
                            
                            //ピックアップ3終了時間が前回と異なる時
                            if (PlayerPref.v.limitTime.pickupEnd != null &&
                                PlayerPref.v.limitTime.pickup3End != pickup3_end)
                            {
                                //データをクリア
                                PlayerPref.deleteKey(PlayerPrefKey.GACHA_STORE_LIST);
                                PlayerPref.v.ReadGachaStore();
                            }

                            //タイムリミット終了時間が前回と異なる時
                            if (PlayerPref.v.limitTime.storeEnd != null &&
                                PlayerPref.v.limitTime.timelimitEnd != timelimit_end)
                            {
                                //データをクリア
                                PlayerPref.deleteKey(PlayerPrefKey.GACHA_STORE_LIST);
                                PlayerPref.v.ReadGachaStore();
                            }

                            // The new end times are saved so the next opening compares against
                            // them.
                            PlayerPref.v.limitTime.pickupEnd = NetManager.inst.acPickup3EndTime;
                            PlayerPref.v.limitTime.pickup3End = pickup3_end;
                            PlayerPref.v.limitTime.storeEnd = NetManager.inst.acTimelimitEndTime;
                            PlayerPref.v.limitTime.timelimitEnd = timelimit_end;
                            timeLimitResourceList = NetManager.inst.webTimeLimitResourceList;

                            //ゲーム内リストを結合
                            window.UpdateGachaList(PaidShopCategory.Period);
                        }
                        else
                        {
                            // Without a pickup 3 end time, lists come from the alternate response,
                            // and stay empty when that response is null.
                            if (NetManager.inst.schKagkdRes != null)
                            {
                                inGameGachaList = NetManager.inst.schKagkdRes.kdgdGachaWindowList;
                                timeLimitResourceList = NetManager.inst.schKagkdRes.webTimeLimitResourceList;
                            }
                        }

                        // Only reached when check was not aborted.
                        onCompleted.Invoke();
                    });

                //ガチャストア設定
                StartTask_GetGachaStoreList(onCompleted);
            }

            //デフォルトリザルト
            if (resultAction == null)
                resultAction = (result) => { };

            //バージョンチェック
            NetManager.inst.NoProcess_SystemTitle(
                onFinish: () =>
                {
                    // The check coroutine runs only after the version check finishes; Success is
                    // reported only when check reaches its completion.
                    StartCoroutine(check(() =>
                    {
                        resultAction(InitResult.Okay);
                    }));
                },
                onOffline: () =>
                {
                    Debug.LogError("sys/titleエラー");
                    // An offline version check closes the shop by reporting Cancel.
                    resultAction(InitResult.Cancel);
                } );
            // This task returns at once; the task loop goes on before check finishes.
            yield break;
        }

        IEnumerator StartTask_GetAuthedInfo(Action<InitResult> resultAction)
        {
            //情報配布エラー回避
            if (!MyAppCanvas.INSTANCE.checkerAccount.IsAccountInitialized())
            {
                Debug.LogWarning("課金ショップ : MyAppCanvas の初期化は完了していませんが，init:done を発生させなければなりません．");
                yield return MyAppCanvas.INSTANCE.initializer.RaiseInitDone();
                //情報配布エラー回避
                if (!KDConfig.IsLoaded)
                {
                    yield return new WaitUntil(() => KDConfig.IsLoaded);
                }
                var ep = KDScripts.KDApplication.GetEntryPoint();
                // Each assignment is yielded as a value, which only waits one frame.
                yield return WebUtilityLongLife.htmlTokenGenerator = new UnityWebUtility.FirebaseOpenLinkHtmlTokenGenerator(ep.apiUri);
                yield return WebUtilityLongLife.htmlPageGenerator = new UnityWebUtility.FirebaseOpenLinkHtmlPageGenerator(ep.openLinkUri);
                yield return WebUtilityLongLife.htmlDownloader = new UnityWebUtility.FirebaseOpenLinkHtmlDownloader(ep.openLinkUri);
            }

            yield return null;

            //インベントリ確認
            bool error = false;
            // Any error from the user requests marks the task as failed; a message closes the
            // shop.
            Action onError = () => { error = true; };
            Action<string> message = (text) => { Close(); };

            //当日優先取得（）
            if (QuestProperty.RESUME_SCHEDULED_DAY == null)
            {
                QuestProperty.RESUME_SCHEDULED_DAY = NetManager.inst.GetDayliResumeTime();

                PlayerPref.v.wakakusa.replenishment.lastReplenishementDateTime = QuestProperty.RESUME_SCHEDULED_DAY.Value;
            }

            //トーナメント済み判定を再起動(当日優先取得)
            if (QuestSignupPlayer.tournamentParticipant != null)
            {
                QuestSignupPlayer.tournamentParticipant.RebootAlreadyTournamentResult();
            }

            //インベントリ読み
            bool end = false;
            // The null-conditional call means a missing network manager would leave end false and
            // wait forever.
            NetManager.inst?.User00000(
                onFinish: () => { end = true; },
                onOffline: () => { end = true; },
                onError: onError,
                onMessage: message);

            //終わるまで
            while (!end)
            {
                yield return null;
            }

            //アバター読み
            //アバター、デッキ情報を取得
            bool isAvatarEnd = false;
            // Two avatar requests are sent; only the first one's completion is awaited, the second
            // only redraws the preview.
            NetManager.inst?.User00004(CommonManager.inst.userAvatarSetSelectedIndex,
                onFinish: () =>
                {
                    isAvatarEnd = true;
                },
                onError: onError,
                onMessage: message);
            //プレビュー
            NetManager.inst?.User00004(CommonManager.inst.userAvatarSetSelectedIndex,
                onFinish: () =>
                {
                    //プレビュー
                    previewPack.DrawImageByUpdateInventory(NetManager.inst.previewAvatarData);
                },
                onError: onError,
                onMessage: message);

            //アバター終了待機
            while (!isAvatarEnd)
            {
                yield return null;
            }

            //継代情報更新
            CommonManager.inst.asOldPlayerData = true;
            // The plan rank refresh runs on the common manager and is not awaited.
            CommonManager.inst.StartCoroutine(CommonManager.inst.
                NetPlanRankAllRefresh(NetManager.inst.GetContinuationState() == NetManager.API.ContinuationState.Migrate));

            //リザルト通知
            if (!error)
            {
                resultAction(InitResult.Okay);
            }
            else
            {
                Debug.LogError("情報取得失敗");
                resultAction(InitResult.Cancel);
            }
        }

        /// <summary>
        /// ジェム情報取得
        /// </summary>
        IEnumerator StartTask_GetGemInfo(Action<InitResult> resultAction)
        {
            // onServerEmpty marks that gem data must be rebuilt below from fallback values.
            bool onServerEmpty = false;

            //通信
            NetManager.inst?.User00063(
                onFinish: () =>
                {
                    //サーバから取れなかった場合
                    if (NetManager.inst.webGemData == null)
                    {
                        onServerEmpty = true;
                        return;
                    }

                    //的当てバグ対応
                    var chameleonData = NetManager.inst.kdusrDataWindow.chameleon?.data;
                    if (chameleonData != null)
                    {
                        //0クリア
                        if (chameleonData.paid == 0 && chameleonData.free == 0)
                            chameleonData = null;
                    }

                    //ゲームデータ作成
                    gemData = new GemData()
                    {
                        paid = NetManager.inst.webGemData.paid,
                        free = NetManager.inst.webGemData.free,
                        buyCount = NetManager.inst.webGemData.purchaseOneTimeCount,
                        buyLimited = NetManager.inst.schLivgKdlive.gemCurrencyOneTimeLimit,
                        chameleon = chameleonData
                    };

                    //ガチャの残り回数など情報取得
                    var freeDic = new CompactDictionary<int, FreeGachaRemainData>();
                    if (NetManager.inst.webfgrRemain != null)
                    {
                        freeDic = NetManager.inst.webfgrRemain;
                    }

                    // A missing free gacha entry gets a default so the lookups below do not fail.
                    var currentFree = freeDic[NetManager.inst.kjsFTMN.gachaId];
                    if (currentFree == null)
                    {
                        Debug.LogWarning($"対象外のフリーが来た : {NetManager.inst.kjsFTMN.gachaId}");
                        freeDic[NetManager.inst.kjsFTMN.gachaId] = new FreeGachaRemainData();
                    }
                    var currentRights = NetManager.inst.schRights;
                    // Duration is expiry minus start of the current rights; remain is computed but
                    // not used.
                    var duration = currentRights.expiredAt - currentRights.startAt;
                    var remain = currentRights.expiredAt - NetManager.inst.nowTime;


                    //フリーデータ作成
                    freeGachaRemainData = new FreeGachaRemainData()
                    {
                        id = NetManager.inst.kjsFTMN.gachaId,
                        remain = freeDic[NetManager.inst.kjsFTMN.gachaId].remain,
                        freeMaxCount = freeDic[NetManager.inst.kjsFTMN.gachaId].freeMaxCount,
                        duration = (uint)duration,
                    };
                },
                onOffline: () =>
                {
                    //ロード失敗
                    resultAction(InitResult.Fail);

                    //継続しない
                    onServerEmpty = true;
                },
                onError: () =>
                {
                    //ロード失敗
                    resultAction(InitResult.Fail);

                    //継続しない
                    onServerEmpty = true;
                },
                onMessage: (text) =>
                {
                    //ロード失敗
                    resultAction(InitResult.Fail);

                    //メッセージ閉じる
                    Close();
                });

            //ロード待ち
            while (loadingGauge == null || NetManager.inst.isWWWBusy)
            {
                yield return null;
            }

            //情報取得失敗→次へ（ここできないとマズいので絶対に進める）
            yield return null;
            // After an empty or failed response, fallback gem data is built with a one-item
            // placeholder used for both items.
            if (onServerEmpty)
            {
                var rights = NetManager.inst.schRights;
                var chameleon = NetManager.inst.kdusrDataWindow.chameleon?.data;
                var item = new Item()
                {
                    // 0 -> gacha
                    // 1 -> gem(original)
                    // 2 -> gem(chameleon)
                    kdprodid = 0,
                    num = 1,
                    kdpriceid = 0,
                };
                gemData = new GemData()
                {
                    paid = NetManager.inst.webGemData.paid,
                    free = NetManager.inst.webGemData.free,
                    buyCount = NetManager.inst.webGemData.purchaseOneTimeCount,
                    buyLimited = NetManager.inst.schLivgKdlive.gemCurrencyOneTimeLimit,
                    chameleon = chameleon,
                    item = item,
                    chameleonItem = item,
                };

                //フリーデータ初期化
                freeGachaRemainData = new FreeGachaRemainData()
                {
                    id = NetManager.inst.kjsFTMN.gachaId,
                    remain = 0,
                    freeMaxCount = 1,
                };
            }

            if (resultAction != null)
            {
                //アレンジ可不可取得
                if (PlayerInventoryData.userSettingData.copyright)
                {
                    gemData.item = null;
                    gemData.chameleonItem = null;
                    resultAction(InitResult.Cancel);

                    yield break;
                }

                resultAction(InitResult.Okay);
            }
        }

        /// <summary>
        /// リビジョン取得
        /// </summary>
        IEnumerator StartTask_GetGachaRevision(Action<InitResult> resultAction)
        {
            // Errors report a result but never set isCompleted, so the wait below keeps going.
            bool isCompleted = false;

            //通信
            NetManager.inst?.scWebviewGachaRevision(
                onFinish: () =>
                {
                    //リビジョン格納
                    webGachaRevision =
                        $"ショップ:{moduleConfig.MODULE_GACHA_SHOP_WIDGET.ToString()}," +
                        $"画像演出:{moduleConfig.MODULE_GACHA_DIRECTION_IMAGE_WIDGET.ToString()}," +
                        $"{GachaUtil.ConvertLinkTypeName(NetManager.inst.schrfvsLink)}:{NetManager.inst.schrfvsRevision}";
                    isCompleted = true;
                },
                onOffline: () =>
                {
                    Debug.LogError("sc/webview/gacha/revision エラー");
                    resultAction(InitResult.Fail);
                },
                onError: () =>
                {
                    Debug.LogError("sc/webview/gacha/revision エラー");
                    resultAction(InitResult.Fail);
                },
                onMessage: (text) =>
                {
                    Debug.LogError("sc/webview/gacha/revision しすてむめっせーじ");
                    resultAction(InitResult.Fail);
                });

            //完了待機
            while (!isCompleted)
            {
                yield return null;
            }
        }

        /// <summary>
        /// ガチャ皿の画像情報取得
        /// </summary>
        IEnumerator StartTask_GetGachaInfo(Action<InitResult> resultAction)
        {
            bool isCompleted = false;
            var release = ReleaseSetting.systemData.workflow.liveAt;
            // Before the release time a fixed event end date is sent; afterwards the current time
            // in UTC.
            var currentTime = (release > DateTime.Now) ? "2024-05-07T02:00:00Z" : DateTime.Now.ToUtc().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");

            //通信
            NetManager.inst?.scShopV1Contents(
                main_pickup: moduleConfig.MODULE_GACHA_SHOP_MAIN_PICKUP,
                num_main_pickup: 2,
                category: 11,
                sort: 1,
                in_shop: true,
                display: "main_pickup",
                event_ended_at: $"{currentTime}",
                onFinish: () =>
                {
                    //ガチャ一覧をまとめる
                    CompactDictionary<int, GachaDetailInfo> sddgwList =
                        new CompactDictionary<int, GachaDetailInfo>(NetManager.inst.webGachaList.Select(x => x.shopData).ToList());

                    //カテゴリ辞書作成
                    categoryDict = new CompactDictionary<string, GachaWindowManager.GachaCategory>(NetManager.inst.webCategoryList.Select(x => x.categoryData));

                    //インスタンス化
                    productDatas = new List<ProductData>();
                    // One product is built per web slot, in slot order.
                    foreach (var wsd in NetManager.inst.webSlotList)
                    {
                        //WebSlotDataから情報引っ張ってProductDataにまとめる
                        var product = new ProductData
                        {
                            id = wsd.courceId,
                            dispId = wsd.id,
                            type = wsd.type,
                            images = new List<string>(),
                            startTime = wsd.scheduledPeriod.startAt != null ? wsd.scheduledPeriod.startAt.ToUtc().ToLocalTime() : default(DateTime?),
                            endTime = wsd.scheduledPeriod.endAt != null ? wsd.scheduledPeriod.endAt.ToUtc().ToLocalTime() : default(DateTime?),
                            gachaInfo = new List<GachaShopInfo>(),
                            course = wsd.kdprod
                        };

                        switch (wsd.type)
                        {
                            case "ashge":
                                //割引判定
                                var discount = wsd.kdprod.discountPolicies.FirstOrDefault(x => x.period == NetAc0000.DiscountPolicy.Period.All);
                                if (discount != null && discount.discountBonus > 0)
                                {
                                    // 割引率
                                    product.discountRate = discount.discountBonus;
                                }

                                //ウェブガチャの場合
                                foreach (var evss in wsd.kdpsalh.evssSettings)
                                {
                                    product.images.Add($"{moduleConfig.MODULE_PRODUCT_BANNER_BUCKET_URL}/{evss.images.shopLeftImage}");
                                    // Gacha info missing for a show id is skipped.
                                    var shopInfo = sddgwList[evss.showGachaId];
                                    if (shopInfo != null)
                                    {
                                        product.gachaInfo.Add(shopInfo);
                                    }
                                }
                                // バナー画像を表示する場所を取得
                                if(wsd.kdpsalh.evssSettings.Length > 1)
                                {
                                    // ガチャ皿と故郷の見聞録の様にカテゴリが違う場合はdouble
                                    product.viewType = wsd.kdpsalh.evssSettings[0].categoryId != wsd.kdpsalh.evssSettings[1].categoryId ? 3 : 1;
                                }
                                else
                                {
                                    // A slot with no settings would fail on this index.
                                    product.viewType = wsd.kdpsalh.evssSettings[0].viewType;
                                }

                                // FirstOrDefault returns 0 when no entry matches, so the first
                                // list entry is used.
                                int num = NetManager.inst.kdpntulWindow.scrkdpntul.list
                                                        .Select((val, index) => new { val = val, index = index }).Where(item => item.val.EventID == wsd.courceId).Select(item => item.index).FirstOrDefault();

                                //bandleImageUrlがあったら更新する
                                if (string.IsNullOrEmpty(NetManager.inst.kdpntulWindow.scrkdpntul.list[num].imagePathGachapon) == false)
                                {
                                    // A non-empty gachapon image replaces the first banner image.
                                    product.images[0] = NetManager.inst.kdpntulWindow.scrkdpntul.list[num].imagePathGachapon;
                                }
                                break;
                            default:
                                break;
                        }

                        //追加
                        productDatas.Add(product);
                    }

                    // Set before slot 4 is handled, so waiting stops even if the block below
                    // throws.
                    isCompleted = true;

                    //product4が存在する場合、product9を生成
                    var product4 = NetManager.inst.webSlotList.Find(x => x.id == 4);
                    if(product4 != null)
                    {
                        // Slot 4 is removed from the source list and its product is inserted at
                        // index 1.
                        NetManager.inst.webSlotList.Remove(product4);

                        //インスタンス化
                        var product9 = new ProductData
                        {
                            id = product4.courceId,
                            dispId = product4.id,
                            type = product4.type,
                            images = new List<string>(product4.kdprod.images),
                            startTime = product4.scheduledPeriod.startAt != null ? product4.scheduledPeriod.startAt.ToUtc().ToLocalTime() : default(DateTime?),
                            endTime = product4.scheduledPeriod.endAt != null ? product4.scheduledPeriod.endAt.ToUtc().ToLocalTime() : default(DateTime?),
                            gachaInfo = new List<GachaShopInfo>(),
                            course = product4.kdprod
                        };

                        //インサート
                        productDatas.Insert(1, product9);
                    }
                },
                onOffline: () =>
                {
                    Debug.LogError("sc/shop/contents エラー");
                    resultAction(InitResult.Fail);
                },
                onError: () =>
                {
                    Debug.LogError("sc/shop/contents エラー");
                    resultAction(InitResult.Fail);
                },
                onMessage: (text) =>
                {
                    Debug.LogError("sc/shop/contents しすてむめっせーじ");
                    resultAction(InitResult.Fail);
                });

            //完了待機
            while (!isCompleted)
            {
                yield return null;
            }

        }

        /// <summary>
        /// 画像の削除確認タスク
        /// </summary>
        IEnumerator StartTask_DeleteImage(Action<InitResult> resultAction)
        {
            //削除確認
            if (CheckDeleteImage())
            {
                // Images are deleted only when the check says they need it.
                yield return DeleteImage();
            }

            resultAction(InitResult.Okay);
        }

        /// <summary>
        /// アカウント情報タスク
        /// </summary>
        /// <returns></returns>
        IEnumerator StartTask_Accounting(Action<InitResult> resultAction)
        {
            // When not networking, the task reports Success at once.
            if (CommonManager.inst.isNetworking)
            {
                //きんはち一覧取る
                yield return CommonManager.inst.NetKIN8List();

                //ログボ取る
                yield return CommonManager.inst.StartCoroutine(CommonManager.inst.NetLI());

                //スライドイン
                yield return CommonManager.inst.StartCoroutine(CommonManager.inst.NetSHS());

                var prof = Story.getCurrentCharacterId();
                //プロフィール比較
                if (prof.HasValue)
                {
                    //アクティブなキャラをセット
                    UserData.current.userCharacterId = prof.Value;

                    //イベント象徴など対策のためにプロフィール確定時
                    PlayerPref.UserDataRefreshByCharacter();

                    // When the saved character differs, the profile is updated and the task ends
                    // without reporting a result.
                    if (PlayerPref.v.lastSyncCharacter != UserData.current.userCharacterId)
                    {
                        //サーバとクライアントでプロフィールが異なる時

                        //クライアント優先
                        CommonManager.inst.NetMypageUpdateProfile(prof.Value);
                        PlayerPref.v.lastSyncCharacter = UserData.current.userCharacterId;
                        yield break;
                    }
                }
            }

            resultAction(InitResult.Okay);
        }

        /// <summary>
        /// リソースロード待ちタスク
        /// </summary>
        IEnumerator StartTask_WaitResourceLoad(Action<InitResult> resultAction)
        {
            while(loadingGauge == null)
            {
                yield return null;
            }

            // Reports Success once the loading gauge exists.
            resultAction(InitResult.Okay);
        }

        /// <summary>
        /// イベント登録
        /// </summary>
        void RegistEvent()
        {
            // Each group registers only when its window exists; UnregistEvent removes the same
            // listeners.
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
                detailWindow.onClickKill.AddListener(OnClickKill);
                detailWindow.onClickNext.AddListener(OnClickNext);
                detailWindow.onClickPrev.AddListener(OnClickPrev);
                detailWindow.onClickGacha.AddListener(OnClickSpinGacha);
                detailWindow.onClickProduct.AddListener(OnClickPurchseProduct);
            }

            //演出ウインドウ
            if (direction != null)
            {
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

            switch (type)
            {
                case IconType.Gacha:
                case IconType.FreeGacha:
                case IconType.GameGacha:
                    StartCoroutine(GachaSelectTask(type, gachaInfo));
                    break;
                case IconType.Cource:
                    StartCoroutine(CourceSelectTask(type, productInfo));
                    break;
                case IconType.Item:
                    StartCoroutine(ProductSelectTask(type, productInfo));
                    break;
                case IconType.WebView:
                    StartCoroutine(WebViewSelectTask(type, gachaInfo));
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
            StartCoroutine(AddGemTask());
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
                StartCoroutine(CloseDetailTask());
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

            // The flag is cleared so OnDestroy does not close billing again.
            isBuillingInitialized = false;
            //勝手に閉じる
            Close();
        }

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
                StartCoroutine(SpinGameGachaTask(data));
                return;
            }

            //スタート
            StartCoroutine(SpinGachaTask(data));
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
            StartCoroutine(BuyItemTask(data, num));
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
                StartCoroutine(SpinGachaTask(lastSpinGacha, true));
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
                detailWindow.UpdateBounds();
                return;
            }

            //選択
            StartCoroutine(ReselectTask(window.GetNextProduct()));
        }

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
            StartCoroutine(ReselectTask(window.GetPrevProduct()));
        }

        /// <summary>
        /// ガチャ選択タスク
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        IEnumerator GachaSelectTask(IconType type, GachaDetailInfo info)
        {
            bool wait = true;

            //単体取得
            var timeLimitResource = PlayerPref.v.gachaStoreList?.Find(x => x.gachaId == info.gachaId);

            //毎回最新のガチャ情報を取得するようにする
            GachaLimitResource gachaLimitResource = null;
            NetManager.inst?.scWebviewGachas((prm) => prm.gachaIds = info.gachaId.ToString(),
            onFinish: () =>
            {
                gachaLimitResource = NetManager.inst.schskgrWindow.schskgr;
                if (timeLimitResource != null)
                {
                    gachaLimitResource.soldOutPercentageColor = timeLimitResource.soldOutPercentageColor;
                    gachaLimitResource.linkUrl = timeLimitResource.linkUrl;
                }
                wait = false;
            }, onError: () =>
            {
                gachaLimitResource = timeLimitResource;
                wait = false;
            });
            while (wait == true) { yield return null; }

            //単体取得できたらそっち優先
            if (gachaLimitResource == null)
            {
                gachaLimitResource = timeLimitResource;
            }

            //ガチャ情報をまとめる
            var gachaData = new GachaData()
            {
                id = info.gachaId,
                base_info = info,
                resource_info = gachaLimitResource,
                Product_items = productDatas,
                item = info.kdprdguarantee?.item,
                serverFree = freeGachaRemainData,
                serverGem = gemData,
                serverRights = NetManager.inst.schRights,
                isScenario = info.kdprdguarantee?.scenario == true
            };

            //リビジョンをまとめる
            var revisionData = new RevisionData()
            {
                gacha =
                    $"ショップ:{moduleConfig.MODULE_GACHA_SHOP_WIDGET.ToString()}," +
                    $"画像演出:{moduleConfig.MODULE_GACHA_DIRECTION_IMAGE_WIDGET.ToString()}," +
                    $"{GachaUtil.ConvertLinkTypeName(NetManager.inst.schrfvsLink)}:" +
                    $"{NetManager.inst.schrfvsRevision}",
                detail =
                    $"詳細画面:{moduleConfig.MODULE_GACHA_DETAIL_WIDGET.ToString()}," +
                    $"{GachaUtil.ConvertLinkTypeName(NetManager.inst.schrfvsLink)}:" +
                    $"{NetManager.inst.schrfvsRevision}",
            };

            //カテゴリIDはwebから取れる値が0の時があってそのままポストするとエラーに
            if (gachaData.base_info != null)
            {
                //オリジナルリーフなどでゲーム内リストからごちゃ混ぜだったものを個別に取り出す為
                gachaData.base_info.id = gachaData.base_info.gachaId;

                //ゲーム内ガチャであれば挙動を変更
                if (gachaData.base_info?.kdprdtype == "i")
                {
                    gachaData.base_info.isGameGacha = true;
                }
            }

            if (gachaData.resource_info != null)
            {
                switch (info.kdprdtype)
                {
                    case "i":
                        //割引判定
                        var discount = info.kdprod.discountPolicies.FirstOrDefault(x => x.period == NetAc0000.DiscountPolicy.Period.All);
                        if (discount != null && discount.discountBonus > 0)
                        {
                            // 割引率
                            gachaData.resource_info.discountRate = discount.discountBonus;
                        }
                        break;
                }
            }

            //rdライン無効
            gachaData.hasLotFrame = false;

            //詳細ウインドウに情報入力
            detailWindow.UpdateInfo(gachaData, revisionData);

            //アニメーション開始
            window.AnimationAction(detailWindow.info);

            //詳細ウインドウを開く
            window.OpenDetailArea();

            //直近に詳しく見たアイコンの情報を取得
            NetManager.inst.SetShocutInfo(info.kdprdtype, info.kdprodid);

            //確認タスクへ
            yield return ReselectTask(window.lastSelectedProductId);
        }

        /// <summary>
        /// 商品選択タスク
        /// </summary>
        IEnumerator ProductSelectTask(IconType type, ProductData info)
        {
            yield return ReselectTask(info.dispId);
        }

        /// <summary>
        /// WebView選択タスク
        /// </summary>
        IEnumerator WebViewSelectTask(IconType type, GachaDetailInfo info)
        {
            //LINK集計を行うため刻んだ kdpntul の string を加工
            GachaUtil webUtil = new();
            var wsdList = NetManager.inst.kdpntulWindow.scrkdpntul.list;

            // ショップスライドのID取得・代入処理
            int selectedProductId = -1;
            // iconTypeで特定
            if (info.iconType != 0)
            {
                selectedProductId = webUtil.getShopSlideIdFromIconType(info.iconType, wsdList);
            }
            // gachaTypeで特定
            else if (info.gachaType != 0)
            {
                selectedProductId = webUtil.getShopSlideIdFromGachaType(info.gachaType, wsdList);
            }
            // どちらでも未定義なら初期値(無効値)をセットしておく
            else
            {
                selectedProductId = -1;
            }

            // アクセス解析に載せたショップスライドの種類IDと一致しているか確認し webView に表示させる
            if (selectedProductId != -1)
            {
                // WebPageの取得
                var tgtWebGachaBannerData = NetManager.inst.kdpntulWindow.scrkdpntul.list
                    .Where(x => x.id == selectedProductId)
                    .Where(x => x.kdnwsNotDisplayFlag == false)
                    .FirstOrDefault();

                // tgtWebGachaBannerData指定(要素のうち、webPage入りの最初の要素を指定。)がうまくいかない場合は終了
                if (tgtWebGachaBannerData == null || string.IsNullOrWhiteSpace(tgtWebGachaBannerData.kdnwsConvertContentsUrl))
                {
                    QuestDebuger.LogError("該当するWebPageDataIDがno:list下にはなし！？(webPageIDは" + selectedProductId + ")");
                    // 自立帯復帰
                    yield break;
                }

                //WebPageURLの取得
                var webPageURL = tgtWebGachaBannerData.kdnwsConvertContentsUrl;

                NetManager.inst.SetShocutInfo(info.kdprdtype, info.kdprodid);
                yield return new WaitForSecondsRealtime(NetManager.inst.SetBiasTime);

                // WebPageURLを開く
                Action doClose = PluginFNCommonBridge.OpenNodeWithUrl(webPageURL);
                // 開いている間何もしない
                yield return new WaitUntil(() => doClose == null);
                yield return new WaitForSecondsRealtime(NetManager.inst.SetDilay);
            }
            else
            {
                // 開く
                PluginFNCommonBridge.OpenNodeWithUrl(info.infourlOpenlink);

                NetManager.inst.SetShocutInfo(info.kdprdtype, info.kdprodid);
                yield return new WaitForSecondsRealtime(NetManager.inst.SetBiasTime);

                // アクセス解析に載せたショップスライドの種類IDと一致していない場合
                bool isConvertNode = _webViewManager.activeNodeName == NODE_NAME_WEB_GACHA;
                // doClose is null on the web gacha node, so nothing is closed there.
                Action doClose = isConvertNode ? null : _webViewManager.ActionClose;

                // 開かれている間は何もしない
                yield return new WaitUntil(() => 0 < _webViewManager.activeIndex);
                // 表示前に座標等を修正
                yield return _webViewManager.WaitUiAppearance;
                // Two frames pass after the UI appears before closing.
                yield return null;
                yield return null;
                doClose.DoInvokeIfNotNull();

                // 開く間は何もしない
                yield return new WaitUntil(() => _webViewManager.activeIndex <= 0);
                yield return new WaitForSecondsRealtime(NetManager.inst.SetDilay);
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        IEnumerator CloseDetailTask()
        {
            //課金流れに任せて購入クイックフローに飛ぶ
            if (window != null && window.isBilling)
            {
                // During billing the kill flow runs before the close task.
                OnClickKill();
            }

            //処理に移行
            StartCoroutine(CloseTask());
            yield break;
        }

        /// <summary>
        /// ガチャの選択タスク
        /// </summary>
        /// <returns></returns>
        IEnumerator ReselectTask(int? productId)
        {
            //処理中
            isBusy = true;

            //ロード中表示
            loadingGauge.gameObject.SetActive(true);
            loadingGauge.Setup(false);

            //アイコンを選択中にする の前に共有情報を強制更新
            NetManager.inst.scWebviewGachaSyncForce();
            // The forced sync must finish before the icon state changes.
            yield return DataUserAccount.asyncWebviewGachaSyncForce;

            //共有情報取得完了を待つ（待ち状態中は「待ち状態中は」の前でやめてるイベントが流れてきてる 可能性がある、警告が出る）
            while (NetManager.inst.isWWWBusy)
            {
                yield return null;
            }

            //アイコンを選択中にする
            window.SetIsPushing(true);

            //先頭を選択
            window.ChoiceTopIcon();

            //サーバーから詳細画面を取るとき
            if (productId != null)
            {
                //リストがサーバ時間でフィルターされているのでパケットを投げ直さないと詳細画面を辿った時にガチャの状態が状態が古いままでエラーが出る
                NetWWW.scWebviewGachas((prm) => prm.gachaIds = productId?.ToString());

                //ウェブガチャ通信完了を待つ
                while (DataUserAccount.currentProcessStatus == DataUserAccount.ProccessStatus.ScWebviewGachas)
                {
                    yield return null;
                }

                //リソース取る前に終了判定
                var check = productDatas.Find(x => x.dispId == productId);
                // An id missing from product data fades the window out and closes the shop.
                if (check == null)
                {
                    Debug.LogError($"情報なし : {productId}");
                    window.FadeOut(0f);
                    //終了
                    Close();

                    yield break;
                }

                var timeLimit = PlayerPref.v.gachaStoreList?.Find(x => x.gachaId == check.dispId);

                //通信開始
                NetManager.inst.scWebviewGachas((prm) => prm.gachaIds = check.dispId.ToString(), onFinish: () =>
                {
                    var data = NetManager.inst.schskgrWindow.schskgr;
                    if (timeLimit != null)
                    {
                        data.soldOutPercentageColor = timeLimit.soldOutPercentageColor;
                        data.linkUrl = timeLimit.linkUrl;
                    }
                });
                //通信完了を待つ
                while (DataUserAccount.currentProcessStatus == DataUserAccount.ProccessStatus.ScWebviewGachas)
                {
                    yield return null;
                }

                //情報再取得
                var revision = $"ショップ:{moduleConfig.MODULE_GACHA_DETAIL_WIDGET.ToString()}," +
                    $"画像演出:{moduleConfig.MODULE_GACHA_DIRECTION_IMAGE_WIDGET.ToString()}," +
                    $"{GachaUtil.ConvertLinkTypeName(NetManager.inst.schrfvsLink)}:{NetManager.inst.schrfvsRevision}";
                var info = NetManager.inst.schskgrWindow.schskgr;

                //rdを取る
                yield return NetManager.inst.scWebviewRates(productId.ToString(), onFinish: () =>
                {
                    //すでにガチャ情報取得済み
                    detailWindow.UpdateRate(revision);

                    //ゲーム内ガチャのファームウェアクリエイトの考慮
                    if (check != null && (check.type == "firmware_creation" || check.type == "game_in"))
                    {
                        info.rdLineType = NetManager.inst.schrdfgsOrange.rdLineType;
                        info.rdLineSetId = NetManager.inst.schrdfgsOrange.rdLineSetId;
                        if (NetManager.inst.schrdfgsYellow != null)
                        {
                            info.rdySetType = NetManager.inst.schrdfgsYellow.rdySetType;
                            info.rdLineSetId = NetManager.inst.schrdfgsYellow.rdLineSetId;
                        }
                    }

                    detailWindow.info.resource_info = info;
                    detailWindow.AfterRatesRewrite();
                });

                //通信完了を待つ
                while (DataUserAccount.currentProcessStatus == DataUserAccount.ProccessStatus.ScWebviewRates)
                {
                    yield return null;
                }
            }

            //情報再取得
            NetManager.inst.scWebviewGachaSyncForce();

            //更新
            yield return DataUserAccount.asyncWebviewGachaSyncForce;

            if (productId != null)
            {
                // The detail rerun and item notice run only for a product id.
                yield return DetailReHalloQuestTask();

                //ボタンをクリックされたのを通知
                if (productId != null)
                {
                    NetManager.inst.scWebviewGachaItem(DetailProductInfo().productId);
                    while (DataUserAccount.currentProcessStatus == DataUserAccount.ProccessStatus.ScWebviewGachaItem)
                    {
                        yield return null;
                    }
                }
            }

            //終わったので閉じる
            while (loadingGauge.isClosing)
            {
                yield return null;
            }
            loadingGauge.gameObject.SetActive(false);

            //処理終了
            isBusy = false;

            //詳細ウインドウの情報を再更新
            detailWindow.UpdateUI();

            window.SetIsPushing(false);
        }

        /// <summary>
        /// ガチャを回すタスク
        /// </summary>
        /// <param name="spinData"></param>
        /// <returns></returns>
        IEnumerator SpinGachaTask(GachaSpinData spinData, bool isContinue = false)
        {
            //処理中
            isBusy = true;
            detailWindow.isBusy = true;

            //ロード中表示
            loadingGauge.gameObject.SetActive(true);
            loadingGauge.Setup(false);

            //ガチャスピンを通知
            bool finished = false;
            // The latest record handle is sent with the spin.
            var handle = NetManager.inst.kjsRH.latestRhRecordState.handle;

            NetManager.inst.scWebviewGachaSpinAtGacha(detailWindow.info.base_info.gachaId, "normal", handle);

            NetWWW.SpinResult spinResult = null;

            NetManager.inst.OnScWebviewGachaSpin((webRes) =>
            {
                spinResult = webRes;
                finished = true;
            }, () =>
            {
                Debug.LogError("ガチャエラー画面");
                finished = true;
            }, () =>
            {
                Debug.LogError("エラー画面");
                finished = true;
            }, isAsync: false);

            // Blocks until a result or an error; on error spinResult stays null and the next check
            // would throw.
            yield return new WaitUntil(() => finished);

            //ロード終了待機
            while (loadingGauge.isClosing)
            {
                yield return null;
            }
            loadingGauge.gameObject.SetActive(false);

            //数が足りないとき
            if (spinResult.result == ConstantGashaSpin.RESULT_GEM_SHORT)
            {
                //処理終了
                isBusy = false;
                detailWindow.isBusy = false;
                detailWindow.UpdateUI();

                //一連の処理の中で未所持リストが更新できず
                //残回数をだもったパケットを送っていたのを修正
                NetManager.inst.scWebviewGachaSyncForce();

                //アレンジ団結中に表示を0にしてはいけないのでここから先の残回数更新はしない
                if (isArrangementAllowed())
                    yield break;

                //所持回数に変換
                yield return DetailHoldCountTask();

                //所持回数合わせる
                while (DataUserAccount.currentProcessStatus == DataUserAccount.ProccessStatus.ScWebviewGachaSyncForce)
                {
                    yield return null;
                }

                //ジェム足りない場合
                if (freeGachaRemainData.remain <= 0)
                {
                    detailWindow.UpdateUI();
                }
                yield break;
            }
            //アレンジ団結でガチャ用ジェム不足の時
            else if (spinResult.result == ConstantGashaSpin.RESULT_ARRANGE_LACK_OF_RESOURCE)
            {
                //ジェム追加
                yield return AddGemTask();

                //処理終了
                isBusy = false;
                detailWindow.isBusy = false;
                detailWindow.UpdateUI();
            }

            //処理終了
            isBusy = false;
            detailWindow.isBusy = false;

            //詳細ウインドウの情報を再更新
            detailWindow.UpdateUI();

            //ジェム更新
            yield return DetailUpdateHoldTask();

            // Held gems and remaining spins are refreshed before the effect plays.
            yield return DetailUpdateRemainTask();

            yield return DetailPlayDirectionTask(spinResult, spinData, isContinue);

            //ジェム情報を再取得
            NetManager.inst.scWebviewGachaSyncForce();
        }
    }
}
