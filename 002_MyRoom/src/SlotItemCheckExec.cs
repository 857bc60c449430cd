/*
 * Builds and runs a confirmation panel for putting an item into a weapon or clothing slot, taking
 * one out, or unlocking a slot. A static Create call loads the panel prefab, then SetItemInfo
 * stores the item records and calls ChangeWindowMode to set the title and prompt before
 * UpdateLabel fills the item icon, rank icons, slot icons and the mode-specific info area. Awake
 * must have built the rank and slot sprite lists and the item icon first, because the ItemRank
 * setter and SetSlotInfo index into them. Pressing Enter, after an optional yes/no check, starts
 * the EnterTask coroutine, which calls the server API that matches the current mode. Every exit
 * path hands a WindowResult to the stored callback and destroys the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// スロットの拡張パネル
/// </summary>
public class SlotItemCheckExec : UiPanelControl
{
    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_textLabel;

    [SerializeField]
    private UILabel m_messageLabel;

    [SerializeField]
    private UILabel m_slotInfoLabel;

    [SerializeField]
    private UISprite m_slotInfoWindow;

    [SerializeField]
    private GameObject m_enterButtonObj;

    [SerializeField]
    private UILabel m_enterButtonLabel;

    [SerializeField]
    private GameObject m_cancelButtonObj;

    [SerializeField]
    private UILabel m_cancelButtonLabel;

    [SerializeField]
    private UILabel m_itemNameLabel;

    [SerializeField]
    private UILabel m_itemEffectLabel;

    [SerializeField]
    private UIGrid m_rankIconRoot;

    [SerializeField]
    private UIGrid m_slotIconRoot;

    [SerializeField]
    private UILabel m_slashLabel;

    [SerializeField]
    private UISprite m_elementIcon;

    [SerializeField]
    private GameObject m_ItemIconRoot;

    /// <summary>
    /// Icon widget created in Awake under m_ItemIconRoot; UpdateLabel fills it or puts it into its
    /// empty state.
    /// </summary>
    private ItemIcon m_ItemIcon;

    private int m_itemRank;

    //Control Lv up icon
    private List<UISprite> m_rankIconList;

    //Control Lv slot icon
    private List<UISprite> m_slotIconList;

    /// <summary>
    /// Index into DispItemBarBase.RaceIconPash; zero means no race icon is drawn in the spare slot
    /// positions.
    /// </summary>
    private int m_raceType;

    private bool m_isArosal;

    private string m_elementIconPath;

    [SerializeField]
    private GameObject m_itemBar2Obj;

    [SerializeField]
    private UISprite m_detachItemTexture;

    [SerializeField]
    private UILabel m_detachItemNameLabel;

    private ItemInfo m_itemInfo;

    private ItemElement m_element;

    private ItemInfo m_slotItemInfo;

    /// <summary>
    /// Number of nonzero entries in the attached-item array, recounted on each SetSlotInfo call
    /// that gets past its early return, and passed on to ItemInfo.GetSlotStateType.
    /// </summary>
    private int m_slotAttachCount;

    /// <summary>
    /// Unlocked slot count kept from the last SetSlotInfo call; the unlock mode text in UpdateLabel
    /// shows it as current over next.
    /// </summary>
    private int m_slotUnlockCount;

    protected int CommonParts;

    private ItemInfo m_removeItemInfo;

    private ItemDetailWindow.ItemDetailWindowMode m_windowMode;

    private System.Action<GameConstants.WindowResult> result;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Holds the most recent panel; each Create call overwrites it.
    /// </summary>
    public static SlotItemCheckExec m_instance;

    /// <summary>
    /// Slot row layout in local units: the x where the rank icon row begins and the width of one
    /// icon; SlotRootReposition places the slash and the slot root from these.
    /// </summary>
    readonly float SLOT_ICON_BASE_X = -70;
    readonly float SLOT_ICON_WIDTH = 20;

    /// <summary>
    /// レア　0～の整数
    /// アイテムが持つrank数によって決まる
    /// </summary>
    public int ItemRank
    {
        //アイテムランクを参照する
        get { return m_itemRank; }

        //アイテムランクを設定する（UI表示を変更する）
        set
        {
            // The stored rank is split into a cap index, which picks the icon sprite, and a
            // remainder, which is how many rank sprites are shown; for example, if LankDispMax
            // were 5 and the cap index 1, rank 7 would show two icons. The remainder also sets
            // where the slash and slot row sit.
            this.m_itemRank = value;

            //カンスト値を考慮
            int cap_index = ItemData.CalcRankIconIndex(m_itemRank);

            // 表示開始位置
            int display_pos = m_itemRank - ItemData.LankDispMax * cap_index;

            //表示スタート
            for (int i = 0; i < m_rankIconList.Count; i++)
            {
                // Icons below display_pos are shown with the tier sprite; every later icon is
                // hidden and disabled, so a smaller rank clears icons left over from an earlier
                // value.
                if (i < display_pos)
                {
                    m_rankIconList[i].gameObject.SetActive(true);
                    m_rankIconList[i].enabled = true;
                    m_rankIconList[i].spriteName = ItemData.LankIconName[cap_index];
                }
                else
                {
                    m_rankIconList[i].gameObject.SetActive(false);
                    m_rankIconList[i].enabled = false;
                }

            }
            //リポジション
            m_rankIconRoot.sorted = true;
            // The grid is repositioned after the show and hide pass so the active icons pack
            // together.
            m_rankIconRoot.Reposition();

            // スロットアイコン
            SlotRootReposition(display_pos);
        }
    }

    public ItemDetailWindow.ItemDetailWindowMode WindowMode
    {
        get
        {
            return m_windowMode;
        }
        set
        {
            // Only the title and prompt labels change here; the info area, detach bar and slot
            // icons keep their last layout, because UpdateLabel runs only from SetItemInfo.
            ChangeWindowMode(value);
        }
    }

    /// <summary>
    /// Attach and unlock overload: it loads the SlotItemCheckPath prefab and passes no removed
    /// item. The callback is stored after SetItemInfo, so it is set before any button press.
    /// </summary>
    public static void Create(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, int raceType = 0, bool isArosal = false)
    {
        m_instance = CommonApiBase.CreateUi(GameConstants.ApiWindowPath, GameConstants.SlotItemCheckPath).GetComponent<SlotItemCheckExec>();
        m_instance.SetItemInfo(slotItemInfo, null, itemInfo, windowMode, elementIconPath, raceType, isArosal);
        m_instance.result = res;
    }

    /// <summary>
    /// Detach overload: it loads the SlotItemCheckPath3 prefab and also takes the item being
    /// removed, which the detach mode in UpdateLabel and EnterTask reads.
    /// </summary>
    public static void Create(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo removeItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, int raceType = 0, bool isArosal = false)
    {
        m_instance = CommonApiBase.CreateUi(GameConstants.ApiWindowPath, GameConstants.SlotItemCheckPath3).GetComponent<SlotItemCheckExec>();
        m_instance.SetItemInfo(slotItemInfo, removeItemInfo, itemInfo, windowMode, elementIconPath, raceType, isArosal);
        m_instance.result = res;
    }

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        // Rank sprites are gathered only from children whose names contain "RankUP", in child
        // order, and start disabled. Every child, matching or not, is deactivated, so nothing
        // shows until the ItemRank setter enables it.
        this.m_ItemIcon = ItemIcon.Create(this.m_ItemIconRoot.transform);

        //LvUP専用アイコンの取得
        int rank_icon_num = this.m_rankIconRoot.transform.childCount;
        m_rankIconList = new List<UISprite>();
        for (int i = 0; i < rank_icon_num; i++)
        {
            GameObject child_obj = this.m_rankIconRoot.transform.GetChild(i).gameObject;
            if (child_obj.name.Contains("RankUP"))
            {
                UISprite rank_icon_sprite = child_obj.GetComponent<UISprite>();
                m_rankIconList.Add(rank_icon_sprite);
                rank_icon_sprite.enabled = false;
            }
            child_obj.SetActive(false);
        }

        //スロットの取得
        int slot_icon_num = this.m_slotIconRoot.transform.childCount;
        m_slotIconList = new List<UISprite>();
        for (int i = 0; i < slot_icon_num; i++)
        {
            // Slot sprites are gathered the same way by the "SlotLongIcon" name; list position is
            // the slot index that SetSlotInfo passes to GetSlotStateType.
            GameObject child_obj = this.m_slotIconRoot.transform.GetChild(i).gameObject;
            if (child_obj.name.Contains("SlotLongIcon"))
            {
                UISprite slot_icon_sprite = child_obj.GetComponent<UISprite>();
                m_slotIconList.Add(child_obj.GetComponent<UISprite>());
                slot_icon_sprite.enabled = false;
            }
            child_obj.SetActive(false);
        }

        //文字登録
        this.m_messageLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_359);
        this.m_enterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_10);
        this.m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_2);

        // 非表示
        this.m_slashLabel.gameObject.SetActive(false);

        // Focus covers only the Enter and Cancel buttons, built after the labels are set.
        SetFocus();
    }

    public void SetItemInfo(ItemInfo slotItemInfo, ItemInfo removeItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, int raceType = 0, bool isArosal = false)
    {
        m_slotItemInfo = slotItemInfo;
        m_removeItemInfo = removeItemInfo;
        m_itemInfo = itemInfo;
        m_raceType = raceType;
        m_elementIconPath = elementIconPath;
        m_isArosal = isArosal;

        // The mode is stored before UpdateLabel runs, because UpdateLabel branches on
        // m_windowMode.
        ChangeWindowMode(windowMode);
        UpdateLabel();
    }

    private void UpdateLabel()
    {
        // A unique ID of zero or less means no real item: the icon goes empty, only the name is
        // shown, and the method returns before rank, slot icons or the mode-specific area are
        // touched.
        if (m_itemInfo.m_itemUniqueID > 0)
        {
            m_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_itemInfo.m_itemNo);
            m_ItemIcon.SetItemInfo(m_element);
        }
        else
        {
            m_ItemIcon.NonItemState();
            m_itemNameLabel.text = m_itemInfo.m_itemName;
            m_itemEffectLabel.text = string.Empty;
            m_elementIcon.enabled = false;
            return;
        }

        // The texture path is copied from the master data onto the ItemInfo record itself, not
        // just onto a label.
        m_itemInfo.m_itemTexture = ((ItemElementBase)m_element).iconPath;

        string obtainedText = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_itemInfo.m_released_character_no);
        // The name is shown in red when the character lookup for m_released_character_no returns
        // an empty string.
        if (string.Empty != obtainedText)
        {
            m_itemNameLabel.text = m_itemInfo.m_itemName;
        }
        else
        {
            m_itemNameLabel.text = "<color=red>" + m_itemInfo.m_itemName + "</color>";
        }

        m_itemEffectLabel.text = ItemBagUIManager.ItemEffectGet(m_itemInfo);

        // Rank icons appear only for item kind 2, or for kind 3 unless its sub-kind is 4; every
        // other case passes zero, which hides all rank icons and the slash.
        if (((ItemElementBase)m_element).itemKind == 2)
        {
            ItemRank = m_element.itemLv;
        }
        else if (((ItemElementBase)m_element).itemKind == 3)
        {
            if (((ItemElementBase)m_element).itemsubKind != 4)
            {
                ItemRank = m_element.itemLv;
            }
            else
            {
                ItemRank = 0;
            }
        }
        else
        {
            ItemRank = 0;
        }

        if ( m_elementIconPath != string.Empty )
        {
            m_elementIcon.spriteName = m_elementIconPath;
            m_elementIcon.enabled = true;
        }
        else
        {
            m_elementIcon.enabled = false;
        }

        // Slot data comes from the weapon packet first, then the clothing packet; with neither, a
        // capacity of zero hides the whole slot row.
        if (m_itemInfo.weoinResPacket != null)
        {
            int slot_cap = m_itemInfo.weoinResPacket.slot_cap;
            int slot_num = m_itemInfo.weoinResPacket.slot_cnt;
            int[] element_fk = m_itemInfo.weoinResPacket.slot_item_no;

            SetSlotInfo(slot_cap, slot_num, element_fk);
        }
        else if (m_itemInfo.clothResPacket != null)
        {
            int slot_cap = m_itemInfo.clothResPacket.slot_cap;
            int slot_num = m_itemInfo.clothResPacket.slot_cnt;
            int[] element_fk = m_itemInfo.clothResPacket.slot_item_no;

            SetSlotInfo(slot_cap, slot_num, element_fk);
        }
        else
        {
            SetSlotInfo(0, 0, null);
        }

        // This branch relies on SetSlotInfo above having run: the unlock text reads
        // m_slotUnlockCount, which SetSlotInfo updates only when capacity is above zero.
        ItemDetailWindow.ItemDetailWindowMode mode = m_windowMode;

        if (mode == ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem)
        {
            this.m_itemBar2Obj.SetActive(false);
            this.m_slotInfoWindow.gameObject.SetActive(true);

            string info_text = string.Empty;

            ItemElement slot_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_slotItemInfo.m_itemNo);
            if (slot_element != null)
            {
                // The slot item's generalValue1 is used as the key into slotBuffData. When either
                // lookup fails, the info label is set to an empty string; otherwise the buff text
                // is shown after a leading newline.
                int buff_no = ((ItemElementBase)slot_element).generalValue1;
                SlotBuffElement buff = GlobalResources.GLOBAL_RESOURCES.slotBuffData.find(buff_no);
                if (buff != null)
                {
                    info_text = info_text + "\n" + buff.buff_info_text;
                }
            }

            m_slotInfoLabel.text = info_text;
        }
        else if (mode == ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem)
        {
            this.m_itemBar2Obj.SetActive(true);
            this.m_slotInfoWindow.gameObject.SetActive(false);
            // Detach mode shows the second bar with the removed item's name and sprite instead of
            // the info window, so m_removeItemInfo must be set, which only the three-item Create
            // overload does.
            this.m_detachItemNameLabel.text = m_removeItemInfo.m_itemName;
            this.m_detachItemTexture.spriteName = m_removeItemInfo.m_itemTexture;
        }
        else if (mode == ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem)
        {
            this.m_itemBar2Obj.SetActive(false);
            this.m_slotInfoWindow.gameObject.SetActive(true);
            // For example, with two slots unlocked the red text reads "2/3".
            m_slotInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_352) + "<color=red>" +
                m_slotUnlockCount + "/" + (m_slotUnlockCount + 1) + "</color>";
        }
    }

    private void SlotRootReposition(int rank)
    {
        // The slash is drawn only when at least one rank icon is shown.
        this.m_slashLabel.enabled = (0 < rank);

        float base_x = SLOT_ICON_BASE_X;
        float delta_x = SLOT_ICON_WIDTH;
        float child_adjust = SLOT_ICON_WIDTH * 0.5f;

        // スラッシュ
        m_slashLabel.gameObject.transform.localPosition = new Vector3(
            base_x + rank * delta_x,
            m_slashLabel.gameObject.transform.localPosition.y,
            m_slashLabel.gameObject.transform.localPosition.z);

        // スロット
        m_slotIconRoot.transform.localPosition = new Vector3(
            base_x + (rank+1) * delta_x + delta_x * 0.5f,
            m_slotIconRoot.transform.localPosition.y,
            m_slotIconRoot.transform.localPosition.z);
    }

    /// <summary>
    /// スロットの情報
    /// </summary>
    /// <param name="slotCapacityNum"></param>
    /// <param name="slotUnLockNum"></param>
    /// <param name="slotAttachItems"></param>
    private void SetSlotInfo(int slotCapacityNum, int slotUnLockNum, int[] slotAttachItems)
    {
        UISprite slotIconSprite;

        //スロット　スロット枠の表示非表示
        if (slotCapacityNum <= 0)
        {
            this.m_slotIconRoot.gameObject.SetActive(false);
            this.m_slashLabel.gameObject.SetActive(false);

            foreach (UISprite icons in m_slotIconList)
            {
                icons.gameObject.SetActive(false);
                icons.enabled = false;
            }
            return;
        }
        else
        {
            this.m_slashLabel.gameObject.SetActive(true);
            this.m_slotIconRoot.gameObject.SetActive(true);
        }

        //スロットの装着数
        m_slotAttachCount = 0;

        //装着済みのスロットを数える
        for (int i = 0; i < slotAttachItems.Length; i++)
        {
            int no = slotAttachItems[i];
            if (no > 0)
            {
                m_slotAttachCount++;
            }
        }

        //スロットの状態を見てIconを入替
        for (int count = 0; count < m_slotIconList.Count; count++)
        {
            m_slotUnlockCount = slotUnLockNum;

            slotIconSprite = m_slotIconList[count];

            ItemInfo.SlotStateType state = ItemInfo.GetSlotStateType(count, slotCapacityNum, slotUnLockNum, m_slotAttachCount);

            switch (state)
            {
                //無し
                case ItemInfo.SlotStateType.SpaceSlot:
                    slotIconSprite.spriteName = GameConstants.ItemData_ICON_Slot_Normal;
                    break;
                //有り
                case ItemInfo.SlotStateType.AttachedSlot:
                    slotIconSprite.spriteName = GameConstants.ItemData_ICON_Slot;
                    break;
                //未開放
                case ItemInfo.SlotStateType.LockedSlot:
                    slotIconSprite.spriteName = GameConstants.ItemData_ICON_Slot_Locked;
                    break;
            }

            slotIconSprite.gameObject.SetActive(true);
            slotIconSprite.enabled = true;
        }

        // Positions from the capacity up to the end of the list are hidden; the race and award
        // passes below can show these same positions again.
        for (int icon_index = slotCapacityNum; icon_index < m_slotIconList.Count; ++icon_index)
        {
            m_slotIconList[icon_index].gameObject.SetActive(false);
            m_slotIconList[icon_index].enabled = false;
        }

        // 対象種族アイコン
        if (m_raceType != 0)
        {
            for (int icon_index = slotCapacityNum; icon_index < m_slotIconList.Count; ++icon_index)
            {
                SetRaceTypeIcon(m_slotIconList[icon_index], m_raceType);
            }
        }
        // 誉の証アイコン
        if (m_isArosal)
        {
            for (int icon_index = slotCapacityNum; icon_index < m_slotIconList.Count; ++icon_index)
            {
                SetArosalIcon(m_slotIconList[icon_index]);
            }
        }
        return;
    }

    /// <summary>
    /// モードによって表示を切り替える
    /// </summary>
    /// <param name="windowMode"></param>
    private void ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode windowMode)
    {
        m_windowMode = windowMode;
        // Each slot mode sets a title and a prompt; any other mode clears the title but keeps the
        // last prompt text.
        switch (windowMode)
        {
            case ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem:

                m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_347);
                this.m_textLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_350);

                break;

            case ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem:
                m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_348);
                m_textLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_351);
                break;

            case ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem:

                m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_349);
                m_textLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_352);

                break;

            default:

                this.m_titleLabel.text = string.Empty;
                break;


        }
    }

    /// <summary>
    /// 表示・非表示
    /// </summary>
    /// <param name="in_active"></param>
    public void Exec(bool in_active)
    {
        // SetActiveRecursively is called only when the hierarchy state differs from the one
        // requested.
        if (this.gameObject.activeInHierarchy != in_active)
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, in_active);
        }
    }

    /// <summary>
    /// ボタン処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        string componentName = component.name;

        // Cancel reports Cancel through the callback and destroys the panel at once.
        if(componentName == "CancelBtn")
        {
            result(GameConstants.WindowResult.Cancel);
            Destroy(this.gameObject);
        }
        else if(componentName == "EnterBtn")
        {
            // The extra check comes only in attach mode, when the target item's tradeState is
            // lower than the slot item's; the prompt text changes when the slot item's tradeState
            // is 3 or more.
            if (m_itemInfo.tradeState < m_slotItemInfo.tradeState
                && m_windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem)
            {
                string okText = StringTable.GetStringTable(StringTable.TableData.UI_347);
                string checkText = StringTable.GetStringTable(StringTable.TableData.UI_361);

                if (m_slotItemInfo.tradeState >= 3)
                {
                    checkText = StringTable.GetStringTable(StringTable.TableData.UI_362);
                }

                // The panel is hidden, not destroyed, while the yes/no window is open, because
                // EnterTask still reads its fields after a yes.
                this.gameObject.SetActive(false);
                YesNoExec.Create((bool res) =>
                {
                    if (res)
                    {
                        CommonUtilBase.StartCoroutine(this.EnterTask());
                    }
                    else
                    {
                        result(GameConstants.WindowResult.Cancel);
                    }

                    // The panel is destroyed here only on a no answer. On yes, EnterTask still
                    // uses this object and destroys it after the OK window closes.
                    if (!res)
                    {
                        Destroy(this.gameObject);
                    }
                }, okText, checkText);
            }
            else
            {
                // With no check needed, the server call starts straight away.
                CommonUtilBase.StartCoroutine(this.EnterTask());
            }
        }
    }

    /// <summary>
    /// スロットに入る時の処理
    /// </summary>
    /// <returns></returns>
    IEnumerator EnterTask()
    {
        // These error strings stay as the messages when the mode is none of the three cases, and
        // the result stays FAIL.
        string messageText0 = StringTable.ErrorUI1;
        string messageText1 = StringTable.ErrorUI2;

        ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_FAIL;

        ItemDetailWindow.ItemDetailWindowMode mode = m_windowMode;

        // The connect dialog opens before the mode switch and is closed only in the OK branch at
        // the end.
        CommonUtilBase.CreateConnectDialog();

        switch (mode)
        {
            case ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem:

                messageText0 = StringTable.GetStringTable(StringTable.TableData.UI_353);

                messageText1 = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_356)
                    , m_itemInfo.m_itemName
                    , m_slotItemInfo.m_itemName);

                // In attach mode the shortcut skill check is awaited before the install call
                // starts.
                yield return CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ShortcutSkillLearningCheck());

                // Install call: the item's unique ID, the slot item number to add, and zeros for
                // the removed item and removed slot item.
                yield return CommonApi.WeaponSlotInstalling((ServerApiResult res) =>
                {
                    s_res = res;
                }
                , m_itemInfo.m_itemUniqueID, m_slotItemInfo.m_itemNo, 0, 0);

                break;
            case ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem:

                messageText0 = StringTable.GetStringTable(StringTable.TableData.UI_355);

                messageText1 = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_358), m_itemInfo.m_itemName);

                // The same install API is used for removal, with zero as the item to add and the
                // removed item and slot item numbers in the last two places.
                yield return CommonApi.WeaponSlotInstalling((ServerApiResult res) =>
                {
                    s_res = res;
                }
                , this.m_itemInfo.m_itemUniqueID, 0, this.m_removeItemInfo.m_itemNo, this.m_slotItemInfo.m_itemNo);
                break;

            case ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem:

                messageText0 = StringTable.GetStringTable(StringTable.TableData.UI_354);
                messageText1 = StringTable.GetStringTable(StringTable.TableData.UI_357);

                yield return CommonApi.WeaponSlotLockRelease((ServerApiResult res) =>
                {
                    s_res = res;
                }
                , m_itemInfo.m_itemUniqueID, m_slotItemInfo.m_itemNo);


                break;
        }

        // On OK the panel is hidden and an OK window shows the mode messages; the OK callback and
        // the panel's destruction wait until that window is closed. On any other result the method
        // ends without invoking the callback or destroying the panel.
        if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            CommonUtilBase.DeleteConnectDialog();
            this.Exec(false);
            OkWindowExec.Create((bool res) =>
            {
                this.result.Invoke(GameConstants.WindowResult.OK);
                GameObject.Destroy(this.gameObject);

            }, messageText0, messageText1);
        }
    }

    /// <summary>
    /// バック
    /// </summary>
    public override void OnBackKey()
    {
        // The back key does nothing while an overlay panel exists; otherwise it acts like Cancel.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        else
        {
            result(GameConstants.WindowResult.Cancel);
            Destroy(this.gameObject);
        }
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> uiList = new List<GameObject>();

        uiList.Add(m_enterButtonObj);
        uiList.Add(m_cancelButtonObj);

        return uiList;
    }

    private void SetRaceTypeIcon(UISprite icon, int raceType)
    {
        // raceType is used as an index into RaceIconPash.
        icon.spriteName = DispItemBarBase.RaceIconPash[raceType];
        icon.gameObject.SetActive(true);
        icon.enabled = true;
    }

    private void SetArosalIcon(UISprite icon)
    {
        if (null != icon)
        {
            // The sprite's atlas is switched to main_atlas1 before the award sprite name is set.
            // Visibility follows m_isArosal, which is always true on the only call path, from
            // inside the m_isArosal check in SetSlotInfo.
            icon.atlas = AtlasResources.inst.main_atlas1;
            icon.spriteName = GameConstants.ACQUIREMENT_ICON_Award;
            icon.gameObject.SetActive(m_isArosal);
            icon.enabled = m_isArosal;
        }
    }
}
