/*
 * Shows a paged, searchable list of guilds that are recruiting, built as a UI panel that reports
 * back to its creator through a result callback. InfoUpdate gathers the data: the player's
 * application status, every page of the recruit list, a first row for the applied-to guild, and a
 * blacklist filter. It keeps at most 100 entries in m_searchInfoList. KeywordSearch narrows that
 * data by name, message and policy, CreateInfo works out the page count, and CreateExec rebuilds
 * one page of bars. For each bar, a separate coroutine asks the server for member details and
 * fills in the member count when the reply arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GuildListExec : UiPanelControl {
    /// <summary>
    /// Application state read from the server; last_result is null while no result has come back
    /// for the application.
    /// </summary>
    public struct ApplyInfo {
        public bool enable;
        public int guildNo;
        public System.Nullable<bool> last_result;
    }

    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel GuildNameLabel;
    [SerializeField]
    private UILabel GuildPolicyLabel;
    [SerializeField]
    private UILabel SearchButtonLabel;
    [SerializeField]
    private UILabel ResetButtonLabel;
    [SerializeField]
    private UILabel CloseButtonLabel;
    [SerializeField]
    private UILabel PageLabel;
    [SerializeField]
    private InputCheck PageInput;
    [SerializeField]
    private InputCheck KeywordInput;
    [SerializeField]
    private PullDownListButton m_GuildPolicyPullDownListButton;
    [SerializeField]
    private UIGrid m_Grid; // バー親
    [SerializeField]
    private UIDraggablePanel m_ParentDraggablePanel;
    [SerializeField]
    private UICheckbox m_checkBox;

    /// <summary>
    /// Bar objects of the current page, in creation order; GetFocusObjList adds them to the focus
    /// order, so Awake creates this list before SetFocus.
    /// </summary>
    private List<GameObject> barList;
    private GameObject barPrefab;
    private SpringPanel springPanel;
    private NoneBar m_noneBar; // 冒険団なし
    /// <summary>
    /// Full list from the last InfoUpdate, after reordering and blacklist filtering; KeywordSearch
    /// always filters from this list.
    /// </summary>
    private List<GuildRecruitListRespons.GuildRecruitInfo> m_guildInfoList;
    /// <summary>
    /// Entries being shown and paged; CreateExec and PageUpdate always read from this list.
    /// </summary>
    private List<GuildRecruitListRespons.GuildRecruitInfo> m_searchInfoList;
    /// <summary>
    /// Initial position and clip range of the scroll panel; PanelPosInit restores both so a new
    /// page or search starts from the initial scroll position.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, -30f, 0f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 690f, 320f);
    /// <summary>
    /// Bars of the current page keyed by guild number, so a late member-count reply can find its
    /// bar; DeleteBar empties it, so replies for bars no longer shown are dropped.
    /// </summary>
    private CompactDictionary<int, GuildBar> m_guildBarList;
    /// <summary>
    /// Bars per page; CreateInfo derives pageMax from it and CreateExec derives each page's first
    /// index.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;

    private int maxMember = 10;
    private int m_policy = 0;
    private int pageMax = 1;
    private int numPage = 1;
    private string m_keyword = string.Empty;
    private System.Action<GuildManager.Result> result;
    /// <summary>
    /// True while InfoUpdate runs; the checkbox handler checks it so a toggle during a reload does
    /// not start a second overlapping reload.
    /// </summary>
    private bool m_isInfoUpdate = false;

    private string guildPolicyAllStr;

    /// <summary>
    /// Reusable placeholder row put first in the list when the applied-to guild has no row of its
    /// own in the fetched list.
    /// </summary>
    public GuildRecruitListRespons.GuildRecruitInfo nonGuildInfo;
    public ApplyInfo m_applyInfo;

    private UIFocusableComponent m_FocusCom;

    public GuildListExec()
    {
        
    }

    /// <summary>
    /// Instantiates the panel from its UI resource and stores the callback; the callback gets Back
    /// on close or back key, or Close when the detail screen closes everything.
    /// </summary>
    public static GuildListExec Create(System.Action<GuildManager.Result> res)
    {
        GuildListExec guildList = CommonApiBase.CreateUi("ui/ui_guild_member_list_recruit", "GuildList").GetComponent<GuildListExec>();
        guildList.result = res;
        return guildList;
    }

    protected override void Awake()
    {
        base.Awake();

        barList = new List<GameObject>();
        // ボタン表示
        TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)834);//一般募集
        GuildNameLabel.text = StringTable.GetStringTable((StringTable.TableData)843);//冒険団
        GuildPolicyLabel.text = StringTable.GetStringTable((StringTable.TableData)844);//方針
        SearchButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)836);//検索
        ResetButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)837);//リセット
        CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)838);//閉じる
        //エラー時用のダミー
        m_searchInfoList = new List<GuildRecruitListRespons.GuildRecruitInfo>();

        KeywordInput.defaultText = StringTable.GetStringTable((StringTable.TableData)835);//キーワード
        KeywordInput.m_placeholderText = StringTable.GetStringTable((StringTable.TableData)835);//キーワード

        m_guildInfoList = new List<GuildRecruitListRespons.GuildRecruitInfo>();
        
        m_guildBarList = new CompactDictionary<int, GuildBar>();
        // A failed load leaves barPrefab null, and CreateBar then makes no bars, so every page
        // shows the "none" bar.
        barPrefab = (GameObject)Resources.Load("UI/guild/GuildBar");

        m_checkBox.GetComponentInChildren<UILabel>().text = StringTable.GetStringTable((StringTable.TableData)842);//戦士のみ
        m_checkBox.isChecked = false;

        guildPolicyAllStr = StringTable.GetStringTable((StringTable.TableData)845);//を含む全ての方針

        // The "none" bar is created inside the grid with the grid's cell size so it sits where a
        // first bar would; CreateExec shows it only when a page has no entries.
        m_noneBar = NoneBar.Create(m_Grid.transform, m_Grid.cellWidth, m_Grid.cellHeight, StringTable.GetStringTable((StringTable.TableData)846));//冒険団が見つかりませんでした
        m_noneBar.gameObject.SetActive(false);

        SetFocus();
    }

    /// <summary>
    /// ギルド情報を要求する
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {
        // Copies the policy list so that replacing entry 0 with the "all policies" label does not
        // change GuildUtil's list; choosing that label sets policy 0, which KeywordSearch treats
        // as no policy filter.
        List<string> policyInit = new List<string>(GuildUtil.GetGuildPolicyList());
        policyInit[0] = guildPolicyAllStr; //を含む全ての方針
        m_GuildPolicyPullDownListButton.Init(policyInit, (string selLabelText) =>
        {
            if (selLabelText == guildPolicyAllStr)
            {
                m_policy = 0;
            }
            else
            {
                m_policy = GuildUtil.GetGuildPolicyIndex(selLabelText);
            }
        });

        // Toggling the checkbox starts a full reload, because the checkbox value is sent as a
        // fetch parameter in InfoUpdate instead of being filtered locally.
        m_checkBox.onStateChange = (bool state) =>
        {
            if (!m_isInfoUpdate)
            {
                StartCoroutine(InitTask());
            }
        };

        yield return StartCoroutine(InfoUpdate());

        PageLabel.text = StringTable.GetStringTable((StringTable.TableData)841) + numPage + "/" + pageMax;//現在のページ
        PageInput.text = numPage.ToString();

        yield break;
    }


    /// <summary>
    /// ギルド情報取得処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator InfoUpdate()
    {
        // The connect dialog stays up for the whole reload and is removed near the end of this
        // method.
        CommonUtilBase.CreateConnectDialog();
        m_isInfoUpdate = true;
        nonGuildInfo.name = string.Empty;

        // 申請状況取得
        yield return CommonApi.GetGuildApplicationStart((bool in_enable, int in_guildNo, bool? in_lastResult) => {
            m_applyInfo.enable = in_enable;
            m_applyInfo.guildNo = in_guildNo;
            m_applyInfo.last_result = in_lastResult;
        });

        // 申請結果が出ている場合は申請を取り消す
        if (m_applyInfo.last_result != null)
        {
            CommonApi.CancelGuildApplicationStart((ServerApiResult obj) => { });
        }

        // Fetches the recruit list in chunks: each call starts at the number of entries gathered
        // so far, and the loop ends when the server reports no next chunk.
        int start = 0;
        m_guildInfoList.Clear();
        while (true)
        {
            bool exist_next = false;
            yield return CommonApi.ListGuildOrderRecruittStart((GuildRecruitListRespons.GuildRecruitInfo[] in_guildInfo, bool in_exist_next) => {
                m_guildInfoList.AddRange(in_guildInfo);
                exist_next = in_exist_next;
            }, start, false, m_checkBox.isChecked);

            if (!exist_next)
            {
                break;
            }
            start = m_guildInfoList.Count;
        }

        // 所属ギルドの情報を先頭に追加
        int guildNo = 0;
        // When an application exists, the applied-to guild goes first. If its info is valid and it
        // is in the fetched list, its row moves to the front and guildNo remembers it. If its info
        // is valid but it is absent, a placeholder with the "applying" text is shown instead. If
        // its info is not valid, the placeholder shows the "unaffiliated" text.
        if (m_applyInfo.enable)
        {
            GuildInfo myGuildInfo = default(GuildInfo);
            yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] member) => {
                myGuildInfo = info;
            }, m_applyInfo.guildNo, false);

            if (myGuildInfo.enable)
            {
                GuildRecruitListRespons.GuildRecruitInfo guildInfo = m_guildInfoList.Find((GuildRecruitListRespons.GuildRecruitInfo in_info) => {
                    return in_info.guild_no == m_applyInfo.guildNo;
                });
                // A guild_no above zero means Find located a matching row; only then does guildNo
                // become non-zero, so the blacklist filter below protects only a row that came
                // from the fetched list.
                if (guildInfo.guild_no > 0)
                {
                    guildNo = guildInfo.guild_no;
                    m_guildInfoList.Remove(guildInfo);
                    m_guildInfoList.Insert(0, guildInfo);
                }
                else
                {
                    // 所属ギルドの情報がない場合
                    nonGuildInfo.name = StringTable.GetStringTable((StringTable.TableData)839);//申請中
                    nonGuildInfo.guild_no = m_applyInfo.guildNo;
                    m_guildInfoList.Insert(0, nonGuildInfo);
                }
            }
            else
            {
                nonGuildInfo.name = StringTable.GetStringTable((StringTable.TableData)840);//未所属
                nonGuildInfo.guild_no = m_applyInfo.guildNo;
                m_guildInfoList.Insert(0, nonGuildInfo);
            }
        }

        // ブラックリストに登録した団長の冒険団を除外（所属ギルドは除く）
        BlackListElement[] blackLists = new BlackListElement[0];
        yield return CommonApi.BlackListGetStart((BlackListElement[] list) => {
            blackLists = list;
        });

        // Removes every guild whose master is on the player's blacklist, except the remembered
        // applied-to guild. The inner loop runs backwards so RemoveAt does not shift unvisited
        // entries.
        if (blackLists.Length > 0 && m_guildInfoList.Count > 0)
        {
            for (int i = 0; i < blackLists.Length; i++)
            {
                BlackListElement element = blackLists[i];
                for (int h = m_guildInfoList.Count - 1; h >= 0; h--)
                {
                    if (guildNo > 0 && m_guildInfoList[h].guild_no == guildNo)
                    {
                        continue;
                    }
                    if (element.charactor_no == m_guildInfoList[h].guild_master_no)
                    {
                        m_guildInfoList.RemoveAt(h);
                    }
                }
            }
        }

        numPage = 1;
        // Shows at most 100 entries, in a new list; with 250 entries, GetRange(0, 100) keeps the
        // first 100, which gives 10 pages.
        m_searchInfoList = m_guildInfoList.GetRange(0, Mathf.Min(100, m_guildInfoList.Count));
        CreateInfo(m_searchInfoList);

        m_isInfoUpdate = false;

        CommonUtilBase.DeleteConnectDialog();
        // Focus parts are reset only after the bars exist, so the new bars are included.
        m_FocusCom.SetParts(GetFocusObjList(), true);

        yield break;
    }

    /// <summary>
    /// Listを渡すと表示するページを計算して生成する
    /// </summary>
    /// <param name="list"></param>
    void CreateInfo(List<GuildRecruitListRespons.GuildRecruitInfo> list)
    {
        // Ceiling division with a minimum of one page: 23 entries give 23 / 10 = 2 plus 1 for the
        // remainder 3, so 3 pages; 0 entries give 0, raised to 1. numPage is then clamped so a
        // shorter list cannot leave the view past its last page.
        pageMax = list.Count / MAX_BAR_COUNT;
        if (list.Count % MAX_BAR_COUNT > 0)
        {
            pageMax += 1;
        }

        if (pageMax == 0)
        {
            pageMax += 1;
        }

        if (numPage > pageMax)
        {
            numPage = pageMax;
        }

        LabelUpdate();
        CreateExec(list);
    }

    /// <summary>
    /// ギルドのバー生成
    /// </summary>
    /// <param name="list"></param>
    void CreateExec(List<GuildRecruitListRespons.GuildRecruitInfo> list)
    {
        DeleteBar();
        // Page 3 with 23 entries gives start 20 and num 23 - 20 = 3. An empty list on page 1 gives
        // num 0, so no bars are made and the "none" bar is shown.
        int start = (numPage - 1) * MAX_BAR_COUNT;
        int num = MAX_BAR_COUNT;//作る分
        if (list.Count - start <= MAX_BAR_COUNT)//ページ内のバーが足りない場合
        {
            num = list.Count - start;
        }
        for (int i = start; i < start + num; i++)
        {
            // If a bar cannot be created, the rest of the page is skipped; each bar that is
            // created starts its own member-count request.
            if (!CreateBar(list[i]))
            {
                break;
            }
            GuildRecruitListRespons.GuildRecruitInfo info = list[i];
            GuildInfoGetTask(info.guild_no);
        }

        // Reposition lays out only the bars that now exist, because DeleteBar removed the old ones
        // at once instead of at the end of the frame.
        m_Grid.Reposition();

        m_noneBar.gameObject.SetActive(num <= 0);

        m_FocusCom.SetParts(GetFocusObjList(), false);
    }

    /// <summary>
    /// 冒険団バー作成
    /// </summary>
    bool CreateBar(GuildRecruitListRespons.GuildRecruitInfo in_info)
    {
        if (barPrefab != null)
        {
            GameObject obj = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);
            if (obj != null)
            {
                // The drag component makes a drag that starts on a bar scroll the parent panel.
                UIDragPanelContents cont = obj.AddComponent<UIDragPanelContents>();
                cont.draggablePanel = m_ParentDraggablePanel;
                barList.Add(obj);
                GuildBar guildbar = obj.GetComponent<GuildBar>();
                m_guildBarList.Add(in_info.guild_no, guildbar);
                // Clicking a bar passes its row to SelectExec, which opens the detail screen for
                // that guild.
                guildbar.SetInfo(this, (GuildRecruitListRespons.GuildRecruitInfo info) => SelectExec(info), in_info);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 作成したバーを削除する
    /// </summary>
    void DeleteBar()
    {
        if (barList != null)
        {
            for(var i = 0; i < barList.Count; i++)
            {
                // DestroyImmediate removes the old bars before the grid is repositioned in the
                // same frame; a deferred Destroy would leave them as children until the end of the
                // frame.
                GameObject.DestroyImmediate(barList[i]);
            }
            barList.Clear();
            m_guildBarList.Clear();
        }
    }

    /// <summary>
    /// 選択時の処理
    /// </summary>
    void SelectExec(GuildRecruitListRespons.GuildRecruitInfo info)
    {
        // Hides this panel while the detail screen is open. A Close result is passed on to this
        // panel's own caller and ends this panel. Any other result shows the panel again and
        // rebuilds the current page, which also requests member counts again.
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        GuildDetailExec.Create((GuildManager.Result res) => {
            switch (res)
            {
                case GuildManager.Result.Close:
                    result(GuildManager.Result.Close);
                    DestroyImmediate(gameObject);
                    break;
                default:
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    CreateExec(m_searchInfoList);
                    break;
            }
        }, info, m_applyInfo);
    }

    /// <summary>
    /// ページ送り用
    /// </summary>
    public void PageUpdate(int in_page)
    {
        // With only one page nothing happens, so page buttons do nothing on single-page lists.
        if (pageMax > 1)
        {
            CommonUtilBase.CreateConnectDialog();

            // The spring animation is disabled so it does not move the panel after PanelPosInit
            // resets its position.
            springPanel = m_ParentDraggablePanel.GetComponent<SpringPanel>();
            if (springPanel != null)
            {
                springPanel.enabled = false;
            }

            // Clamps the requested page to 1..pageMax: PageRewind on page 1 asks for 0, which
            // becomes 1, and PageForward past the end stays on pageMax.
            int setPage = in_page;
            if (setPage < 1)
            {
                setPage = 1;
            }
            if (setPage > pageMax)
            {
                setPage = pageMax;
            }

            numPage = setPage;
            LabelUpdate();
            PanelPosInit();
            CreateExec(m_searchInfoList);

            CommonUtilBase.DeleteConnectDialog();
        }
    }

    /// <summary>
    /// パネル位置初期化
    /// </summary>
    void PanelPosInit()
    {
        m_ParentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_ParentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
    }

    /// <summary>
    /// ラベルアップデート
    /// </summary>
    void LabelUpdate()
    {
        PageLabel.text = StringTable.GetStringTable((StringTable.TableData)841) + numPage + "/" + pageMax;//現在のページ
        PageInput.text = numPage.ToString();
    }

    /// <summary>
    /// キーワード検索
    /// </summary>
    void KeywordSearch(string keyword, int policy)
    {
        // Filters the full list, not the current results, so a new search does not depend on an
        // earlier one. The search result becomes the new m_searchInfoList.
        m_searchInfoList.Clear();
        List<GuildRecruitListRespons.GuildRecruitInfo> list = m_guildInfoList;
        m_searchInfoList = new List<GuildRecruitListRespons.GuildRecruitInfo>(list.FindAll((GuildRecruitListRespons.GuildRecruitInfo obj) => {
            bool ret = false;
            // A non-zero policy must match exactly; policy 0 lets every policy through.
            if (policy != 0 && obj.policy != policy)
            {
                return ret;
            }
            CompareInfo compare = CultureInfo.CurrentCulture.CompareInfo;

            // The keyword is looked for in the name and then in the message, with the current
            // culture's comparer. Each test uses a single option (case, width or kana type), not a
            // combination. An empty keyword keeps every row that passed the policy check.
            if (!string.IsNullOrEmpty(keyword))
            {
                if (compare.IndexOf(obj.name, keyword, CompareOptions.IgnoreCase) >= 0)
                {
                    ret = true;
                }
                else if (compare.IndexOf(obj.name, keyword, CompareOptions.IgnoreWidth) >= 0)
                {
                    ret = true;
                }
                else if (compare.IndexOf(obj.name, keyword, CompareOptions.IgnoreKanaType) >= 0)
                {
                    ret = true;
                }
                else if (compare.IndexOf(obj.message, keyword, CompareOptions.IgnoreCase) >= 0)
                {
                    ret = true;
                }
                else if (compare.IndexOf(obj.message, keyword, CompareOptions.IgnoreWidth) >= 0)
                {
                    ret = true;
                }
                else if (compare.IndexOf(obj.message, keyword, CompareOptions.IgnoreKanaType) >= 0)
                {
                    ret = true;
                }
            }
            else
            {
                ret = true;
            }

            return ret;
        }));

        PanelPosInit();

        // A search always shows its first page, and the panel is reset to its initial position.
        numPage = 1;
        CreateInfo(m_searchInfoList);
    }

    /// <summary>
    /// Reset: clears the keyword, both lists and the panel position, then reloads everything from
    /// the server. The checkbox is not reset, so its filter still applies.
    /// </summary>
    IEnumerator InitTask()
    {
        m_keyword = string.Empty;
        KeywordInput.text = string.Empty;
        m_searchInfoList.Clear();
        m_guildInfoList.Clear();
        PanelPosInit();

        yield return StartCoroutine(InfoUpdate());


        yield break;
    }

    /// <summary>
    /// クリック時の処理
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Dispatches by the clicked object's name; the search button filters locally, while the reset
    /// button waits for a full reload.
    /// </summary>
    IEnumerator OnClickTask(GameObject component)
    {
        string str = component.name;

        if (str == "GuildPolicySearchButton")
        {
            m_keyword = KeywordInput.text;
            KeywordSearch(m_keyword, m_policy);
        }
        if (str == "ResetButton")
        {
            yield return StartCoroutine(InitTask());
        }
        if (str == "PageHead")
        {
            PageUpdate(1);
        }
        if (str == "PageTail")
        {
            PageUpdate(pageMax);
        }
        if (str == "PageRewind")
        {
            PageUpdate(numPage - 1);
        }
        if (str == "PageForward")
        {
            PageUpdate(numPage + 1);
        }
        if (str == "submit")
        {
            // Converts the typed page using 1 and pageMax as bounds and writes the value back, so
            // the field shows the page actually used; PageUpdate clamps it again.
            int index = CommonUtilBase.StringToInt(1, pageMax, PageInput.text);
            numPage = index;
            PageInput.text = numPage.ToString();
            PageUpdate(numPage);
        }
        if (str == "CloseButton")
        {
            result(GuildManager.Result.Back);
            DestroyImmediate(gameObject);
        }

        yield break;
    }

    /// <summary>
    /// 決定時の処理
    /// </summary>
    public override void OnChildSubmit(GameObject component)
    {
        string str = component.name;

        // Pressing submit on the search button only stores the keyword; the search itself runs on
        // click.
        if (str == "GuildPolicySearchButton")
        {
            m_keyword = KeywordInput.text;
        }
        if (str == "submit")
        {
            int index = CommonUtilBase.StringToInt(1, pageMax, PageInput.text);
            numPage = index;
            PageInput.text = numPage.ToString();
            PageUpdate(numPage);
        }
    }

    /// <summary>
    /// 戻る処理
    /// </summary>
    public override void OnBackKey()
    {
        // Like the close button, reports Back to the caller and destroys the panel.
        result(GuildManager.Result.Back);
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// フォーカス設定処理
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    /// <summary>
    /// フォーカスオブジェクトリストを取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        // The order of this list is the focus order: keyword, policy pull-down, checkbox, search
        // and reset buttons, the current bars, page buttons, then close. The page buttons are
        // found by child name under this panel.
        List<GameObject> ret = new List<GameObject>();
        ret.Add(KeywordInput.gameObject);
        ret.AddRange(m_GuildPolicyPullDownListButton.GetFocusObjList());
        ret.Add(m_checkBox.gameObject);
        ret.Add(SearchButtonLabel.transform.parent.gameObject);
        ret.Add(ResetButtonLabel.transform.parent.gameObject);
        foreach (GameObject barObj in barList)
        {
            ret.Add(barObj.gameObject);
        }
        ret.Add(transform.Find("PageHead").gameObject);
        ret.Add(transform.Find("PageRewind").gameObject);
        ret.Add(transform.Find("PageForward").gameObject);
        ret.Add(CloseButtonLabel.transform.parent.gameObject);

        return ret;
    }

    /// <summary>
    /// ギルド情報を取得 部分更新用
    /// </summary>
    private UnityEngine.Coroutine GuildInfoGetTask(int in_guildNo)
    {
        return StartCoroutine(guildInfoGetTask(in_guildNo));
    }

    /// <summary>
    /// Sends a guild info request and waits for the matching reply through the shared packet event.
    /// Only a reply whose guild_no equals in_guildNo is accepted, because every visible bar has its
    /// own request and handler on the same event. The coroutine checks for a reply once per frame
    /// and unsubscribes when it arrives.
    /// </summary>
    IEnumerator guildInfoGetTask(int in_guildNo)
    {
        // ギルド情報取得
        GuildInfoGetRespons res = null;
        NetManager.inst.SendPacket(new GuildInfoGetRequest(in_guildNo, true, false, true), true);
        PacketRecieveHandler handler = null;
        handler = new PacketRecieveHandler((PacketType packetType, ResponsePacket packet) =>
        {
            // A handler left behind by a closed screen removes itself on the next packet.
            if (this == null)
            {
                NetManager.inst.packetRecieveEvent -= handler;
                return;
            }
            if (packet is GuildInfoGetRespons)
            {
                if (((GuildInfoGetRespons)packet).info.guild_no == in_guildNo)
                {
                    res = (GuildInfoGetRespons)packet;
                }
            }
        });

        NetManager.inst.packetRecieveEvent += handler;

        while (res == null)
        {
            yield return null;
        }

        NetManager.inst.packetRecieveEvent -= handler;

        // The member count is the length of the returned member array. The maximum is the default,
        // plus the effect value of the guild skill looked up with the guild's member-extension
        // level, when that skill exists.
        int nowNum = res.member_infoS.Length;

        maxMember = GuildManager.DefaultMemberMax;

        GuildSkillElement skill = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(2, (byte)res.info.extend_member_lv);
        if (skill != null)
        {
            maxMember = GuildManager.DefaultMemberMax + skill.effect_value;
        }

        GuildBar bar;
        // The bar is updated only if it is still listed; after a page change or rebuild the old
        // bars are gone, and a late reply is ignored.
        if (m_guildBarList.TryGetValue(in_guildNo, out bar))
        {
            bar.SetMemberCount(nowNum, maxMember);
        }

        yield break;
    }
}
