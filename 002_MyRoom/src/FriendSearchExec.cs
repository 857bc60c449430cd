/*
 * Shows a paged list of nearby characters who could be added as friends. Create builds the panel
 * and Init stores the close callback and a copy of the current friend list. Awake sets the labels
 * and builds a fixed pool of ten bars. Start then sets up the sort pull-down and focus links and
 * runs InfoUpdate, which fills m_OpcList. SortExec and UpdateBar both work on m_OpcList: they
 * reorder it and copy one page of it into the pooled bars. Clicking a bar hides this panel behind
 * a profile panel, and Back reports OK through the callback and destroys the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// FriendSearchExec
/// 仲間一覧画面
/// </summary>
public class FriendSearchExec : UiPanelControl
{
    /// <summary>
    /// バーの並び順
    /// </summary>
    private enum Category
    {
        /// <summary>
        /// The member order matches the order of the pull-down entries built in Start: name, level
        /// descending, level ascending, job.
        /// </summary>
        Name,
        Descend,
        Ascend,
        Job
    }

    [SerializeField]
    UILabel m_TitleLabel = null;

    //戻るボタンの表示名
    [SerializeField]
    UILabel m_BackButtonLabel = null;

    //ソート表示用
    [SerializeField]
    UILabel m_SortTextLabel = null;

    //Messageタグ
    [SerializeField]
    UILabel m_MessageLabel = null;

    //サーチ方法選択
    [SerializeField]
    PullDownListButton m_PullDownButton = null;

    //スクロールバー
    [SerializeField]
    ScrollBarPanel_lambda m_ScrollBarPanel = null;

    //page送り
    [SerializeField]
    BarPageControl m_BarPageCtrl = null;

    /// <summary>
    /// 近接キャラクター情報
    /// </summary>
    List<NearCharacterInfoResponse.NearCharacterInfo> m_OpcList;

    /// <summary>
    /// フレンド一覧バー
    /// </summary>
    List<FriendSearchBar> m_BarList;

    /// <summary>
    /// バーオブジェクト
    /// </summary>
    GameObject m_BarPrefab;

    /// <summary>
    /// 選択バー
    /// </summary>
    FriendAddressBar m_SelectBar;

    /// <summary>
    /// 並び順
    /// </summary>
    Category m_SelectCategory;

    /// <summary>
    /// 現在選択しているNo
    /// </summary>
    int m_NowSelectNo;

    /// <summary>
    /// 最大バー数
    /// </summary>
    readonly int MAX_BAR_COUNT = 10;

    /// <summary>
    /// 友達リスト
    /// </summary>
    List<FriendInfo> m_FriendInfos;

    /// <summary>
    /// ソート名辞書
    /// </summary>
    CompactDictionary<Category, string> m_CatNameDic;

    /// <summary>
    /// Built in SetFocus from GetFocusObjList, then linked element by element in AddFocusEle.
    /// </summary>
    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Invoked with OK from both the back button and the back key, right before the panel destroys
    /// itself.
    /// </summary>
    System.Action<GameConstants.WindowResult> m_Result = null;

    /// <summary>
    /// バーが無いときに表示するバー
    /// </summary>
    NoneBar m_noneBar = null;

    /// <summary>
    /// Init runs right after the panel is built, so m_FriendInfos is set by the time Start calls
    /// InfoUpdate, which filters against it.
    /// </summary>
    public static FriendSearchExec Create(System.Action<GameConstants.WindowResult> result, FriendInfo[] infos)
    {
        FriendSearchExec panel = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "FriendSearchExec").GetComponent<FriendSearchExec>();
        panel.Init(result, infos);
        return panel;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="result"></param>
    void Init(System.Action<GameConstants.WindowResult> result, FriendInfo[] infos)
    {
        m_Result = result;
        // The array's elements are copied into a new list, so the filter in InfoUpdate uses the
        // friends as they were when the panel opened.
        m_FriendInfos = new List<FriendInfo>(infos);
    }

    protected override void Awake()
    {
        base.Awake();

        m_BarList = new List<FriendSearchBar>();

        m_OpcList = new List<NearCharacterInfoResponse.NearCharacterInfo>();

        // Every pooled bar in CreateBar is instantiated from this one prefab, so it must load
        // before CreateBar runs below.
        m_BarPrefab = Resources.Load("Prefab/UI/Control/FriendSearchBar") as GameObject;

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_REACH_CHARACTER);
        m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_REACH_CHARACTER_MESSAGE);
        m_SortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_SORT);

        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_BACK_BUTTON);

        m_CatNameDic = new CompactDictionary<Category, string>();

        // The pull-down in Start gets the same table strings, and its callback finds the category
        // by comparing the chosen text with these values.
        m_CatNameDic.Add(Category.Name, StringTable.GetStringTable(StringTable.TableData.UI_RANGECHAT_NAME_SORT));
        m_CatNameDic.Add(Category.Descend, StringTable.GetStringTable(StringTable.TableData.UI_RANGECHAT_LEVEL_DESORDER));
        m_CatNameDic.Add(Category.Ascend, StringTable.GetStringTable(StringTable.TableData.UI_RANGECHAT_LEVEL_ORDER));
        m_CatNameDic.Add(Category.Job, StringTable.GetStringTable(StringTable.TableData.UI_JOB));

        // The bars are made once here and reused for every page and every sort, and only their
        // data and active state change.
        CreateBar();

        m_ScrollBarPanel.BarClickFunc = ClickBar;

        // Any page change from the page control redraws the pooled bars with the new page's slice
        // of m_OpcList.
        m_BarPageCtrl.UpdateFunc = (page) => { UpdateBar(); };

        // The none bar uses the grid's cell size, so it takes the same place as a normal bar when
        // the list is empty.
        m_noneBar = NoneBar.Create(m_ScrollBarPanel.BarRoot.transform,
                                   m_ScrollBarPanel.BarRoot.cellWidth,
                                   m_ScrollBarPanel.BarRoot.cellHeight,
                                   StringTable.GetStringTable(StringTable.TableData.UI_COMMON_NO_DATA));

        m_noneBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {
        var list = new List<string>();
        list.Add(StringTable.GetStringTable(StringTable.TableData.UI_RANGECHAT_NAME_SORT)); ;
        list.Add(StringTable.GetStringTable(StringTable.TableData.UI_RANGECHAT_LEVEL_DESORDER)); ;
        list.Add(StringTable.GetStringTable(StringTable.TableData.UI_RANGECHAT_LEVEL_ORDER)); ;
        list.Add(StringTable.GetStringTable(StringTable.TableData.UI_JOB));

        //プルダウンボタンをセット
        m_PullDownButton.Init(list, (name) =>
        {
            // If no dictionary value matches the chosen text, the sort falls back to Name; if
            // several match, the last match wins.
            var cat = Category.Name;
            foreach (var item in m_CatNameDic.GetEnumerable())
            {
                if (item.Value != name) continue;

                cat = item.Key;
            }

            //カテゴリー抽出後ソート実行
            SortExec(cat);
        });

        //決定ボタンのエレメント登録（下から順番に追加する）
        SetFocus();

        // Runs after the pull-down and focus setup, so the first fetch and name sort happen with
        // the controls ready.
        yield return InfoUpdate();
    }

    /// <summary>
    /// 情報更新
    /// </summary>
    /// <returns></returns>
    public IEnumerator InfoUpdate()
    {
        //非同期で近接キャラ取得開始
        m_OpcList.Clear();
        // Each returned character is skipped if blacklisted, if its name starts with "_" or with
        // the other excluded prefix, or if its player_no equals the inCharaNo of an existing
        // friend. All others are added to m_OpcList.
        var character = CommonApi.NearCharacterListStart((info) =>
        {
            foreach (var pc in info)
            {
                //相手がブラックリストに入っていたら、リストに追加しない
                if (BlackListManager.Contains(pc.player_no)) continue;
                //相手が管理者なら、リストに追加しない
                if(pc.name.StartsWith("_"))continue;
                //除外対象の名前なら、リストに追加しない
                if(pc.name.StartsWith("PLACEHOLDER_PREFIX"))continue;

                //既にフレンドの場合は除く
                if (m_FriendInfos.FindIndex((item) => { return pc.player_no == item.inCharaNo; }) >= 0) continue;

                m_OpcList.Add(pc);
            }
        });

        // The connect dialog stays up for the whole wait on the request below and is removed once
        // the request's result arrives.
        CommonUtilBase.CreateConnectDialog();

        //検索結果が返って来るまで待つ　
        yield return character;

        CommonUtilBase.DeleteConnectDialog();

        //ページを再計算
        m_BarPageCtrl.CalcMaxPage(m_OpcList.Count, MAX_BAR_COUNT);

        //１ページ目に戻す
        m_BarPageCtrl.NowPage = 1;

        //ソート（初期は名前ソート）
        SortExec(Category.Name);

        UpdateBar();
    }

    /// <summary>
    /// バーの生成
    /// </summary>
    void CreateBar()
    {
        FriendSearchBar bar;

        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<FriendSearchBar>();

            //ダイアルランプのスクロールのために
            //プレイヤーリストと同様に個々にドラッグパネルを登録する
            var drag = bar.gameObject.AddComponent<UIDragPanelContents>();
            // Each bar gets a drag handler that points at the scroll panel, so dragging on a bar
            // scrolls the list too.
            drag.draggablePanel = m_ScrollBarPanel.draggablePanel;

            m_ScrollBarPanel.AddBar(bar.gameObject);

            m_BarList.Add(bar);
            bar.gameObject.SetActive(false);
        }

        // Lays out the new children in the grid; inactive bars take no place until UpdateBar
        // activates them.
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// Bar更新
    /// </summary>
    void UpdateBar()
    {
        // NowPage is 1-based, so page 3 starts at index (3 - 1) * 10 = 20 and shows entries 20 to
        // 29.
        int start_index = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
        int index;

        // All bars are hidden first, so a short last page leaves no bars from the previous page
        // showing. With 25 entries, page 3 shows only bars 0 to 4.
        for (int i = 0; i < MAX_BAR_COUNT; i++) { m_BarList[i].gameObject.SetActive(false); }

        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            index = start_index + i;

            // The loop stops at the end of the list, so the bars past it stay hidden.
            if(index >= m_OpcList.Count ){
                break;
            }

            m_BarList[i].gameObject.SetActive(true);
            m_BarList[i].CharInfo = m_OpcList[index];
        }

        // The none bar shows only when filtering left no characters at all, not when one page is
        // empty.
        m_noneBar.gameObject.SetActive( m_OpcList.Count <= 0 );

        m_ScrollBarPanel.ScrollReset();
    }

    /// <summary>
    /// バー選択時のイベント
    /// </summary>
    /// <param name="obj"></param>
    void ClickBar(GameObject obj)
    {
        if (obj == null) return;
        var bar = obj.GetComponent<FriendSearchBar>();

        if (bar == null) return;

        // The profile panel's callback decides the outcome. Back shows this panel again, while any
        // other result clears the friend manager's panels and destroys this one.
        FriendProfileExec.Create((res) =>
        {
            if(res == FriendManager.Result.Back){
                gameObject.SetActive(true);
            }else{
                FriendManager.m_inst.AllDelete();
                Destroy(gameObject);
            }
        }, bar.CharInfo);
        // This panel is hidden while the profile panel is open.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// ソートを実行する
    /// </summary>
    void SortExec(Category cat)
    {
        m_SelectCategory = cat;

        switch (m_SelectCategory)
        {
            case Category.Name:
                {
                    // Ordinal comparison sorts names by character code, not by culture rules.
                    m_OpcList.Sort((a, b) => { return String.CompareOrdinal(a.name, b.name); });
                    break;
                }
            case Category.Ascend:
                {
                    // List.Sort is not stable, so characters with equal keys may change their
                    // order between sorts.
                    m_OpcList.Sort((a, b) => { return a.level - b.level; });
                    break;
                }
            case Category.Descend:
                {
                    m_OpcList.Sort((a, b) => { return b.level - a.level; });
                    break;
                }
            case Category.Job:
                {
                    m_OpcList.Sort((a, b) => { return a.job_no - b.job_no; });
                    break;
                }

        }

        //次の更新時に1ページ目に更新されるように
        m_BarPageCtrl.NowPage = 1;

        UpdateBar();
    }

    /// <summary>
    /// 子オブジェクトからのイベント通知
    /// </summary>
    /// <param name="component"></param>
    override public void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        // Buttons are matched by GameObject name, so renaming the back button object in the prefab
        // would leave it with no action.
        var buttonName = component.name;

        switch (buttonName)
        {
            case "BackButton":
                {
                    m_Result(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                    break;
                }
            default:
                break;
        }

        yield break;
    }

    /// <summary>
    /// バックキーを押した時の操作
    /// </summary>
    public override void OnBackKey()
    {
        // Does the same as the BackButton case: reports OK and destroys the panel.
        m_Result(GameConstants.WindowResult.OK);
        Destroy(gameObject);
    }

    /// <summary>
    /// フォーカス登録
    /// </summary>
    void SetFocus()
    {
        // 決定ボタンのエレメント登録（下から順番に追加する）
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);

        //各操作ボタンを登録
        AddFocusEle();

        // The cancel key does not close the panel; it only moves focus onto the back button, which
        // the user then confirms.
        m_FocusCom.onCancelKeyAction = () => { m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false); };
    }

    /// <summary>
    /// フォーカスエレメント設定
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        // The order is pull-down, the ten bars, the page controls, then the back button.
        var list = new List<GameObject>();

        //プルダウンボタン
        list.AddRange(m_PullDownButton.GetFocusObjList());

        //バー
        foreach (var elem in m_BarList)
        {
            list.Add(elem.gameObject);
        }

        //ページ操作ボタン
        list.AddRange(m_BarPageCtrl.GetFocusObjList());

        //戻るボタン
        list.Add(m_BackButtonLabel.transform.parent.gameObject);

        return list;
    }

    /// <summary>
    /// 各フォーカスエレメント登録
    /// </summary>
    public void AddFocusEle()
    {
        // The default left/right moves are off, so only the links added below control sideways
        // movement.
        m_FocusCom.disableDefaultLRMove = true;

        for (int i = 0; i < m_BarList.Count; i++)
        {
            GameObject prev;
            // Bar 0 links up to the pull-down button and the last bar links down to the left page
            // arrow, which makes the bars one vertical chain.
            if (i <= 0)
            {
                // 前の要素はプルダウンボタン
                prev = m_PullDownButton.ButtonObj;
            }
            else
            {
                // 前の要素はひとつ上のバー
                prev = m_BarList[i - 1].gameObject;
            }

            GameObject next;
            if (i >= (m_BarList.Count - 1))
            {
                // 次の要素は左端のページ操作ボタン
                next = m_BarPageCtrl.LeftArrowObject;
            }
            else
            {
                // 次の要素は次のバー
                next = m_BarList[i + 1].gameObject;
            }

            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
                                            m_BarList[i].gameObject,
                                            prev,
                                            next,
                                            null,
                                            null));
        }

        // ページ操作ボタン左
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
                                        m_BarPageCtrl.LeftArrowObject,
                                        m_BarList[MAX_BAR_COUNT - 1].gameObject,
                                        m_BackButtonLabel.transform.parent.gameObject,
                                        m_BarPageCtrl.PageInputObject,
                                        m_BarPageCtrl.RightArrowObject));

        // ページ入力
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
                                        m_BarPageCtrl.PageInputObject,
                                        m_BarList[MAX_BAR_COUNT - 1].gameObject,
                                        m_BackButtonLabel.transform.parent.gameObject,
                                        m_BarPageCtrl.RightArrowObject,
                                        m_BarPageCtrl.LeftArrowObject));

        // ページ操作ボタン右
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
                                        m_BarPageCtrl.RightArrowObject,
                                        m_BarList[MAX_BAR_COUNT - 1].gameObject,
                                        m_BackButtonLabel.transform.parent.gameObject,
                                        m_BarPageCtrl.LeftArrowObject,
                                        m_BarPageCtrl.PageInputObject));
    }
}
