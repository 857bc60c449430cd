/*
 * Shows one guild's member list in a paged panel of ten reusable bars, opened from a GvgRanking
 * window. Create picks the prefab by league mode and stores the ranking window; Awake builds the
 * bars and hooks page changes and bar clicks; the SetInfo coroutine fetches the members, sizes the
 * pager, fills the bars and sets up focus. Each page change refills the same ten bars from the
 * stored member array, and clicking another player's bar hides both windows while a friend profile
 * is shown. In league mode the panel has its own close button, back key and focus graph; otherwise
 * AddFocusEle links its bars into the ranking window's focus component.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


public class GvgRankingTeamInfo : UiPanelControl
{
    /// <summary>
    /// Page size and bar count: exactly this many bars are created once, and each page reuses them.
    /// </summary>
    private const int MAX_BAR_COUNT = 10;

    [SerializeField] UILabel TitleLabel;
    [SerializeField] UILabel CloseLabel;
    [SerializeField] BarPageControl m_BarPageCtrl;
    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;

    private List<TimeAttackJoinPlayerBar> m_BarList;
    private GameObject m_BarPrefab;
    private GuildMemberInfo[] m_GuildMemberInfo;
    private readonly Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);
    private GvgRanking m_RankingWindow;

    private bool m_enableGvLeagueMode = false;

    /// <summary>
    /// Null until Awake has built the bar list, so callers must wait for Awake before reading it.
    /// </summary>
    public GameObject DefaultFocusObj { get { return ((m_BarList == null || (m_BarList.Count <= 0)) ? null : m_BarList[0].gameObject); } }

    private UIFocusableComponent m_FocusCom;

    //終了時発火のハンドラ
    private System.Action m_Result;
    /// <summary>
    /// Only CloseWindow invokes this, so it only fires in league mode.
    /// </summary>
    public System.Action Result
    {
        get { return (m_Result); }
        set { m_Result = value; }
    }

    public static GvgRankingTeamInfo Create(GvgRanking in_ranking)
    {
        bool enableGvLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();

        GvgRankingTeamInfo info;
        if (enableGvLeagueMode)
        {
            info = CommonApiBase.CreateUi("LeaguePrefab", "GvGRankingWindow").GetComponent<GvgRankingTeamInfo>();
        }
        else
        {
            info = CommonApiBase.CreateUi("OrganizationPrefab", "GvGRankingWindow").GetComponent<GvgRankingTeamInfo>();
        }

        info.m_RankingWindow = in_ranking;

        return (info);
    }

    protected override void Awake()
    {
        base.Awake();

        // Create's local flag is not stored, so the mode is read again here and drives every later
        // branch.
        m_enableGvLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();

        m_BarList = new List<TimeAttackJoinPlayerBar>();

        // Must load before CreateBar, which instantiates this prefab for each bar.
        m_BarPrefab = Resources.Load("ScrollBar/GvgJoinPlayerBar") as GameObject;
        if (m_enableGvLeagueMode)
        {
            CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.Close);
        }
        CreateBar();

        // The page argument is ignored because UpdateBar reads NowPage itself.
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar();
        };

        m_ScrollBarPanel.BarClickFunc = (bar) =>
        {
            ClickBar(bar);
        };
    }

    public IEnumerator SetInfo(int guildNo)
    {
        // Kept hidden while loading so half-filled bars and the old title are not seen.
        this.gameObject.SetActive(false);

        CommonUtilBase.CreateConnectDialog();
        yield return new WaitForSeconds(0.2f);

        // The callback sets m_GuildMemberInfo, which CalcMaxPage and UpdateBar both need before
        // they run.
        yield return CommonApi.GetGuildInfoStart((info, member) =>
        {
            TitleLabel.text = info.name;
            m_GuildMemberInfo = member;
        }, guildNo, true);

        m_BarPageCtrl.CalcMaxPage( m_GuildMemberInfo.Length, MAX_BAR_COUNT );

        UpdateBar();

        CommonUtilBase.DeleteConnectDialog();
        this.gameObject.SetActive(true);

        // The bars were already filled from whatever page was current; the page is reset to 1 only
        // afterwards.
        m_BarPageCtrl.NowPage = 1;

        // SetFocus builds the focus component only once, so later SetInfo calls reuse the same
        // links.
        SetFocus();
    }

    private void CreateBar()
    {
        TimeAttackJoinPlayerBar bar;

        for (int index = 0; index < MAX_BAR_COUNT; index++)
        {
            // Each bar gets drag contents so dragging a row scrolls the panel, and stays hidden
            // until UpdateBar fills it.
            bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<TimeAttackJoinPlayerBar>();

            UIDragPanelContents contents = bar.gameObject.AddComponent<UIDragPanelContents>();
            contents.draggablePanel = m_ScrollBarPanel.draggablePanel;

            m_ScrollBarPanel.AddBar(bar.gameObject);
            bar.gameObject.SetActive(false);

            m_BarList.Add(bar);
        }

        m_ScrollBarPanel.BarRoot.Reposition();
    }

    private void UpdateBar()
    {
        int startIndex, localIndex;
        GuildMemberInfo info;
        // Example: page 3 gives startIndex 20; with 23 members bars 0 to 2 show members 20 to 22.
        startIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

        for (localIndex = 0; localIndex < MAX_BAR_COUNT; localIndex++)
        {
            int index = startIndex + localIndex;
            // Breaking here leaves localIndex at the first unused slot, and the loop below hides
            // that slot and the rest (bars 3 to 9 in the example).
            if (index >= m_GuildMemberInfo.Length)
            {
                break;
            }
            m_BarList[localIndex].gameObject.SetActive(true);
            info = m_GuildMemberInfo[index];
            m_BarList[localIndex].PlayerNo = info.charactor_no;
            m_BarList[localIndex].Name = info.name;
            m_BarList[localIndex].Level = info.lv;
            string jobName = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(info.job_no);
            m_BarList[localIndex].JobName = jobName;

            // The logged-in character's row is drawn green and every other row white, so reused
            // bars never keep an old colour.
            if (ShortCutManager.m_inst.loginCharaNo == info.charactor_no)
            {
                m_BarList[localIndex].LabelColorSet(Color.green);
            }
            else
            {
                m_BarList[localIndex].LabelColorSet(Color.white);
            }
        }

        for (; localIndex < MAX_BAR_COUNT; localIndex++)
        {
            m_BarList[localIndex].gameObject.SetActive(false);
        }

        m_ScrollBarPanel.ScrollReset();
    }

    private void ClickBar(GameObject obj)
    {
        if (obj == null) return;
        TimeAttackJoinPlayerBar bar = obj.GetComponent<TimeAttackJoinPlayerBar>();
        if (bar == null) return;
        // The player's own bar opens nothing.
        if (bar.PlayerNo == PlayerController.inst.fieldPlayer.playerNo)
        {
            return;
        }
        m_RankingWindow.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        // On return the ranking window is shown again only outside league mode, while this panel
        // is always shown again.
        FriendProfileExec.Create((res) => { if (m_enableGvLeagueMode) {  } else { m_RankingWindow.gameObject.SetActive(true); } this.gameObject.SetActive(true); }, bar.PlayerNo);
    }

    #region クリック
    /// <summary>
    /// Clicks are handled only in league mode, and the close button is matched by its object name.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (m_enableGvLeagueMode)
        {
            var name = component.name;
            if (name != null)
            {
                //閉じるボタン
                if (name == "CloseButton")
                {
                    CloseWindow();
                }
            }
        }
    }
    #endregion

    #region バックキー
    /// <summary>
    /// The back key closes the panel only in league mode.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_enableGvLeagueMode)
        {
            CloseWindow();
        }
    }
    #endregion

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
    private void CloseWindow()
    {
        // Hides the panel first, then notifies the owner through Result if a handler is set.
        if (m_enableGvLeagueMode)
        {
            this.gameObject.SetActive(false);
            if (m_Result != null)
                m_Result();
        }
    }

    private void SetFocus()
    {
        if (m_enableGvLeagueMode)
        {
            if (m_FocusCom == null)
            {
                // Focus targets are all bars, then the pager's objects, then the close button's
                // parent in league mode.
                m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
                AddFocusEle();
            }
        }
    }

    public List<GameObject> GetFocusObjList()
    {
        var objList = new List<GameObject>();

        foreach (var item in m_BarList)
        {
            objList.Add(item.gameObject);
        }
        objList.AddRange(m_BarPageCtrl.GetFocusObjList());
        if (m_enableGvLeagueMode)
        {
            objList.Add(CloseLabel.transform.parent.gameObject);
        }
        return (objList);
    }

    public void AddFocusEle()
    {
        if (m_enableGvLeagueMode == true)
        {
            var firstObj = (m_BarList.Count > 0) ? m_BarList[0].gameObject : null;
            // The last link uses the fixed last bar even when that bar is hidden on a short page.
            var lastObj = (m_BarList.Count > 0) ? m_BarList[MAX_BAR_COUNT - 1].gameObject : null;
            var pObj = m_BarPageCtrl.LeftArrowObject;
            var iObj = m_BarPageCtrl.PageInputObject;
            var rObj = m_BarPageCtrl.RightArrowObject;
            var closeObj = CloseLabel.transform.parent.gameObject;

            // Bars form a vertical chain: before bar 0 comes the close button, and after the last
            // bar comes the left arrow; no sideways links.
            for (int i = 0; i < m_BarList.Count; i++)
            {
                GameObject obj;
                if (i <= 0)
                {
                    obj = closeObj;
                }
                else
                {
                    obj = m_BarList[i - 1].gameObject;
                }

                GameObject nObj;
                if (i >= m_BarList.Count - 1)
                {
                    nObj = pObj;
                }
                else
                {
                    nObj = m_BarList[i + 1].gameObject;
                }

                m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject, obj, nObj, null, null));
            }

            // The three pager controls all lead back to the last bar and on to the close button,
            // and sideways they cycle left arrow, input, right arrow with wrap-around.
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pObj, lastObj, closeObj, iObj, rObj));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(iObj, lastObj, closeObj, rObj, pObj));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(rObj, lastObj, closeObj, pObj, iObj));
            // From the close button the chain goes back to the page input or on to the first bar,
            // closing the loop.
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeObj, iObj, firstObj, null, null));
            return;
        }

        // Without the ranking window's focus component there is nothing to attach the bars to, so
        // nothing is linked.
        if (m_RankingWindow == null || m_RankingWindow.FocusCom == null)
        {
            return;
        }

        var a_rankingInfo = m_RankingWindow.FocusCom;
        var a_def = m_RankingWindow.DefaultFocusObj;
        for (int i = 0; i < m_BarList.Count; i++)
        {
            GameObject obj;
            if (i <= 0)
            {
                // Outside league mode the chain runs right arrow, bars 0 to 9, left arrow, and
                // sideways moves on every bar go to the ranking window's default focus.
                obj = m_BarPageCtrl.RightArrowObject;
            }
            else
            {
                obj = m_BarList[i - 1].gameObject;
            }

            GameObject nObj;
            if (i >= m_BarList.Count - 1)
            {
                nObj = m_BarPageCtrl.LeftArrowObject;
            }
            else
            {
                nObj = m_BarList[i + 1].gameObject;
            }

            a_rankingInfo.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject, obj, nObj, a_def, a_def));
        }

        var topObj = m_BarList[0].gameObject;
        var bottomObj = m_BarList[MAX_BAR_COUNT - 1].gameObject;
        var leftObj = m_BarPageCtrl.LeftArrowObject;
        var inputObj = m_BarPageCtrl.PageInputObject;
        var rightObj = m_BarPageCtrl.RightArrowObject;

        // The outer sideways ends of the pager (left of the left arrow, right of the right arrow)
        // also return to the ranking window's default focus.
        a_rankingInfo.AddItemLinkElem(new UIFocusableItemLinkElem(leftObj, bottomObj, topObj, inputObj, a_def));
        a_rankingInfo.AddItemLinkElem(new UIFocusableItemLinkElem(inputObj, bottomObj, topObj, rightObj, leftObj));
        a_rankingInfo.AddItemLinkElem(new UIFocusableItemLinkElem(rightObj, bottomObj, topObj, a_def, inputObj));
    }
}
