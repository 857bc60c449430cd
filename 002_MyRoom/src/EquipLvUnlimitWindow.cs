/*
 * Shows a confirmation window for lifting an equipment item's level cap, with OK and Cancel
 * buttons. Create instantiates the prefab under the UI root; the caller then sets Ctrl and calls
 * Init, which fills the item bar and stores the chosen bag. OK opens the item-select window,
 * handing it the success callback, this window's GameObject, the bag and the controller. Cancel,
 * or the back key, makes the controller switch to equip change and destroys this window.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装備レベルのアンリミ確認画面.
/// </summary>
public class EquipLvUnlimitWindow : UiPanelControl
{
    EquipSetPartsController ctrl;

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_OKLabel;
    [SerializeField]
    private UILabel m_CancelLabel;
    [SerializeField]
    private UILabel m_MsgLabel;

    [SerializeField]
    DispItemBarBase m_DispItemBarBase;

    GameObject m_PreWindow;

    /// <summary>
    /// Starts as an empty action, so what ClickOK passes on is non-null unless a caller assigns
    /// null.
    /// </summary>
    public System.Action OnLvUnlimitSuccess = () =>{};
    InventoryListResponsePacket.Bag m_SelectItem;

    /// <summary>
    /// Gates OnBackKey; it starts false and Awake or Init sets it true.
    /// </summary>
    bool m_isBackKey = false;
    public EquipSetPartsController Ctrl
    {
        set
        {
            ctrl = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EQUIP_ITEM_LEVEL_UNLIMIT_TITLE);
        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.EQUIP_ITEM_LEVEL_UNLIMIT_MSG);
        m_OKLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BUTTON_OK);
        m_CancelLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BUTTON_NG);
        // Only the parents of the OK and Cancel labels can take focus, so the cancel key moves
        // focus onto the Cancel button instead of closing the window.
        UIFocusableComponent com = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        com.onCancelKeyAction = () =>
        {
            com.SelectObject(m_CancelLabel.transform.parent.gameObject, false);
        };
        m_isBackKey = true;
    }

    /// <summary>
    /// フォーカスできるオブジェクトリストの取得.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObj = new List<GameObject>();
        focusObj.Add(m_OKLabel.transform.parent.gameObject);
        focusObj.Add(m_CancelLabel.transform.parent.gameObject);
        return focusObj;
    }

    /// <summary>
    /// 生成.
    /// </summary>
    public static EquipLvUnlimitWindow Create()
    {
        EquipLvUnlimitWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "profile/lvunlimit_window_1280")
          .GetComponent<EquipLvUnlimitWindow>();

        return window;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(LvUnlimitInitInfo info)
    {
        m_DispItemBarBase.NameLabel.text = info.nameLabel;
        m_DispItemBarBase.ParamLabel.text = info.paramLabel;
        m_DispItemBarBase.SetItemIcon(info.bag.itemElement);

        m_PreWindow = info.preWindow;

        m_DispItemBarBase.CommonParts.SetInfoEx(info);

        m_SelectItem = info.bag;

        m_isBackKey = true;
    }

    public struct LvUnlimitInitInfo
    {
        public string nameLabel;
        public string paramLabel;
        public int itemRank;
        public string iconPath;
        public int[] slotInfo;
        public int slotCap;
        public int slotCnt;
        public UnityEngine.GameObject preWindow;
        public InventoryListResponsePacket.Bag bag;
    }
    
    public override void OnChildClick(GameObject component)
    {
        // Any child name other than button_ok or button_cancel is ignored.
        switch (component.name)
        {
            case("button_ok"):
                ClickOK();
                break;
            case("button_cancel"):
                ClickCancel();
                break;
        }
    }

    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            ClickCancel();
        }
    }

    void ClickOK()
    {
        // This window stays open; its GameObject goes to the select window, which receives the
        // same controller and bag.
        EquipLvUnlimitItemSelectWindow.Create(OnLvUnlimitSuccess, this.gameObject, m_SelectItem, ctrl);
    }

    void ClickCancel()
    {
        // Ctrl must be set before Cancel or the back key is used, since ClickCancel calls through
        // it.
        ctrl.SwitchEquipChange();
        Destroy(this.gameObject);
    }
}
