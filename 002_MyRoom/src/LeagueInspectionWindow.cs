/*
 * Shows a paged list of league rooms that can be spectated, fetches details for each visible room,
 * and lets the player choose a room to enter as a spectator. Init builds a fixed pool of bars,
 * then UpdateLeagueRoomInfo loads the room list and draws page 1 through UpdatePageTask. Each
 * visible bar runs its own coroutine, and those coroutines take turns on the server calls through
 * shared busy flags. League status and result data are cached per character. Clicking a bar runs
 * InspectBarTask, which asks for confirmation, checks the room again and enters the map.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LeagueInspectionWindow : UiPanelControl
{
    [SerializeField] private UILabel m_titleLabel;
    [SerializeField] private UILabel m_descLabel;
    [SerializeField] private UILabel m_closeButtonLabel;
    [SerializeField] private UILabel m_updateButtonLabel;

    [SerializeField] private ScrollBarPanel_lambda m_scrollBarPanel;
    [SerializeField] private BarPageControl m_barPageCtrl;
    [SerializeField] private GameObject m_closeButton;
    [SerializeField] private GameObject m_updateButton;

    /// <summary>
    /// Used both as the number of bars created in the pool and as the number of rooms shown on each
    /// page.
    /// </summary>
    private readonly int PAGE_MAX_BAR = 10;

    private List<LeagueInspectionBar> m_roomBarList;
    private NoneBar m_noneBar;
    private List<LeagueUtil.LeagueInspectionInfo> m_roomInfoList;
    private List<LeagueStatusCacheInfo> m_leagueStatusCacheList;
    /// <summary>
    /// While false, OnBackKey does nothing; it is cleared during list loading and during the
    /// inspect dialogs.
    /// </summary>
    private bool m_isBackKey;

    /// <summary>
    /// Stops UpdateLeagueRoomInfo from running twice at once, for example when Update is clicked
    /// while a load is still in progress.
    /// </summary>
    private bool m_isUpdateRoomInfo;

    /// <summary>
    /// These flags are shared by all per-bar coroutines, so only one request of each kind is in
    /// flight at a time; other coroutines poll each frame until the flag clears.
    /// </summary>
    private bool isPvpGetRoomDetailStart { get; set; } = false;
    private bool isLeagueStatusGetStart { get; set; } = false;
    private bool isLeagueResultGetStart { get; set; } = false;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Cached league status and result for one character, with getTime used to decide whether the
    /// entry is still fresh.
    /// </summary>
    private class LeagueStatusCacheInfo
    {
        public int character_no;
        public LeagueStatusGetResponse leagueStatus;
        public LeagueResultGetResponse leagueResult;
        public DateTime getTime;
    }

    /// <summary>
    /// The callback is stored after the UI is instantiated but before Start runs, so Init and any
    /// later CloseWindow can already see it.
    /// </summary>
    public static LeagueInspectionWindow Create(System.Action<bool> result)
    {
        var window =
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Const.LOADPATH_LEAGUEINSPECTIONWINDOW)
                .GetComponent<LeagueInspectionWindow>();
        window.m_result = result;
        return window;
    }

    private System.Action<bool> m_result;

    protected override void Awake()
    {
        base.Awake();

        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_INSPECTION_WINDOW_TITLE);
        m_descLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_INSPECTION_WINDOW_DESC);
        m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_OK);
        m_updateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_UPDATE);

        // Sets this panel as the close button's panelControll, which routes its clicks to
        // OnChildClick.
        m_closeButton.AddComponent<UiComponentControl>().panelControll = this;

        m_roomBarList = new List<LeagueInspectionBar>();
        m_roomInfoList = new List<LeagueUtil.LeagueInspectionInfo>();
        m_leagueStatusCacheList = new List<LeagueStatusCacheInfo>();
        m_isBackKey = true;

        // The page control calls UpdatePage whenever the player changes page.
        m_barPageCtrl.UpdateFunc = UpdatePage;

        var barRoot = m_scrollBarPanel.BarRoot;
        // Placeholder bar sized to one cell, shown only when a page ends up with no bars to
        // display.
        m_noneBar = NoneBar.Create(barRoot.transform, barRoot.cellWidth, barRoot.cellHeight,
            StringTable.GetStringTable(StringTable.TableData.LEAGUE_INSPECTION_WINDOW_NO_ROOM));
        m_noneBar.gameObject.SetActive(false);
    }

    private void Start()
    {
        StartCoroutine(Init());
    }

    private void Update()
    {
    }

    public IEnumerator Init()
    {
        // The bars must exist before UpdateLeagueRoomInfo runs, because UpdatePageTask indexes
        // m_roomBarList by slot.
        CreateBar();

        yield return CommonUtilBase.StartCoroutine(UpdateLeagueRoomInfo());

        // Focus is set up after the first page loads; until then AddFocusEle returns early because
        // m_FocusCom is null.
        SetFocus();
    }

    public IEnumerator UpdateLeagueRoomInfo()
    {
        if (m_isUpdateRoomInfo)
        {
            yield break;
        }

        m_isBackKey = false;
        m_isUpdateRoomInfo = true;
        CommonUtilBase.CreateConnectDialog();

        // Hides every bar so that stale rows do not stay visible while the new list loads.
        foreach (var bar in m_roomBarList)
        {
            bar.gameObject.SetActive(false);
        }

        m_roomInfoList.Clear();

        yield return CommonApi.LeagueListRoomForInspectStart((reserve_map_uid, infoS) =>
        {
            for (var i = 0; i < infoS.Length; i++)
            {
                // Rooms with fewer than two joined players are left out of the list.
                if (infoS[i].current_join < 2)
                {
                    continue;
                }

                var info = new LeagueUtil.LeagueInspectionInfo();
                info.roomInfo = infoS[i];

                m_roomInfoList.Add(info);
            }
        });

        CommonUtilBase.DeleteConnectDialog();

        // Works out the page count for the filtered list and always returns to page 1 after a
        // refresh.
        m_barPageCtrl.CalcMaxPage(m_roomInfoList.Count, PAGE_MAX_BAR);
        m_barPageCtrl.NowPage = 1;

        yield return UpdatePageTask(1);

        m_isBackKey = true;
        m_isUpdateRoomInfo = false;
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(ClickTask(component));
    }

    private IEnumerator ClickTask(GameObject component)
    {
        var name = component.name;

        if (name == Const.BTN_CLOSE_BUTTON)
        {
            CloseWindow(false);
        }
        else if (name == Const.BTN_UPDATE_BUTTON)
        {
            yield return CommonUtilBase.StartCoroutine(UpdateLeagueRoomInfo());
        }
        else if (component.GetComponent<LeagueInspectionBar>())
        {
            var inspectBar = component.GetComponent<LeagueInspectionBar>();
            yield return CommonUtilBase.StartCoroutine(InspectBarTask(inspectBar));
        }
    }

    public override void OnBackKey()
    {
        if (!m_isBackKey)
        {
            return;
        }

        CloseWindow(false);
    }

    private void CloseWindow(bool b)
    {
        m_result?.Invoke(b);
        Destroy(this.gameObject);
    }

    private void CreateBar()
    {
        // Rebuilds the pool of PAGE_MAX_BAR bars. Each bar's name starts with its slot index
        // followed by Const.INSPECTION_BAR_SUFFIX.
        m_scrollBarPanel.AllBarDestroy();
        m_roomBarList.Clear();

        m_scrollBarPanel.CreateAndSetBar<LeagueInspectionBar>((bar, idx) =>
            {
                bar.gameObject.name = idx.ToString() + Const.INSPECTION_BAR_SUFFIX + bar.name;
            }
            , list => { m_roomBarList = list; }, PAGE_MAX_BAR, LeagueInspectionBar.ResPath, this);
    }

    private void UpdatePage(int page)
    {
        StartCoroutine(UpdatePageTask(page));
    }

    private IEnumerator UpdatePageTask(int page)
    {
        int createdBarCount = 0;
        int createBarCount = 0;

        CommonUtilBase.CreateConnectDialog();

        // Example: page 3 starts at index 20. With 23 rooms, slots 0 to 2 show rooms 20 to 22 and
        // slots 3 to 9 are hidden.
        var startIdx = (page - 1) * PAGE_MAX_BAR;

        for (var i = 0; i < PAGE_MAX_BAR; i++)
        {
            var idx = startIdx + i;
            if (idx >= m_roomInfoList.Count)
            {
                m_roomBarList[i].gameObject.SetActive(false);
                continue;
            }

            // Each per-bar coroutine is started without waiting, so the bars load at the same
            // time. The callback increments createdBarCount when a bar finishes.
            StartCoroutine(UpdatePageTask(m_roomInfoList[idx], m_roomBarList[i], res => { createdBarCount++; }));

            createBarCount++;
        }

        m_scrollBarPanel.ScrollReset(false);

        // Waits until every started bar has reported completion. If no bar was started, both
        // counts are 0 and the wait ends at once.
        yield return new WaitUntil(() => createdBarCount >= createBarCount);


        // When the page has no rooms, the placeholder bar is shown.
        m_noneBar.gameObject.SetActive(createdBarCount <= 0);
        m_scrollBarPanel.ScrollReset(false);

        CommonUtilBase.DeleteConnectDialog();

        // Relinks focus because the set of visible bars may have changed.
        AddFocusEle();
    }

    private IEnumerator UpdatePageTask(LeagueUtil.LeagueInspectionInfo info, LeagueInspectionBar bar,
        System.Action<bool> finishDest)
    {
        bool finishedFlag = false;

        bar.SetInfo(info);
        bar.gameObject.SetActive(true);
        m_scrollBarPanel.ScrollReset(false);

        // Lets one frame pass after showing the bar before it waits for its turn on the
        // room-detail request.
        yield return null;

        while (isPvpGetRoomDetailStart)
        {
            yield return null;
        }

        isPvpGetRoomDetailStart = true;
        yield return CommonApi.PvpGetRoomDetailStart(roomInfo =>
        {
            info.roomDetailInfo = roomInfo;

            // The room is treated as finished when no detail is returned, when it is flagged
            // finished, or when duration_sec plus waitTime_sec is 30 or less. Example: 20 + 10
            // counts as finished, 20 + 11 does not. In that case no player data is fetched.
            if (!roomInfo.HasValue || roomInfo.Value.finished ||
                30 >= roomInfo.Value.duration_sec + roomInfo.Value.waitTime_sec)
            {
                finishedFlag = true;
            }
        }, info.roomInfo.room_uid);

        isPvpGetRoomDetailStart = false;

        if (!finishedFlag)
        {
            // One status slot and one result slot per player in the room detail, filled by index
            // in the loop below.
            info.leagueStatusS = new LeagueStatusGetResponse[info.roomDetailInfo.Value.playerInfoS.Length];
            info.leagueResultS = new LeagueResultGetResponse[info.roomDetailInfo.Value.playerInfoS.Length];

            for (var i = 0; i < info.leagueStatusS.Length; i++)
            {
                info.leagueStatusS[i] = null;
                info.leagueResultS[i] = null;
            }

            for (var i = 0; i < info.leagueStatusS.Length; i++)
            {
                var character_no = info.roomDetailInfo.Value.playerInfoS[i].character_no;

                var cacheIdx = m_leagueStatusCacheList.FindIndex(item => character_no == item.character_no);
                var isHasCache = cacheIdx >= 0;
                LeagueStatusCacheInfo cacheInfo = isHasCache ? m_leagueStatusCacheList[cacheIdx] : new LeagueStatusCacheInfo();
                // A cache entry is reused only while it is younger than 60 seconds. Example:
                // fetched at 0 s, it is reused at 45 s, and at 61 s it is fetched again and
                // updated in place.
                var isUseCache = isHasCache && DateTime.Now - cacheInfo.getTime < TimeSpan.FromSeconds(60);

                if (!isUseCache)
                {
                    // Status and result requests are gated separately, so another bar's coroutine
                    // can run one kind of request while this one runs the other.
                    while (isLeagueStatusGetStart)
                    {
                        yield return null;
                    }

                    isLeagueStatusGetStart = true;
                    yield return CommonApi.LeagueStatusGetStart(res =>
                    {
                        info.leagueStatusS[i] = res;
                    }, character_no);
                    isLeagueStatusGetStart = false;

                    while (isLeagueResultGetStart)
                    {
                        yield return null;
                    }

                    isLeagueResultGetStart = true;
                    yield return CommonApi.LeagueResultGetStart(res =>
                    {
                        info.leagueResultS[i] = res;
                    }, character_no);
                    isLeagueResultGetStart = false;

                    cacheInfo.leagueStatus = info.leagueStatusS[i];
                    cacheInfo.leagueResult = info.leagueResultS[i];
                    cacheInfo.getTime = DateTime.Now;

                    // New entries are appended only on a cache miss; existing entries are
                    // overwritten above.
                    if (!isHasCache)
                    {
                        cacheInfo.character_no = character_no;
                        m_leagueStatusCacheList.Add(cacheInfo);
                    }
                }
                else
                {
                    info.leagueStatusS[i] = cacheInfo.leagueStatus;
                    info.leagueResultS[i] = cacheInfo.leagueResult;
                }
            }
        }

        yield return null;

        // Always reports completion, even for finished rooms, so the page wait in UpdatePageTask
        // can end.
        finishDest.Invoke(true);
    }

    private IEnumerator InspectBarTask(LeagueInspectionBar inspectBar)
    {
        m_isBackKey = false;

        var info = inspectBar.InspectionInfo;

        OkWindowExec window = null;

        bool inspect = false;
        bool finishedFlag = false;

        // The list window is hidden while the confirmation dialog is open, and the dialog callback
        // shows it again.
        gameObject.SetActive(false);

        var ynWindow = YesNoWindowWithLeagueInspectBar.Create(ret =>
        {
            inspect = ret;
            gameObject.SetActive(true);
        }, StringTable.GetStringTable(StringTable.TableData.LEAGUE_INSPECTION_WINDOW_TITLE),
            StringTable.GetStringTable(StringTable.TableData.LEAGUE_INSPECTION_WINDOW_YESNO_DESC),
            StringTable.GetStringTable(StringTable.TableData.BUTTON_YES),
            StringTable.GetStringTable(StringTable.TableData.BUTTON_NO),
            info);

        var dialog = ynWindow.gameObject;

        // The loop continues until the dialog object is destroyed, which Unity's object check
        // treats as false.
        while (dialog)
        {
            yield return null;
        }

        if (inspect)
        {
            // Checks the room again at the moment of entry. Besides the checks made during page
            // loading, this also rejects rooms with fewer than two players.
            yield return CommonApi.PvpGetRoomDetailStart(roomInfo =>
            {
                if (!roomInfo.HasValue || roomInfo.Value.finished ||
                    30 >= roomInfo.Value.duration_sec + roomInfo.Value.waitTime_sec ||
                    roomInfo.Value.playerInfoS.Length < 2)
                {
                    finishedFlag = true;
                }
            }, info.roomInfo.room_uid);

            if (!finishedFlag)
            {
                // Records the current channel field before entering the room map, then closes the
                // window with true.
                NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
                CommonApi.PvpEnterMap(info.roomInfo.room_uid);

                CloseWindow(true);

                yield break;
            }

            // If the room has ended, a notice is shown and the window stays open after the notice
            // closes.
            window = OkWindowExec.Create(ret => { },
                StringTable.GetStringTable(StringTable.TableData.LEAGUE_INSPECTION_WINDOW_TITLE),
                StringTable.GetStringTable(StringTable.TableData.LEAGUE_INSPECTION_WINDOW_FINISHED_DESC));
            window.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.BUTTON_OK));

            dialog = window.gameObject;

            while (dialog)
            {
                yield return null;
            }
        }

        m_isBackKey = true;
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.NORMAL, gameObject);
        AddFocusEle();
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        // The focus order is the bars first, then the page controls, the update button and the
        // close button.
        foreach (LeagueInspectionBar _bar in m_roomBarList)
        {
            list.Add(_bar.gameObject);
        }

        list.AddRange(m_barPageCtrl.GetFocusObjList());
        list.Add(m_updateButton);
        list.Add(m_closeButton);

        return list;
    }

    private void AddFocusEle()
    {
        if (m_FocusCom == null)
        {
            return;
        }

        m_FocusCom.ResetItemLinkElem();

        // Indexes slot 0 directly, so it depends on CreateBar having filled the pool.
        UnityEngine.GameObject obj_topBar = m_roomBarList[0].gameObject;
        int focusIdx = -1;
        UnityEngine.GameObject obj_upBarPageLeft;
        UnityEngine.GameObject obj_upBarPageNow;
        UnityEngine.GameObject obj_upBarPageRight;
        UnityEngine.GameObject obj_update;
        //クローズボタン
        UnityEngine.GameObject obj_close;

        UnityEngine.GameObject obj_midBar;

        // focusIdx ends as the index of the last active bar. Example: with 4 active bars it is 3;
        // with none it is -1, which the next step raises to 0.
        foreach (LeagueInspectionBar _bar in m_roomBarList)
        {
            if (_bar.gameObject.activeInHierarchy)
            {
                focusIdx += 1;
            }
        }

        focusIdx = UnityEngine.Mathf.Max(focusIdx, 0);

        obj_upBarPageLeft = m_barPageCtrl.LeftArrowObject;
        obj_upBarPageNow = m_barPageCtrl.PageInputObject;
        obj_upBarPageRight = m_barPageCtrl.RightArrowObject;
        obj_midBar = m_roomBarList[focusIdx].gameObject;
        //アップデートボタン
        obj_update = m_updateButton;
        //クローズボタン
        obj_close = m_closeButton;

        // Links for the page arrows, the page input and both buttons. Links that go into the list
        // point to the last visible bar (obj_midBar) or to the first bar (obj_topBar).
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(obj_upBarPageLeft, obj_midBar, obj_update, obj_upBarPageNow,
            obj_upBarPageRight));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(obj_upBarPageNow, obj_midBar, obj_update,
            obj_upBarPageRight, obj_upBarPageLeft));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(obj_upBarPageRight, obj_midBar, obj_close,
            obj_upBarPageLeft, obj_upBarPageNow));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(obj_close, obj_upBarPageRight, obj_topBar,
            obj_update, obj_update));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(obj_update, obj_upBarPageLeft, obj_topBar,
            obj_close, obj_close));
    }
}
