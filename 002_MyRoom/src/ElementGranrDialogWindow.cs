/*
 * Confirmation window for adding an element to a weapon or accessory. A Create overload
 * instantiates the prefab, with weapon and cloth loading it from different resource paths, and
 * passes the selected item, the consumed item and the display info to the matching Init. Init
 * fills the labels and shows the element icon and a warning only when a fixed element is set.
 * Pressing the Granr button sends the request to the server behind a connect dialog, shows a
 * result message, then reports through the stored callback and destroys the window. Cancel and the
 * back key report Cancel instead, and one flag blocks further button handling once an action has
 * started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 属性付与の確認ウィンドウ
/// </summary>
public class ElementGranrDialogWindow : UiPanelControl
{
    #region Serialize Field

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_GranrButtonLabel;
    [SerializeField]
    private UILabel m_CancelButtonLabel;
    [SerializeField]
    private UILabel m_TextLabel;
    [SerializeField]
    private UILabel m_WarningTextLabel;
    [SerializeField]
    private UILabel m_SelectItemNameLabel;
    [SerializeField]
    private UILabel m_SelectItemEffectLabel;
    [SerializeField]
    private UISprite m_SelectItemTexture;
    [SerializeField]
    private UIGrid m_SelectItemRankRoot;
    [SerializeField]
    private UISprite m_SelectItemElementIcon;
    [SerializeField]
    private UILabel m_SlashLabel;
    [SerializeField]
    private Transform itemIconRoot;

    #endregion

    #region Private Field

    /// <summary>
    /// Target of the element addition: its itemUniqueNo is sent to the server, and its itemNo looks
    /// up the item data for the icon.
    /// </summary>
    private InventoryListResponsePacket.Bag m_SelectItem;
    /// <summary>
    /// Item consumed by the addition; only its itemNo is sent with the request.
    /// </summary>
    private InventoryListResponsePacket.Bag m_UsedItem;

    /// <summary> 武器の属性 </summary>
    private ElementType m_ElementType;

    /// <summary> Keyを押したか </summary>
    private bool m_KeyInput;

    /// <summary>
    /// Caller's callback, invoked on every closing path just before the window destroys itself.
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;

    private UIFocusableComponent m_FocusCom;
    protected ItemBarCommonParts CommonParts;
    ItemIcon itemIcon;

    #endregion


    #region Methods


    public static ElementGranrDialogWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.WeaponUniqueInfos weapon)
    {
        // Weapon path: the prefab is loaded from PREFAB_RESOURCE_PATH plus the element case
        // folder, and Init runs right away so the window is filled before the caller receives it.
        var dialog = CommonApiBase.CreateUi(Constants.PREFAB_RESOURCE_PATH + Constants.PREFAB_PATH_ELEMENTCASE, Constants.PREFAB_ELEMENTGRANDE_DIALOGWINDOW).GetComponent<ElementGranrDialogWindow>();
        dialog.Init(res, s_item, u_item, weapon);

        return dialog;
    }

    public static ElementGranrDialogWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.ClothUniqueInfos cloth)
    {
        // Accessory path: the same prefab name is loaded from the UI resource path instead.
        var dialog = CommonApiBase.CreateUi(Constants.PREFAB_RESOURCE_PATH_UI + Constants.PREFAB_PATH_ELEMENTCASE_RES_UI, Constants.PREFAB_ELEMENTGRANDE_DIALOGWINDOW).GetComponent<ElementGranrDialogWindow>();
        dialog.Init(res, s_item, u_item, cloth);

        return dialog;
    }

    public void Init(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.WeaponUniqueInfos weapon)
    {
        m_Result = res;

        // 付加する属性が決まっている場合は『武器属性変更のウィンドウ』に切り替える
        if (weapon.ElementIconPath != string.Empty)
        {
            // A non-empty icon path means the element is already fixed, so the icon and a warning
            // naming that element are shown.
            m_SelectItemElementIcon.enabled = true;
            m_SelectItemElementIcon.spriteName = weapon.ElementIconPath;
            m_WarningTextLabel.enabled = true;
            m_WarningTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST3434), CommonUtil.GetElementTypeName(weapon.elementType, false));
        }
        else
        {
            // Only the icon is hidden here; the warning label keeps the disabled state Awake gave
            // it.
            m_SelectItemElementIcon.enabled = false;
        }

        // アイテム情報セット
        m_SelectItem = s_item;
        m_UsedItem = u_item;

        var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(s_item.itemNo);
        // Uses itemIcon, which is created in Awake, so this Init must run after Awake.
        itemIcon.SetItemInfo(itemData);

        m_SelectItemNameLabel.text = weapon.name;
        CommonParts.SetInfoEx(weapon);
        m_SelectItemEffectLabel.text = weapon.param;
        m_ElementType = weapon.elementType;
    }

    /// <summary>
    /// Same steps as the weapon Init, fed from the accessory info instead.
    /// </summary>
    public void Init(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag s_item, InventoryListResponsePacket.Bag u_item, CommonUtilBase.ClothUniqueInfos cloth)
    {
        m_Result = res;

        // 付加する属性が決まっている場合は『装飾品属性変更のウィンドウ』に切り替える
        if (cloth.ElementIconPath != string.Empty)
        {
            m_SelectItemElementIcon.enabled = true;
            m_SelectItemElementIcon.spriteName = cloth.ElementIconPath;
            m_WarningTextLabel.enabled = true;
            m_WarningTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST3434), CommonUtil.GetElementTypeName(cloth.elementType, false));
        }
        else
        {
            m_SelectItemElementIcon.enabled = false;
        }

        // アイテム情報セット
        m_SelectItem = s_item;
        m_UsedItem = u_item;

        var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(s_item.itemNo);
        itemIcon.SetItemInfo(itemData);

        m_SelectItemNameLabel.text = cloth.name;
        CommonParts.SetInfoEx(cloth);
        m_SelectItemEffectLabel.text = cloth.param;
        m_ElementType = cloth.elementType;
    }
    #endregion

    #region Overrides

    protected override void Awake()
    {
        base.Awake();
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST3432);
        m_GranrButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST3430);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST2);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST3433);
        // Hidden by default; Init enables it again only when the element is already fixed.
        m_WarningTextLabel.enabled = false;
        CommonParts.GetRankIcon(m_SelectItemRankRoot, m_SlashLabel);
        SetFocus();
        // The icon is created empty here, and Init later fills it from the selected item's data.
        itemIcon = ItemIcon.Create(itemIconRoot);
    }

    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine because the Granr path has to wait for the server call.
        StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // The flag is never cleared, so once any button has been handled, later clicks do nothing.
        // This includes a second Granr press while a request is still in flight.
        if (m_KeyInput)
            yield break;

        var buttonName = component.name;
        if (buttonName == "Granr")
        {
            // Set before the request starts, so repeated presses cannot send it twice.
            m_KeyInput = true;

            // 接続ダイアログを表示
            CommonUtilBase.CreateConnectDialog();

            // アイテム付与
            yield return CommonApi.WeaponElementAdd(results =>
            {
                // 接続ダイアログのを削除
                CommonUtilBase.DeleteConnectDialog();

                // Success and failure differ only in their message strings. In both cases the
                // caller receives OK once the message window is closed, and then this window is
                // destroyed.
                if (results == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    OkWindowExec.Create(res =>
                        {
                            m_Result(GameConstants.WindowResult.OK);
                            GameObject.Destroy(gameObject);
                        }
                        , StringTable.GetStringTable(StringTable.TableData.ST3435)
                        , StringTable.GetStringTable(StringTable.TableData.ST3440));
                }
                else
                {
                    OkWindowExec.Create(res =>
                        {
                            m_Result(GameConstants.WindowResult.OK);
                            GameObject.Destroy(gameObject);
                        }
                        , StringTable.GetStringTable(StringTable.TableData.ST3438)
                        , StringTable.GetStringTable(StringTable.TableData.ST3439));
                }
            }, m_SelectItem.itemUniqueNo, m_UsedItem.itemNo);
        }
        else if(buttonName == Constants.PREFAB_PATH_BUTTON_BACK)
        {
            // Closing without sending a request reports Cancel to the caller.
            m_KeyInput = true;
            // ウィンドウを閉じる
            m_Result(GameConstants.WindowResult.Cancel);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// バックキー押下時のイベントが発生したら呼ばれます
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel exists.
        if (OverlayUiPanelControl.isExist == false)
        {
            m_KeyInput = true;
            // ウィンドウを閉じる
            m_Result(GameConstants.WindowResult.Cancel);
            Destroy(gameObject);
        }
    }
    #endregion

    #region Private Method
    /// <summary>
    /// Keyフォーカスの設定
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom =
            UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    /// <summary>
    /// Keyフォーカスのタブ移動するComponentリスト
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var focusGameObjectList = new List<GameObject>();
        // The focus targets are the buttons, reached as the labels' parent objects, with Granr
        // listed before Cancel.
        focusGameObjectList.Add(m_GranrButtonLabel.transform.parent.gameObject);
        focusGameObjectList.Add(m_CancelButtonLabel.transform.parent.gameObject);
        return focusGameObjectList;
    }
    #endregion
}
