/*
 * Shows one inventory bag item in the equipment evolution menu. It has a decide button that
 * switches to the main menu and a back button that switches to the select window. Awake wires both
 * buttons, sets the label texts and builds focus over the two buttons. The coroutine setInfo
 * enables or disables the decide button by lock state, fills the item bar, then waits for the
 * description callback to fill the name, icon and text. Clicks go through OnChildClick, and the
 * back key goes through it too.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// 装備進化所持品情報のウインドウコントロール.
/// </summary>
public class EquipEvolutionItemDetailWindow : UiPanelControl
{

    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_DecideButtonLabel;
    [SerializeField]
    UILabel m_BackButtonLable;
    [SerializeField]
    private DispItemBarBase m_DispItemBar;
    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;
    private ItemDescription.ItemDescInfo m_ItemDescInfo;
    private UIFocusableComponent focus;

    protected override void Awake()
    {
        base.Awake();

        // Each button is the parent object of its label, so the command is attached to the parent
        // and not to the label.
        Transform trans = m_DecideButtonLabel.transform.parent.transform;
        trans.gameObject.AddComponent<ActionCommandComponent>().action = EquipEvolutionMenuManager.Inst.ChangeMainMenu;

        trans = m_BackButtonLable.transform.parent.transform;
        trans.gameObject.AddComponent<ActionCommandComponent>().action = EquipEvolutionMenuManager.Inst.ChangeSelectWindow;

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PICKUP_EQUIPMENT_WORD_31);
        m_DecideButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PICKUP_EQUIPMENT_WORD_3);
        m_BackButtonLable.text = StringTable.GetStringTable(StringTable.TableData.MAP_SELECT_WORD_1);
        SetFocus();
    }

    /// <summary>
    /// 現在の装備の情報をセットする.
    /// </summary>
    public IEnumerator setInfo(InventoryListResponsePacket.Bag item,bool isInCase)
    {
        // A locked item can't be decided on, so the button is disabled and its label greyed to
        // (121,121,121).
        if (item.locked)
        {
            m_DecideButtonLabel.transform.parent.transform.GetComponent<UIButton>().isEnabled = false;
            m_DecideButtonLabel.color = new Color32(121, 121, 121, 255);
        }
        else
        {
            m_DecideButtonLabel.transform.parent.transform.GetComponent<UIButton>().isEnabled = true;

            m_DecideButtonLabel.color = Color.white;
        }
        // This runs before the description arrives, so the callback below can overwrite the bar's
        // name and element icon.
        m_DispItemBar.SetItemInfo(item);

        // アイテム説明の表示内容をセット
        yield return CommonUtilBase.StartCoroutine(ItemDescription.SetDescription(
            item, 0, (ItemDescription.ItemDescInfo arg1) =>
            {
                // The result is kept in a field, and the panel and bar are updated only inside
                // this callback.
                m_ItemDescInfo = arg1;
                m_ItemDescPanel.DescText = arg1.desc;
                m_DispItemBar.NameLabel.text = arg1.name;
                m_DispItemBar.ElementIconPath = arg1.attIconName;
                m_DispItemBar.CommonParts.SetDescription(arg1);
            }, false, false, false));
        yield break;
    }

    /// <summary>
    /// 子オブジェクトがクリックされた時に呼ばれる
    /// </summary>
    public override void OnChildClick( GameObject component )
    {
        ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();

        // A clicked object without a ButtonCommandComponent does nothing.
        if (command != null)
        {
            command.Execute();
        }
    }

    /// <summary>
    /// バックキー押入時
    /// </summary>
    public override void OnBackKey()
    {
        // The back key acts as a click on the back button's object and uses the same command
        // lookup.
        OnChildClick(m_BackButtonLable.transform.parent.transform.gameObject);
    }

    private void SetFocus()
    {
        // Focus moves horizontally in list order, from decide to back.
        focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(m_DecideButtonLabel.transform.parent.transform.gameObject);
        list.Add(m_BackButtonLable.transform.parent.transform.gameObject);
        return list;
    }
}
