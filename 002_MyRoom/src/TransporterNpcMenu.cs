/*
 * Shows an NPC menu for transport, base saving, closing and an optional help book, and reports the
 * outcome through one bool callback. Create instantiates the prefab and then calls Init, so Awake
 * has already filled the labels and focus before the callback and numbers are stored. While a
 * sub-window is open the menu is hidden, and it comes back if that window reports false. The
 * callback gets true only after a successful transport, and false for base save, close or back
 * key. A non-zero shop number skips the menu and goes straight to the transport level window.
 */
using Torrelix;
using Torrelix.AutoGuide;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransporterNpcMenu : UiPanelControl, IAutoGuideFocusable
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_TransportButtonLabel;
    [SerializeField]
    private UILabel m_BaseButtonLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private GameObject m_BaseButtonObj;
    [SerializeField]
    private UISlicedSprite m_BaseButtonBack;
    [SerializeField]
    private GameObject m_helpBookButton;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Result callback; each exit path invokes it once before destroying this object.
    /// </summary>
    private System.Action<bool> action;
    private int npcFieldNo;
    private int shop_no;
    private HelpBookElement m_helpBookElement;

    public static TransporterNpcMenu Create(System.Action<bool> result, int field_no, int in_shop_no)
    {
        var work = CommonApiBase.CreateUi("Prefab/UI/TransporterNpcMenu/TransporterNpcMenu", "Widget_TransporterNpcMenu").GetComponent<TransporterNpcMenu>();
        work.Init(result, field_no, in_shop_no);
        return work;
    }

    private void Init(System.Action<bool> result, int field_no, int in_shop_no)
    {
        npcFieldNo = field_no;
        shop_no = in_shop_no;
        action = result;

        // With a shop number the menu stays hidden, and the level window's result is passed on
        // unchanged, whatever it is.
        if (shop_no != 0)
        {
            CommonUtilBase.SetActiveRecursively(gameObject, false);

            MainTowerTransporterLevelWindow.Create((res) =>
            {
                action.Invoke(res);
                GameObject.Destroy(gameObject);
            }, npcFieldNo, shop_no);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_UI_MESSAGE_2408);
        m_TransportButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_UI_MESSAGE_2409);
        m_BaseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_UI_MESSAGE_2410);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_UI_MESSAGE_2411);

        SetHelpBookElement();
        SetFocus();
    }

    private void SetHelpBookElement()
    {
        // When no invite entry exists, the help button is left as the prefab set it.
        ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.TransporterNpcMenu);
        if (element == null)
        {
            return;
        }

        // This lookup runs before the enable check, so OnClickHelpBook depends only on whether
        // this entry was found.
        m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
        if (element.Value.isEnable != true)
        {
            m_helpBookButton.SetActive(false);
            return;
        }

        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
            return;
        }
    }

    public override void OnChildClick(GameObject component)
    {
        var compName = component.name;
        // Matching is by GameObject name, so the clicked children must be named exactly like these
        // fields.
        if (compName == nameof(m_TransportButtonLabel))
        {
            CommonUtilBase.SetActiveRecursively(gameObject, false);
            MainTowerTransporterLevelWindow.Create((res) =>
            {
                if (res)
                {
                    action.Invoke(true);
                    Destroy(gameObject);
                }
                else
                {
                    // Reactivating recursively also turns the help button back on, so it is hidden
                    // again when there is no help entry.
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    if (m_helpBookElement == null)
                    {
                        m_helpBookButton.SetActive(false);
                    }
                }
            }, npcFieldNo, shop_no);
        }
        else if (compName == nameof(m_BaseButtonLabel))
        {
            CommonUtilBase.SetActiveRecursively(gameObject, false);
            BaseSaveWindow.Create((res) =>
            {
                if (res)
                {
                    action.Invoke(false);
                    Destroy(gameObject);
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    if (m_helpBookElement == null)
                    {
                        m_helpBookButton.SetActive(false);
                    }
                }
            }, npcFieldNo);
        }
        else if (compName == nameof(m_CloseButtonLabel))
        {
            action.Invoke(false);
            Destroy(gameObject);
        }
        else if (compName == nameof(m_helpBookButton))
        {
            OnClickHelpBook();
        }
    }

    public override void OnBackKey()
    {
        action.Invoke(false);
        DestroyImmediate(gameObject);
    }

    private void OnClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;
        }

        // Only this object is toggled here, so child active states set earlier are kept when the
        // help content closes.
        gameObject.SetActive(false);
        HelpContentExec exec = HelpContentExec.Create((res) =>
        {
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        // Cancel moves the selection to the close button instead of closing, so closing still
        // needs a confirm on that button.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
        };
    }

    private List<GameObject> GetFocusObjList()
    {
        var goList = new List<GameObject>();
        // Focus targets are the labels' parent objects in vertical order; the help button is not
        // part of this list.
        goList.Add(m_TransportButtonLabel.transform.parent.gameObject);
        goList.Add(m_BaseButtonLabel.transform.parent.gameObject);
        goList.Add(m_CloseButtonLabel.transform.parent.gameObject);
        return goList;
    }

    /// <summary>
    /// 案内矢印を表示する
    /// </summary>
    /// <param name="parameter">選択対象のパラメータAをtransform.Find()でみつけられるもの</param>
    public void SetAutoGuideFocus(object parameter)
    {
        // The cast throws if the parameter is not a string, and a path that finds nothing shows no
        // arrow.
        var component = transform.Find((string)parameter);
        if (component != null)
        {
            var guideAuto = Torrelix.AutoGuide.UIAutoGuideFocus.Create(component);
            guideAuto.DockPosition = Torrelix.AutoGuide.UIAutoGuideFocus.DockType.Right;
        }
    }
}
