/*
 * Drives a defense ranking screen. It builds a top window of ranking bars and a detail window, and
 * handles their button events. The list shown comes from DefenseAcceptanceMode.FindDispDefenseData
 * for the current category, week and NPC. UpdateKindBars then requests one ranking packet per
 * element on the current page through CommonApi, one after another. Clicking a bar opens the
 * detail window, where GetMemberInfo loads a team's member details. The shared isExecuting flag
 * blocks handlers and new requests while a request or sub-window is open, and closing destroys
 * both windows and reports ResultType.Close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Both serialized window fields are overwritten by the instances CreateWindow builds, so anything
/// assigned in the inspector is replaced when Init runs.
/// </summary>
public class DefenseRankingControl : MonoBehaviour
{
    /// <summary> 結果 </summary>
    public enum ResultType
    {
        /// <summary> なし </summary>
        None,

        /// <summary> 終了 </summary>
        Close,
    }

    /// <summary> トップウインドウ </summary>
    [SerializeField]
    protected DefenseRankingTopWindow window = null;
    /// <summary> 詳細ウインドウ </summary>
    [SerializeField]
    protected DefenseRankingDetailWindow detailWindow = null;


    /// <summary> 結果アクション </summary>
    private System.Action<ResultType> resultAction = null;
    /// <summary> 実行中 </summary>
    private bool isExecuting = false;
    /// <summary> カテゴリー </summary>
    private DefenseElement.Category currentCategory;
    /// <summary> 週 </summary>
    private DefenseAcceptanceMode.Week currentWeek;
    /// <summary> 表示している要素 </summary>
    private DefenseElement[] dispElements = null;
    /// <summary> 詳細ボタンが押された時の要素</summary>
    private DefenseElement detailElement = null;
    /// <summary> NPC情報 </summary>
    private NPCElement npcElement = null;


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="resultAction">結果アクション</param>
    /// <param name="npcElement">NPC情報</param>
    public void Init(System.Action<ResultType> resultAction, NPCElement npcElement)
    {
        // resultAction is invoked directly when the close button is handled, so it must be
        // non-null by then.
        this.resultAction = resultAction;
        //NPC情報の取得
        this.npcElement = npcElement;

        //ウィンドウを作成して表示
        CreateWindow();
        window.gameObject.SetActive(true);
        // This list is always overwritten by the fetch inside UpdateCategory below, which first
        // advances the category.
        dispElements = DefenseAcceptanceMode.FindDispDefenseData(currentCategory, currentWeek, npcElement);
        // Because UpdateCategory increments before fetching, with the Awake defaults the first
        // category tried is the one after SCALE_SMALL in enum order, and empty categories are
        // skipped.
        window.currentPage = 1;
        //カテゴリーを更新
        UpdateCategory(this.currentCategory);
        //カテゴリーの設定
        window.SetCategory(currentCategory);
        //週の設定
        window.SetWeek(currentWeek);

        // The page count uses whatever list UpdateCategory left; a null or empty list counts as
        // zero items.
        if (dispElements != null && dispElements.Length > 0)
        {
            window.CalcMaxPage(dispElements.Length, window.MaxBarCount);
        }
        else
        {
            window.CalcMaxPage(0, window.MaxBarCount);
        }

        // If the UpdateKindBars started in UpdateCategory is still waiting on a request,
        // isExecuting is already true and this run exits at once; it only loads bars when that
        // earlier run finished without yielding or never started.
        StartCoroutine(UpdateKindBars(window.currentPage));
    }

    private void Awake()
    {
        // These are the starting values Init uses for its first fetch.
        currentCategory = DefenseElement.Category.SCALE_SMALL;
        //週毎の設定
        currentWeek = DefenseAcceptanceMode.Week.This;
    }

    private void OnDestroy()
    {
        // Destroying the controller also removes both windows and their listeners.
        DestroyWindow();
    }



    /// <summary>
    /// ウインドウ作成
    /// </summary>
    protected virtual void CreateWindow()
    {
        //メインの生成
        GameObject windowObject = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Prefab/BoardComponent/DefenseRankingTopWindow", true);
        //非表示
        windowObject.SetActive(false);
        // Both windows are created under UIRoot and left inactive; Init shows the top one, and the
        // detail one stays hidden until a bar is clicked.
        window = windowObject.GetComponent<DefenseRankingTopWindow>();
        // 詳細のウインドウ作成
        windowObject = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Prefab/BoardComponent/DefenseRankingDetailWindow", true);
        windowObject.SetActive(false);
        detailWindow = windowObject.GetComponent<DefenseRankingDetailWindow>();


        // イベント登録
        window.onClickClose.AddListener(OnClickCloseButton);
        window.onClickScale.AddListener(OnClickCategoryButton);
        window.onClickWeek.AddListener(OnClickWeekButton);
        window.onClickDetail.AddListener(OnClickDetailButton);
        window.onUpdatePage.AddListener(UpdateKindPage);
        window.onClickBar.AddListener(OnClickKindBar);

        // Each listener added in this method has a matching RemoveListener in DestroyWindow.
        detailWindow.onClickClose.AddListener(OnClickBackButton);
        detailWindow.onClickReward.AddListener(OnClickRewardButton);
        detailWindow.onClickTeamBar.AddListener(OnClickTeamBar);
        detailWindow.onClickMemberBar.AddListener(OnClickMemberBar);
    }

    /// <summary>
    /// ウインドウ破棄
    /// </summary>
    protected virtual void DestroyWindow()
    {
        // 存在した場合破棄
        if (window)
        {
            // イベント解除
            window.onClickClose.RemoveListener(OnClickCloseButton);
            // The Unity bool check above skips a window that has already been destroyed, as when
            // OnDestroy runs after the close button.
            window.onClickScale.RemoveListener(OnClickCategoryButton);
            window.onClickWeek.RemoveListener(OnClickWeekButton);
            window.onClickDetail.RemoveListener(OnClickDetailButton);
            window.onUpdatePage.RemoveListener(UpdateKindPage);
            window.onClickBar.RemoveListener(OnClickKindBar);

            // 削除
            Destroy(window.gameObject);
        }

        // 存在した場合破棄
        if (detailWindow)
        {
            // イベント解除
            detailWindow.onClickClose.RemoveListener(OnClickBackButton);
            detailWindow.onClickReward.RemoveListener(OnClickRewardButton);
            detailWindow.onClickTeamBar.RemoveListener(OnClickTeamBar);
            detailWindow.onClickMemberBar.RemoveListener(OnClickMemberBar);

            // 削除
            Destroy(detailWindow.gameObject);
        }
    }



    /// <summary>
    /// 閉じるボタンクリックイベント
    /// </summary>
    private void OnClickCloseButton()
    {
        // Most handlers begin with this guard, so clicks are ignored during a fetch or while a
        // sub-window is open; the page and team-bar handlers rely on the same check inside the
        // coroutines they start.
        if (isExecuting)
        {
            return;
        }

        // The windows are destroyed before the callback, so the caller gets Close with nothing of
        // this screen left active.
        DestroyWindow();
        resultAction(ResultType.Close);
    }

    ///<summary> 
    ///何か押された時の処理
    ///</summary>
    private void OnClickKindBar(DefenseElement element, DefenseRankingResponsePacket packet)
    {
        if (isExecuting)
        {
            return;
        }

        if (element == null)
        {
            return;
        }

        // UpdateKindBars stores a null packet when a request's callback never assigned one, and
        // such bars do not open the detail view.
        if (packet == null)
        {
            return;
        }
        //トップの方を消して詳細ウインドウを表示する
        window.gameObject.SetActive(false);
        // The detail window replaces the top window; OnClickBackButton swaps them back.
        detailWindow.gameObject.SetActive(true);
        //詳細のウインドウをセットする
        detailWindow.SetElement(element, packet);
        // detailElementに代入する
        detailElement = element;

        //推薦メンバー情報を取得する
        if (packet.dataS.Length > 0)
        {
            // detailElement is set first because GetMemberInfo requires it; the first team in the
            // packet is loaded automatically, unless its dataNo is 0.
            StartCoroutine(GetMemberInfo(packet.dataS[0]));
        }

    }

    /// <summary>
    /// カテゴリーボタンクリックイベント
    /// </summary>
    private void OnClickCategoryButton()
    {
        // Passing the current category as the start lets UpdateCategory stop after one full cycle
        // when no category has data.
        if (isExecuting)
        {
            return;
        }

        //カテゴリーを更新する
        UpdateCategory(this.currentCategory);
    }

    ///<summary>
    ///週の変更
    ///</summary>
    private void OnClickWeekButton()
    {
        if (isExecuting)
        {
            return;
        }
        //今週にする
        if (currentWeek == DefenseAcceptanceMode.Week.Last)
        {
            // The week toggles between the two values on each click.
            this.currentWeek = DefenseAcceptanceMode.Week.This;
        }
        //前週にする
        else
        {
            this.currentWeek = DefenseAcceptanceMode.Week.Last;
        }

        //週を設定する
        window.SetWeek(currentWeek);
        // 防衛隊情報をweek毎に取り直す
        dispElements = DefenseAcceptanceMode.FindDispDefenseData(this.currentCategory, this.currentWeek, npcElement);
        // The current page index is reused for the newly fetched week's list.
        StartCoroutine(UpdateKindBars(window.currentPage));
    }

    /// <summary>
    /// 詳細ウインドウボタンクリックイベント
    /// </summary>
    private void OnClickDetailButton()
    {
        if (isExecuting)
        {
            return;
        }

        // isExecuting stays true until the menu's callback runs; that callback restores only the
        // top window and leaves the detail window hidden.
        isExecuting = true;
        //トップウインドウを無効化
        window.gameObject.SetActive(false);
        //詳細ウインドウを無効化
        detailWindow.gameObject.SetActive(false);
        //OKメニュー
        OkWindowExec.CreateLabelScrollMenu((res) =>
        {
            //実行中を解除
            isExecuting = false;
            //トップウインドウを戻す
            window.gameObject.SetActive(true);
            //詳細ウインドウを戻す
            detailWindow.gameObject.SetActive(false);
        }, StringTable.GetStringTable(StringTable.TableData.DefenseRankingDetailTitle), StringTable.GetStringTable(StringTable.TableData.DefenseRankingDetailMessage));
    }

    /// <summary>
    /// ページ更新
    /// </summary>
    /// <param name="page">ページ</param>
    private void UpdateKindPage(int page)
    {
        // There is no guard here; UpdateKindBars ignores the call while another fetch is running.
        StartCoroutine(UpdateKindBars(page));
    }

    /// <summary>
    /// 詳細戻るボタンクリックイベント
    /// </summary>
    private void OnClickBackButton()
    {
        // The top window keeps its page and bars, so nothing is reloaded on return.
        if (isExecuting)
        {
            return;
        }
        //詳細ウインドウを無効化
        detailWindow.gameObject.SetActive(false);
        //トップウインドウを有効化
        window.gameObject.SetActive(true);
    }
    /// <summary>
    /// 報酬ボタンが押された時に呼ばれる
    /// </summary>
    private void OnClickRewardButton()
    {
        if (isExecuting)
        {
            return;
        }

        // Rewards are looked up by the element last opened through OnClickKindBar.
        if (detailElement == null)
        {
            return;
        }

        //実行中を有効
        isExecuting = true;
        //トップウインドウを無効
        window.gameObject.SetActive(false);
        //詳細結果を無効
        detailWindow.gameObject.SetActive(false);
        // 報酬データを取得
        var rewardArray = GlobalResources.GLOBAL_RESOURCES.defenseRankingRewardData.findArray(detailElement.id);
        // A new reward window is created on each click; its close callback clears isExecuting and
        // re-enables the detail window while keeping the top window hidden.
        var rewardWindow = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Prefab/BoardComponent/DefenseRankingRewardWindow", true).GetComponent<DefenseRankingRewardWindow>();
        // 終了処理を挿入
        rewardWindow.Init(() =>
        {
            // 実行中を無効
            isExecuting = false;
            // 詳細ウインドウを有効
            detailWindow.gameObject.SetActive(true);
            //　トップウインドウを無効
            window.gameObject.SetActive(false);
        }, rewardArray);
    }


    /// <summary>
    /// チームバーが押された時の処理
    /// </summary>
    private void OnClickTeamBar(DefenseRanking defenseRanking)
    {
        // The isExecuting, detailElement and dataNo checks happen inside GetMemberInfo.
        StartCoroutine(GetMemberInfo(defenseRanking));
    }

    /// <summary>
    /// 個人バーが押された時の処理
    /// </summary>
    private void OnClickMemberBar(DefenseRanking.CharaInfo charaInfo)
    {
        //実行中なら何もしない
        if (this.isExecuting)
        {
            return;
        }
    }

    /// <summary>
    /// カテゴリー更新
    /// </summary>
    private void UpdateCategory(DefenseElement.Category startCategory)
    {
        ///カテゴリーの更新
        currentCategory++;

        //カテゴリーが大陸まで行ったら0に戻す
        if (currentCategory > DefenseElement.Category.SCALE_LARGE)
        {
            //最初のカテゴリーまで戻す
            currentCategory = DefenseElement.Category.SCALE_SMALL;
        }

        // currentCategory was advanced by one in enum order and wrapped after SCALE_LARGE to
        // SCALE_SMALL, which relies on the categories being consecutive values between those two;
        // for example, from SCALE_LARGE the next fetch is for SCALE_SMALL.
        dispElements = DefenseAcceptanceMode.FindDispDefenseData(this.currentCategory, currentWeek, npcElement);
        // A null result ends the search without touching the window.
        if (dispElements == null)
        {
            return;
        }

        // A category with data resets to page 1 and reloads the bars; an empty one is skipped by
        // recursing to the next category.
        if (dispElements.Length > 0)
        {
            //1ページ目に設定
            this.window.currentPage = 1;
            //情報を更新
            window.CalcMaxPage(dispElements.Length, window.MaxBarCount);
            //カテゴリーの設定
            window.SetCategory(currentCategory);
            //バーを作る処理
            StartCoroutine(UpdateKindBars(window.currentPage));
        }
        else
        {
            //どのカテゴリーも無い時は一周したら終了する
            if (startCategory == currentCategory)
            {
                // Returning to the starting category means every category was empty; dispElements
                // is then empty and the window keeps its old category label and bars.
                return;
            }

            //カテゴリー更新
            UpdateCategory(startCategory);
            return;
        }
    }

    /// <summary>
    /// 種類のバー更新
    /// </summary>
    private IEnumerator UpdateKindBars(int page)
    {
        //通信中なら何もしない
        if (this.isExecuting)
        {
            // This guard prevents overlapping page fetches and makes the second call from Init
            // harmless while the first is still running.
            yield break;
        }

        if (dispElements == null)
        {
            yield break;
        }

        // 通信中にする
        this.isExecuting = true;
        // 接続中にする
        CommonUtilBase.CreateConnectDialog();

        //リストの初期化
        window.DisableBars();

        // ページ目から取得開始地点を決める
        int startIndex = (page - 1) * window.MaxBarCount;
        // 取得個数を決める 0の時は-1を出すので、その時は0とする
        int getBarCount = dispElements.Length - startIndex;
        // For example, with 12 elements and MaxBarCount 5: page 1 gives start 0 and 12 clamped to
        // 5; page 3 gives start 10 and count 2; page 4 gives 12 minus 15, which is -3, clamped to
        // 0, so no requests are made and an empty array is set.
        getBarCount = Mathf.Clamp(getBarCount, 0, window.MaxBarCount);

        // 取得リストを作る
        List<KeyValuePair<DefenseElement, DefenseRankingResponsePacket>> list = new List<KeyValuePair<DefenseElement, DefenseRankingResponsePacket>>(getBarCount);

        // Requests are issued in order inside the loop, yielding on each CommonApi call before the
        // next element is requested.
        for (int i = 0; i < getBarCount; i++)
        {
            var element = dispElements[startIndex + i];
            // If the callback has not assigned a packet by the time the yield resumes, null is
            // stored in the list for that element.
            DefenseRankingResponsePacket packet = null;

            //今週と先週で取ってくる要素を変える
            if (this.currentWeek == DefenseAcceptanceMode.Week.This)
            {
                // This week and last week use different CommonApi calls, but both return the same
                // packet type keyed by the element id.
                yield return CommonApi.DefenseRankingGetStart(new System.Action<DefenseRankingResponsePacket>((inPacket) =>
                {
                    // パケットを保存する
                    packet = inPacket;
                }), element.id);
            }
            else
            {
                yield return CommonApi.DefenseLastWeekRankingGetStart(new System.Action<DefenseRankingResponsePacket>((inPacket) =>
                {
                    // パケットを保存する
                    packet = inPacket;
                }), element.id);
            }

            // 結果リストに入れる
            list.Add(new KeyValuePair<DefenseElement, DefenseRankingResponsePacket>(element, packet));
        }

        // バーを更新する
        window.SetElements(list.ToArray());

        // 接続中を解除する
        CommonUtilBase.DeleteConnectDialog();

        // 通信中を解除する
        this.isExecuting = false;
    }

    /// <summary>
    /// メンバー情報を変更する処理
    /// </summary>
    private IEnumerator GetMemberInfo(DefenseRanking ranking)
    {
        //通信中なら何もしない
        if (this.isExecuting)
        {
            // Same guard as UpdateKindBars, so a team click during a page fetch is ignored.
            yield break;
        }

        // detailElement is set only in OnClickKindBar, so member data cannot load before a bar has
        // been opened.
        if (detailElement == null)
        {
            yield break;
        }

        // Rankings whose dataNo is 0 are never requested.
        if (ranking.dataNo == 0)
        {
            yield break;
        }

        // 通信中にする
        this.isExecuting = true;
        // 接続中にする
        CommonUtilBase.CreateConnectDialog();

        //選択中のチームバーを設定する
        detailWindow.SetSelectTeamBar(ranking);
        DefenseRankingDetailResponsePacket detailPacket = null;

        // The detail request uses the opened element's id plus the team's dataNo, for the same
        // week as the list.
        if (this.currentWeek == DefenseAcceptanceMode.Week.This)
        {
            //今週の詳細を取得
            yield return CommonApi.DefenseRankingDetailGetStart(new System.Action<DefenseRankingDetailResponsePacket>(packet =>
            {
                detailPacket = packet;
            }), detailElement.id, ranking.dataNo);
        }
        else
        {
            //先週の詳細を取得
            yield return CommonApi.DefenseLastWeekRankingDetailGetStart(new System.Action<DefenseRankingDetailResponsePacket>(packet =>
            {
                detailPacket = packet;
            }), detailElement.id, ranking.dataNo);
        }

        // Without a packet the member list stays as it was, but the connect dialog and isExecuting
        // are still cleared below.
        if (detailPacket != null)
        {
            detailWindow.SetMemberInfos(detailPacket.dataS);
        }

        // 接続中を解除する
        CommonUtilBase.DeleteConnectDialog();

        this.isExecuting = false;
    }
}
