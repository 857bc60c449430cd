/*
 * A window that lets the player choose one of several target items and apply the element of a used
 * item to it through a server call. Create builds the UI object, and Init stores the result
 * callback, the used item and the targets, and indexes weapon and cloth details by item unique
 * number into dictionaries that Awake allocated. Start builds one bar per target, selects the
 * first selectable bar and sets up a left and a right focus group. Clicking a bar redraws the
 * detail panel through a coroutine. The upgrade button asks for confirmation and runs UpgradeTask,
 * and each closing path reports through m_Result before destroying the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Input arrives through the OnChildClick and OnBackKey overrides of UiPanelControl and through the
/// scroll panel's bar click callback.
/// </summary>
public class ElementUpgradeWindow : UiPanelControl {
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;

    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private UILabel m_UpgradeButtonLabel;

    [SerializeField]
    private UILabel m_TextLabel;
    [SerializeField]
    private UILabel m_MessageTextLabel;

    [SerializeField]
    private DispItemBarBase m_DispItemBar;
    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;
    /// <summary>
    /// Holds the bars in creation order, which is the target order minus any bar whose creation
    /// returned null; it becomes the left focus list.
    /// </summary>
    List<ItemInfoBar> m_BarList;
    GameObject m_BarPrefab;
    /// <summary>
    /// The highlighted bar; it is null until the first successful ClickBar.
    /// </summary>
    ItemInfoBar m_SelectBar;

    [SerializeField]
    private UIViewport m_UIEffectCamera;

    readonly string SELECT_METHOD_NAME = Module.gxn<string>(4145638691u);

    readonly Vector3 DEFAULT_DETAIL_PANEL_POS = new Vector3(260, 35, 0);
    readonly Vector4 DEFAULT_DETAIL_PANEL_CLIPRANGE = new Vector4(0, 0, 450, 260);
    // 反映元の武器
    InventoryListResponsePacket.Bag m_UsedItem;
    /// <summary>
    /// The candidate items, one bar per entry.
    /// </summary>
    InventoryListResponsePacket.Bag[] m_TargetItems;
    /// <summary>
    /// HasValue tells whether any bar has been chosen; InfoUpdate uses it to auto-select, and
    /// UpgradeTask does nothing without it.
    /// </summary>
    InventoryListResponsePacket.Bag? m_SelectItem;

    /// <summary>
    /// Keyed by itemUniqueNo; filled in Init and read in InfoUpdate for weapon and armor bars.
    /// </summary>
    CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
    CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;

    ItemDescription.ItemDescInfo m_ItemDescInfo;
    /// <summary>
    /// Timer passed by ref to AttributeTimeUpdate every frame and reset to zero whenever a new
    /// description arrives.
    /// </summary>
    float m_AttDeltaTime;

    //装備中のアイテム情報用
    EquipListResponsePacket m_eqListPacket;

    UIFocusableComponent m_LeftFocusCom, m_RightFocusCom;

    /// <summary>
    /// Called once on each path that closes the window, with Cancel or OPERATED.
    /// </summary>
    System.Action<GameConstants.WindowResult> m_Result;

    public static ElementUpgradeWindow Create(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag usedItem, InventoryListResponsePacket.Bag[] targets, CommonUtilBase.WeaponUniqueInfos[] weapons, CommonUtilBase.ClothUniqueInfos[] cloths, EquipListResponsePacket eqListPacket) {
        //親オブジェクトの作成
        ElementUpgradeWindow ret = CommonApiBase.CreateUi(Module.gxn<string>(3760077192u), Module.gxl<string>(3638655691u)).GetComponent<ElementUpgradeWindow>();
        // Init relies on Awake having already created the dictionaries it adds to.
        ret.Init(res, usedItem, targets, weapons, cloths, eqListPacket);
        return ret;
    }

    private void Init(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag usedItem, InventoryListResponsePacket.Bag[] targets, CommonUtilBase.WeaponUniqueInfos[] weapons, CommonUtilBase.ClothUniqueInfos[] cloths, EquipListResponsePacket eqListPacket) {
        m_Result = res;
        m_UsedItem = usedItem;
        m_TargetItems = targets;
        int i = 0;
        for (; i < m_TargetItems.Length; ++i) {
            // The lambda captures i, but FindIndex runs it at once, so each search uses the
            // current target. For example, target unique number 1001 matches the weapon whose
            // wepPacket.inUniqueNo is 1001 and is stored under key 1001; a target with no match
            // gets no entry.
            int o = Array.FindIndex(weapons, item => m_TargetItems[i].itemUniqueNo == item.wepPacket.inUniqueNo);
            if (o >= 0) {
                m_WeaponUniqueInfoList.Add(m_TargetItems[i].itemUniqueNo, weapons[o]);
            }

            // Searched independently of the weapon result, so a target may be entered in both
            // dictionaries.
            int y = Array.FindIndex(cloths, item => m_TargetItems[i].itemUniqueNo == item.clothPacket.inUniqueNo);
            if (y >= 0) {
                m_ClothUniqueInfoList.Add(m_TargetItems[i].itemUniqueNo, cloths[y]);
            }
        }
        m_eqListPacket = eqListPacket;
    }



    protected override void Awake() {
        base.Awake();
        m_BarPrefab = (GameObject)Resources.Load(Module.gxm<string>(3703731086u));
        m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
        m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();
        m_BarList = new List<ItemInfoBar>();
        // If the named object and its child camera exist, the effect viewport follows that camera.
        // fullSize is the orthographic size divided by the viewport height, so size 1 with rect
        // height 0.5 gives 2.
        GameObject obj = GameObject.Find(Module.gxo<string>(3310789000u));
        if (obj != null) {
            Transform windowObj = obj.transform.Find(Module.gxo<string>(1017912701u));
            if (windowObj != null) {

                Camera parentCamera = windowObj.GetComponent<Camera>();
                m_UIEffectCamera.sourceCamera = parentCamera;
                Rect rect = parentCamera.rect;
                m_UIEffectCamera.fullSize = parentCamera.orthographicSize / rect.height;

            }
        }

        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_UPGRADE);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHOICE_ELEMENT);

        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CANCEL);

        m_UpgradeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_UPGRADE);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_UPGRADE_INFO);
        m_MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.NOT_ELEMENT);

        // Every bar click in the scroll panel goes through ClickBar's null and off-mode checks.
        m_ScrollBarPanel.BarClickFunc = (bar) => ClickBar(bar);
    }

    void Start() {
        // Bars must exist before SetFocus, because the left focus list is built from m_BarList.
        InfoUpdate();
        SetFocus();
        UIFocusManager.RequestFocus(m_LeftFocusCom);
    }

    private void Update() {
        // Advances the attribute display of the current description each frame.
        ItemDescription.AttributeTimeUpdate(ref m_ItemDescInfo, ref m_AttDeltaTime, m_ItemDescPanel.Desc);
    }

    private void InfoUpdate() {
        InventoryListResponsePacket.Bag[] targets = m_TargetItems;

        for (int i = 0; i < targets.Length; ++i) {
            InventoryListResponsePacket.Bag item = targets[i];
            // A bar that fails to be created is skipped and never enters m_BarList.
            GameObject barObj = CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);
            if (barObj == null) {
                continue;
            }
            ItemInfoBar bar = barObj.GetComponent<ItemInfoBar>();
            bar.SetBag(item);
            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

            UIExtension.SetLocalPosZ(barObj.transform, 0);

            // Weapons and armor get equipment-style bars filled from the unique info found in
            // Init; other kinds show only their name.
            if (ele.itemKind == (int)ItemElementBase.NewItemKind.WEAPON) {
                bar.IsEquip = true;
                bar.BuffEffectLayer = TorrelixLayerMask.inst.UI_EFFECT;
                bar.SetWeaponInfo(m_WeaponUniqueInfoList[item.itemUniqueNo], true);
            } else if (ele.itemKind == (int)ItemElementBase.NewItemKind.ARMOR) {
                bar.IsEquip = true;
                bar.BuffEffectLayer = TorrelixLayerMask.inst.UI_EFFECT;
                bar.SetArmorInfo(m_ClothUniqueInfoList[item.itemUniqueNo], true);
            } else {
                bar.SetLabel(ele.jpName, string.Empty);
            }

            m_ScrollBarPanel.AddBar(barObj.gameObject);
            m_BarList.Add(bar);

            // 未選択なら最初のバーを選択する
            if (!m_SelectItem.HasValue) {
                // ClickBar ignores off-mode bars, so the first bar that accepts selection becomes
                // selected and later bars are left alone.
                ClickBar(barObj);
            }
        }
        // Resets the scroll position once, after all bars have been added.
        m_ScrollBarPanel.ScrollReset();
    }

    private void ClickBar(GameObject obj) {
        if (obj == null) {
            return;
        }
        ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();
        if (bar == null) {
            return;
        }
        // Off-mode bars cannot be selected and leave the current selection unchanged.
        if (bar.IsOffMode) {
            return;
        }
        if (m_SelectBar != null) {
            // Clears the previous highlight so that only one bar is coloured.
            m_SelectBar.ChangeColor(false);
        }
        bar.ChangeColor(true);
        m_SelectItem = bar.Bag;
        m_SelectBar = bar;
        //属性リストを再描画する
        DetailUpdate(bar.Bag);
    }

    private void DetailUpdate(InventoryListResponsePacket.Bag item) {
        ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        ItemElementBase.NewItemKind kind = (ItemElementBase.NewItemKind)ele.itemKind;

        m_RightTitleLabel.text = ele.jpName;

        if (m_eqListPacket != null) {
            // Sets the index of the equip slot that holds this item, or -1 if it is not equipped;
            // with no packet the previous value stays.
            ItemDescription.CompareEquipSite = Array.FindIndex(m_eqListPacket.inEquipItemList, eq_uid => item.itemUniqueNo == eq_uid);
        }

        // The connect dialog stays up until the description callback removes it.
        CommonUtilBase.CreateConnectDialog();

        StartCoroutine(ItemDescription.SetDescription(item, 0, info => {
            m_ItemDescInfo = info;
            m_DispItemBar.ElementIconPath = info.attIconName;
            // Restarts the attribute timer for the newly shown item.
            m_AttDeltaTime = 0.0f;
            m_ItemDescPanel.DescText = info.desc;
            m_DispItemBar.NameLabel.text = info.name;
            m_DispItemBar.ParamLabel.text = info.param;
            m_DispItemBar.CommonParts.SetDescription(info);

            m_DispItemBar.SetItemIcon(ele);

            CommonUtilBase.DeleteConnectDialog();
        }, false, true, false));
    }

    // 属性付与をサーバに要求し、結果を表示する
    private IEnumerator UpgradeTask() {
        if (!m_SelectItem.HasValue) {
            // With no selection, no request is sent.
            yield break;
        }
        CommonUtilBase.CreateConnectDialog();

        ServerApiResult s_res = ServerApiResult.None;
        // s_res stays None unless the callback runs, and None takes the failure branch.
        yield return CommonApi.WeaponElementStr((r_res) => s_res = r_res, m_SelectItem.Value.itemUniqueNo, m_UsedItem.itemNo);

        CommonUtilBase.DeleteConnectDialog();

        // Success and failure both report OPERATED and close the window; only the message texts
        // differ.
        if (s_res == ServerApiResult.GAMEAPIRESULT_OK) {
            OkWindowExec.Create(r =>
            {
                m_Result(GameConstants.WindowResult.OPERATED);
                Destroy(this.gameObject);
            },
            StringTable.GetStringTable(StringTable.TableData.ELEMENT_UPGRADE_SUCCESS),
            StringTable.GetStringTable(StringTable.TableData.ELEMENT_UPGRADE_SUCCESS_DESC));
        }
        else {
            OkWindowExec.Create(r =>
            {
                m_Result(GameConstants.WindowResult.OPERATED);
                Destroy(this.gameObject);
            },
            StringTable.GetStringTable(StringTable.TableData.ELEMENT_UPGRADE_FAILED),
            StringTable.GetStringTable(StringTable.TableData.ELEMENT_UPGRADE_FAILED_DESC));
        }

        // Hides the window while the message box is open; it is destroyed when OK is pressed.
        gameObject.SetActive(false);
    }

    public override void OnChildClick(GameObject component) {
        string buttonName = component.name;
        // A null name does nothing.
        if (buttonName == null) {
        } else if (buttonName == Module.gxm<string>(3162795202u)) {

            // The confirmation text is built from the used item's name and the target name that
            // DetailUpdate put in the right title label.
            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_UsedItem.itemNo);
            YesNoExec.Create(
            y_res => {
                if (y_res) {
                    StartCoroutine(UpgradeTask());
                }
            },
            StringTable.GetStringTable(StringTable.TableData.ELEMENT_UPGRADE),
            string.Format(StringTable.GetStringTable(StringTable.TableData.ELEMENT_UPGRADE_CONFIRM), ele.jpName, m_RightTitleLabel.text)).SetPivot(UIWidget.Pivot.Left);
        }
        else if (buttonName == Module.gxl<string>(1205552279u)) {
            // Closes without upgrading and reports Cancel.
            m_Result(GameConstants.WindowResult.Cancel);
            Destroy(this.gameObject);
        }
    }

    public override void OnBackKey() {
        // The back key is ignored while any overlay panel exists.
        if (OverlayUiPanelControl.isExist) {
            return;
        }
        m_Result(GameConstants.WindowResult.Cancel);
        Destroy(gameObject);
    }

    void SetFocus() {
        // Submitting on any left object other than the one named here moves focus to the right
        // group.
        m_LeftFocusCom = UIFocusableComponent.CreateAndSetFocus(GetLeftFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        m_LeftFocusCom.onSubmitKeyAction = obj => {
            if (obj != null) {
                if (obj.name == Module.gxm<string>(4171907450u)) {
                } else {
                    UIFocusManager.RequestFocus(m_RightFocusCom);
                }
            }
        };

        m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus(GetRightFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        // Cancelling on the right returns to the left group and focuses the selected bar again.
        m_RightFocusCom.onCancelKeyAction = () => {
            UIFocusManager.RequestFocus(m_LeftFocusCom);
            if (m_SelectBar != null) {
                m_LeftFocusCom.SelectObject(m_SelectBar.gameObject, false);
            }
        };
    }
    public List<GameObject> GetLeftFocusObjList() {
        List<GameObject> list = new List<GameObject>();
        foreach (ItemInfoBar bar in m_BarList) {
            list.Add(bar.gameObject);
        }
        // The focusable close button is the parent of its label.
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);
        return list;
    }

    public List<GameObject> GetRightFocusObjList() {
        List<GameObject> list = new List<GameObject>();

        list.AddRange(m_ItemDescPanel.GetFocusObjList());

        // The upgrade button, reached through its label's parent, comes after the description
        // panel's focus objects.
        list.Add(m_UpgradeButtonLabel.transform.parent.gameObject);
        return list;
    }

}
