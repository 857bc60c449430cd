/*
 * Runs a modal pop-up where the player picks upgrade filter values (main category, sub category,
 * equipment level range and item rank) from four pulldown lists, then hands the result back
 * through a callback. Create instantiates the prefab, and Init must then supply the callback and
 * the caller's setting before Start runs, because Start reads that setting to label the buttons.
 * Awake builds the lookup tables and level ranges, and Start fills texts, creates the bar lists
 * and then builds keyboard focus groups over those bars. Every click arrives through OnChildClick,
 * which routes by object name. Picks edit a private copy that is written back only when the filter
 * button is pressed.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class UpgradeFilterSettingWindow : UiPanelControl
{
    /// <summary>
    /// Scale that CreateBar gives each pulldown panel, so all four lists start shrunk almost to
    /// nothing.
    /// </summary>
    readonly Vector3 tweenScale = new Vector3(0.001f, 0.001f, 0.001f);
    /// <summary>
    /// Every bar in a list gets this same object name, so OnChildClick can route any bar of the
    /// list to one handler by name alone; the next three names work the same way.
    /// </summary>
    readonly string mainCategoryBarName = "MainCategoryBar";
    readonly string subCategoryBarName = "SubCategoryBar";
    readonly string equipLevelBarName = "EquipLevelBar";
    readonly string itemRankBarName = "ItemRankBar";

    /// <summary>
    /// Which pulldown is currently open; CLOSE means none is open. ClickPullDown reads it to close
    /// the open list before it opens another.
    /// </summary>
    private enum OPEN_STATE
    {
        CLOSE,
        MAIN,
        SUB,
        EQUIP,
        ITEMRANK,
    }
    [SerializeField] private UILabel titleTextLabel = null;
    [SerializeField] private UILabel mainCategoryTextLabel = null;
    [SerializeField] private UILabel subCategoryTextLabel = null;
    [SerializeField] private UILabel equipLevelTextLabel = null;
    [SerializeField] private UILabel itemRankTextLabel = null;
    [SerializeField] private BoxCollider m_ModalCol = null;
    [SerializeField] private UILabel backButtonLabel = null;
    [SerializeField] private GameObject backButton = null;
    [SerializeField] private GameObject filteringButton = null;
    [SerializeField] private UILabel filteringButtonLabel = null;
    [SerializeField] private UIButton maincategoryButton = null;
    [SerializeField] private UILabel mainCategoryButtonLabel = null;
    [SerializeField] private ScrollBarPanel_lambda mainCategoryScrollPanel = null;
    [SerializeField] private TweenScale mainCategoryTween = null;
    [SerializeField] private UIButton subCategoryButton = null;
    [SerializeField] private UILabel subCategoryButtonLabel = null;
    [SerializeField] private ScrollBarPanel_lambda subCategoryScrollPanel = null;
    [SerializeField] private TweenScale subCategoryTween = null;
    [SerializeField] private UISprite subCategoryButtonSprite = null;
    [SerializeField] private Collider subCategoryButtonCollider = null;
    [SerializeField] private UIButton equipLevelButton = null;
    [SerializeField] private UILabel equipLevelButtonLabel = null;
    [SerializeField] private ScrollBarPanel_lambda equipLevelScrollPanel = null;
    [SerializeField] private TweenScale equipLevelTween = null;
    [SerializeField] private UIButton itemRankButton = null;
    [SerializeField] private UILabel itemRankButtonLabel = null;
    [SerializeField] private ScrollBarPanel_lambda itemRankScrollPanel = null;
    [SerializeField] private TweenScale itemRankTween = null;

    /// <summary>
    /// Set to CLOSE in Awake. ClickPullDown and each bar click handler update it.
    /// </summary>
    private OPEN_STATE openState;
    /// <summary>
    /// Called exactly once as the window closes: with (null, false) on back, or with the edited
    /// copy and true on confirm.
    /// </summary>
    private Action<UpgradeFilteringSetting, bool> result = null;
    /// <summary>
    /// The caller's setting object. It is read for the initial button labels and is overwritten
    /// field by field only on confirm.
    /// </summary>
    private UpgradeFilteringSetting nowSetting = null;
    /// <summary>
    /// Copy that every bar pick edits, so cancelling leaves the caller's setting untouched.
    /// </summary>
    private UpgradeFilteringSetting workSetting = null;
    /// <summary>
    /// Main category to display text. SetText fills it, and CreateMainCategoryBar and the button
    /// label code read it, so SetText must run first.
    /// </summary>
    private CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, string> mainCategoryTextDic
        = new CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, string>();
    /// <summary>
    /// Per main category, sub category id to display text. CreateList adds an empty inner
    /// dictionary for each main category, and SetText fills only the WEAPON and CLOTH ones.
    /// </summary>
    private CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, CompactDictionary<int, string>> subCategoryTextDic
        = new CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, CompactDictionary<int, string>>();
    /// <summary>
    /// Keyed by the main category cast to int, each list holds the sub category ids in the order
    /// they appear as bars. The list for a main category with no sub enum stays empty.
    /// </summary>
    private CompactDictionary<int, List<int>> subCatList = new CompactDictionary<int, List<int>>();
    private List<StStallCatBar> mainBarList = new List<StStallCatBar>();
    private List<StStallCatBar> subBarList = new List<StStallCatBar>();
    private List<StStallCatBar> equipLevelBarList = new List<StStallCatBar>();
    /// <summary>
    /// Equipment level ranges in list order. Equip bar n (n ≥ 1) stands for entry n - 1, because
    /// bar 0 is the "no category" entry.
    /// </summary>
    private List<UpgradeFilteringSetting.MinMaxSet> minMaxLvList = new List<UpgradeFilteringSetting.MinMaxSet>();
    private List<StStallCatBar> itemRankBarList = new List<StStallCatBar>();

    /// <summary>
    /// One focus group for the main buttons and one for each pulldown list. Only mainFocus starts
    /// enabled.
    /// </summary>
    private UIFocusableComponent mainFocus = null;
    private UIFocusableComponent mainCategoryFocus = null;
    private UIFocusableComponent subCategoryFocus = null;
    private UIFocusableComponent equipLevelFocus = null;
    private UIFocusableComponent rankFocus = null;

    public UpgradeFilterSettingWindow() : base()
    {
    }

    /// <summary>
    /// Instantiates the window prefab under the UI root and returns its component. The caller must
    /// then call Init before the first frame, since Start reads nowSetting.
    /// </summary>
    public static UpgradeFilterSettingWindow Create()
    {
        var window = CommonApiBase.CreateUi
            (GameConstants.UI_ROOT_PATH, "BaseUpgradeFilterSettingWindow.prefab")
            .GetComponent<UpgradeFilterSettingWindow>();
        return window;
    }

    /// <summary>
    /// Keeps the caller's setting, makes a separate working copy through the copy constructor and
    /// stores the callback that ClickBackButton and ClickFilteringButton invoke.
    /// </summary>
    public void Init(Action<UpgradeFilteringSetting, bool> dst,
        UpgradeFilteringSetting setting)
    {
        this.nowSetting = setting;
        this.workSetting = new UpgradeFilteringSetting(this.nowSetting);
        this.result = dst;
    }

    /// <summary>
    /// Prepares data that needs no caller input: it resets the collections, sets up the modal
    /// collider, wires the tweens and builds the sub category and level tables. Texts and bars wait
    /// for Start.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mainCategoryTextDic = new CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, string>();
        subCategoryTextDic = new CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, CompactDictionary<int, string>>();
        // Sizes the modal collider to the whole UI root and offsets it to z -100. ClickPullDown
        // enables it while a list animates, and ScaleAnimationFinish disables it again.
        m_ModalCol.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1.0f);
        m_ModalCol.center = new Vector3(0.0f, 0.0f, -100.0f);
        m_ModalCol.enabled = false;

        subCatList = new CompactDictionary<int, List<int>>();
        minMaxLvList = new List<UpgradeFilteringSetting.MinMaxSet>();
        mainBarList = new List<StStallCatBar>();
        subBarList = new List<StStallCatBar>();
        equipLevelBarList = new List<StStallCatBar>();
        itemRankBarList = new List<StStallCatBar>();

        // Each tween calls ScaleAnimationFinish on this object when it ends. The tweens stay disabled
        // until toggled.
        this.mainCategoryTween.eventReceiver = gameObject;
        this.mainCategoryTween.callWhenFinished = $"ScaleAnimationFinish";
        this.mainCategoryTween.enabled = false;

        this.subCategoryTween.eventReceiver = gameObject;
        this.subCategoryTween.callWhenFinished = $"ScaleAnimationFinish";
        this.subCategoryTween.enabled = false;

        this.equipLevelTween.eventReceiver = gameObject;
        this.equipLevelTween.callWhenFinished = $"ScaleAnimationFinish";
        this.equipLevelTween.enabled = false;

        this.itemRankTween.eventReceiver = gameObject;
        this.itemRankTween.callWhenFinished = $"ScaleAnimationFinish";
        this.itemRankTween.enabled = false;

        // CreateList must run after the collections above are reset, because it adds entries to
        // subCategoryTextDic and subCatList.
        CreateList();
        this.openState = OPEN_STATE.CLOSE;

    }

    /// <summary>
    /// Fills the sub category tables that UpdateSubCategoryBar and SetText depend on, then builds
    /// the level ranges.
    /// </summary>
    void CreateList()
    {
        // Each main category gets an empty text dictionary and an empty id list, so later lookups
        // by any main category never miss a key. Only WEAPON and CLOTH receive ids below, so a
        // main category such as ALL shows no sub bars.
        foreach (UpgradeFilteringSetting.MAIN_CATEGORY s in Enum.GetValues(typeof(UpgradeFilteringSetting.MAIN_CATEGORY)))
        {
            subCategoryTextDic.Add(s, new CompactDictionary<int, string>());
            subCatList.Add((int)s, new List<int>());
        }

        // The weapon list gets every SUB_WEAPON_CATEGORY value in enum order, and those values
        // become bar CatNo values and text keys.
        foreach (UpgradeFilteringSetting.SUB_WEAPON_CATEGORY s in Enum.GetValues(typeof(UpgradeFilteringSetting.SUB_WEAPON_CATEGORY)))
        {
            subCatList[(int)UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON].Add((int)s);
        }
        foreach (UpgradeFilteringSetting.SUB_CLOTH_CATEGORY s in Enum.GetValues(typeof(UpgradeFilteringSetting.SUB_CLOTH_CATEGORY)))
        {
            subCatList[(int)UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH].Add((int)s);
        }

        CreateEquipLevelList();
    }

    /// <summary>
    /// Builds minMaxLvList from a constant data entry, where value[0] is the upper level, value[1]
    /// the step and value[2] an optional single level placed first. Without the entry it uses 100
    /// and 5, which gives 20 ranges: 1-5, 6-10, …, 96-100.
    /// </summary>
    void CreateEquipLevelList()
    {
        var data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_SEARCH_EQUIP_LV_SETTING);

        // Defaults used when the constant entry is missing.
        int step = 5, length = 100, first, before;
        if (data != null)
        {
            length = int.Parse(data.value[0]);
            step = int.Parse(data.value[1]);
            // An empty third value means there is no separate single-level entry.
            first = string.IsNullOrEmpty(data.value[2]) ? 0 : int.Parse(data.value[2]);
        }
        else
            first = 0;

        // When first is nonzero it becomes a one-level range. For example, first 10, step 5 and
        // length 30 give (10,10), 11-15, 16-20, 21-25, 26-30.
        if (first != 0)
            minMaxLvList.Add(new UpgradeFilteringSetting.MinMaxSet(first, first));

        before = first;
        // Ranges continue from first + 1 in steps of step until they reach length. The last range
        // can pass length: length 98 with step 5 still ends with 96-100.
        while (before < length)
        {
            minMaxLvList.Add(new UpgradeFilteringSetting.MinMaxSet(before + 1, before + step));
            before += step;
        }
    }

    /// <summary>
    /// Runs after Init, so nowSetting is available. The order matters: texts before bars (bar
    /// labels read the text tables), bars before the sub bar update and before focus (both use the
    /// bar lists that CreateBar fills).
    /// </summary>
    private void Start()
    {
        SetText();
        CreateBar();
        // Shows only the sub bars that belong to the caller's current main category.
        UpdateSubCategoryBar(nowSetting.mainCategory);
        SetButtonText(nowSetting);
        // Sub category picking is disabled while the main category is ALL.
        SetSubCategoryButtonEnable(nowSetting.mainCategory != UpgradeFilteringSetting.MAIN_CATEGORY.ALL);
        // Must come after CreateBar, because each focus group is built from the bar lists that the
        // CreateAndSetBar callbacks assign.
        SetFocus();
    }

    /// <summary>
    /// Sets the fixed labels and fills the main and sub category text tables that the bars and
    /// button labels look up.
    /// </summary>
    void SetText()
    {
        this.titleTextLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.ST4632_COMMON_FILTER)}";

        this.mainCategoryTextLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.ST1858_ELEM_MAIN_CATEGORY)}";
        this.subCategoryTextLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.ST1859_ELEM_SUB_CATEGORY)}";
        this.equipLevelTextLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.ST233_COMMON_LV)}";
        this.backButtonLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.ST1_COMMON_RETURN)}";
        this.filteringButtonLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.ST1601_FILTERING)}";
        this.itemRankTextLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.ST1881_ITEMRANK)}";
        // Every MAIN_CATEGORY value needs an entry here, because CreateMainCategoryBar and
        // UpdateMainCategoryButtonText index this dictionary without a check.
        mainCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.ALL] = $"{StringTable.GetStringTable(StringTable.TableData.ST1778_SHOP_SERACH_ALL)}";
        mainCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON] = $"{StringTable.GetStringTable(StringTable.TableData.ST1855_ELEMENT_WEAPON)}";
        mainCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH] = $"{StringTable.GetStringTable(StringTable.TableData.ST1863_ELEM_CLOTHS)}";

        // Weapon sub names come from the weapon category data for each non-zero enum value.
        foreach (UpgradeFilteringSetting.SUB_WEAPON_CATEGORY s in Enum.GetValues(typeof(UpgradeFilteringSetting.SUB_WEAPON_CATEGORY)))
        {
            // Value 0 is skipped here because it is added just below with the "no category" text.
            // Adding it twice would make Add throw.
            if (s == 0)
                continue;

            subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON].
                Add((int)s, GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find((int)s).weaponCategoryName);
        }

        // Each sub id listed in subCatList needs a text entry here, or UpdateSubCategoryBar's
        // lookup fails.
        subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON].
            Add(0, StringTable.GetStringTable(StringTable.TableData.ST1871_ELEM_NO_CATEGORY));
        subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH].
            Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.ALL, StringTable.GetStringTable(StringTable.TableData.ST1778_SHOP_SERACH_ALL));
        subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH].
            Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.GENERAL, StringTable.GetStringTable(StringTable.TableData.ST1865_ARMOR_SAPPLY_GENERAL));
        subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH].
            Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.BEAUTY, StringTable.GetStringTable(StringTable.TableData.ST1866_ARMOR_SAPPLY_BEAUTY));
        subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH].
            Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.GENUINE, StringTable.GetStringTable(StringTable.TableData.ST1867_ARMOR_SAPPLY_GENUINE));
        subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH].
            Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.NANAYOSE, StringTable.GetStringTable(StringTable.TableData.ST5428_ARMOR_SAPPLY_NANAYOSE));
    }

    /// <summary>
    /// Builds the four pulldown lists, then shrinks each panel to tweenScale so all lists start
    /// closed.
    /// </summary>
    void CreateBar()
    {
        CreateMainCategoryBar();
        this.mainCategoryTween.gameObject.transform.localScale = this.tweenScale;
        CreateSubCategoryBar();
        this.subCategoryTween.gameObject.transform.localScale = this.tweenScale;
        CreateEquipLevelBar();
        this.equipLevelTween.gameObject.transform.localScale = this.tweenScale;
        CreateItemRankBar();
        this.itemRankTween.gameObject.transform.localScale = this.tweenScale;
    }

    /// <summary>
    /// Creates one bar per MAIN_CATEGORY value in enum order. The callback assigns the created bars
    /// to mainBarList.
    /// </summary>
    void CreateMainCategoryBar()
    {
        Array mainCategoryS = Enum.GetValues(typeof(UpgradeFilteringSetting.MAIN_CATEGORY));
        mainCategoryScrollPanel.CreateAndSetBar<StStallCatBar>(
            (StStallCatBar bar, int idx) =>
            {
                // CatNo holds the enum value itself, which ClickMainCategoryBar casts back to
                // MAIN_CATEGORY.
                bar.CatNo = (int)mainCategoryS.GetValue(idx);
                bar.MyActive = true;
                bar.Label.text = mainCategoryTextDic[(UpgradeFilteringSetting.MAIN_CATEGORY)bar.CatNo];
                bar.gameObject.name = mainCategoryBarName;
            },
            (List<StStallCatBar> list) => mainBarList = list,
             mainCategoryS.Length,
             this.mainCategoryBarName,
             this);
    }

    /// <summary>
    /// Creates a pool of sub bars as large as the longest sub category list, so any main category's
    /// list fits. UpdateSubCategoryBar later relabels the bars and hides the ones it does not need.
    /// </summary>
    void CreateSubCategoryBar()
    {
        int length = 0;
        foreach (var list in subCatList.Values)
        {
            if (length < list.Count)
                length = list.Count;
        }

        subCategoryScrollPanel.CreateAndSetBar<StStallCatBar>(
            (StStallCatBar bar, int idx) =>
            {
                // Placeholder id and label. UpdateSubCategoryBar overwrites both before any bar is
                // shown with real data.
                bar.CatNo = 1000;
                bar.MyActive = true;
                bar.Label.text = StringTable.GetStringTable(StringTable.TableData.ST1871_ELEM_NO_CATEGORY);
                bar.gameObject.name = subCategoryBarName;
            },

            (List<StStallCatBar> list) => subBarList = list,
            length,
             this.subCategoryBarName,
             this);
    }

    /// <summary>
    /// Creates minMaxLvList.Count + 1 bars. Bar 0 means "no level filter", and bar n shows range n
    /// - 1. With the default 20 ranges there are 21 bars.
    /// </summary>
    void CreateEquipLevelBar()
    {
        equipLevelScrollPanel.CreateAndSetBar<StStallCatBar>(
            (StStallCatBar bar, int idx) =>
            {
                // Bar 0 gets no CatNo here. ClickEquipLevelBar treats CatNo 0 as clearing the
                // level filter.
                if (idx == 0)
                {
                    bar.Label.text = StringTable.GetStringTable(StringTable.TableData.ST1871_ELEM_NO_CATEGORY);
                }
                else
                {
                    var mm = minMaxLvList[idx - 1];

                    if (mm.min == mm.max)
                        bar.Label.text = String.Format(String.Format(StringTable.GetStringTable(StringTable.TableData.ST1882_FILTER_NO_LV), mm.max));
                    else
                        bar.Label.text = String.Format("{0}~{1}", mm.min, mm.max);
                    // CatNo holds the bar index, not a level. ClickEquipLevelBar subtracts 1 to
                    // find the range again.
                    bar.CatNo = idx;
                }

                bar.gameObject.name = equipLevelBarName;
            },
            (List<StStallCatBar> list) => equipLevelBarList = list,
            minMaxLvList.Count + 1,
             this.equipLevelBarName,
             this);
    }

    /// <summary>
    /// Creates maxRank + 2 = 12 bars: index 0 for no rank filter, 1 to 10 for single ranks, and 11
    /// for the "over" entry. CatNo is the index and is stored directly as itemLv.
    /// </summary>
    void CreateItemRankBar()
    {
        // UpdateItemRankButtonText uses the literal 10 for the same limit, so the two must change
        // together.
        int maxRank = 10;
        itemRankScrollPanel.CreateAndSetBar<StStallCatBar>(
            (StStallCatBar bar, int idx) =>
            {
                if (idx == 0)
                {
                    bar.Label.text = StringTable.GetStringTable(StringTable.TableData.ST1871_ELEM_NO_CATEGORY);
                }
                else
                {
                    // Only index 11 takes this branch, and the number 11 is formatted into the
                    // "over" text.
                    if (idx > maxRank)
                    {
                        bar.Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST2299_FORMAT_NUM_OVER_ONE), idx);
                    }
                    else
                    {
                        // Rank 1 shows the rank text alone, and ranks 2 to 10 append the number,
                        // e.g. idx 3 gives the rank text followed by "3".
                        string text = StringTable.GetStringTable(StringTable.TableData.ST2296_FORMAT_ITEM_RANK) + (idx == 1 ? string.Empty : idx.ToString());
                        bar.Label.text = text;
                    }
                    bar.CatNo = idx;
                }

                bar.gameObject.name = itemRankBarName;
            },
            (List<StStallCatBar> list) => itemRankBarList = list,
                  maxRank + 2,
             this.itemRankBarName,
             this);
    }

    /// <summary>
    /// Relabels the pooled sub bars for the given main category. Bar i takes the i-th id from
    /// subCatList and its text. Bars past the list length are hidden and marked inactive, then the
    /// scroll position is reset.
    /// </summary>
    void UpdateSubCategoryBar(UpgradeFilteringSetting.MAIN_CATEGORY mainCategory)
    {
        // For a main category with an empty list, len is 0 and every sub bar is hidden.
        int len = subCatList[(int)mainCategory].Count;
        int nowLen = subBarList.Count;
        int tmpCatNo;

        for (int i = 0; i < nowLen; i++)
        {
            if (i < len)
            {
                tmpCatNo = subCatList[(int)mainCategory][i];
                subBarList[i].CatNo = tmpCatNo;
                subBarList[i].Label.text = subCategoryTextDic[mainCategory][tmpCatNo];

                subBarList[i].gameObject.SetActive(true);
                subBarList[i].MyActive = true;
            }
            else
            {
                // Hidden bars also get their scale reset to one and MyActive cleared, so a later
                // reuse starts from a clean state.
                subBarList[i].gameObject.SetActive(false);
                subBarList[i].transform.localScale = Vector3.one;
                subBarList[i].MyActive = false;
            }
        }
        subCategoryScrollPanel.ScrollReset(false);
    }

    /// <summary>
    /// Maps the clicked object's name to a handler. Every bar of a list shares one name, so each
    /// bar handler reads the clicked bar's own StStallCatBar to know which entry was chosen.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // Rebuilt on every click. All ten names must differ, because the collection initializer
        // calls Add and a duplicate key throws.
        Dictionary<string, int> setDic = new Dictionary<string, int>(10)
        {
            { this.backButton.name, 0 },
            { this.filteringButton.name, 1 },
            { this.maincategoryButton.gameObject.name, 2 },
            { this.subCategoryButton.gameObject.name, 3 },
            { this.equipLevelButton.gameObject.name, 4 },
            { this.itemRankButton.gameObject.name, 5 },
            { this.mainCategoryBarName, 6 },
            { this.subCategoryBarName, 7 },
            { this.equipLevelBarName, 8 },
            { this.itemRankBarName, 9 },
        };

        // Names not in the table are ignored.
        string button = component.name;
        int kind;
        if (button != null && setDic.TryGetValue(button, out kind))
        {
            switch (kind)
            {
                case 0:
                    ClickBackButton();
                    break;
                case 1:
                    ClickFilteringButton();
                    break;
                case 2:
                    ClickMainCategoryButton();
                    break;
                case 3:
                    ClickSubCategoryButton();
                    break;
                case 4:
                    ClickEquipLevelButton();
                    break;
                case 5:
                    ClickItemRankButton();
                    break;
                case 6:
                    ClickMainCategoryBar(component);
                    break;
                case 7:
                    ClickSubCategoryBar(component);
                    break;
                case 8:
                    ClickEquipLevelBar(component);
                    break;
                case 9:
                    ClickItemRankBar(component);
                    break;
            }
        }
    }

    public override void OnBackKey()
    {
        ClickBackButton();
    }

    /// <summary>
    /// Cancels: the callback gets no setting and false, and the window object is destroyed, so
    /// workSetting edits are dropped.
    /// </summary>
    private void ClickBackButton()
    {
        result.Invoke(null, false);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Confirms: it copies the edited fields into the caller's object, reports the working copy
    /// with true, then destroys the window.
    /// </summary>
    void ClickFilteringButton()
    {
        nowSetting.mainCategory = workSetting.mainCategory;
        nowSetting.weaponSubCategory = workSetting.weaponSubCategory;
        nowSetting.clothSubCategory = workSetting.clothSubCategory;
        nowSetting.equipLevel = workSetting.equipLevel;
        nowSetting.itemLv = workSetting.itemLv;
        result.Invoke(workSetting, true);
        Destroy(gameObject);
    }

    void ClickMainCategoryButton()
    {
        // While the modal collider is on, a pulldown is still animating, so the click is ignored
        // to keep openState and the tweens in step. The other three button handlers use the same
        // check.
        if (m_ModalCol.enabled)
            return;

        this.ClickPullDown(this.openState, OPEN_STATE.MAIN);
    }

    void ClickSubCategoryButton()
    {
        if (m_ModalCol.enabled)
            return;

        this.ClickPullDown(this.openState, OPEN_STATE.SUB);
    }

    void ClickEquipLevelButton()
    {
        if (m_ModalCol.enabled)
            return;

        this.ClickPullDown(this.openState, OPEN_STATE.EQUIP);
    }

    void ClickItemRankButton()
    {
        if (m_ModalCol.enabled)
            return;

        this.ClickPullDown(this.openState, OPEN_STATE.ITEMRANK);
    }

    /// <summary>
    /// Applies a main category pick. It updates the label, rebuilds the sub bars for the new
    /// category, resets the matching sub category to ALL and enables or disables the sub button.
    /// Toggling the main tween then closes the list.
    /// </summary>
    void ClickMainCategoryBar(GameObject bar)
    {
        StStallCatBar cat = bar.GetComponent<StStallCatBar>();

        this.workSetting.mainCategory = (UpgradeFilteringSetting.MAIN_CATEGORY)cat.CatNo;
        this.mainCategoryButtonLabel.text = mainCategoryTextDic[this.workSetting.mainCategory];

        // Must run before the sub button is enabled, so that opening the sub list shows bars for
        // the new category rather than the old one.
        UpdateSubCategoryBar(this.workSetting.mainCategory);
        // Value 0 disables the sub button. Only the weapon sub category is reset here, and the sub
        // label is left as it was.
        if ((int)this.workSetting.mainCategory == 0)
        {
            this.workSetting.weaponSubCategory = UpgradeFilteringSetting.SUB_WEAPON_CATEGORY.ALL;
            SetSubCategoryButtonEnable(false);
        }
        else
        {
            SetSubCategoryButtonEnable(true);
            // Any non-zero category other than WEAPON is treated as CLOTH. Its sub category resets
            // to ALL, and the label is read from that category's text table.
            if (this.workSetting.mainCategory != UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON)
            {
                this.workSetting.clothSubCategory = UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.ALL;
                this.subCategoryButtonLabel.text =
                    subCategoryTextDic[this.workSetting.mainCategory][(int)this.workSetting.clothSubCategory];
            }
            else
            {
                this.workSetting.weaponSubCategory = UpgradeFilteringSetting.SUB_WEAPON_CATEGORY.ALL;
                this.subCategoryButtonLabel.text =
                    subCategoryTextDic[this.workSetting.mainCategory][(int)this.workSetting.weaponSubCategory];
            }
        }

        this.mainCategoryTween.Toggle();
        openState = OPEN_STATE.CLOSE;
    }

    /// <summary>
    /// Stores the picked sub id in the weapon field when the main category is WEAPON and in the
    /// cloth field otherwise, then closes the sub list.
    /// </summary>
    void ClickSubCategoryBar(GameObject bar)
    {
        StStallCatBar cat = bar.GetComponent<StStallCatBar>();

        if (this.workSetting.mainCategory == UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON)
            this.workSetting.weaponSubCategory = (UpgradeFilteringSetting.SUB_WEAPON_CATEGORY)cat.CatNo;
        else
            this.workSetting.clothSubCategory = (UpgradeFilteringSetting.SUB_CLOTH_CATEGORY)cat.CatNo;

        // The label is looked up with the working main category, which UpdateSubCategoryBar also
        // used to label these bars.
        this.subCategoryButtonLabel.text = subCategoryTextDic[this.workSetting.mainCategory][cat.CatNo];
        this.subCategoryTween.Toggle();
        openState = OPEN_STATE.CLOSE;
    }

    /// <summary>
    /// Applies a level pick. Id 0 clears both level bounds. Any other id selects range id - 1; for
    /// example, id 2 with the default ranges gives 6-10 and the label "Lv.6～Lv.10".
    /// </summary>
    void ClickEquipLevelBar(GameObject bar)
    {
        var cat = bar.GetComponent<StStallCatBar>();
        var id = cat.CatNo;
        if (id == 0)
        {
            equipLevelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST1871_ELEM_NO_CATEGORY);
            this.workSetting.equipMinLevel = 0;
            this.workSetting.equipMaxLevel = 0;
        }
        else
        {
            var mm = minMaxLvList[id - 1];
            this.equipLevelButtonLabel.text =
                ((mm.max != mm.min) ?
                (String.Format("Lv.{0}～Lv.{1}", mm.min, mm.max)) :
                (String.Format(StringTable.GetStringTable(StringTable.TableData.ST1882_FILTER_NO_LV), mm.max)));
            // A single-level range (min equal to max) uses the format text instead of the
            // "Lv.a～Lv.b" pair.
            this.workSetting.equipLevel = mm;
        }
        this.equipLevelTween.Toggle();
        openState = OPEN_STATE.CLOSE;
    }

    /// <summary>
    /// Stores the bar index as itemLv and copies the bar's own label, so the button text matches
    /// the list entry.
    /// </summary>
    void ClickItemRankBar(GameObject bar)
    {
        StStallCatBar cat = bar.GetComponent<StStallCatBar>();
        this.workSetting.itemLv = cat.CatNo;
        this.itemRankButtonLabel.text = cat.Label.text;
        this.itemRankTween.Toggle();

        openState = OPEN_STATE.CLOSE;
    }

    /// <summary>
    /// Called by each tween when it finishes, as set up in Awake. It turns the modal collider off,
    /// so the pulldown buttons respond again.
    /// </summary>
    void ScaleAnimationFinish()
    {
        m_ModalCol.enabled = false;
    }

    /// <summary>
    /// Sets all four button labels from a setting. Start uses it with the caller's setting, so
    /// reopening the window shows the current filter.
    /// </summary>
    void SetButtonText(UpgradeFilteringSetting setting)
    {
        UpdateMainCategoryButtonText(setting.mainCategory);
        UpdateSubCategoryButtonText(setting.mainCategory, setting.weaponSubCategory, setting.clothSubCategory);
        UpdateEquipLevelButtonText(setting.equipMinLevel, setting.equipMaxLevel);
        UpdateItemRankButtonText(setting.itemLv);
    }

    void UpdateMainCategoryButtonText(UpgradeFilteringSetting.MAIN_CATEGORY main)
    {
        this.mainCategoryButtonLabel.text = mainCategoryTextDic[main];
    }

    /// <summary>
    /// Any main category other than WEAPON, including ALL, reads the cloth sub category text.
    /// </summary>
    void UpdateSubCategoryButtonText
        (UpgradeFilteringSetting.MAIN_CATEGORY main, UpgradeFilteringSetting.SUB_WEAPON_CATEGORY subWeapon, UpgradeFilteringSetting.SUB_CLOTH_CATEGORY subCloth)
    {
        if (main == UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON)
        {
            this.subCategoryButtonLabel.text = subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON][(int)subWeapon];
        }
        else
        {
            this.subCategoryButtonLabel.text = subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH][(int)subCloth];
        }
    }

    /// <summary>
    /// A minimum of 0 means no level filter, whatever the maximum is. Otherwise min 6 and max 10
    /// give "Lv.6～10", and equal values use the single-level format.
    /// </summary>
    void UpdateEquipLevelButtonText(int min, int max)
    {
        if (min == 0)
            this.equipLevelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST1871_ELEM_NO_CATEGORY);
        else if (max == min)
            this.equipLevelButtonLabel.text = string.Format
                (StringTable.GetStringTable(StringTable.TableData.ST1882_FILTER_NO_LV), max);
        else
            this.equipLevelButtonLabel.text = string.Format("Lv.{0}～{1}", min, max);
    }

    /// <summary>
    /// Produces the same texts as CreateItemRankBar for idx 0, 1 to 10 and above 10, so the label
    /// matches the list after reopening.
    /// </summary>
    void UpdateItemRankButtonText(int idx)
    {
        string text;
        if (idx == 0)
        {
            this.itemRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST1871_ELEM_NO_CATEGORY);
        }
        else if (idx > 10)
        {
            this.itemRankButtonLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST2299_FORMAT_NUM_OVER_ONE), idx);
        }
        else
        {
            text = StringTable.GetStringTable(StringTable.TableData.ST2296_FORMAT_ITEM_RANK) +
                 (idx == 1 ? string.Empty : idx.ToString());
            this.itemRankButtonLabel.text = text;
        }
    }

    /// <summary>
    /// Opens and closes pulldowns so that at most one stays open. First it toggles the currently
    /// open list (nothing when CLOSE). Pressing the same button again just closes that list. A
    /// different button opens its list. For example, with MAIN open, pressing EQUIP closes MAIN,
    /// opens EQUIP and sets openState to EQUIP.
    /// </summary>
    private void ClickPullDown(OPEN_STATE nowState, OPEN_STATE nextState)
    {
        ExecPullDown(nowState);
        // Enabled before either tween runs, so further pulldown clicks are ignored until
        // ScaleAnimationFinish disables it.
        m_ModalCol.enabled = true;

        if (nowState == nextState)
        {
            this.openState = OPEN_STATE.CLOSE;
            return;
        }

        // Reached only when nextState differs from nowState.
        if (nextState != OPEN_STATE.CLOSE)
        {
            this.openState = nextState;
            ExecPullDown(nextState);
            return;
        }

        // Reached only when nextState is CLOSE and differs from nowState.
        this.openState = nextState;
    }

    /// <summary>
    /// Toggles the tween for the given list. Toggling reverses the tween, so the same call opens a
    /// closed list and closes an open one. CLOSE does nothing.
    /// </summary>
    private void ExecPullDown(OPEN_STATE state)
    {
        switch (state)
        {
            case OPEN_STATE.EQUIP:
                this.equipLevelTween.Toggle();
                break;
            case OPEN_STATE.ITEMRANK:
                this.itemRankTween.Toggle();
                break;
            case OPEN_STATE.SUB:
                this.subCategoryTween.Toggle();
                break;
            case OPEN_STATE.CLOSE:
                break;
            case OPEN_STATE.MAIN:
                this.mainCategoryTween.Toggle();
                break;
        }
    }

    /// <summary>
    /// Greys out or restores the sub category button. Turning off its collider stops it from
    /// receiving clicks while the main category is ALL.
    /// </summary>
    private void SetSubCategoryButtonEnable(bool isEnable)
    {
        Color subButtonColor;
        this.subCategoryButton.UpdateColor(isEnable, true);
        if (isEnable)
            subButtonColor = Color.white;
        else
            subButtonColor = Color.gray;
        this.subCategoryButtonLabel.color = subButtonColor;
        this.subCategoryButtonCollider.enabled = isEnable;
    }

    /// <summary>
    /// Builds all five focus groups over the bars that already exist, then leaves only the main
    /// button group enabled. Submitting on a pulldown button enables that list's group, and
    /// submitting in a list disables it again.
    /// </summary>
    private void SetFocus()
    {
        SetMainFocus();
        SetMainCategoryFocus();
        SetSubCategoryFocus();
        SetEquipLevelFocus();
        SetItemRankFocus();

        mainFocus.enabled = true;

        mainCategoryFocus.enabled = false;
        subCategoryFocus.enabled = false;
        equipLevelFocus.enabled = false;
        rankFocus.enabled = false;
    }

    /// <summary>
    /// Vertical focus over the four pulldown buttons, then the filter and back buttons, in that
    /// order.
    /// </summary>
    private void SetMainFocus()
    {
        mainFocus = UIFocusableComponent.CreateAndSetFocus(GetMainFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.VERTICAL, gameObject);

        mainFocus.onSubmitKeyAction = (GameObject button) =>
        {
            string focusedButtonName;
            // A submit with no focused object does nothing. The filter and back buttons match none
            // of the checks below either.
            if (button == null)
                return;
            focusedButtonName = button.name;
            if (focusedButtonName == this.maincategoryButton.gameObject.name)
            {
                mainCategoryFocus.enabled = true;
                return;
            }

            if (focusedButtonName == this.subCategoryButton.gameObject.name)
            {
                subCategoryFocus.enabled = true;
                return;
            }

            if (focusedButtonName == this.equipLevelButton.gameObject.name)
            {
                equipLevelFocus.enabled = true;
                return;
            }

            if (focusedButtonName == this.itemRankButton.gameObject.name)
            {
                rankFocus.enabled = true;
                return;
            }
        };
    }

    private List<GameObject> GetMainFocusObjList()
    {
        List<GameObject> returnObjList = new List<GameObject>();
        returnObjList.Add(this.maincategoryButton.gameObject);
        returnObjList.Add(this.subCategoryButton.gameObject);
        returnObjList.Add(this.equipLevelButton.gameObject);
        returnObjList.Add(this.itemRankButton.gameObject);
        returnObjList.Add(this.filteringButton);
        returnObjList.Add(this.backButton);
        return returnObjList;
    }

    /// <summary>
    /// Focus over the main bars. A submit only turns this group off, which returns control to the
    /// main button group.
    /// </summary>
    private void SetMainCategoryFocus()
    {
        mainCategoryFocus = UIFocusableComponent.CreateAndSetFocus(GetMainCategoryFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.VERTICAL, gameObject);

        mainCategoryFocus.onSubmitKeyAction = (GameObject button) =>
        {
            mainCategoryFocus.enabled = false;
            return;
        };
    }

    /// <summary>
    /// Order follows mainBarList, which is the same as the enum order of the bars.
    /// </summary>
    private List<GameObject> GetMainCategoryFocusObjList()
    {
        List<GameObject> returnObjList = new List<GameObject>();

        for (int i = 0; i < mainBarList.Count; ++i)
        {
            returnObjList.Add(mainBarList[i].gameObject);
        }
        return returnObjList;

    }

    /// <summary>
    /// Focus over the whole sub bar pool, including bars that UpdateSubCategoryBar has hidden. A
    /// submit turns the group off.
    /// </summary>
    private void SetSubCategoryFocus()
    {
        subCategoryFocus = UIFocusableComponent.CreateAndSetFocus(GetSubCategoryFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.VERTICAL, gameObject);


        subCategoryFocus.onSubmitKeyAction = (GameObject button) =>
        {
            subCategoryFocus.enabled = false;
            return;
        };
    }

    /// <summary>
    /// Built once in Start from the pool, so it is not rebuilt when the main category changes.
    /// </summary>
    private List<GameObject> GetSubCategoryFocusObjList()
    {
        List<GameObject> returnObjList = new List<GameObject>();

        for (int i = 0; i < subBarList.Count; ++i)
        {
            returnObjList.Add(subBarList[i].gameObject);
        }

        return returnObjList;
    }

    /// <summary>
    /// Focus over every equip level bar, starting with the "no category" bar. A submit turns the
    /// group off.
    /// </summary>
    private void SetEquipLevelFocus()
    {
        equipLevelFocus = UIFocusableComponent.CreateAndSetFocus(GetEquipLevelFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.VERTICAL, gameObject);

        equipLevelFocus.onSubmitKeyAction = (GameObject button) =>
        {
            equipLevelFocus.enabled = false;
            return;
        };
    }

    private List<GameObject> GetEquipLevelFocusObjList()
    {
        List<GameObject> returnObjList = new List<GameObject>();

        for (int i = 0; i < equipLevelBarList.Count; ++i)
        {
            returnObjList.Add(equipLevelBarList[i].gameObject);
        }

        return returnObjList;
    }

    /// <summary>
    /// Focus over all 12 item rank bars. A submit turns the group off.
    /// </summary>
    private void SetItemRankFocus()
    {
        rankFocus = UIFocusableComponent.CreateAndSetFocus(GetItemRankFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.VERTICAL, gameObject);

        rankFocus.onSubmitKeyAction = (GameObject button) =>
        {
            rankFocus.enabled = false;
            return;
        };
    }

    private List<GameObject> GetItemRankFocusObjList()
    {
        List<GameObject> returnObjList = new List<GameObject>();

        for (int i = 0; i < itemRankBarList.Count; ++i)
        {
            returnObjList.Add(itemRankBarList[i].gameObject);
        }

        return returnObjList;
    }
}
