/*
 * Shows the inventory items that fit one equipment slot as a scrolling list of bars, with a
 * pull-down that picks the sort order, and reports which bar the player tapped. Awake builds the
 * six sort entries and wires the scroll and click callbacks, so it must run before anything else.
 * The Initialize coroutine then copies the controller's items for the current slot into
 * dispItemList, sorts them and fills the bars. Scrolling, sorting and single-item updates all
 * rewrite the pooled bars from dispItemList, indexed from the visible top. Ctrl must be assigned
 * before Initialize, CreateItemList or Sort run, because they read the controller's item and
 * upgrade data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipSelectListWindow : UiPanelControl
{
    private EquipSetPartsController ctrl;

    [SerializeField]
    private UILabel labelTitle;

    [SerializeField]
    private PullDownListButton pullDownButton;

    [SerializeField]
    private ScrollBarPanelInfo scrollBarPanel;

    /// <summary>
    /// Pooled bars. Each bar shows the dispItemList entry at the scroll's top index plus that bar's
    /// position in the pool.
    /// </summary>
    private ScrollBarList<ItemBarBase> equipBarList;

    /// <summary>
    /// Working copy of the slot's items, in the current sort order. Sort and item updates change
    /// this copy rather than the controller's list.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> dispItemList;

    /// <summary>
    /// Stays 0 until a bar is clicked. After that it holds either the item's unique number or
    /// ItemBarBase.NONE_EQUIP_UNIQUE_ID.
    /// </summary>
    private long selectUid = 0L;

    private EquipListResponsePacket.EquipParts currentDispKind;

    private List<Category> categoryList;
    

    /// <summary>
    /// These values index categoryList in Awake's insertion order and are the cases Sort switches
    /// on.
    /// </summary>
    private const int UPDATE_SORT = 0;
    private const int KIND_SORT = 1;
    private const int RARE_DESC_SORT = 2;
    private const int RARE_ASC_SORT = 3;
    private const int LV_DESC_SORT = 4;
    private const int LV_ASC_SORT = 5;

    /// <summary>
    /// Defaults to 0 (UPDATE_SORT) and is reapplied whenever the list is rebuilt.
    /// </summary>
    private int currentCategory;

    [SerializeField]
    private GameObject _recommendButton;

    [SerializeField]
    private UILabel _recommendButtonLabel;

    private GameObject guideFingerObj;

    public System.Action OnRecommendClick = delegate{};

    public System.Action<ItemBarBase, EquipListResponsePacket.EquipParts> OnEquipBar = delegate{};

    private struct Category
    {
        public string str;
        public int kind;

        public Category(string str, int kind)
        {
            this.str = str;
            this.kind = kind;
        }
    }

    public EquipSetPartsController Ctrl
    {
        set 
        {
            ctrl = value;
        }
    }

    public GameObject recommendButton
    {
        get
        {
            return _recommendButton;
        }
    }
    
    private UILabel recommendButtonLabel
    {
        get
        {
            return _recommendButtonLabel;
        }
    }

    /// <summary>
    /// Returns null when the pool has no bars; otherwise returns the first pooled bar, not
    /// necessarily the first item.
    /// </summary>
    public GameObject TopObject
    {
        get 
        { 
            if(equipBarList.listCount <= 0)
            {
                return null;
            }

            return equipBarList.list[0].gameObject;
        }
    }

    public ScrollBarList<ItemBarBase> barlist
    {
        get
        {
            return equipBarList;
        }
    }

    public long selectUniqueID
    {
        get
        {
            return selectUid;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        equipBarList = new ScrollBarList<ItemBarBase>();

        categoryList = new List<Category>();

        categoryList.Add(new Category(StringTable.GetStringTable(StringTable.TableData.SORT_UPDATE), UPDATE_SORT));
        categoryList.Add(new Category(StringTable.GetStringTable(StringTable.TableData.SORT_KIND), KIND_SORT));
        categoryList.Add(new Category(StringTable.GetStringTable(StringTable.TableData.SORT_RARE_DESC), RARE_DESC_SORT));
        categoryList.Add(new Category(StringTable.GetStringTable(StringTable.TableData.SORT_RARE_ASC), RARE_ASC_SORT));
        categoryList.Add(new Category(StringTable.GetStringTable(StringTable.TableData.SORT_LV_DESC), LV_DESC_SORT));
        categoryList.Add(new Category(StringTable.GetStringTable(StringTable.TableData.SORT_LV_ASC), LV_ASC_SORT));

        // When the constant IS_DISP_SEARCH_BUTTON exists and its first value is
        // SEARCH_BUTTON_HIDDEN, the recommend button is hidden. Initialize then also skips the
        // tutorial finger, because it checks activeSelf.
        var searchButtonConst = GlobalResources.GLOBAL_RESOURCES.constData.Find("IS_DISP_SEARCH_BUTTON");
        if (searchButtonConst != null && searchButtonConst.value[0] == "SEARCH_BUTTON_HIDDEN")
        {
            recommendButton.SetActive(false);
        }


        equipBarList.Initialize(scrollBarPanel);
        scrollBarPanel.BarScrollFunc = UpdateScroll;
        equipBarList.BarClickFunc = ClickEquipBar;

        labelTitle.text = StringTable.GetStringTable(StringTable.TableData.CONFIRM_EQUIP_LIST);
        recommendButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DESCRIPT_EQUIP_SEARCH);

        recommendButton.AddComponent<UiDelegateComponent>().OnClickEvent += () => 
        {
            OnRecommendClick();
        };
    }

    /// <summary>
    /// Builds and sorts the list first, then fills the pull-down, then shows or hides the guide
    /// finger according to the controller's tutorial state.
    /// </summary>
    public IEnumerator Initialize()
    {
        yield return CreateItemList();
        InitializeCategory();

        if (recommendButton.activeSelf)
        {
            CreateTutorialGuideFinger(ctrl.tutorialState);
        }
    }

    private void InitializeCategory()
    {
        List<string> categoryStr = new List<string>();
     
        foreach(var it in categoryList)
        {
            categoryStr.Add(it.str);
        }

        // The pull-down reports only the chosen text. It is mapped back to its sort kind through
        // the first categoryList entry whose text compares equal.
        pullDownButton.Init(categoryStr, (string str) => 
        {
            Sort(categoryList[categoryList.FindIndex((it) => it.str.CompareTo(str) == 0)].kind);
        });
    }

    /// <summary>
    /// Rebuilds the pool for a new slot: all bars are destroyed, a "no equipment" bar is added
    /// first, then one bar is added per item. If the list is empty, only that bar remains and no
    /// sort or fill runs.
    /// </summary>
    public void SetDispEquipKind(EquipListResponsePacket.EquipParts kind, List<InventoryListResponsePacket.Bag> list)
    {
        currentDispKind = kind;

        equipBarList.AllBarDestroy();
        var noneBar = equipBarList.CreateAddBar(ItemBarBase.ResPath);
        noneBar.NotExistItem(StringTable.GetStringTable(StringTable.TableData.NONE_EQUIP));

        // Copies the list so that later sorting leaves the caller's list untouched.
        this.dispItemList = new List<InventoryListResponsePacket.Bag>(list);

        equipBarList.CreateAndSetBar((ItemBarBase bar, int i) =>
        {

        }, 
        dispItemList.Count,
        ItemBarBase.ResPath);
        
        equipBarList.ScrollReset();
        
        if (dispItemList.Count > 0)
        {
            Sort(currentCategory);
            UpdateScroll(scrollBarPanel.BarRoot.topIndex);
        }
    }

    /// <summary>
    /// Unlike SetDispEquipKind, this reads the items from the controller for currentDispKind and
    /// adds no "none" bar. It also sizes the scroll space to the item count, and the final yield
    /// waits one frame before the caller continues.
    /// </summary>
    public IEnumerator CreateItemList()
    {
        this.dispItemList = new List<InventoryListResponsePacket.Bag>(ctrl.EquipItemDic[currentDispKind]);

        equipBarList.CreateAndSetBar((ItemBarBase bar, int i) =>
        {
            
        }, 
        dispItemList.Count,
        ItemBarBase.ResPath);

        Sort(currentCategory);

        UpdateScroll(scrollBarPanel.BarRoot.topIndex);
        
        equipBarList.SetBarSpaceSize(ItemBarBase.ResPath, dispItemList.Count);

        yield return 0;
    }

    /// <summary>
    /// Replaces the entry with the same unique number in the working list, so a later scroll shows
    /// the new data. The bar is redrawn at once only if it is currently showing that item; an item
    /// not in the list is ignored.
    /// </summary>
    public void UpdateBagItemInfo(InventoryListResponsePacket.Bag bagItem)
    {
        var index = dispItemList.FindIndex((_bag) => _bag.itemUniqueNo == bagItem.itemUniqueNo);
        if(index < 0)
        {
            return;
        }

        dispItemList[index] = bagItem;

        var bar = equipBarList.Find((_bar) => _bar.ItemInfo.itemUniqueNo == bagItem.itemUniqueNo);

        if(bar == null)
        {
            return;
        }

        BarUpdate(bar, index);
    }


    /// <summary>
    /// Records the chosen category first, so later rebuilds reuse it. An unknown category leaves
    /// the order as it is but still refreshes the bars.
    /// </summary>
    private void Sort(int category)
    {
        currentCategory = category;

        switch(category)
        {
            case UPDATE_SORT:
                // The update order is simply the controller's own order, so this case takes a
                // fresh copy instead of sorting.
                dispItemList = new List<InventoryListResponsePacket.Bag>(ctrl.EquipItemDic[currentDispKind]);
                break;
            case KIND_SORT:
                // Orders by itemsubKind, then by jpName. For example, two items with the same
                // subkind are shown in alphabetical name order.
                dispItemList.Sort((InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b) => 
                    {
                        int  r= a.itemElement.itemsubKind.CompareTo(b.itemElement.itemsubKind);
                        if (r == 0)
                        {
                            r = a.itemElement.jpName.CompareTo(b.itemElement.jpName);
                        }
                        return r;
                    });
                break;
            case RARE_DESC_SORT:
                dispItemList.Sort((InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b) => 
                    {
                        // Compares b against a, so a higher itemLv comes first. Equal values fall
                        // back to ascending jpName, e.g. two items with itemLv 4 are listed
                        // alphabetically.
                        int r = b.itemElement.itemLv.CompareTo(a.itemElement.itemLv);
                        if (r == 0)
                        {
                            r = a.itemElement.jpName.CompareTo(b.itemElement.jpName);
                        }
                        return r;
                    });
                break;
            case RARE_ASC_SORT:
                dispItemList.Sort((InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b) => 
                    {
                        // The same comparison with a and b swapped, giving ascending itemLv with
                        // the same name tie-break.
                        int r = a.itemElement.itemLv.CompareTo(b.itemElement.itemLv);
                        if (r == 0)
                        {
                            r = a.itemElement.jpName.CompareTo(b.itemElement.jpName);
                        }
                        return r;
                    });
                break;
            // Levels are upgrade counts. An item missing from the weapon or cloth dictionary throws
            // KeyNotFoundException mid-sort.
            case LV_DESC_SORT:
                dispItemList.Sort((InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b) => 
                    {
                        int aLv = 0 , bLv = 0;
                        aLv = GetUpgradeCount(a.itemElement, a.itemUniqueNo);
                        bLv = GetUpgradeCount(b.itemElement, b.itemUniqueNo);

                        // Higher upgrade count first; with 3 and 1, the item with 3 is placed
                        // above.
                        var r = bLv.CompareTo(aLv);
                        if (r == 0)
                        {
                            r = a.itemElement.jpName.CompareTo(b.itemElement.jpName);
                        }

                        return r;
                    });
                break;
            case LV_ASC_SORT:
                dispItemList.Sort((InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b) => 
                    {
                        int aLv = 0 , bLv = 0;
                        aLv = GetUpgradeCount(a.itemElement, a.itemUniqueNo);
                        bLv = GetUpgradeCount(b.itemElement, b.itemUniqueNo);

                        var r = aLv.CompareTo(bLv);
                        if (r == 0)
                        {
                            r = a.itemElement.jpName.CompareTo(b.itemElement.jpName);
                        }

                        return r;
                    });
                break;
        }

        UpdateScroll(equipBarList.topIndex);
    }

    /// <summary>
    /// Weapons read the weapon info table and every other item reads the cloth table, both keyed by
    /// the item's unique number.
    /// </summary>
    private int GetUpgradeCount(ItemElement itemEle, long itemUid)
    {
        if(itemEle.isWeapon)
        {
            return ctrl.Mane.WeaponUniqueInfoDic[itemUid].inUpgradeCount;
        }

        return ctrl.Mane.ClothUniqueInfoDic[itemUid].inUpgradeCount; 
    }

    /// <summary>
    /// Writes consecutive items into the bars in pool order. For example, with startIndex 3 and
    /// five bars, items 3 to 7 are shown.
    /// </summary>
    private void UpdateScroll(int startIndex)
    {
        if(dispItemList.Count <= 0)
        {
            return;
        }

        foreach(var bar in equipBarList.list)
        {
            BarUpdate(bar, startIndex);
            ++startIndex;
        }
    }

    /// <summary>
    /// Resets the bar to its normal look before filling it, so a pooled bar does not keep state
    /// from the item it showed before.
    /// </summary>
    private void BarUpdate(ItemBarBase bar, int dispItemIndex)
    {
        bar.NormalMode();

        var bagData = dispItemList[dispItemIndex];

        bar.SetItem(bagData);

        // The item's definition comes from the global item data by itemNo, not from the bag's own
        // itemElement.
        ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(bagData.itemNo);

        // The weapon and armor checks are independent, so an item flagged as both receives both
        // kinds of info.
        if (ele.isWeapon)
        {
            bar.SetWeaponUniqueInfo(bagData, ctrl.Mane.WeaponUniqueInfoDic[bagData.itemUniqueNo]);
        }

        if (ele.isArmor)
        {
            bar.SetClothUniqueInfo(bagData, ctrl.Mane.ClothUniqueInfoDic[bagData.itemUniqueNo]);
        }

        // The equipped mark is lit when the slot's entry in the equipped list, indexed by the slot
        // kind, matches this bag's unique number.
        bar.Emark.enabled = ctrl.Mane.EquipListRes.inEquipItemList[(int)currentDispKind] == bagData.itemUniqueNo;
    }

    /// <summary>
    /// A click on the "none" bar records the special no-equipment id. In both cases listeners
    /// receive the bar and the current slot.
    /// </summary>
    private void ClickEquipBar(GameObject component)
    {
        var eb = component.GetComponent<ItemBarBase>();

        if(eb.IsNoneBar)
        {
            selectUid = ItemBarBase.NONE_EQUIP_UNIQUE_ID;
        }
        else
        {
            selectUid = eb.ItemInfo.itemUniqueNo;
        }
        
        OnEquipBar(eb, currentDispKind);
    }

    /// <summary>
    /// Pull-down focus objects come first, followed by the bars' focus objects.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        var focusObjList = pullDownButton.GetFocusObjList();

        focusObjList.AddRange(equipBarList.GetFocusList());

        return focusObjList;
    }

    /// <summary>
    /// In the RECOMMEND state the finger is reused if it already exists; otherwise it is created
    /// over the recommend button and parented to this window. In any other state an existing finger
    /// is only hidden.
    /// </summary>
    private void CreateTutorialGuideFinger(EquipSetPartsController.TUTORIAL_STATE state)
    {
        if (state == EquipSetPartsController.TUTORIAL_STATE.RECOMMEND)
        {
            if (guideFingerObj)
            {
                guideFingerObj.SetActive(true);
                return;
            }

            guideFingerObj = TutorialGuideCreate.CreateTapGuide(new Vector3(120f, -48f, -100f), 1f, 0.8f, 0.0f, null, recommendButton);
            guideFingerObj.transform.parent = transform;
        }
        else
        {
            if (guideFingerObj)
            {
                guideFingerObj.SetActive(false);
            }
        }
    }
}
