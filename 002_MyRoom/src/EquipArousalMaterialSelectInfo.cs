/*
 * Runs the material-selection panel for equipment arousal. A caller creates it for one mode,
 * passes the target equipment, the player's money and the candidate items, and gets the chosen
 * materials back through m_Result. Clicking a slot bar hides the panel and opens an
 * ItemSelectWindow over a candidate list. The picked item goes into a slot map keyed by the bar's
 * GameObject, and CheckItemOK enables OK only when every slot in the active map is filled. Equip
 * and stone modes use one slot map and one candidate list; orb mode keeps one of each per
 * status-up type and switches between them with a pull-down.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipArousalMaterialSelectInfo : UiPanelControl
{
    /// <summary>
    /// Chooses both the prefab that Create loads and how SetArousalItem builds slots: the fixed
    /// m_MaterialEquip bar, one scroll bar, or GetUseOrbCount orb bars with a selection for each
    /// status-up type.
    /// </summary>
    public enum WindowMode
    {
        MaterialEquip = 0,
        MaterialStone,
        MaterialOrb,
    }

    [SerializeField]
    UILabel m_LeftTitleLabel;
    [SerializeField]
    UILabel m_RightTitleLabel;
    [SerializeField]
    UILabel m_MessageLabel;
    [SerializeField]
    UILabel m_SelectWarningLabel;
    [SerializeField]
    UILabel m_MaterialItemLabel;
    [SerializeField]
    UILabel m_CancelButtonLabel;
    [SerializeField]
    UILabel m_OKButtonLabel;
    [SerializeField]
    ItemBarBase m_MaterialEquip;
    [SerializeField]
    ItemBarBase m_ArousalEquipBar;
    [SerializeField]
    ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    UILabel m_OKButton100Label;
    [SerializeField]
    UILabel m_PriceLabel;
    [SerializeField]
    UILabel m_PriceValueLabel;
    [SerializeField]
    UILabel m_MyMoneyLabel;
    [SerializeField]
    UILabel m_MyMoneyValueLabel;
    [SerializeField]
    UILabel m_WarningMessageLabel;
    [SerializeField]
    PullDownListButton m_PullDownListButton;
    [SerializeField]
    UILabel m_OrbCountLabel;

    /// <summary>
    /// Length of the per-type arrays below; Awake registers seven types (Str through Sp), and the
    /// loops index the arrays by each type's integer value from 0 up to this bound.
    /// </summary>
    private const int STATUS_UP_TYPE_NUM = 7;

    /// <summary>
    /// Replaced by the list that CreateBar's second callback receives.
    /// </summary>
    private List<ItemBarBase> m_BarList = new List<ItemBarBase>();

    /// <summary>
    /// Candidate list for equip and stone modes; SetDispItems stores the caller's list itself, so
    /// stone-mode swaps in ShowSelectWindow add to and remove from that same list.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_DispItems = new List<InventoryListResponsePacket.Bag>();

    /// <summary>
    /// Slot bar to chosen item for equip and stone modes; a null value marks an empty slot, which
    /// keeps OK disabled.
    /// </summary>
    private CompactDictionary< GameObject, InventoryListResponsePacket.Bag?> m_StateItems = new CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>();

    /// <summary>
    /// Orb-mode candidates bucketed by status-up type; one item can sit in several buckets.
    /// </summary>
    private List<InventoryListResponsePacket.Bag>[] m_DispStateItems = new List<InventoryListResponsePacket.Bag>[STATUS_UP_TYPE_NUM];
    /// <summary>
    /// Orb-mode selections for each type; every bucket uses the same orb bar objects as keys, so
    /// switching type redraws those bars from another bucket.
    /// </summary>
    private CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>[] m_StateItemList = new CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>[STATUS_UP_TYPE_NUM];

    /// <summary>
    /// Target equipment from SetArousalItem; orb mode reads it again to recompute the remaining orb
    /// count.
    /// </summary>
    private InventoryListResponsePacket.Bag? m_ArousalEquip = null;

    /// <summary>
    /// Fixed factor in the price formula in SetArousalItem.
    /// </summary>
    private readonly int COST_MULTI_INDEX = 500;

    private ItemSelectWindow m_ItemSelectWindow = null;

    /// <summary>
    /// Active pull-down type and the index into both per-type arrays; it starts at the first type
    /// and keeps its value across SetArousalItem calls.
    /// </summary>
    private StatusUpDefsElement.StatusUpType m_SelectStateUpType = 0;

    /// <summary>
    /// Filled in Awake; its insertion order sets the pull-down order and the first match wins when
    /// a picked name is mapped back to a type.
    /// </summary>
    private CompactDictionary<StatusUpDefsElement.StatusUpType, string> m_StatusUpTypeDic;

    private WindowMode m_WindowMode = WindowMode.MaterialEquip;
    /// <summary>
    /// Result of the last CheckItemOK; both OK buttons ignore clicks while it is false.
    /// </summary>
    private bool m_IsItemOK = false;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Receives the selections in slot order and whether the 100 button was used; a null list means
    /// the panel was cancelled. It starts as a no-op, so invoking it before assignment does
    /// nothing.
    /// </summary>
    public System.Action<List<InventoryListResponsePacket.Bag?>, bool> m_Result = (res, is100Button) => { };

    /// <summary>
    /// Price computed in SetArousalItem and compared with m_myMoneyValue when OK is pressed.
    /// </summary>
    private int m_priceValue = 0;

    private int m_myMoneyValue = 0;

    /// <summary>
    /// インスタンス作成
    /// </summary>
    /// <param name="mode">ウインドウモード</param>
    /// <returns></returns>
    public static EquipArousalMaterialSelectInfo Create(WindowMode mode)
    {
        GameObject obj = null;
        var path = string.Empty;
        // Orb and stone modes load their own prefabs; any other mode loads the base equip prefab.
        if (mode == WindowMode.MaterialOrb)
            path = "UiPanelPrefab/EquipArousalAddMaterialOrbSelectInfo";
        else if (mode == WindowMode.MaterialStone)
            path = "UiPanelPrefab/EquipArousalAddMaterialStoneSelectInfo";
        else
            path = "UiPanelPrefab/EquipArousalMaterialSelectInfo";

        obj = CommonApiBase.CreateUi("Prefab/UiPanelResource", path);
        EquipArousalMaterialSelectInfo ret = obj.GetComponent<EquipArousalMaterialSelectInfo>();
        // The mode is set only after instantiation; Awake does not read it, and SetArousalItem is
        // the first method here that does.
        ret.m_WindowMode = mode;

        return ret;
    }

    protected override void Awake()
    {
        base.Awake();

        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_OkButtonLabel);
        // Each clickable object gets a UiComponentControl pointing back at this panel, and
        // OnChildClick tells the objects apart by GameObject name.
        m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // The 100-item button is optional in the prefab, so every use of its label checks for
        // null.
        if(m_OKButton100Label != null)
        {
            m_OKButton100Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_OKButton100Label.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_OkButton100Label);
        }

        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_CancelButtonLabel);
        m_CancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_MaterialEquip.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_RightTitleLabel);
        m_SelectWarningLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_SelectWarning);
        m_PriceLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_PriceLabel);

        m_MyMoneyLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_MyMoneyLabel);

        m_WarningMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_WarningMessageLabel);

        #region ステータスアップのPullDownリスト
        m_StatusUpTypeDic = new CompactDictionary<StatusUpDefsElement.StatusUpType, string>();
        m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Str, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Str));
        m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Int, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Int));
        m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Vit, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Vit));
        m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Men, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Men));
        m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Dex, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Dex));
        m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Hp, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Hp));
        m_StatusUpTypeDic.Add(StatusUpDefsElement.StatusUpType.Sp, StatusUpDefsElement.GetStateName(StatusUpDefsElement.StatusUpType.Sp));

        // The per-type containers are created once here; SetArousalItem and SetDispItems only
        // clear them, so they must already exist when those run.
        for (var i = (StatusUpDefsElement.StatusUpType)0; (int)i < STATUS_UP_TYPE_NUM; i++)
        {
            m_DispStateItems[(int)i] = new List<InventoryListResponsePacket.Bag>();
        }

        for (var i = (StatusUpDefsElement.StatusUpType)0; (int)i < STATUS_UP_TYPE_NUM; i++)
        {
            m_StateItemList[(int)i] = new CompactDictionary<GameObject, InventoryListResponsePacket.Bag?>();
        }
        #endregion
    }

    void Start()
    {
        // Both OK buttons stay grey until CheckItemOK finds every slot filled.
        m_OKButtonLabel.color = Color.gray;
        if (m_OKButton100Label != null)
            m_OKButton100Label.color = Color.gray;

        m_IsItemOK = false;
    }

    /// <summary>
    /// 強化アイテムをセット
    /// </summary>
    /// <param name="item">アイテム</param>
    public void SetArousalItem(InventoryListResponsePacket.Bag? item, ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket, int myMoney)
    {
        // item must have a value, since .Value on an empty nullable throws; the item definition
        // found here supplies the cost for the price below.
        var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.Value.itemNo);
        m_ArousalEquip = item;

        m_ArousalEquipBar.SetItem(item.Value);

        if (wepPacket != null)
            m_ArousalEquipBar.SetWeaponUniqueInfo(item.Value, wepPacket);

        if (clothPacket != null)
            m_ArousalEquipBar.SetClothUniqueInfo(item.Value, clothPacket);

        // Clear all previous selections so that calling this again on the same panel starts with
        // empty slots. The equip mode keeps its fixed bar's entry, which it resets below.
        if (m_WindowMode != WindowMode.MaterialEquip)
            m_StateItems.Clear();

        // Orb selections for every type are cleared in all modes, so a repeat call begins from
        // empty slots.
        foreach (var itemDic in m_StateItemList)
        {
            itemDic.Clear();
        }

        switch (m_WindowMode)
        {
            case WindowMode.MaterialEquip:
                m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_LeftTitleLabel_Equip);
                m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_MessageLabel_Equip);

                // On a repeat call the fixed bar's key already exists, so the bar returns to its
                // default look and its slot is emptied; the first call only registers the empty
                // slot.
                if (m_StateItems.ContainsKey(m_MaterialEquip.gameObject))
                {
                    m_IsItemOK = false;
                    m_StateItems[m_MaterialEquip.gameObject] = null;
                    m_MaterialEquip.Reset();

                    m_MaterialEquip.IconSprite.spriteName = "default";
                    m_MaterialEquip.SetItemIconEnable(false);
                    m_MaterialEquip.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_DefaultBar);
                }
                else
                {
                    m_StateItems.Add(m_MaterialEquip.gameObject, null);
                }

                m_IsItemOK = false;
                CheckItemOK();
                break;
            case WindowMode.MaterialStone:
                m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_LeftTitleLabel_Stone);
                m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_MessageLabel_Stone);
                // Stone mode rebuilds its single slot: old bars are destroyed and one default bar
                // is created with an empty selection.
                m_ScrollBarPanel.AllBarDestroy();

                var stoneBar = CreateBar(StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_DefaultBar));
                m_StateItems.Add(stoneBar, null);
                m_ScrollBarPanel.ScrollReset(false);

                m_IsItemOK = false;
                CheckItemOK();
                break;
            case WindowMode.MaterialOrb:
                m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_LeftTitleLabel_Orb);
                m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_MessageLabel_Orb);
                m_SelectWarningLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_SelectWarning_Orb);
                m_OrbCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PanelEquipArousal_UseOrbCount), GetUseOrbCount(item));
                m_ScrollBarPanel.AllBarDestroy();

                // Each orb bar is registered with an empty selection under every type, so all type
                // buckets share the same bars.
                for (int j = 0; j < GetUseOrbCount(item); j++)
                {
                    var orbBar = CreateBar(StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_DefaultBar));

                    for (var i = (StatusUpDefsElement.StatusUpType)0; (int)i < STATUS_UP_TYPE_NUM; i++)
                    {
                        m_StateItemList[(int)i].Add(orbBar, null);
                    }
                }

                m_ScrollBarPanel.ScrollReset(false);

                List<string> popUpList = new List<string>();

                foreach (var iStatusUp in m_StatusUpTypeDic.GetEnumerable())
                {
                    popUpList.Add(iStatusUp.Value);
                }

                // When a type is picked, its name is mapped back to a type, the shared bars are
                // redrawn from that type's selections, OK is re-checked for that type, and the
                // label shows how many orbs are still needed.
                m_PullDownListButton.Init(popUpList, (string name) =>
                {
                    foreach (var iStatusUp in m_StatusUpTypeDic.GetEnumerable())
                    {
                        if (iStatusUp.Value == name)
                        {
                            m_SelectStateUpType = iStatusUp.Key;
                            break;
                        }
                    }

                    // Counts the filled slots of the new type; with one orb slot filled, the label
                    // shows 1 - 1 = 0.
                    int disCount = 0;

                    foreach (var dispItem in m_StateItemList[(int)m_SelectStateUpType].GetEnumerable())
                    {
                        var disBar = dispItem.Key.GetComponent<ItemBarBase>();

                        disBar.Reset();

                        var barItem = dispItem.Value;

                        if (barItem.HasValue)
                        {
                            disBar.SetItem(barItem.Value);
                            disBar.SetItemIconEnable(true);
                            ++disCount;
                        }
                        else
                        {
                            disBar.SetItemIconEnable(false);
                            disBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_DefaultBar);
                            disBar.IconSprite.spriteName = "default";
                        }
                    }

                    m_IsItemOK = false;
                    CheckItemOK();

                    m_OrbCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PanelEquipArousal_UseOrbCount), GetUseOrbCount(item) - disCount);
                });
                m_PullDownListButton.Grid.repositionNow = true;

                // Highlights the current type's name in the pull-down, so a repeat call shows the
                // type chosen before.
                m_PullDownListButton.SelectBar(m_StatusUpTypeDic[m_SelectStateUpType]);

                m_IsItemOK = false;
                CheckItemOK();
                break;
        }

        SetFocus();

        // The multiplier is the first value of the EQUIP_AROUSAL_COST_MULTI constant, parsed as an
        // integer.
        int costMulti = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find("EQUIP_AROUSAL_COST_MULTI").value[0]);
        // The price grows with each arousal already done: an item with arousal_count 2 uses 3, and
        // one with no count uses 1.
        int resultCost = (item.HasValue && item.Value.arousal_count.HasValue) ? (item.Value.arousal_count.Value + 1) : 1;

        // Example: cost 10, arousal_count 2 and multiplier 3 give 10 * 500 * 3 * 3 = 45000.
        m_priceValue = itemElem.cost * COST_MULTI_INDEX * resultCost * costMulti;

        m_myMoneyValue = myMoney;

        // The price is wrapped in NGUI colour markup: red when the player's money is below it,
        // black otherwise, with [-] closing the colour.
        m_PriceValueLabel.text = ((m_myMoneyValue < m_priceValue) ? "[FF0000]" : "[000000]") + m_priceValue.ToString() + "[-]";

        m_MyMoneyValueLabel.text = myMoney + "[-]";

        // The base info text stays in place until ShowSelectWindow appends the chosen materials to
        // it.
        m_MaterialItemLabel.text = EquipArousalManager.m_Instance.m_ArousalData.GetInfoText();
    }

    /// <summary>
    /// 表示するアイテムをセット
    /// </summary>
    /// <param name="items">アイテムリスト</param>
    public void SetDispItems(List<InventoryListResponsePacket.Bag> items)
    {
        m_DispItems = items;

        // Only orb mode needs the per-type buckets; other modes use the stored list directly.
        if (m_WindowMode != WindowMode.MaterialOrb)
            return;

        foreach (var dispItems in m_DispStateItems)
        {
            dispItems.Clear();
        }

        // Each item goes into every type whose status-up definition has a positive value, looked
        // up through the item's arousal entry.
        foreach (var iItem in items)
        {
            var arousalElem = GlobalResources.GLOBAL_RESOURCES.itemArousalData.FindFromItem(iItem.itemNo);
            var statusUp = GlobalResources.GLOBAL_RESOURCES.statusUpDefsData.findById(arousalElem.type);

            if (statusUp.Str > 0)
                m_DispStateItems[(int)StatusUpDefsElement.StatusUpType.Str].Add(iItem);
            if (statusUp.Int > 0)
                m_DispStateItems[(int)StatusUpDefsElement.StatusUpType.Int].Add(iItem);
            if (statusUp.Vit > 0)
                m_DispStateItems[(int)StatusUpDefsElement.StatusUpType.Vit].Add(iItem);
            if (statusUp.Men > 0)
                m_DispStateItems[(int)StatusUpDefsElement.StatusUpType.Men].Add(iItem);
            if (statusUp.Dex > 0)
                m_DispStateItems[(int)StatusUpDefsElement.StatusUpType.Dex].Add(iItem);
            if (statusUp.Hp > 0)
                m_DispStateItems[(int)StatusUpDefsElement.StatusUpType.Hp].Add(iItem);
            if (statusUp.Sp > 0)
                m_DispStateItems[(int)StatusUpDefsElement.StatusUpType.Sp].Add(iItem);
        }
    }

    /// <summary>
    /// スクロールをリセットする
    /// </summary>
    public void ScrollReset()
    {
        m_ScrollBarPanel.ScrollReset(false);
    }

    /// <summary>
    /// 100個ボタンの表示切替
    /// </summary>
    /// <param name="isShow">表示するか</param>
    public void ShowSpecialItemButton(bool isShow)
    {
        // Shows or hides the parent object of the 100 button, and does nothing when the prefab has
        // no such button.
        if (m_OKButton100Label != null)
            m_OKButton100Label.transform.parent.gameObject.SetActive(isShow);
    }

    void SetMaterialEquip(InventoryListResponsePacket.Bag? item)
    {
        // An empty selection leaves the bar as it is.
        if (!item.HasValue)
            return;

        // The bar is filled only after GetItemInfo calls back with weapon or clothing details, so
        // its look can lag behind the slot value that ShowSelectWindow has already set.
        StartCoroutine(EquipArousalManager.m_Instance.GetItemInfo((ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket) =>
        {
            m_MaterialEquip.SetItem(item.Value);
            m_MaterialEquip.SetItemIconEnable(true);

            if (wepPacket != null)
                m_MaterialEquip.SetWeaponUniqueInfo(item.Value, wepPacket);

            if (clothPacket != null)
                m_MaterialEquip.SetClothUniqueInfo(item.Value, clothPacket);

            EquipListResponsePacket equipList = null;
            equipList = EquipArousalManager.m_Instance.EquipList;

            if (equipList == null)
                return;

            int hasIndex;

            // The item's unique number is searched first among the avatar items and then among the
            // equipped items.
            hasIndex = System.Array.FindIndex(equipList.avatarItemList, (uniqueNo) =>
            {
                return uniqueNo == item.Value.itemUniqueNo;
            });

            if (hasIndex < 0)
            {
                hasIndex = System.Array.FindIndex(equipList.inEquipItemList, (uniqueNo) =>
                {
                    return uniqueNo == item.Value.itemUniqueNo;
                });
            }

            // The E mark shows only when the item appears in either list.
            m_MaterialEquip.Emark.enabled = (hasIndex >= 0);
            return;
        }
        , item));
    }

    /// <summary>
    /// OKボタンを有効にするか
    /// tureで有効にする
    /// </summary>
    /// <returns>OKボタンを有効にするかフラグ</returns>
    bool CheckItemOK()
    {
        m_IsItemOK = true;

        // Orb mode checks only the selected type's slots; other modes check m_StateItems.
        var items = (m_WindowMode == WindowMode.MaterialOrb) ? m_StateItemList[(int)m_SelectStateUpType] : m_StateItems;

        // A single empty slot makes the result false; an empty map leaves it true because the loop
        // never runs.
        foreach (var items2 in items.GetEnumerable())
        {
            var item = items2.Value;
            if (!item.HasValue)
            {
                m_IsItemOK = false;
                break;
            }
        }

        m_OKButtonLabel.color = (m_IsItemOK) ? Color.white : Color.gray;
        if(m_OKButton100Label != null)
            m_OKButton100Label.color = (m_IsItemOK) ? Color.white : Color.gray;

        // The warning that a selection is missing is visible exactly while OK is disabled.
        m_SelectWarningLabel.gameObject.SetActive(!m_IsItemOK);

        return m_IsItemOK;
    }

    /// <summary>
    /// ボタン作成
    /// </summary>
    /// <param name="text">テキスト</param>
    /// <returns></returns>
    GameObject CreateBar(string text)
    {
        GameObject ret = null;

        // Asks for one bar; ret is set inside the setup callback, so it stays null if that
        // callback has not run when CreateAndSetBar returns.
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) =>
        {
            ret = bar.gameObject;
            bar.NameLabel.text = text;
            // The suffix is the current m_StateItems count; in orb mode that map is empty, so orb
            // bars get suffix 0.
            bar.name = bar.name + "_" + m_StateItems.Count;
            bar.SetItemIconEnable(false);
        },
        (list) => { m_BarList = list; }, 1, ItemBarBase.ResPath, this);

        return ret;
    }

    /// <summary>
    /// フォーカスするeオブジェクトをセットする
    /// </summary>
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        // The cancel key moves focus to the Cancel button instead of closing the panel.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// フォーカスするオブジェクトのリストを返す
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        // Focus order is the equip bar, the pull-down entries, the slot bars, the orb bars of
        // every type, then Cancel, OK and the optional 100 button; a shared orb bar is added once
        // for each type.
        List<GameObject> ret = new List<GameObject>();

        if(m_MaterialEquip != null)
            ret.Add(m_MaterialEquip.gameObject);

        if(m_PullDownListButton != null)
            ret.AddRange(m_PullDownListButton.GetFocusObjList());

        foreach (var iBar in m_StateItems.GetEnumerable())
            ret.Add(iBar.Key);

        foreach (var items in m_StateItemList)
        {
            foreach (var iItems in items.GetEnumerable())
            {
                ret.Add(iItems.Key);
            }
        }

        ret.Add(m_CancelButtonLabel.transform.parent.gameObject);
        ret.Add(m_OKButtonLabel.transform.parent.gameObject);

        if (m_OKButton100Label != null)
            ret.Add(m_OKButton100Label.transform.parent.gameObject);

        return ret;
    }

    /// <summary>
    /// アイテムのボタンをクリックされた
    /// </summary>
    /// <param name="component">ボタンのオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        var buttonName = component.name;

        switch (buttonName)
        {
            case "OkButton":
                // Clicks are ignored until CheckItemOK has found every slot filled.
                if (!m_IsItemOK)
                    break;

                // Without enough money the panel hides behind a message, and closing the message
                // cancels the whole selection through CancelTask.
                if (m_myMoneyValue < m_priceValue)
                {
                    gameObject.SetActive(false);
                    OkWindowExec.Create((bool _ret) =>
                    {
                        gameObject.SetActive(true);
                        CancelTask();
                    }, StringTable.GetStringTable(StringTable.TableData.PanelEquipArousal_NotEnoughMoneyTitle), StringTable.GetStringTable(StringTable.TableData.Common_NotEnoughMoneyMessage));
                }
                else if (m_WindowMode == WindowMode.MaterialOrb)
                {
                    // Selections are reported in the order of the current type's bars; no slot is
                    // empty here because OK was enabled.
                    var itemList = new List<InventoryListResponsePacket.Bag?>();
                    foreach (var iItem in m_StateItemList[(int)m_SelectStateUpType].GetEnumerable())
                    {
                        itemList.Add(iItem.Value);
                    }

                    m_Result?.Invoke(itemList, false);
                }
                else
                {
                    var itemList = new List<InventoryListResponsePacket.Bag?>();
                    foreach (var iItem in m_StateItems.GetEnumerable())
                    {
                        itemList.Add(iItem.Value);
                    }

                    m_Result?.Invoke(itemList, false);
                }
                break;
            // Same checks as OK, but the selection is reported only in orb mode, with the flag set
            // to true.
            case "OkButton100":
                if (!m_IsItemOK)
                    break;

                if (m_myMoneyValue < m_priceValue)
                {
                    gameObject.SetActive(false);
                    OkWindowExec.Create((bool _ret) =>
                    {
                        gameObject.SetActive(true);
                        CancelTask();
                    }, StringTable.GetStringTable(StringTable.TableData.PanelEquipArousal_NotEnoughMoneyTitle), StringTable.GetStringTable(StringTable.TableData.Common_NotEnoughMoneyMessage));
                }
                else if (m_WindowMode == WindowMode.MaterialOrb)
                {
                    var itemList = new List<InventoryListResponsePacket.Bag?>();
                    foreach (var iItem in m_StateItemList[(int)m_SelectStateUpType].GetEnumerable())
                    {
                        itemList.Add(iItem.Value);
                    }

                    m_Result?.Invoke(itemList, true);
                }
                break;
            case "CancelButton":
                CancelTask();
                break;
        }

        // The cases above cover only the named buttons; any clicked object whose name starts with
        // bar opens the selection window for that slot.
        if (component.name.StartsWith("bar"))
        {
            ShowSelectWindow(component);
        }
    }

    /// <summary>
    /// OnBackKeyイベント
    /// </summary>
    public override void OnBackKey()
    {
        CancelTask();
    }

    /// <summary>
    /// キャンセル時処理
    /// </summary>
    void CancelTask()
    {
        if (m_ItemSelectWindow != null)
        {
            Destroy(m_ItemSelectWindow.gameObject);
            m_ItemSelectWindow = null;
        }

        // A null list tells the caller the panel was cancelled.
        m_Result?.Invoke(null, false);
    }

    /// <summary>
    /// 破棄する時
    /// </summary>
    void OnDestroy()
    {
        // The selection window is not a child of this panel here, so it is destroyed explicitly.
        if (m_ItemSelectWindow != null)
        {
            Destroy(m_ItemSelectWindow.gameObject);
        }
    }

    /// <summary>
    /// 使用オーブのカウントを取得する
    /// </summary>
    /// <returns>使用オーブのカウント</returns>
    int GetUseOrbCount(InventoryListResponsePacket.Bag? item)
    {
        // Returns 1 for any item, so orb mode builds one slot and the remaining-count label starts
        // at 1.
        return 1;
    }

    /// <summary>
    /// アイテム選択交渉を呼び出す
    /// </summary>
    /// <param name="_bar">クリックされたオブジェクト</param>
    void ShowSelectWindow(GameObject _bar)
    {
        // The panel stays hidden until the message or selection window calls back.
        gameObject.SetActive(false);

        // Only one selection window exists at a time; one kept hidden after the last pick is
        // destroyed here.
        if (m_ItemSelectWindow != null)
            Destroy(m_ItemSelectWindow.gameObject);

        // Orb mode offers only candidates of the currently selected type.
        var dispItems = (m_WindowMode == WindowMode.MaterialOrb) ? m_DispStateItems[(int)m_SelectStateUpType] : m_DispItems;

        // With no candidates, a message is shown instead and closing it brings the panel back.
        if (dispItems.Count <= 0)
        {
            OkWindowExec.Create((bool res) =>
            {
                gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_NoItemTitle),
                StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_NoItemMessage));
            return;
        }

        m_ItemSelectWindow = ItemSelectWindow.Create((res, item) =>
        {
            gameObject.SetActive(true);
            if (res)
            {
                switch (m_WindowMode)
                {
                    case WindowMode.MaterialEquip:
                        SetMaterialEquip((InventoryListResponsePacket.Bag?)item);
                        // Equip mode stores the pick at once and leaves the candidate list
                        // unchanged, while SetMaterialEquip fills the bar later.
                        m_StateItems[m_MaterialEquip.gameObject] = (InventoryListResponsePacket.Bag?)item;
                        break;
                    case WindowMode.MaterialStone:
                        {
                            // A slot's previous pick goes back into the candidates and the new one
                            // is taken out, so one item can never fill two slots.
                            var prevItem = m_StateItems[_bar];
                            if (prevItem.HasValue)
                                m_DispItems.Add(prevItem.Value);

                            var bar = _bar.GetComponent<ItemBarBase>();
                            bar.SetItem(item);
                            bar.SetItemIconEnable(true);

                            m_StateItems[_bar] = (InventoryListResponsePacket.Bag?)item;
                            m_DispItems.Remove(item);
                        }
                        break;
                    case WindowMode.MaterialOrb:
                        {
                            var bar = _bar.GetComponent<ItemBarBase>();
                            bar.SetItem(item);
                            bar.SetItemIconEnable(true);

                            // Same swap as stone mode, but using the selected type's selections
                            // and candidates.
                            var prevItem = m_StateItemList[(int)m_SelectStateUpType][_bar];
                            if (prevItem.HasValue)
                                m_DispStateItems[(int)m_SelectStateUpType].Add(prevItem.Value);

                            m_StateItemList[(int)m_SelectStateUpType][_bar] = (InventoryListResponsePacket.Bag?)item;
                            m_DispStateItems[(int)m_SelectStateUpType].Remove(item);

                            // The remaining count is the orb need minus the filled slots, for
                            // example 1 - 1 = 0.
                            int selectCount = 0;
                            foreach (var iItem in m_StateItemList[(int)m_SelectStateUpType].GetEnumerable())
                            {
                                if (iItem.Value.HasValue)
                                    selectCount++;
                            }

                            m_OrbCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PanelEquipArousal_UseOrbCount), GetUseOrbCount(m_ArousalEquip.Value) - selectCount);
                        }
                        break;
                }

                CheckItemOK();

                // The info text is rebuilt from the base text each time, so earlier lists of
                // chosen items are not repeated.
                var infoText = EquipArousalManager.m_Instance.m_ArousalData.GetInfoText();
                var selectItems = (m_WindowMode == WindowMode.MaterialOrb) ? m_StateItemList[(int)m_SelectStateUpType] : m_StateItems;
                var itemCounts = new CompactDictionary<string, int>();

                foreach (var iItem in selectItems.GetEnumerable())
                {
                    if (!iItem.Value.HasValue)
                        continue;

                    var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(iItem.Value.Value.itemNo);
                    // Picks are grouped by display name, so different items with the same name
                    // share one line.
                    if (itemCounts.ContainsKey(itemElem.jpName))
                        itemCounts[itemElem.jpName]++;
                    else
                        itemCounts.Add(itemElem.jpName, 1);
                }

                foreach (var iCount in itemCounts.GetEnumerable())
                {
                    // Each name gets its own line starting with ・, and the count is added only
                    // above one, for example "・Name (2)".
                    infoText = infoText + "・" + iCount.Key;
                    if (iCount.Value > 1)
                        infoText = infoText + " (" + iCount.Value + ")";
                    infoText = infoText + "\n";
                }

                m_MaterialItemLabel.text = infoText;
            }

            // The selection window is hidden on both confirm and cancel; it is destroyed on the
            // next open, on cancel or when the panel is destroyed.
            if (m_ItemSelectWindow != null)
                m_ItemSelectWindow.gameObject.SetActive(false);
        }, dispItems,
            EquipArousalManager.m_Instance.EquipList,
            StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_WindowTitle),
            StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_WindowTitleWarning),
            StringTable.GetStringTable(StringTable.TableData.PanelEquipArousalMaterialSelectInfo_SelectWindowTitleWarningMessage));
    }
}
