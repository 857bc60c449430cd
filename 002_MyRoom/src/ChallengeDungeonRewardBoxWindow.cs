/*
 * Shows one challenge-dungeon floor's reward items, ten to a page, and lets the player claim one
 * item or all of them. Create instantiates the window and stores the bag window and floor number
 * before Start runs. Start builds a fixed pool of bars, then InfoUpdate fetches the floor's item
 * list, recomputes the page count and redraws the current page. Claiming hides this window and the
 * bag window behind a result window. When that window closes, both are shown again and refreshed.
 * Every redraw calls back into the bag window to rebuild focus, so the bag window must be set
 * before the first refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeDungeonRewardBoxWindow : UiPanelControl
{
    [SerializeField] UILabel m_TitleLabel;
    [SerializeField] UILabel m_TextLabel;
    [SerializeField] UILabel m_AcceptButtonLabel;
    [SerializeField] GameObject m_AcceptButtonObj;
    [SerializeField] UISprite m_AcceptButtonBack;
    [SerializeField] UIGrid m_Grid;
    [SerializeField] UIDraggablePanel m_DraggablePanel;
    [SerializeField] BarPageControl m_BarPageCtrl;
    private GameObject m_BarPrefab;
    private List<ChallengeDungeonRewardBoxItemBar> m_BarList;
    /// <summary>
    /// Grey applied to the accept button's background and label when the current page has nothing
    /// to claim.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, 255);
    /// <summary>
    /// Method name the bars send their selection to; nameof keeps it in step with SelectExec if
    /// that method is renamed.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = nameof(SelectExec);
    /// <summary>
    /// Scroll position and clip area restored on every redraw, so each page starts scrolled to the
    /// top.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, 0, -1);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480, 400);
    /// <summary>
    /// Both the size of the bar pool and the number of items per page; changing it changes both.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;
    private int m_ToFloorNo;
    private ChallengeDungeonRewardBagWindow m_CDRewardBag;
    private CatalogItemInfo[] m_BoxItems;
    private bool m_IsNotItem;

    protected string title_text { set { m_TitleLabel.text = value; } }
    protected CatalogItemInfo[] box_items
    {
        get { return m_BoxItems; }
        set { m_BoxItems = value; }
    }
    protected ChallengeDungeonRewardBagWindow cd_reward_bag { set { m_CDRewardBag = value; } }
    protected BarPageControl bar_page_control { get { return m_BarPageCtrl; } }

    public static ChallengeDungeonRewardBoxWindow Create(ChallengeDungeonRewardBagWindow bag_win, int in_floor_no)
    {
        // Awake runs inside CreateUi, before the fields below are assigned, so Awake cannot use
        // the floor number or the bag window.
        ChallengeDungeonRewardBoxWindow window = CommonApiBase.CreateUi("UI/ChallengeDungeonRewardBoxWindow", "ChallengeDungeonRewardBoxWindow").GetComponent<ChallengeDungeonRewardBoxWindow>();
        window.m_CDRewardBag = bag_win;
        window.m_ToFloorNo = in_floor_no;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        m_BarPrefab = (GameObject)Resources.Load("UI/RewardBoxItemBox");
        m_BarList = new List<ChallengeDungeonRewardBoxItemBar>();
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CD_BOX_WIN01);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_REWARD_MESSAGE);
        // ボタンラベルの設定
        m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_REWARD_ALL_ACCEPT);
        var position = transform.localPosition;
        // Pins the window to the right side of the UI root: with a root width of 960, x becomes
        // 480 - 265 = 215, and z is reset to 0.
        transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265.0f, position.y, 0.0f);
        // ページコントロールのデリゲート登録
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar(page);
        };
    }

    private IEnumerator Start()
    {
        // The bars must exist before the first UpdateBar indexes m_BarList, and NowPage is set
        // first so UpdateMaxPage has a page to clamp.
        CreateBar();
        m_BarPageCtrl.NowPage = 1;
        yield return InfoUpdate();
    }

    public Coroutine infoUpdate()
    {
        // Public wrapper that returns the Coroutine, so callers can yield until the list has been
        // refetched and redrawn.
        return StartCoroutine(InfoUpdate());
    }

    protected virtual IEnumerator InfoUpdate()
    {
        // The callback replaces m_BoxItems with the item list of the first info entry, so earlier
        // claimed items disappear only through this refetch.
        yield return CommonApi.ChallengeItemListStart((arg1) => { m_BoxItems = arg1.infoS[0].itemS; }, m_ToFloorNo);
        UpdateMaxPage();
    }

    protected void UpdateMaxPage()
    {
        int max_page;
        int max_count = m_BoxItems.Length;
        // Ceiling division by MAX_BAR_COUNT: 25 items gives 25/10+1 = 3 pages, while 20 items
        // gives 3 and the remainder check drops it to 2. With no items it stays 1 page.
        max_page = (max_count / MAX_BAR_COUNT) + 1;
        if (max_count != 0 && max_count % (MAX_BAR_COUNT) == 0)
        {
            max_page--;
        }
        m_BarPageCtrl.MaxPage = max_page;
        // Claiming items can shrink the list, so the current page is pulled back to the new last
        // page. If the list is empty that is page 1.
        if (m_BarPageCtrl.NowPage > max_page)
        {
            m_BarPageCtrl.NowPage = max_page;
        }
        UpdateBar(m_BarPageCtrl.NowPage);
    }

    protected void UpdateBar(int nowPage)
    {
        int baseNumber;
        int count;
        int item_max_count = 0;
        // Page 2 starts at item index 10 and covers up to index 19.
        baseNumber = (nowPage - 1) * MAX_BAR_COUNT;
        for (count = 0; (count < MAX_BAR_COUNT); count++)
        {
            // An item with an amount of zero still uses its slot but is hidden, so a page can show
            // fewer than ten bars while later pages still have items.
            if ((baseNumber + count) < m_BoxItems.Length && m_BoxItems[baseNumber + count].item_amount > 0)
            {
                item_max_count++;
                m_BarList[count].SetItem(m_BoxItems[baseNumber + count]);
                m_BarList[count].SetLabel(m_BarList[count].Element.jpName, string.Empty);
                m_BarList[count].gameObject.SetActive(true);
            }
            else
            {
                m_BarList[count].gameObject.SetActive(false);
            }
        }
        // When the page has no claimable item, the first bar is shown in off mode as a
        // placeholder, and the accept button stops taking clicks and is greyed.
        if (item_max_count <= 0)
        {
            m_BarList[0].SetOffMode();
            m_IsNotItem = true;
            m_AcceptButtonObj.GetComponent<Collider>().enabled = false;
            m_BarList[0].gameObject.SetActive(true);
            m_AcceptButtonBack.color = OFF_BUTTON_COLOR;
            m_AcceptButtonLabel.color = OFF_BUTTON_COLOR;
        }
        else
        {
            m_IsNotItem = false;
            m_AcceptButtonObj.GetComponent<Collider>().enabled = true;
            m_AcceptButtonBack.color = Color.white;
        }
        // Bars were switched on or off, so the grid is laid out again, scrolling is reset and the
        // bag window's focus list is rebuilt.
        m_Grid.Reposition();
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        m_DraggablePanel.DisableSpring();
        m_CDRewardBag.UpdateFocus();
    }

    private void CreateBar()
    {
        GameObject barObj;
        UIDragPanelContents contents;
        ChallengeDungeonRewardBoxItemBar item_bar;
        int count = 0;
        while (count < MAX_BAR_COUNT)
        {
            barObj = CommonApiBase.CreatePreUI(m_BarPrefab, m_Grid.transform);
            contents = barObj.AddComponent<UIDragPanelContents>();
            contents.draggablePanel = m_DraggablePanel;
            item_bar = barObj.GetComponent<ChallengeDungeonRewardBoxItemBar>();
            item_bar.WindowHalfSize = 200.0f;
            // A bar tapped sends its reward item by name to SelectExec on this window.
            item_bar.SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);
            // Bars stay hidden until UpdateBar gives them an item.
            barObj.gameObject.SetActive(false);
            m_BarList.Add(item_bar);
            ++count;
        }
        m_Grid.Reposition();
    }

    protected virtual void SelectExec(CatalogItemInfo in_item)
    {
        // Items with no positive item number are ignored.
        if (in_item.item_no > 0)
        {
            m_CDRewardBag.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            // Both windows stay hidden while the accept window is open. Only a YES answer
            // refetches this list and reinitialises the bag.
            ChallengeDungeonRewardAcceptWindow.Create((res) =>
            {
                m_CDRewardBag.gameObject.SetActive(true);
                this.gameObject.SetActive(true);
                if (res == GameConstants.WindowResult.YES)
                {
                    StartCoroutine(InfoUpdate());
                    StartCoroutine(m_CDRewardBag.Init());
                }
            }, in_item, m_ToFloorNo);
        }
    }

    /// <summary>
    /// Claims every item with a positive number and amount through one server request each, in
    /// order, waiting for each reply. Each item adds a message, a different one for pets, to either
    /// the success text or the error text. The callback gets the success text only if every request
    /// succeeded, otherwise it gets only the error text. With nothing to claim, 0 &lt;= 0 gives
    /// success with empty text.
    /// </summary>
    IEnumerator AllAcceptTask(System.Action<string, bool, bool> res)
    {
        CommonUtilBase.CreateConnectDialog();
        string result_text = string.Empty;
        string error_text = string.Empty;
        int request_count = 0;
        int get_ok_count = 0;
        bool get_pet = false;
        for (var item_count = 0; item_count < m_BoxItems.Length; item_count++)
        {
            if (m_BoxItems[item_count].item_no <= 0 || m_BoxItems[item_count].item_amount <= 0)
            {
                continue;
            }
            request_count++;
            ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_FAIL;
            yield return CommonApi.ChallengeItemGainStart((arg1) => { s_res = arg1; },
                m_ToFloorNo, false, m_BoxItems[item_count], (short)m_BoxItems[item_count].item_amount);
            ItemElement element;
            // The item is looked up whatever the server result is, because its name is needed in
            // the success text and in the error text.
            element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_BoxItems[item_count].item_no);
            string msg = string.Empty;
            if (element.isPet)
            {
                get_pet = true;
                msg = "「" + element.jpName + "」がパーティに加わりました";
            }
            else
            {
                msg = "「" + element.jpName + "」を" + m_BoxItems[item_count].item_amount + "個\n";
            }
            if (s_res != ServerApiResult.GAMEAPIRESULT_OK)
            {
                error_text += msg;
                continue;
            }
            get_ok_count++;
            result_text += msg;
            // Only successful claims are reported to quest progress.
            SceneManager.questProgressManager.SetTargetItemInfo(element.itemNo, m_BoxItems[item_count].item_amount);
        }

        //一覧全部成功したらその旨を表示、
        //いっこでも失敗してたらエラー
        if (request_count <= get_ok_count)
        {
            res(result_text, true, get_pet);
        }
        else
        {
            res(error_text, false, get_pet);
        }
        // The connect dialog is removed only after the callback has opened the result window.
        CommonUtilBase.DeleteConnectDialog();
    }

    public override void OnChildClick(GameObject component)
    {
        // Only a child named "AcceptButton" does anything here; bar taps reach SelectExec through
        // the bars' event receiver.
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        string component_name = component.name;
        if (component_name == "AcceptButton")
        {
            yield return AllAcceptTask((text, success, pet_get) =>
            {
                m_CDRewardBag.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                // A result window opens whether or not the claims succeeded. When the window
                // closes with OK, the bag window's DestroyObj is called. In every case both
                // windows are then shown again and refreshed.
                ChallengeDungeonRewardAllAcceptWindow.Create((res) =>
                {
                    if (res == GameConstants.WindowResult.OK)
                    {
                        m_CDRewardBag.DestroyObj();
                    }
                    m_CDRewardBag.gameObject.SetActive(true);
                    this.gameObject.SetActive(true);
                    StartCoroutine(InfoUpdate());
                    StartCoroutine(m_CDRewardBag.Init());
                }, text, success, pet_get);
            });
        }
    }
    public List<GameObject> GetFocusObjList()
    {
        // Focus order is the ten pooled bars, hidden ones included, then the page controls, then
        // the accept button.
        List<GameObject> focus_list = new List<GameObject>();
        foreach (var item in m_BarList)
        {
            focus_list.Add(item.gameObject);
        }
        focus_list.AddRange(m_BarPageCtrl.GetFocusObjList());
        focus_list.Add(m_AcceptButtonObj);
        return focus_list;
    }
}
