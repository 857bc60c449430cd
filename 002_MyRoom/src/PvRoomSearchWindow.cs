/*
 * Shows a paged list of PvP rooms from the server, filtered by category, password state and level
 * range, and lets the player page through it, open or quick-join a room, or create one.
 * GetRoomInfoList drives the data path: it requests the room list and keeps rooms that pass every
 * filter delegate for the current server type. It then requests each room's detail to keep only
 * locale-permitted rooms whose level limits overlap the chosen range, and splits the survivors
 * into pages with CreateRoomInfoList. UpdatePage then writes the current page onto the pooled
 * bars. Clicks are routed by object name through ClickTask, which holds m_isProcessing and the
 * blocking collider while it runs. The filter lambdas read m_NowCategory, m_sport_category and
 * m_is_lock when they run, so a search is changed by setting those fields and reloading.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using InfoData = System.Collections.Generic.List<PvpRoomInfo>;

public class PvRoomSearchWindow : UiPanelControl
{

    /// <summary>
    /// Category dropdown. SetText fills its items according to server type, and
    /// ChangeCategoryCommon and ChangeCategorySport map the selected text back to an enum by string
    /// comparison, so the item texts and the compared texts must stay identical.
    /// </summary>
    [SerializeField] UIPopupList m_CategoryPopup = null;

    /// <summary>
    /// Shows "current/max" page, written by UpdatePage and OnSubmit.
    /// </summary>
    [SerializeField] UILabel m_PageLabel = null;

    /// <summary>
    /// Editable page number. OnSubmit validates it and writes it back.
    /// </summary>
    [SerializeField] UIInput m_PageInputLabel = null;

    /// <summary>
    /// Blocking collider, enabled while Init and ClickTask run their async work so input behind it
    /// is swallowed.
    /// </summary>
    [SerializeField] BoxCollider m_ScreenCollider = null;

    /// <summary>
    /// Bars handed over by CreateBar's callback. UpdatePage walks this list, so its length decides
    /// how many rows a page shows.
    /// </summary>
    List<PvRoomBar> m_RoomBarList;
    /// <summary>
    /// Rooms per page. CreateRoomInfoList splits on it and CreateBar creates this many bars.
    /// </summary>
    readonly int PAGE_MAX_BAR = 10;

    /// <summary>
    /// Filtered rooms grouped by page index. After a load it holds at least one page, possibly
    /// empty, which UpdatePage relies on when indexing m_NowPage.
    /// </summary>
    List<InfoData> m_RoomInfoList;
    /// <summary>
    /// m_NowPage is zero-based. m_MaxPage starts at 3 in Awake but is replaced by the real page
    /// count after every load.
    /// </summary>
    int m_NowPage, m_MaxPage;

    /// <summary>
    /// Gates OnChildClick. It is false until Init finishes and while ClickUpdateTask reloads.
    /// </summary>
    bool m_isInit;

    ROOM_SEARCH_CATEGORY m_NowCategory;

    SPORT_ROOM_SEARCH_CATEGORY m_sport_category;

    /// <summary>
    /// When false, OnBackKey does nothing. QuickIn clears it for its whole run.
    /// </summary>
    bool m_isBackKey;

    public enum COUNT_MODE
    {
        OFF,
        ON,
    }
    /// <summary>
    /// Read through isCountMode and passed to OpenCreateWindow.
    /// </summary>
    COUNT_MODE m_roomMode;

    /// <summary>
    /// Level range applied in GetPermitLocaleRoomList. Awake replaces the upper bound with the
    /// value from ReincarnationUtilBase, and the LevelLimitInput callback replaces both bounds.
    /// </summary>
    int m_min_level = 1;
    int m_max_level = 100;

    public bool isCountMode
    {
        get
        {
            return m_roomMode == COUNT_MODE.ON;
        }
    }

    /// <summary>
    /// True while ClickTask runs. OnChildClick drops every click meanwhile, so only one click
    /// action runs at a time.
    /// </summary>
    bool m_isProcessing;

    /// <summary>
    /// Created in SetFocus. Init replaces its parts after loading so the bars are included.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    [SerializeField] private UILabel m_LeftTitleLabel;

    [SerializeField] private UILabel m_RoomCreateButtonLabel;

    [SerializeField] private UILabel m_QuickInButtonLabel;

    [SerializeField] private UILabel m_RightTitleLabel;

    [SerializeField] private UILabel m_UpdateButtonLabel;

    [SerializeField] private UILabel m_CloseButtonLabel;

    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField] private UILabel m_LevelLimitLabel;

    [SerializeField] private UICheckbox m_KeyCheckbox;

    /// <summary>
    /// Level range input whose callback, set in Awake, stores the range and reloads.
    /// </summary>
    [SerializeField] LevelLimitInput m_LevelLimitInput;

    protected override void Awake()
    {
        base.Awake();

        // Must exist before SetFocus below, because GetFocusObjList iterates it.
        m_RoomBarList = new List<PvRoomBar>();

        m_ScreenCollider.enabled = false;

        // Removes the UiComponentControl from the blocking collider's object, leaving it a plain
        // collider.
        Destroy(m_ScreenCollider.gameObject.GetComponent<UiComponentControl>());

        m_RoomInfoList = new List<InfoData>();

        m_MaxPage = 3;

        m_NowPage = 0;

        m_max_level = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();

        m_isInit = false;

        // Moves the collider to z -500 and sizes it to Screen.width by Screen.height so that, when
        // enabled, it covers the window.
        m_ScreenCollider.center = new Vector3(m_ScreenCollider.center.x, m_ScreenCollider.center.y, -500f);
        m_ScreenCollider.size = new Vector3(Screen.width, Screen.height, 1f);

        m_NowCategory = ROOM_SEARCH_CATEGORY.ALL;

        m_isBackKey = true;

        m_roomMode = COUNT_MODE.OFF;

        m_isProcessing = false;

        // Both filter arrays must be built before any GetRoomInfoList call, because that method
        // invokes every slot.
        CreateFilters();
        CreateSportFilters();

        // Bar clicks take the same path as other clicks, so they too are ignored while loading or
        // processing.
        m_ScrollBarPanel.BarClickFunc = (GameObject obj) =>
        {
            OnChildClick(obj);
        };


        // Any level range change resets to page 0 and reloads. This coroutine is started directly,
        // without the m_isProcessing guard.
        m_LevelLimitInput.input_update_function = (int min, int max) =>
        {
            m_min_level = min;
            m_max_level = max;

            StartCoroutine(GetRoomInfoList(false, true));


        };

        SetHelpBookElement();

        // Runs before any bar exists, so the first focus list has no bars. Init adds them later.
        SetFocus();
    }

    /// <summary>
    /// Filters used on non-sport servers. A room is listed only when every delegate returns true.
    /// </summary>
    PvRoomFilter[] m_filters;

    enum FILTERS
    {
        TEAM_DEATH_MATCH,
        LOCK,
        FREE,
        CURRENT_JOIN_ZERO,
        TEAM_TYPE,
    }

    delegate bool PvRoomFilter(PvpRoomInfo info);

    /// <summary>
    /// The array is sized from the FILTERS name count, so every FILTERS value needs a delegate
    /// assigned here, or invoking its empty slot in GetRoomInfoList would throw.
    /// </summary>
    void CreateFilters()
    {
        var types = System.Enum.GetNames(typeof(FILTERS));
        m_filters = new PvRoomFilter[types.Length];

        // In the TEAM_DEATH_MATCH category, accepts both team death match and team elimination
        // rules. Every other category passes all rooms.
        m_filters[(int)FILTERS.TEAM_DEATH_MATCH] = (PvpRoomInfo info) =>
        {
            if (m_NowCategory == ROOM_SEARCH_CATEGORY.TEAM_DEATH_MATCH)
            {
                return (info.rule == FieldVsRule.TeamDeathMatch || info.rule == FieldVsRule.TeamElimination);
            }

            return true;
        };

        // Requires the room's password state to equal the checkbox. When checked, only locked
        // rooms show; when unchecked, only unlocked ones, never both.
        m_filters[(int)FILTERS.LOCK] = (PvpRoomInfo info) =>
        {
            return info.has_password == m_is_lock;
        };

        m_filters[(int)FILTERS.FREE] = (PvpRoomInfo info) =>
        {
            if (m_NowCategory != ROOM_SEARCH_CATEGORY.FREE)
            {
                return true;
            }

            return (info.rule == FieldVsRule.FreeBattle);
        };

        // Rooms with nobody in them are hidden in every category.
        m_filters[(int)FILTERS.CURRENT_JOIN_ZERO] = (PvpRoomInfo info) =>
        {
            if(info.current_join == 0)
            {
                return false;
            }

            return true;
        };

        // Only for PARTY and GUILD is the team type compared. For example, GUILD requires
        // TeamType.GUILD through GetSeachTeamType.
        m_filters[(int)FILTERS.TEAM_TYPE] = (PvpRoomInfo info) =>
        {
            if (m_NowCategory != ROOM_SEARCH_CATEGORY.PARTY
                && m_NowCategory != ROOM_SEARCH_CATEGORY.GUILD)
            {
                return true;
            }

            return info.teamType == GetSeachTeamType(m_NowCategory);
        };
    }

    enum SPORT_FILTERS
    {
        PARTY,
        GUILD,
    }

    PvRoomFilter[] m_sport_filters;

    /// <summary>
    /// Same pattern for sport servers, keyed on m_sport_category. ALL passes every room; PARTY and
    /// GUILD each require the matching team type.
    /// </summary>
    void CreateSportFilters()
    {
        var types = System.Enum.GetNames(typeof(SPORT_FILTERS));
        m_sport_filters = new PvRoomFilter[types.Length];

        m_sport_filters[(int)SPORT_FILTERS.PARTY] = (PvpRoomInfo info) =>
        {
            if (m_sport_category != SPORT_ROOM_SEARCH_CATEGORY.PARTY)
            {
                return true;
            }

            return info.teamType == PvRuleElement.TeamType.PARTY;
        };

        m_sport_filters[(int)SPORT_FILTERS.GUILD] = (PvpRoomInfo info) =>
        {
            if (m_sport_category != SPORT_ROOM_SEARCH_CATEGORY.GUILD)
            {
                return true;
            }

            return info.teamType == PvRuleElement.TeamType.GUILD;
        };
    }

    /// <summary>
    /// Fills fixed labels from the manager's text dictionary by index, then rebuilds the category
    /// items for the current server type.
    /// </summary>
    void SetText()
    {
        PvRoomWindowManager manager = PvRoomWindowManager.inst;

        m_LeftTitleLabel.text = manager.m_TextDict[0];

        m_RoomCreateButtonLabel.text = manager.m_TextDict[3];

        m_QuickInButtonLabel.text = manager.m_TextDict[4];

        m_RightTitleLabel.text = manager.m_TextDict[2];

        m_UpdateButtonLabel.text = manager.m_TextDict[5];

        m_CloseButtonLabel.text = manager.m_TextDict[98];

        m_CategoryPopup.items.Clear();

        // Sport servers get three items, matched later by ChangeCategorySport.
        if (GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
        {
            m_CategoryPopup.items.Add(StringTable.GetStringTable((StringTable.TableData)2003));//全て
            m_CategoryPopup.items.Add(StringTable.GetStringTable((StringTable.TableData)2082));//パーティー
            m_CategoryPopup.items.Add(StringTable.GetStringTable((StringTable.TableData)2083));//ギルド
        }
        else
        {
            //汎用
            m_CategoryPopup.items.Add(manager.m_TextDict[6]);
            m_CategoryPopup.items.Add(StringTable.GetStringTable((StringTable.TableData)2029));//全部表示する
            m_CategoryPopup.items.Add(manager.m_TextDict[45]);//パーティー
            m_CategoryPopup.items.Add(manager.m_TextDict[7]);//ギルド
            m_CategoryPopup.items.Add(manager.m_TextDict[8]);//GvG
            // The default selection is the first item, which ChangeCategoryCommon maps to FREE,
            // while m_NowCategory starts as ALL.
            m_CategoryPopup.selection = manager.m_TextDict[6];
        }

        m_LevelLimitLabel.text = StringTable.GetStringTable((StringTable.TableData)2069);//絞り込み
    }

    HelpBookElement m_helpBookElement = null;

    [SerializeField] private GameObject m_helpBookButton = null;

    /// <summary>
    /// Finds the help entry for this window, or its event variant during event PvP, and loads its
    /// book only if the entry is enabled. The help button is hidden when no book is found.
    /// </summary>
    void SetHelpBookElement()
    {
        UiWindowNameEnum searchUiName = UiWindowNameEnum.PvRoomSearchWindow;

        if(PvRoomWindowManager.inst.IsEventPvP)
        {
            searchUiName = UiWindowNameEnum.PvRoomSearchWindow_Event;
        }

        //contentInviteDataを調べる
        var help_element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(searchUiName);

        //見つかったcontentInviteElementからHelpBookを特定する
        if (help_element.HasValue
            && help_element.Value.isEnable)
        {
            m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(help_element.Value.help_book_id);
        }

        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    /// <summary>
    /// Runs after Awake. Labels and popup items are set here, not in Awake.
    /// </summary>
    void Start()
    {
        SetText();

        CountModeOFF();
    }

    /// <summary>
    /// Blocks input and clicks, loads the list while keeping the current page when it is still
    /// valid, then gives the focus controller the full list including bars, and opens input again.
    /// </summary>
    public IEnumerator Init()
    {
        m_ScreenCollider.enabled = true;
        m_isInit = false;

        yield return GetRoomInfoList(false, false);

        m_FocusCom.SetParts(GetFocusObjList(), true);

        m_ScreenCollider.enabled = false;

        m_isInit = true;

        m_isProcessing = false;
    }

    /// <summary>
    /// Sets count mode OFF, reloads from page 0 through ChangeCountMode, then runs Init, which
    /// loads the list once more and opens input.
    /// </summary>
    public IEnumerator Init(COUNT_MODE mode)
    {
        m_roomMode = COUNT_MODE.OFF;

        yield return ChangeCountMode();

        yield return Init();
    }

    /// <summary>
    /// Clicks are dropped until Init completes and while an earlier click is still being handled.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (!m_isInit
            || m_isProcessing)
        {
            return;
        }

        StartCoroutine(ClickTask(component));
    }

    IEnumerator ClickTask(GameObject component)
    {
        m_isProcessing = true;

        m_ScreenCollider.enabled = true;

        // The action is chosen by the clicked object's name.
        var name = component.name;

        const string CREATE = "2020_0913new_bt_siagari00(_waku)";

        const string QUICK = "2020_0914new_bt_siagari00(_kaisen)";

        const string BAR = "RoomBarBase(_gvg)(Clone)";

        const string LEFT = "2020_0914new_bt_leftyajirushi(Clone)";

        const string RIGHT = "2020_0914new_bt_rightyajirushi(Clone)";

        const string CLOSE = "2020_0913new_bt_back00(_waku)(_kaisen)";

        const string UPDATE = "2020_0911bt_Koushin(_black0_kaisen_v2)(Clone)";

        const string COUNT_MODE = "2022_0111_sns_bt_kachinuki_default";

        //ヘルプボタン
        const string HELP_BOOK = "2023_0105_gvg_bt_003";

        // Keys must equal the object names exactly, including the "(Clone)" suffix on instantiated
        // objects. A name not in the table does nothing, but still passes through the lock and
        // unlock below.
        var hash = new Dictionary<string, int>(11)
        {
            [CLOSE] = 0,
            [CREATE] = 1,
            [QUICK] = 2,
            [BAR] = 3,
            [UPDATE] = 4,
            [RIGHT] = 5,
            [LEFT] = 6,
            [Module.gxo<string>(2292654465u)] = 7,
            [COUNT_MODE] = 8,
            [Module.gxo<string>(2339916135u)] = 9,
            [HELP_BOOK] = 10
        };

        int index;

        if (name != null
            && hash.TryGetValue(name, out index))
        {
            switch (index)
            {
                case 0:
                    PvRoomWindowManager.inst.Close();
                    break;

                case 1:
                    PvRoomWindowManager.inst.OpenCreateWindow(this.isCountMode);
                    break;

                case 2:
                    // Actions that yield keep the window locked until they finish; those that only
                    // open another window release it at once.
                    yield return QuickIn();
                    break;

                case 3:
                    yield return PushBar(component);
                    break;

                case 4:
                    yield return ClickUpdateTask();
                    break;

                case 5:
                    PushRightButton();
                    break;

                case 6:
                    PushLeftButton();
                    break;

                case 7:
                    {
                        // Finds a child by a looked-up path and sets its local z to -10, keeping x
                        // and y.
                        var target = gameObject.transform.Find(Module.gxp<string>(1303413949u)).transform;

                        target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, -10f);
                    }
                    break;

                case 8:
                    yield return ChangeCountMode();
                    break;

                case 9:
                    PvRoomWindowManager.inst.OpenCountResultWindow();
                    break;

                case 10:
                    OnClickHelpBook();
                    break;

                default:
                    break;
            }
        }

        // Runs after the chosen action ends, so the collider and flag are freed even when no name
        // matched.
        m_ScreenCollider.enabled = false;

        m_isProcessing = false;

        yield break;
    }

    /// <summary>
    /// Ignored while QuickIn runs, since it clears m_isBackKey.
    /// </summary>
    public override void OnBackKey()
    {
        if (this.m_isBackKey)
        {
            PvRoomWindowManager.inst.Close();
        }
    }

    /// <summary>
    /// Hides this window while the help content is shown. The callback shows it again whatever
    /// result it receives.
    /// </summary>
    void OnClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;
        }

        gameObject.SetActive(false);

        HelpContentExec.Create((bool res) =>
        {
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    /// <summary>
    /// Clears m_isInit for the reload and returns to page 0. GetRoomInfoList already calls
    /// UpdatePage, so the page is drawn twice.
    /// </summary>
    IEnumerator ClickUpdateTask()
    {
        m_isInit = false;

        m_NowPage = 0;

        yield return GetRoomInfoList(true, true);

        UpdatePage();

        m_isInit = true;
    }

    /// <summary>
    /// Replaces all bars with PAGE_MAX_BAR new ones numbered by index, takes the created list
    /// through the callback, and hides them all until UpdatePage fills them. Also resets to page 0.
    /// </summary>
    public void CreateBar()
    {
        DestroyBar();

        m_ScrollBarPanel.CreateAndSetBar<PvRoomBar>((PvRoomBar bar, int idx) => 
        { 
            bar.BarNo = idx; 
        }, (List<PvRoomBar> list) => 
        { 
            m_RoomBarList = list; 
        }, PAGE_MAX_BAR, Module.gxo<string>(4248807118u));

        foreach (PvRoomBar bar in m_RoomBarList)
        {
            bar.gameObject.SetActive(false);
        }

        m_NowPage = 0;
    }

    void DestroyBar()
    {
        m_ScrollBarPanel.AllBarDestroy();

        m_RoomBarList.Clear();
    }

    /// <summary>
    /// Walks every bar, giving bar n the room at index n of the current page. Bars past the last
    /// room are hidden, except bar 0, which shows a no-rooms text with RoomID 0. For example, with
    /// 3 rooms and 10 bars, bars 0 to 2 are filled and 3 to 9 hidden; on an empty page only bar 0
    /// shows.
    /// </summary>
    void UpdatePage()
    {
        int infoCounter = 0;
        int barCounter = 0;

        while (barCounter < m_RoomBarList.Count)
        {
            PvpRoomInfo info = new PvpRoomInfo();
            bool hasRoomInfo = false;

            // m_RoomInfoList[m_NowPage] must exist. GetRoomInfoList ensures this by always leaving
            // one page and clamping m_NowPage.
            if (infoCounter < m_RoomInfoList[m_NowPage].Count)
            {
                hasRoomInfo = true;
                info = m_RoomInfoList[m_NowPage][infoCounter];
            }

            if (hasRoomInfo)
            {
                m_RoomBarList[barCounter].Label.text = BarLabelCreate(info);

                m_RoomBarList[barCounter].RoomID = info.room_uid;

                m_RoomBarList[barCounter].gameObject.SetActive(true);

                m_RoomBarList[barCounter].IsNonRuleBar = false;

                m_RoomBarList[barCounter].IsSetKey = info.has_password;
            }
            else if (barCounter > 0)
            {
                m_RoomBarList[barCounter].gameObject.SetActive(false);

                m_RoomBarList[barCounter].IsNonRuleBar = false;
            }
            else
            {
                m_RoomBarList[barCounter].Label.text = StringTable.GetStringTable((StringTable.TableData)2043);

                m_RoomBarList[barCounter].gameObject.SetActive(true);

                m_RoomBarList[barCounter].IsNonRuleBar = false;

                m_RoomBarList[barCounter].IsSetKey = false;

                m_RoomBarList[barCounter].RoomID = 0;
            }

            infoCounter++;
            barCounter++;
        }

        // Scroll position goes back to the top on every redraw.
        m_ScrollBarPanel.ScrollReset();

        // For example, m_NowPage 1 of 5 pages shows "2/5", and the input shows "2".
        m_PageLabel.text = (m_NowPage + 1) + "/" + m_MaxPage;
        m_PageInputLabel.text = (m_NowPage + 1).ToString();
    }

    /// <summary>
    /// A non-rule bar asks for confirmation, using its RoomID as the room id. Otherwise a positive
    /// RoomID opens the detail window in Join mode, and the placeholder bar with RoomID 0 does
    /// nothing.
    /// </summary>
    IEnumerator PushBar(GameObject barObj)
    {
        var bar = barObj.GetComponent<PvRoomBar>();

        if (bar.IsNonRuleBar)
        {
            yield return InNonRuleMap((int)bar.RoomID);

            yield break;
        }

        if (bar.RoomID > 0)
        {
            PvRoomWindowManager.inst.OpenDetailWindow(PvRoomDetailWindow.Mode.Join, bar.RoomID);
        }

        yield break;
    }

    /// <summary>
    /// Shows a modal yes/no window and polls each frame until it deactivates, then reads its result
    /// before destroying it.
    /// </summary>
    IEnumerator InNonRuleMap(int room_id)
    {
        var manager = PvRoomWindowManager.inst;

        var ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(4168079698u));//通知ウインドウ（YesNo）

        var window = ui.AddComponent<YesNoWindow>();

        window.SetText(manager.m_TextDict[23], manager.m_TextDict[24]);

        window.SetButtonText(manager.m_TextDict[25],manager.m_TextDict[99]);

        window.SetModal();

        while (ui.activeSelf)
        {
            yield return null;
        }

        var result = window.m_result;

        Object.Destroy(ui);

        if (result)
        {
            // Records the current channel field as the last entered one before sending the entry
            // command and closing the room windows.
            NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;

            GameCommandApi.RequestCommand("EntryNonRuleV1", new object[] { room_id });
            PvRoomWindowManager.inst.Close();
        }

        yield break;
    }

    /// <summary>
    /// Validates typed input. Empty input, any non-digit character, or a number outside 1 to
    /// m_MaxPage restores the current page number. For example, with 4 pages, "3" moves to index 2
    /// and shows "3/4", while "7" or "-1" is reverted.
    /// </summary>
    void OnSubmit()
    {
        var chars = m_PageInputLabel.text.ToCharArray();

        if (chars.Length == 0)
        {
            m_PageInputLabel.text = (m_NowPage + 1).ToString();

            return;
        }

        bool isNumberFlag = true;
        for (int i = 0; i < chars.Length; i++)
        {
            if('0' <= chars[i]
                && '9' >= chars[i])
            {
                continue;
            }

            m_PageInputLabel.text = (m_NowPage + 1).ToString();

            isNumberFlag = false;
            break;
        }
        if(!isNumberFlag)
        {
            return;
        }

        // Only digits remain here, so int.Parse receives no signs or letters.
        int number = int.Parse(m_PageInputLabel.text);

        if (m_MaxPage < number)
        {
            m_PageInputLabel.text = (m_NowPage + 1).ToString();

            return;
        }

        if (number <= 0)
        {
            m_PageInputLabel.text = (m_NowPage + 1).ToString();

            return;
        }

        // Rewriting the parsed value normalises the text, turning "03" into "3".
        m_PageInputLabel.text = number.ToString();

        number = int.Parse(m_PageInputLabel.text);

        m_NowPage = number - 1;

        m_PageLabel.text = (m_NowPage + 1) + "/" + m_MaxPage;
        m_PageInputLabel.text = (m_NowPage + 1).ToString();

        UpdatePage();

    }

    /// <summary>
    /// Wraps past the end. For example, with 3 pages, index 2 goes to 0.
    /// </summary>
    void PushRightButton()
    {
        m_NowPage++;

        if (m_MaxPage <= m_NowPage)
        {
            m_NowPage = 0;
        }

        UpdatePage();
    }

    /// <summary>
    /// Wraps before the start. For example, index 0 goes to m_MaxPage - 1.
    /// </summary>
    void PushLeftButton()
    {
        m_NowPage--;
        if(m_NowPage < 0)
        {
            m_NowPage = m_MaxPage - 1;
        }

        UpdatePage();
    }

    /// <summary>
    /// Required password state for the LOCK filter, set from the key checkbox.
    /// </summary>
    bool m_is_lock = false;

    /// <summary>
    /// Reloads from page 0 only when the state actually changes.
    /// </summary>
    private void OnAvtiveKeyCheckBox(bool state)
    {
        if (m_is_lock == state)
        {
            return;
        }

        m_is_lock = state;

        StartCoroutine(GetRoomInfoList(false, true));
    }

    /// <summary>
    /// Rebuilds the whole page list. page_reset_flag forces page 0; otherwise the current page
    /// stays unless the new page count no longer contains it.
    /// </summary>
    public IEnumerator GetRoomInfoList(bool _social_reload, bool page_reset_flag)
    {
        PvRoomWindowManager manager = PvRoomWindowManager.inst;

        if (page_reset_flag)
        {
            m_NowPage = 0;
        }

        List<PvpRoomInfo> roomInfo = new List<PvpRoomInfo>();

        // Both branches request the same list flag and differ only in which filter array they
        // apply.
        if (GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
        {
            yield return CommonApi.PvpGetRoomList(CommonApi.GET_ROOM_LIST_FLAG.NonRuule, new System.Action<long, PvpRoomInfo[]>((long reserved_room_uid, PvpRoomInfo[] room_infos) =>
            {
                int iter = room_infos.Length;
                for (int i = 0; i < iter; i++)
                {
                    PvpRoomInfo obj = room_infos[i];

                    bool b = true;

                    // Filters run from last to first and stop at the first rejection. Order does
                    // not change the result, since every filter must pass.
                    int j = m_sport_filters.Length - 1;

                    for (; j >= 0; j--)
                    {
                        if (!m_sport_filters[j](obj))
                        {
                            b = false;

                            break;
                        }
                    }

                    if(b)
                    {
                        roomInfo.Add(obj);
                    }
                }
            }));
        }
        else
        {
            yield return CommonApi.PvpGetRoomList(CommonApi.GET_ROOM_LIST_FLAG.NonRuule, new System.Action<long, PvpRoomInfo[]>((long reserved_room_uid, PvpRoomInfo[] room_infos) =>
            {
                int iter = room_infos.Length;

                for(int i = 0; i < iter; i++)
                {
                    PvpRoomInfo obj = room_infos[i];

                    bool b = true;

                    int j = m_filters.Length - 1;

                    for (; j >= 0; j--)
                    {
                        if (!m_filters[j](obj))
                        {
                            b = false;

                            break;
                        }
                    }

                    if (b)
                    {
                        roomInfo.Add(obj);
                    }
                }
            }));
        }

        // Second pass. The filtered list is replaced by only the rooms whose detail passes the
        // locale and level checks, one detail request per room.
        yield return GetPermitLocaleRoomList(new System.Action<PvpRoomInfo[]>((PvpRoomInfo[] resList) =>
        {
            roomInfo.Clear();
            roomInfo.AddRange(resList);

        }), roomInfo.ToArray());

        m_RoomInfoList.Clear();

        // Starting from an empty list with page 0 leaves at least one page, so m_MaxPage is at
        // least 1.
        CreateRoomInfoList(0, roomInfo);

        m_MaxPage = m_RoomInfoList.Count;

        // For example, when viewing index 2 and the reload yields 2 pages, the view returns to
        // index 0.
        if (page_reset_flag || m_MaxPage <= m_NowPage)
        {
            m_NowPage = 0;
        }

        UpdatePage();

        yield break;
    }

    /// <summary>
    /// Requests each room's detail in turn, waiting for each. A room is kept when the detail
    /// exists, its rule permits the locale, and its level limits overlap m_min_level to
    /// m_max_level. Input order is preserved, and responce is called once at the end; empty input
    /// gives an empty array.
    /// </summary>
    IEnumerator GetPermitLocaleRoomList(System.Action<PvpRoomInfo[]> responce, params PvpRoomInfo[] roomInfo)
    {
        var temp = new List<PvpRoomInfo>();

        var resList = roomInfo;

        int iter = resList.Length;

        int i = 0;

        while (i < iter)
        {
            var info = resList[i];
            {
                var detail_info = default(PvpRoomDetailInfo?);

                yield return CommonApi.PvpGetRoomDetailStart((PvpRoomDetailInfo? dst) =>
                {
                    detail_info = dst;

                }, info.room_uid);

                if (detail_info != null)
                {
                    var rule = GlobalResources.GLOBAL_RESOURCES.pvRuleData.find(detail_info.Value.any_master_id);

                    var info_b = rule.isPermitLocale();

                    // Overlap test. With a range of 50 to 100, a room limited to 1 to 40 is
                    // dropped because 40 < 50, while a room limited to 90 to 150 is kept.
                    if (info_b
                        && detail_info.Value.limit_lv_min <= m_max_level
                        && detail_info.Value.limit_lv_max >= m_min_level)
                    {
                        temp.Add(info);

                    }
                }
            }

            i++;
        }

        responce(temp.ToArray());

        yield break;
    }

    /// <summary>
    /// Page番号 登録場所RoomInfoをリストに入れる
    /// </summary>
    /// <returns></returns>
    int CreateRoomInfoList(int _page, InfoData _room_list)
    {
        // Appends rooms into pages from _page, opening a new page when the current one reaches
        // PAGE_MAX_BAR but never after the last room, so no empty trailing page appears. For
        // example, 25 rooms give pages of 10, 10 and 5, and 20 give two pages of 10. An empty
        // m_RoomInfoList first gets one page, so zero rooms yield one empty page. Returns the last
        // page index written.
        var manager = PvRoomWindowManager.inst;

        int page = _page;

        if (m_RoomInfoList.Count <= 0)
        {
            m_RoomInfoList.Add(new InfoData());
        }

        for (int i = 0; i < _room_list.Count; i++)
        {
            m_RoomInfoList[page].Add(_room_list[i]);

            if (i + 1 >= _room_list.Count)
            {
                continue;
            }

            int x = m_RoomInfoList[page].Count % PAGE_MAX_BAR;

            if (x == 0)
            {
                m_RoomInfoList.Add(new InfoData());

                page += 1;
            }
        }
        return page;
    }

    /// <summary>
    /// ALL and TEAM_DEATH_MATCH map to SEACH_INVALID. The TEAM_TYPE filter only asks for PARTY and
    /// GUILD.
    /// </summary>
    PvRuleElement.TeamType GetSeachTeamType(ROOM_SEARCH_CATEGORY search_category)
    {
        var tmp = PvRuleElement.TeamType.SEACH_INVALID;

        switch (search_category)
        {

            case ROOM_SEARCH_CATEGORY.ALL:
                tmp = PvRuleElement.TeamType.SEACH_INVALID;
                break;

            case ROOM_SEARCH_CATEGORY.FREE:
                tmp = PvRuleElement.TeamType.FREE;
                break;

            case ROOM_SEARCH_CATEGORY.PARTY:
                tmp = PvRuleElement.TeamType.PARTY;
                break;

            case ROOM_SEARCH_CATEGORY.GUILD:
                tmp = PvRuleElement.TeamType.GUILD;
                break;

            case ROOM_SEARCH_CATEGORY.TEAM_DEATH_MATCH:
                tmp = PvRuleElement.TeamType.SEACH_INVALID;
                break;

            default:
                break;
        }

        return tmp;
    }

    /// <summary>
    /// Returns the display name for the room's rule, or an empty string for a rule not listed.
    /// TeamDeathMatch uses a different text when the team type is PARTY.
    /// </summary>
    string GetRuleName(PvpRoomInfo info)
    {
        PvRoomWindowManager manager = PvRoomWindowManager.inst;

        var tmp = string.Empty;

        switch (info.rule)
        {
            case FieldVsRule.PartyVsParty:
                tmp = manager.m_TextDict[11];
                break;

            case FieldVsRule.TeamDeathMatch:
                if (info.teamType == PvRuleElement.TeamType.PARTY)
                {
                    tmp = StringTable.GetStringTable((StringTable.TableData)2030);
                }
                else
                {
                    tmp = manager.m_TextDict[8];
                }
                break;

            case FieldVsRule.RandomAvatarPT:
                tmp = manager.m_TextDict[9];
                break;

            case FieldVsRule.GvG:
                tmp = manager.m_TextDict[10];
                break;

            case FieldVsRule.PartyMemberAnnihilationRanking:
                tmp = StringTable.GetStringTable((StringTable.TableData)2019);
                break;

            case FieldVsRule.PartyMemberElimination:
                tmp = StringTable.GetStringTable((StringTable.TableData)2018);
                break;

            case FieldVsRule.FreeBattle:
                tmp = StringTable.GetStringTable((StringTable.TableData)2029);
                break;

            case FieldVsRule.GuildMemberElimination:
                tmp = StringTable.GetStringTable((StringTable.TableData)2031);
                break;

            case FieldVsRule.PartyMemberAnnihilationStock:
                tmp = StringTable.GetStringTable((StringTable.TableData)2032);
                break;

            case FieldVsRule.GuildMemberAnnihilationRanking:
                tmp = StringTable.GetStringTable((StringTable.TableData)2033);
                break;

            case FieldVsRule.GuildMemberAnnihilationEnd:
                tmp = StringTable.GetStringTable((StringTable.TableData)2034);
                break;

            case FieldVsRule.GuildMemberAnnihilationCount:
                tmp = StringTable.GetStringTable((StringTable.TableData)2035);
                break;

            case FieldVsRule.GuildMemberAnnihilationTime:
                tmp = StringTable.GetStringTable((StringTable.TableData)2036);
                break;

            case FieldVsRule.TeamElimination:
                tmp = StringTable.GetStringTable((StringTable.TableData)2038);
                break;

            case FieldVsRule.TeamAnnihilation:
                tmp = StringTable.GetStringTable((StringTable.TableData)2039);
                break;

            case FieldVsRule.GuildMemberAnnihilationTimeCount:
                tmp = StringTable.GetStringTable((StringTable.TableData)2044);
                break;

            default:
                break;
        }

        return tmp;
    }

    /// <summary>
    /// Builds a multi-line label. The first line is the display number, a separator and the rule
    /// name. The second is the room name in a table format, if set. The third is a status text
    /// chosen by whether waitTime_sec &gt; 0, then current and maximum players.
    /// </summary>
    string BarLabelCreate(PvpRoomInfo info)
    {
        StringBuilder stringBuilder = new StringBuilder();

        PvRoomWindowManager manager = PvRoomWindowManager.inst;

        stringBuilder.Append(info.display_no);
        stringBuilder.Append(Module.gxp<string>(3822276589u));

        stringBuilder.AppendLine(GetRuleName(info));

        if (!string.IsNullOrEmpty(info.roomName))
        {
            stringBuilder.AppendFormat(StringTable.GetStringTable((StringTable.TableData)2042), info.roomName);
        }

        stringBuilder.AppendLine();

        if (0 < info.waitTime_sec)
        {
            stringBuilder.Append(manager.m_TextDict[12]);
        }
        else
        {
            stringBuilder.Append(manager.m_TextDict[13]);
        }

        stringBuilder.Append(Module.gxn<string>(1508547296u));

        var str_last = info.maximum_join.ToString();

        // For GvG rules the maximum is replaced by a fixed looked-up text.
        if (info.rule.IsGvG())
        {
            str_last = Module.gxn<string>(260138424u);
        }

        stringBuilder.Append(info.current_join).Append(Module.gxl<string>(3049086634u))
            .Append(str_last);

        return stringBuilder.ToString();
    }

    private void OnSelectionChange()
    {
        StartCoroutine(ChangeCategory());
    }

    /// <summary>
    /// Returns the server-specific enumerator without running it. The caller's StartCoroutine
    /// drives it.
    /// </summary>
    IEnumerator ChangeCategory()
    {
        if (GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
        {

            return ChangeCategorySport();
        }

        return ChangeCategoryCommon();
    }

    /// <summary>
    /// Maps the selected text to a category, with unmatched text staying ALL. Note that the first
    /// item, m_TextDict[6], maps to FREE. Nothing reloads when the category is unchanged.
    /// </summary>
    IEnumerator ChangeCategoryCommon()
    {
        PvRoomWindowManager manager = PvRoomWindowManager.inst;

        var category = ROOM_SEARCH_CATEGORY.ALL;

        if (m_CategoryPopup.selection == manager.m_TextDict[6])
        {
            category = ROOM_SEARCH_CATEGORY.FREE;
        }
        else if (m_CategoryPopup.selection == StringTable.GetStringTable((StringTable.TableData)2029))
        {
            category = ROOM_SEARCH_CATEGORY.ALL;
        }
        else if (m_CategoryPopup.selection == manager.m_TextDict[45])
        {
            category = ROOM_SEARCH_CATEGORY.PARTY;
        }
        else if (m_CategoryPopup.selection == manager.m_TextDict[7])
        {
            category = ROOM_SEARCH_CATEGORY.GUILD;
        }
        else if (m_CategoryPopup.selection == manager.m_TextDict[8])
        {
            category = ROOM_SEARCH_CATEGORY.TEAM_DEATH_MATCH;
        }

        if (m_NowCategory == category)
        {
            yield break;
        }

        m_NowCategory = category;

        yield return GetRoomInfoList(false, true);

        // GetRoomInfoList has already redrawn the page, so this draws it a second time.
        UpdatePage();

        yield break;
    }

    /// <summary>
    /// Sport version: the three popup texts map to ALL, PARTY or GUILD, and an unchanged category
    /// skips the reload.
    /// </summary>
    IEnumerator ChangeCategorySport()
    {
        var category = SPORT_ROOM_SEARCH_CATEGORY.ALL;

        if (m_CategoryPopup.selection == StringTable.GetStringTable((StringTable.TableData)2003))
        {
            //全部
            category = SPORT_ROOM_SEARCH_CATEGORY.ALL;
        }
        else if (m_CategoryPopup.selection == StringTable.GetStringTable((StringTable.TableData)2082))
        {
            //パーティー
            category = SPORT_ROOM_SEARCH_CATEGORY.PARTY;
        }
        else if (m_CategoryPopup.selection == StringTable.GetStringTable((StringTable.TableData)2083))
        {
            //ギルド
            category = SPORT_ROOM_SEARCH_CATEGORY.GUILD;
        }

        if (m_sport_category == category)
        {
            yield break;
        }

        m_sport_category = category;

        yield return GetRoomInfoList(false, true);

        UpdatePage();

        yield break;
    }

    private enum ROOM_SEARCH_CATEGORY
    {
        ALL,
        FREE,
        PARTY,
        GUILD,
        TEAM_DEATH_MATCH,
    }

    private enum SPORT_ROOM_SEARCH_CATEGORY
    {
        //はじめからTeamTypeと同じにした
        ALL,
        PARTY,
        GUILD,
    }

    /// <summary>
    /// Disables the back key and shows a connect dialog while every listed room on every page is
    /// checked in turn by QuickInJudge. If none qualify, a modal OK notice is shown and polled
    /// until closed. Otherwise one eligible room is opened in QuickIn mode.
    /// </summary>
    IEnumerator QuickIn()
    {
        var manager = PvRoomWindowManager.inst;

        PvpRoomInfo info = new PvpRoomInfo();

        m_isBackKey = false;

        List<PvpRoomInfo> playNowList = new List<PvpRoomInfo>();

        CommonUtilBase.CreateConnectDialog();

        for (int i = 0; i < m_RoomInfoList.Count; i++)
        {
            for (int j = 0; j < m_RoomInfoList[i].Count; j++)
            {
                yield return QuickInJudge(m_RoomInfoList[i][j], new System.Action<bool>((bool res) => {

                    if (res)
                    {
                        playNowList.Add(m_RoomInfoList[i][j]);
                    }

                }));
            }
        }

        CommonUtilBase.DeleteConnectDialog();

        if (playNowList.Count == 0)
        {
            var ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(2312996504u));//通知ウインドウ（Ok）

            var window = ui.AddComponent<OKWindow>();

            window.SetModal();
            window.SetText(manager.m_TextDict[26], manager.m_TextDict[27]);

            while (ui.activeSelf)
            {
                yield return null;
            }

            Object.Destroy(ui);
        }
        else
        {
            // The int Range upper bound is exclusive, so the index lies between 0 and Count - 1.
            info = playNowList[UnityEngine.Random.Range(0, playNowList.Count)];

            PvRoomWindowManager.inst.OpenDetailWindow(PvRoomDetailWindow.Mode.QuickIn, info.room_uid);
        }

        m_isBackKey = true;
    }

    /// <summary>
    /// Cheap local checks run first: waiting rooms, locked rooms, guild rooms when the player has
    /// no guild, and full rooms are all rejected. Then the locale and level range check runs, and
    /// finally a detail request tests the player's own level. For example, a room limited to 30 to
    /// 60 rejects a level 70 player.
    /// </summary>
    IEnumerator QuickInJudge(PvpRoomInfo info,System.Action<bool> res)
    {
        if (0 < info.waitTime_sec)
        {
            res(false);

            yield break;
        }

        if (info.has_password)
        {
            res(false);

            yield break;
        }

        if (info.teamType == PvRuleElement.TeamType.GUILD
            && string.IsNullOrEmpty(PlayerController.inst.guildName))
        {
            res(false);

            yield break;
        }

        if (info.current_join >= info.maximum_join)
        {
            res(false);

            yield break;
        }

        var isLocale = true;

        yield return GetPermitLocaleRoomList(new System.Action<PvpRoomInfo[]>((PvpRoomInfo[] resList) => {

            if (resList.Length <= 0)
            {
                isLocale = false;
            }

            }), new PvpRoomInfo[] { info });

        if (!isLocale)
        {
            res(false);

            yield break;
        }

        yield return CommonApi.PvpGetRoomDetailStart((PvpRoomDetailInfo? dst) => {

            int playerLV = PvRoomWindowManager.inst.PlayerLevel;

            if (dst != null)
            {
                var detail = dst.Value;

                if (detail.limit_lv_min > playerLV ||
                    detail.limit_lv_max < playerLV)
                {
                    res(false);
                }
                else
                {
                    res(true);
                }
            }
            else
            {
                res(false);
            }

        }, info.room_uid);

        yield break;
    }

    /// <summary>
    /// Reloads from page 0 without changing m_roomMode.
    /// </summary>
    IEnumerator ChangeCountMode()
    {
        yield return GetRoomInfoList(false, true);

        UpdatePage();
    }

    void CountModeON()
    {
        PvRoomWindowManager manager = PvRoomWindowManager.inst;

        m_roomMode = COUNT_MODE.ON;
    }

    void CountModeOFF()
    {
        PvRoomWindowManager manager = PvRoomWindowManager.inst;

        m_roomMode = COUNT_MODE.OFF;
    }

    /// <summary>
    /// Creates focus over the window's controls. Submitting on a popup list builds a second focus
    /// over the children of a looked-up container that have a BoxCollider, and submitting there
    /// sends a looked-up message to that popup's object.
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);

        m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            if (obj == null)
            {
                return;
            }

            if(obj.GetComponent<UIPopupList>() == null)
            {
                return;
            }

            var parent = transform.Find(Module.gxl<string>(3379647351u));

            int i = 0;

            var components = new List<GameObject>();

            for (; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).GetComponent<BoxCollider>() == null)
                {
                    continue;
                }

                components.Add(parent.GetChild(i).gameObject);

            }

            var component = UIFocusableComponent.CreateAndSetFocus(components.ToArray(), UIFocusableComponent.OperationMode.NORMAL, parent.gameObject);

            component.onSubmitKeyAction = (GameObject obj2) =>
            {
                if (obj != null)
                {
                    obj.SendMessage(Module.gxn<string>(716006404u));
                }
            };
        };
    }

    /// <summary>
    /// Order sets focus order: buttons, popup, checkbox, level inputs, bars, a looked-up child,
    /// page input, then another looked-up child. Bars appear only once created, which is why Init
    /// rebuilds this list after loading.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        var objList = new List<GameObject>();

        objList.Add(m_RoomCreateButtonLabel.transform.parent.gameObject);
        objList.Add(m_QuickInButtonLabel.transform.parent.gameObject);
        objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
        objList.Add(m_UpdateButtonLabel.transform.parent.gameObject);
        objList.Add(m_CategoryPopup.gameObject);
        objList.Add(m_KeyCheckbox.gameObject);
        objList.AddRange(m_LevelLimitInput.GetFocusObjectList());
        
        foreach(var barObj in m_RoomBarList)
        {
            objList.Add(barObj.gameObject);
        }

        objList.Add(transform.Find(Module.gxo<string>(3498512354u)).gameObject);

        objList.Add(m_PageInputLabel.gameObject);
        objList.Add(transform.Find(Module.gxl<string>(1183171937u)).gameObject);

        return objList;
    }
}
