/*
 * Shows the other players currently on the field who are not on the blacklist, as a paged,
 * sortable list of bars, and opens a detail window for the one the player picks. Init builds the
 * bar pool once, rebuilds the player list from the field and resets to page one; UpdateBar then
 * copies one page of that list into the bars. The sort button re-sorts the same list in place and
 * redraws from page one. The focus order, the index where the bars end and the page-control
 * objects are all rebuilt together by GetFocusObjList, and update_button_link depends on that call
 * having run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BlackListSearchWindow : UiPanelControl
{
    const int MAX_BAR_COUNT = 10;
    /// <summary>
    /// Indexed by (int)m_SortKind in ClickSortButton, so entry i labels SortKind value i; LoadText
    /// replaces all four with table strings.
    /// </summary>
    private string[] SortNameList = { "最新順", "名前順", "Lv高い順", "Lv低い順" };
    [SerializeField] UILabel m_TitleLabel;
    [SerializeField] UILabel m_SortNameLabel;
    [SerializeField] UILabel m_BackButtonLabel;
    [SerializeField] UILabel m_SortButtonLabel;

    private enum SortKind
    {
        NAME = 0,
        LV_UP,
        LV_DOWN,
        JOB,
        MAX
    }

    public struct OPCInfo
    {
        public int playerNo;
        public string name;
        public int jobNo;
        public int level;
    }

    /// <summary>
    /// Starts at NAME (0), so the first sort-button press moves to LV_UP.
    /// </summary>
    SortKind m_SortKind;

    int list_end = -1;      // 0～インデックス数

    List<OPCInfo> m_OPCList;
    List<BlackListBar> m_BarList;
    [SerializeField] BarPageControl m_PageCtrl;
    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;
    UIFocusableComponent m_FocusCom;
    List<GameObject> focusList;
    GameObject[] a_page_ctrl;

    protected override void Awake()
    {
        base.Awake();

        m_OPCList = new List<OPCInfo>();
        m_BarList = new List<BlackListBar>();
        // Page changes from the page control redraw the bars, and clicks in the scroll panel go
        // through the same ClickBar as child clicks.
        m_PageCtrl.UpdateFunc = (obj) =>
        {
            UpdateBar();
        };
        m_ScrollBarPanel.BarClickFunc = (obj) =>
        {
            ClickBar(obj);
        };

        // Runs while m_BarList is still empty, so the first focus list holds only the sort button,
        // the page controls and the back button, and list_end is 1.
        SetFocus();
    }

    void Start() { LoadText(); }

    void LoadText()
    {
        BlackListManager inst = BlackListManager.inst;
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_FIND);
        m_SortNameLabel.text = StringTable.GetStringTable(StringTable.TableData.SORT_KIND_1);
        m_SortButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SORT_BRANCH_1);
        SortNameList[0] = StringTable.GetStringTable(StringTable.TableData.SORT_BRANCH_1);
        SortNameList[1] = StringTable.GetStringTable(StringTable.TableData.SORT_BRANCH_2);
        SortNameList[2] = StringTable.GetStringTable(StringTable.TableData.SORT_BRANCH_4);
        SortNameList[3] = StringTable.GetStringTable(StringTable.TableData.SORT_BRANCH_5);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PREVIOUS_PAGE);
    }

    /// <summary>
    /// With isInit false only the current page and focus are refreshed; the bar pool is created
    /// once and kept for later calls.
    /// </summary>
    public void Init(bool isInit)
    {
        if (isInit)
        {
            if (m_BarList.Count == 0)
            {
                BarCreate();
            }
            CreatePcList();
        }
        UpdateBar();
        // GetFocusObjList must run before update_button_link, because it refreshes a_page_ctrl,
        // which the links read.
        m_FocusCom.SetParts(GetFocusObjList(), true);
        update_button_link();
    }

    // バーを作る
    void BarCreate()
    {
        m_ScrollBarPanel.CreateAndSetBar<BlackListBar>((obj, idx) =>
        {
            // Each pooled bar gets a local Z of 0.
            obj.transform.SetLocalPosZ(0.0f);
        }, (list) =>
        {
            m_BarList = list;
        }, MAX_BAR_COUNT, "BlackListBar");
        m_ScrollBarPanel.ScrollReset();
    }

    //OPCを取得
    void CreatePcList()
    {
        m_OPCList.Clear();
        //プレイヤー情報の一覧を取得
        List<FieldPlayerController> fieldPCList = SceneManager.opcManager.GetOPCList();
        // The local player is recognised only by its GameObject name and skipped.
        foreach (var fieldPC in fieldPCList)
        {
            //ローカルプレイヤーであるか
            if (fieldPC.name == "Local Player (FieldPlayerController)" || fieldPC.name == "Local Player (Clone)") { continue; }

            //同じプレイヤーナンバーがあった場合リストに追加しない
            bool sameFlag = false;
            // ブラックリストに登録されているかどうか
            BlackListElement[] list = BlackListManager.BlackList;
            // Linear scan of the blacklist that stops at the first entry whose charactor_no equals
            // this player's number.
            for (int blist_i = 0; blist_i < list.Length;)
            {
                BlackListElement obj = list[blist_i];
                if (obj.charactor_no == fieldPC.fieldPlayer.playerNo) { sameFlag = true; break; }
		        ++blist_i;
            }

            if (sameFlag == true) { continue; }

            OPCInfo info = new OPCInfo();
            info.playerNo = fieldPC.fieldPlayer.playerNo;
            info.name = fieldPC.fieldPlayer.playerName;
            info.jobNo = fieldPC.jobNo;
            info.level = fieldPC.stBaseLevel.Value;
            m_OPCList.Add(info);
        }
        // Page count comes from the filtered count, with MAX_BAR_COUNT entries per page.
        m_PageCtrl.CalcMaxPage(m_OPCList.Count, MAX_BAR_COUNT);

        m_PageCtrl.NowPage = 1;
    }

    // バーの更新
    void UpdateBar()
    {
        // With no players, bar 0 shows the "no applicable" text and every other bar is hidden; the
        // early return skips the focus refresh at the end.
        if (m_OPCList.Count == 0)
        {
            //情報がないので該当なしにする
            for (int i = 0; i < m_BarList.Count; ++i)
            {
                if (i == 0)
                {
                    CommonUtilBase.SetActiveRecursively(m_BarList[i].gameObject, true);
                    m_BarList[i].SetNotPlayerInfo(StringTable.GetStringTable(StringTable.TableData.NO_APPLICABLE));
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(m_BarList[i].gameObject, false);
                }
            }
            m_ScrollBarPanel.ScrollReset();
            return;
        }
        else
        {
            //ページ数を計算してバーに「何人目のプレイヤー情報か」を記憶させ
            //リスト内のプレイヤー情報を記憶させ表示させる
            int page = m_PageCtrl.NowPageAsIdx * MAX_BAR_COUNT;
            if (page == -1)
            {
                page = 0;
            }
            int level = 0;
            foreach (BlackListBar bar in m_BarList)
            {
                if (page < m_OPCList.Count)
                {
                    CommonUtilBase.SetActiveRecursively(bar.gameObject, true);
                    bar.PlayerNo = m_OPCList[page].playerNo;
                    bar.PlayerName = m_OPCList[page].name;
                    bar.JobNo = m_OPCList[page].jobNo;
                    bar.Level = m_OPCList[page].level;
                    // The whole OPCInfo is kept on the bar as well, so ClickBar can pass it to the
                    // detail window.
                    bar.Player = m_OPCList[page];
                    OPCInfo info = m_OPCList[page];
                    level = info.level;
                    string job = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_OPCList[page].jobNo);
                    OPCInfo info2 = m_OPCList[page];
                    bar.SetPlayerInfo(info2.name, level, job, m_OPCList[page].playerNo);
                    ++page;
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(bar.gameObject, false);
                }
            }
        }
        m_ScrollBarPanel.ScrollReset();
        // Visible bars change with each page, so focus parts and links are rebuilt after every
        // redraw.
        m_FocusCom.SetParts(GetFocusObjList(), false);
        update_button_link();
    }

    // バーの破棄
    void DestroyBar()
    {
        foreach (BlackListBar bar in m_BarList)
        {
            // Detaching first takes the bar out of the hierarchy at once, since Destroy only
            // removes the object at the end of the frame.
            bar.gameObject.transform.parent = null;
            UnityEngine.Object.Destroy(bar.gameObject);
        }

        m_BarList.Clear();
    }

    public override void OnChildClick(GameObject component)
    {
        // Buttons are told apart by their GameObject name, so renaming them in the scene breaks
        // these checks.
        string cmp_name = component.name;
        if (cmp_name == "HeaderSortButton")
        {
            ClickSortButton();
        }
        if (cmp_name == "ButtonClose")
        {
            BlackListManager.inst.ChangeMain(false);
        }
        if (cmp_name == "BlackListBar")
        {
            ClickBar(component);
        }
    }

    public override void OnBackKey()
    {
        BlackListManager.inst.ChangeMain(false);
    }

    //バーをクリックした
    void ClickBar(GameObject component)
    {
        //登録データがある
        if (component.GetComponent<BlackListBar>().PlayerNo == 0) { return; }
        BlackListManager.inst.ChangeDetailWindow(component.GetComponent<BlackListBar>().Player);
    }

    //ソートボタンを押した
    void ClickSortButton()
    {
        // Cycles NAME → LV_UP → LV_DOWN → JOB, and MAX wraps back to NAME.
        m_SortKind++;
        if (m_SortKind == SortKind.MAX)
        {
            m_SortKind = SortKind.NAME;
        }
        // sortKindに対応するgetCompararを取得する
        Comparison<OPCInfo> comparar;
        switch (m_SortKind)
        {
            case SortKind.NAME:
                // Compares names with string.CompareTo, which follows the current culture.
                comparar = (x, y) => x.name.CompareTo(y.name);
                break;
            case SortKind.LV_UP:
                comparar = (x, y) => x.level - y.level;
                break;
            case SortKind.LV_DOWN:
                comparar = (x, y) => y.level - x.level;
                break;
            case SortKind.JOB:
                comparar = (x, y) => x.jobNo - y.jobNo;
                break;
            default:
                return;
        }

        m_SortButtonLabel.text = SortNameList[(int)m_SortKind];
        // List.Sort is not stable, so players with equal keys can change order between presses.
        m_OPCList.Sort(comparar);
        // After a re-sort the old page no longer holds the same players, so the view returns to
        // page one.
        m_PageCtrl.NowPage = 1;
        UpdateBar();
    }

    //フォーカスコンポーネント
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
        //デフォルトの十字カーソル移動での移動処理を無効にする
        m_FocusCom.disableDefaultLRMove = true;
        m_FocusCom.SetCancelButtonChange(m_BackButtonLabel.transform.parent.gameObject);

        //上下方向では、移動先が表示状態であるかどうかは無視する
        m_FocusCom.defaultMoveIgnoreCond = (_selobj) =>
        {
            int idx = focusList.IndexOf(_selobj);
            return this.list_end <= idx;
        };
    }

    //フォーカスコンポーネントのアイテム間のリンクを更新する
    void update_button_link()
    {
        if (null != m_FocusCom)
        {
            m_FocusCom.ResetItemLinkElem();

            GameObject topSortButton = null;
            GameObject endSortButton = null;
            // Finds the first and last bars in m_BarList; the last one is passed to FormatPageCtrl
            // to link the page controls with the bar list.
            UIFocusableItemLinkUtility.FindBarListTopEndObject<BlackListBar>(m_BarList, ref topSortButton, ref endSortButton);

            GameObject cursolObj = m_BackButtonLabel.transform.parent.gameObject;
            UIFocusableItemLinkUtility.FormatPageCtrl(m_FocusCom, endSortButton, cursolObj, a_page_ctrl);

            // ページめくりボタンのリンクを設定
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
                (
                    cursolObj,                     // ターゲットオブジェクト
                    a_page_ctrl[1],                // 上方向オブジェクト(ページ数スクロールバー)
                    m_SortButtonLabel.transform.parent.gameObject, // 下方向オブジェクト
                    null,                          //左オブジェクトは指定しない
                    null                           //右オブジェクトは指定しない
                ));
        }
    }

    // フォーカスの返却
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        list.Add(m_SortButtonLabel.transform.parent.gameObject);
        foreach (BlackListBar bar in m_BarList)
        {
            list.Add(bar.gameObject);
        }

        // Marks where the bars end; the ignore predicate in SetFocus compares against it.
        this.list_end = list.Count;

        List<GameObject> pc_list = m_PageCtrl.GetFocusObjList();
        {
            list.AddRange(pc_list);
            // Cached for update_button_link, which reads a_page_ctrl[1] and passes the whole array
            // to FormatPageCtrl.
            a_page_ctrl = pc_list.ToArray();
        }

        list.Add(m_BackButtonLabel.transform.parent.gameObject);

        this.focusList = list;

        return list;
    }
}
