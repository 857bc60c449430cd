/*
 * Drives a party menu panel with two modes: a search view that lists recruiting parties as paged
 * bars, and a create view that collects a comment, member count, password and inspection range for
 * a new recruitment. Awake builds a fixed pool of bars, wires the scroll and page callbacks, and
 * sets texts and focus; the Start coroutine then fetches character stats to set the default
 * inspection range before the first DispExec. DispExec switches panels by m_MenuMode and, in
 * search mode, refetches parties into m_AcceptArray, which UpdateBar slices into pages. Join and
 * recruit dialogs hide this panel until their callback either closes all party menus or shows it
 * again and redisplays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static StringTable;

public partial class PartyMenuWindow : UiPanelControl
{
    //---------------------------
    // 定数
    //---------------------------
    private enum MenuMode
    {
        Search = 0,
        Create = 1,
    }

    /// <summary>
    /// Background colour of the active mode tab; the other tab is set back to white.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(153, 255, 51, 255);
    /// <summary>
    /// Size of the bar pool and also the page size, so page N shows entries (N-1)*10 to N*10-1 of
    /// m_AcceptArray.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;
    private readonly int DOT_MAX = 4;
    private readonly float DOT_INTERVAL = 0.7f;
    private readonly char DOT_CHAR = '・';
    // 人数入力の入力欄と、増やす・減らす矢印のオブジェクト名 (フォーカスの対象).
    private const string COUNT_INPUT_HEDER_FIELD = "Input";
    private const string COUNT_INPUT_PLUS = "UpArrow";
    private const string COUNT_INPUT_MINUS = "DownArrow";

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_SearchButtonLabel;
    [SerializeField]
    private UILabel m_CreateButtonLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private UISlicedSprite m_SearchButtonBack;
    [SerializeField]
    private UISlicedSprite m_CreateButtonBack;
    [SerializeField]
    private GameObject m_helpBookButton;

    HelpBookElement helpBookElement;

    [SerializeField]
    private GameObject m_PartySearchObject;
    [SerializeField]
    private UILabel m_TextLabel;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    [SerializeField]
    private UICheckbox m_KeyCheckbox;

    /// <summary>
    /// Pool of exactly MAX_BAR_COUNT bars built once in Awake; UpdateBar reuses them by reassigning
    /// AcceptInfo and toggling them active, never creating new ones.
    /// </summary>
    private List<PartyRecruitingBar> m_BarList;
    /// <summary>
    /// Parties from the last search after filtering and sorting; cleared at the start of each
    /// RecruitingPartySearch and read by UpdateBar for every page change.
    /// </summary>
    private List<PartyAcceptInfo> m_AcceptArray = new List<PartyAcceptInfo>();
    private GameObject m_BarPrefab;
    /// <summary>
    /// Password filter state from the key checkbox: true keeps only parties that have a password,
    /// false keeps only parties without one.
    /// </summary>
    private bool m_isLock;

    [SerializeField]
    private GameObject m_PartyCreateObject;
    [SerializeField]
    private InputCheck m_CommentInput;
    [SerializeField]
    private UILabel m_CommentTextLabel;
    [SerializeField]
    private UILabel m_CountTextLabel;
    [SerializeField]
    private InputCheck m_PasswordInput;
    [SerializeField]
    private GameObject m_RecruitButtonObj;
    [SerializeField]
    private CountInput m_CountInput;
    [SerializeField]
    private UILabel m_PasswordTextLabel;

    [SerializeField]
    private UILabel m_RecruitButtonLabel;

    [SerializeField]
    private UILabel m_InspectionLabel;
    [SerializeField]
    private InputCheck m_minInspectionInput;
    [SerializeField]
    private InputCheck m_maxInspectionInput;

    /// <summary>
    /// m_minInspection and m_maxInspection are the bounds set in Start; the two ...Value fields
    /// below hold what the user has entered and what a recruitment sends.
    /// </summary>
    private int m_minInspection;
    private int m_maxInspection;

    private int m_minInspectionValue;
    private int m_maxInspectionValue;

    /// <summary>
    /// Level range passed to the recruit dialog; the maximum is replaced in Start by the level cap
    /// derived from the maximum reincarnation count.
    /// </summary>
    private int m_LimitLevelMin = 1;
    private int m_LimitLevelMax = 100;

    private UIFocusableComponent m_FocusCom;

    private MenuMode m_MenuMode;

    private NoneBar m_noneBar;


    /// <summary>
    /// 初回呼び出し開始部
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // The list must exist before CreateBar fills it, and CreateBar must run before SetFocus,
        // because GetFocusObjList iterates the bars to register them for focus.
        m_BarList = new List<PartyRecruitingBar>();

        m_BarPrefab = (GameObject)Resources.Load("");

        ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.PartyMenuWindow);
        // The help book is looked up only when this window has an enabled invite entry; otherwise
        // helpBookElement stays null, the help button is hidden below and OnClickHelpBook does
        // nothing.
        if (contentInviteElement != null && contentInviteElement.Value.isEnable)
        {
            helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
        }

        CreateBar();

        m_ScrollBarPanel.BarClickFunc = (GameObject bar) => ClickBar(bar);

        m_BarPageCtrl.UpdateFunc = (int page) => UpdateBar(page);

        // The empty-list bar is parented under the same grid with the same cell size as the party
        // bars; it starts hidden and UpdateBar shows it only when the search returned nothing.
        m_noneBar = NoneBar.Create(m_ScrollBarPanel.BarRoot.transform, m_ScrollBarPanel.BarRoot.cellWidth, m_ScrollBarPanel.BarRoot.cellHeight, StringTable.GetStringTable((StringTable.TableData)516));

        // 各テキストの初期化
        m_TitleLabel.text = GetStringTable((StringTable.TableData)482);
        m_TextLabel.text = GetStringTable((StringTable.TableData)486);
        m_SearchButtonLabel.text = GetStringTable((StringTable.TableData)484);
        m_CreateButtonLabel.text = GetStringTable((StringTable.TableData)485);
        m_CloseButtonLabel.text = GetStringTable((StringTable.TableData)481);
        
        if (helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }

        m_CommentInput.m_placeholderText = GetStringTable(StringTable.TableData.SID_PLACEHOLDER_PARTY_RECRUIT);
        m_CommentInput.defaultText = string.Empty;
        m_CommentInput.text = GetStringTable((StringTable.TableData)543);
        m_PasswordInput.m_placeholderText = GetStringTable(StringTable.TableData.SID_PLACEHOLDER_PARTY_PASSWORD);
        m_CommentTextLabel.text = GetStringTable((StringTable.TableData)537);
        m_CountTextLabel.text = GetStringTable((StringTable.TableData)538);
        m_PasswordTextLabel.text = GetStringTable((StringTable.TableData)540);
        m_RecruitButtonLabel.text = GetStringTable((StringTable.TableData)485);
        m_InspectionLabel.text = GetStringTable(TableData.SID_FIND_PARTY_AVE_INSPECTION);
        // 各部品にスクリプトをアタッチ
        m_RecruitButtonObj.AddComponent<UiComponentControl>().panelControll = this;
        m_minInspectionInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_maxInspectionInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_noneBar.gameObject.SetActive(false);

        SetFocus();
    }

    /// <summary>
    /// 呼び出し後開始部
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        // 人数は実際のMAXから-１
        int partyMemberMax = PartyManager.PARTY_MEMBER_MAX - 1;
        m_CountInput.MinCnt = 1;
        m_CountInput.MaxCnt = partyMemberMax;
        // The count starts at its maximum, so a recruitment asks for the most members allowed
        // unless the user lowers it.
        m_CountInput.NowCnt = partyMemberMax;

        int maxLevel = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();

        m_LimitLevelMax = maxLevel;

        // CHRSTATを取得してUIの更新
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) =>
        {
            // Unity runs an IEnumerator Start as a coroutine, so the Inspection value read below
            // is the one refreshed by this packet's response.
            PlayerController.inst.playerStatus.UpdateStatus(obj);
        }, new ChrStatRequestPacket());

        int inspection = PlayerController.inst.playerStatus.Inspection;

        // At 1000 or more the default is rounded to the nearest 1000 first; for example 12600
        // becomes 13000, giving a maximum of RoundToInt(13000 * 1.1) = 14300, while 850 stays as
        // is and gives 935.
        bool inspectionMax = !(inspection < 1000);
        if (inspectionMax)
        {
            inspection = CalcInspection(PlayerController.inst.playerStatus.Inspection);
        }

        m_minInspection = 1;
        m_minInspectionValue = m_minInspection;
        m_minInspectionInput.text = m_minInspectionValue.ToString();

        m_maxInspection = Mathf.RoundToInt(inspection * 1.1f);
        m_maxInspectionValue = m_maxInspection;
        m_maxInspectionInput.text = m_maxInspectionValue.ToString();

        yield return DispExec();
    }

    //------------------------------------
    //------------------------------------
    // 表示制御
    //------------------------------------
    //------------------------------------

    //-----------------------------------------------
    // 初期表示・パーティ検索処理
    //-----------------------------------------------
    public IEnumerator DispExec()
    {
        // Each case sets both tab colours and both panels' active state, so switching modes never
        // leaves the previous view visible.
        switch(m_MenuMode)
        {
            case MenuMode.Search:
                m_SearchButtonBack.color = SELECT_COLOR;
                m_CreateButtonBack.color = Color.white;
                m_PartySearchObject.SetActive(true);
                m_PartyCreateObject.SetActive(false);
                m_TitleLabel.text = GetStringTable((StringTable.TableData)482);
                m_TextLabel.text = GetStringTable((StringTable.TableData)486);
                // Search mode refetches the list every time it is shown, including after a join or
                // recruit dialog is cancelled.
                yield return RecruitingPartySearch();
                break;
            case MenuMode.Create:
                m_SearchButtonBack.color = Color.white;
                m_CreateButtonBack.color = SELECT_COLOR;
                m_TitleLabel.text = GetStringTable((StringTable.TableData)483);
                m_PartySearchObject.SetActive(false);
                m_PartyCreateObject.SetActive(true);
                break;
        }
    }

    //-------------------------------------------------
    // パーティ部分
    // パーティ比較ロジック
    //-------------------------------------------------
    IEnumerator RecruitingPartySearch()
    {
        //接続中処理
        CommonUtilBase.CreateConnectDialog();

        m_AcceptArray.Clear();
        // Results from all channels are appended through the callback, so the clear above keeps an
        // earlier search from being duplicated.
        yield return PartyManager.GetPartyAccepttAllChannel((PartyAcceptInfo[] infos) => m_AcceptArray.AddRange(infos));

        // パスワード、検索ロック
        m_AcceptArray.RemoveAll(info => m_isLock ? info.password == string.Empty : info.password != string.Empty);

        //取得したパーティ情報をソート
        m_AcceptArray.Sort(delegate (PartyAcceptInfo arg1, PartyAcceptInfo arg2)
        {
            //基準と同じチャンネル No.なら一番上に
            if (arg1.channel_no == NetManager.inst.channelNo)
            {
                // Parties on the player's current channel sort first, the rest by ascending
                // channel number; with current channel 3 and parties on 5, 3 and 1 the order
                // becomes 3, 1, 5.
                if (arg2.channel_no == NetManager.inst.channelNo)
                    return 0;

                return -1;
            }

            //比較対象が基準と同じチャンネルNo.なら一番下に
            if (arg2.channel_no == NetManager.inst.channelNo)
                return 1;

            return arg1.channel_no - arg2.channel_no;
        });

        // The filtered and sorted array is also handed to PartyManager, so it matches the order
        // shown in the bars.
        PartyManager.inst.SetAcceptInfo(m_AcceptArray.ToArray());

        m_BarPageCtrl.CalcMaxPage(m_AcceptArray.Count, MAX_BAR_COUNT);

        // Every new search returns to page 1, even when it was started from a later page by
        // toggling the checkbox.
        m_BarPageCtrl.NowPage = 1;
        UpdateBar(m_BarPageCtrl.NowPage);

        CommonUtilBase.DeleteConnectDialog();
    }

    //-------------------------------------------------
    // そのほかのロジック
    //-------------------------------------------------

    //===========================================================
    // バー生成
    //===========================================================
    private void CreateBar()
    {
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            // Each bar is instantiated under the scroll panel's grid, registered with the panel so
            // its click reaches ClickBar, and hidden until UpdateBar assigns it a party.
            PartyRecruitingBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PartyRecruitingBar>();
            m_BarList.Add(bar);
            m_ScrollBarPanel.AddBar(bar.gameObject);
            bar.gameObject.SetActive(false);
        }

        // Lays the grid out once after all bars exist; later pages only change bar contents and
        // visibility.
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    //===========================================================
    // バーの情報更新
    //===========================================================
    private void UpdateBar(int nowPage)
    {
        int barCounter = 0;
        int accept_index = (nowPage - 1) * MAX_BAR_COUNT;

        for (; barCounter < MAX_BAR_COUNT; ++barCounter)
        {
            // Bars past the end of the list are hidden; with 23 parties, page 3 shows entries 20
            // to 22 in bars 0 to 2 and hides bars 3 to 9.
            if (accept_index + barCounter < m_AcceptArray.Count)
            {
                m_BarList[barCounter].AcceptInfo = m_AcceptArray[accept_index + barCounter];
                m_BarList[barCounter].gameObject.SetActive(true);
            }
            else
            {
                m_BarList[barCounter].gameObject.SetActive(false);
            }
        }

        m_noneBar.gameObject.SetActive(m_AcceptArray.Count <= 0);

        // Scrolling is reset so each page starts from the top.
        m_ScrollBarPanel.ScrollReset();
    }

    //===========================================================
    // バー削除
    //===========================================================
    private void DeleteBar()
    {
        if (m_BarList != null)
        {
            for (int index = 0; index < m_BarList.Count; ++index)
            {
                // Each element is the PartyRecruitingBar component, so the call is made on the
                // component and not on its GameObject.
                DestroyImmediate(m_BarList[index]);
            }
            m_BarList.Clear();
        }
    }


    //===========================================================
    // バークリック処理
    //===========================================================
    private void ClickBar(GameObject obj)
    {
        PartyRecruitingBar accept_bar_script = obj.GetComponent<PartyRecruitingBar>();
        // The panel is hidden while the join dialog is open; a true result closes every party
        // menu, anything else shows this panel again and reruns DispExec.
        gameObject.SetActive(false);
        PartyJoinCheckWithMemberWindow.Create((res) =>
            {
                if(res)
                {
                    PartyWindowManager.m_inst.PartyMenuAllDelete();
                }
                else
                {
                    gameObject.SetActive(true);
                    StartCoroutine(DispExec());
                }
            }, accept_bar_script.AcceptInfo);
    }

    //オーバーライドされた子共有のボタン処理
    public override void OnChildClick(GameObject component)
    {
        // Clicks are handled in a coroutine because switching tabs waits for DispExec, which in
        // search mode waits for the network search.
        StartCoroutine(OnClickTask(component));
    }

    //オーバーライドされた子共有のボタン処理
    private IEnumerator OnClickTask(GameObject component)
    {
        string componentName = component.name;

        switch (componentName)
        {
            // Each case matches the clicked child's GameObject name, so renaming a button in the
            // scene stops its case from firing.
            case "PartySearch_Button":
                m_MenuMode = MenuMode.Search;
                yield return DispExec();
                break;
            case "Partycreate_Button":
                m_MenuMode = MenuMode.Create;
                yield return DispExec();
                break;
            case "Close_Button":
                PartyWindowManager.m_inst.PartyMenuAllDelete();
                break;
            case "Recruitment_Button":
                // 入力された文節が禁止文字化チェック
                string res = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_CommentInput.text);
                // The comment passes through the NG-word table and then the invalid-character
                // replacement, and only that result is sent to the recruit dialog.
                res = CommonUtilBase.ReplaceInvalidChars(res);
                int reincarnationCountMax = ReincarnationUtilBase.GetReincarnationCountMax();

                gameObject.SetActive(false);
                // The dialog gets the member count, the level range, 0, the maximum reincarnation
                // count, the raw password text and the submitted inspection range; as with
                // joining, true closes all party menus and false redisplays this panel.
                PartyJoinCheckWindow.Create(
                    (response) =>
                    {
                        if (response)
                        {
                            PartyWindowManager.m_inst.PartyMenuAllDelete();
                        }
                        else
                        {
                            gameObject.SetActive(true);
                            StartCoroutine(DispExec());
                        }
                    }, res, m_CountInput.NowCnt, m_LimitLevelMin, m_LimitLevelMax, 0, reincarnationCountMax, m_PasswordInput.text, m_minInspectionValue, m_maxInspectionValue);
                break;

            case "HelpBookButton":
                OnClickHelpBook();
                break;
        }
    }

    void OnClickHelpBook()
    {
        if (helpBookElement == null)
        {
            return;
        }

        // The panel stays hidden while the help content is open and is shown again in the help
        // callback, whatever its response.
        gameObject.SetActive(false);

        HelpContentExec exec = HelpContentExec.Create(response =>
        {
            gameObject.SetActive(true);
        }, helpBookElement);
    }
    public override void OnChildSubmit(GameObject component)
    {
        string componentName = component.name;

        if (componentName=="InspectionMin")
        {
            // The typed minimum is converted with m_minInspection and the player's current
            // Inspection as the other arguments, then capped at the current maximum, so min never
            // exceeds max.
            m_minInspectionValue = CommonUtilBase.StringToInt(m_minInspection, PlayerController.inst.playerStatus.Inspection, m_minInspectionInput.text);

            if (m_minInspectionValue > m_maxInspectionValue)
            {
                m_minInspectionValue = m_maxInspectionValue;
            }

            // The field is rewritten with the stored value so the text always shows the number
            // actually used.
            m_minInspectionInput.text = m_minInspectionValue.ToString();
        }
        else if (componentName == m_maxInspectionInput.gameObject.name)
        {
            // The maximum is converted with the Start bounds and then raised to at least the
            // current minimum; for example min 500 and a typed 300 store 500.
            m_maxInspectionValue = CommonUtilBase.StringToInt(m_minInspection, m_maxInspection, m_maxInspectionInput.text);

            if (m_maxInspectionValue < m_minInspectionValue)
            {
                m_maxInspectionValue = m_minInspectionValue;
            }

            m_maxInspectionInput.text = m_maxInspectionValue.ToString();
        }
    }

    public override void OnBackKey()
    {
        PartyWindowManager.m_inst.PartyMenuAllDelete();
    }

    void SetFocus()
    {
        // Focus covers the controls of both the search and the create view, in the order
        // GetFocusObjList returns them.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

        m_FocusCom.onCancelKeyAction = () =>
        {
            // The cancel key does not close the panel; it only moves focus to the close button,
            // and closing still needs that button or the back key.
            m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
        };
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> objs = new List<GameObject>();

        // The tab and close buttons are focused through the labels' parent objects, which are
        // taken to be the buttons themselves.
        objs.Add(m_SearchButtonLabel.transform.parent.gameObject);
        objs.Add(m_CreateButtonLabel.transform.parent.gameObject);
        objs.Add(m_CloseButtonLabel.transform.parent.gameObject);
        objs.Add(m_KeyCheckbox.gameObject);

        foreach (var it in m_BarList)
        {
            objs.Add(it.gameObject);
        }

        objs.AddRange(m_BarPageCtrl.GetFocusObjList());
        objs.Add(m_CommentInput.gameObject);
        // The count input's field and arrows are found by child name, so these children must keep
        // the names in the constants above.
        objs.Add(m_CountInput.transform.Find(COUNT_INPUT_HEDER_FIELD).gameObject);
        objs.Add(m_CountInput.transform.Find(COUNT_INPUT_PLUS).gameObject);
        objs.Add(m_CountInput.transform.Find(COUNT_INPUT_MINUS).gameObject);
        objs.Add(m_minInspectionInput.gameObject);
        objs.Add(m_maxInspectionInput.gameObject);
        objs.Add(m_PasswordInput.gameObject);
        objs.Add(m_RecruitButtonObj);

        return objs;
    }

    void OnActiveKeyCheckBox(bool state)
    {
        // Nothing happens when the state has not changed, so a repeated callback with the same
        // value causes no network search.
        if(m_isLock == state)
        {
            return;
        }

        m_isLock = state;

        StartCoroutine(RecruitingPartySearch());
    }

    /// <summary>
    /// 1000刻みに四捨五入
    /// </summary>
    /// <param name="inspection"></param>
    /// <returns></returns>
    private int CalcInspection(int inspection)
    {
        // Rounds to the nearest 1000 with Mathf.Round, which rounds a .5 midpoint to the even
        // integer: 12600 gives 13000, while 12500 gives 12000 and 13500 gives 14000.
        float tmpNowInspection = Mathf.Round(inspection / 1000f);
        return Mathf.RoundToInt(tmpNowInspection * 1000);
    }
}
