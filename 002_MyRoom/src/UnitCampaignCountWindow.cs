/*
 * Shows a dialog that asks how many units to use, where the number is worked out from an item's
 * held quantity and an amount per unit, and reports the chosen count through Result. Awake fills
 * the labels and sets up keyboard focus. It also makes the count input switch the apply button on
 * and off, and starts with apply disabled. Callers then call SetElements to set the item bar and
 * the count range. Apply sends the current count to Result, while cancel and the back key both
 * send 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitCampaignCountWindow : UiPanelControl
{
    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_MessageLabel;
    [SerializeField] private UILabel m_CountLabel;

    [SerializeField] private UILabel m_ApplyButtonLabel;
    [SerializeField] private UISlicedSprite m_ApplyButtonSprite;
    [SerializeField] private BoxCollider m_ApplyButtonCollider;

    [SerializeField] private UILabel m_CancelButtonLabel;

    [SerializeField] private DispItemBarBase m_ItemBar;
    [SerializeField] private CountInput m_CountInput;

    public System.Action<int> Result { get; set; }

    private UIFocusableComponent m_FocusCom;

    public static UnitCampaignCountWindow Create()
    {
        return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Prefabs/Dialog/UnitCampaignCountWindow", true).GetComponent<UnitCampaignCountWindow>();
    }

    protected override void Awake()
    {
        base.Awake();

        SetText();
        // The apply button follows the count, so it stays disabled at zero or below. This keeps
        // the apply path from sending 0, which is the value cancel sends.
        m_CountInput.CountChangeFunc = (count) =>
        {
            if (count <= 0)
            {
                SetApplyButtonActive(false);
            }
            else
            {
                SetApplyButtonActive(true);
            }
        };
        SetFocus();

        // Disabled from the start until the count input reports a positive count.
        SetApplyButtonActive(false);
    }

    private void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5772);
        m_MessageLabel.text = StringTable.GetStringTable((StringTable.TableData)5776);
        m_CountLabel.text = StringTable.GetStringTable((StringTable.TableData)5777);

        m_ApplyButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5773);

        m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
    }

    public void SetElements(InventoryListResponsePacket.Bag dispItem, int itemAmount)
    {
        m_ItemBar.SetItemInfo(dispItem);

        m_CountInput.MinCnt = 0;
        // Integer division truncates: an itemCount of 25 with an itemAmount of 10 gives a maximum
        // of 2. An itemAmount of 0 throws DivideByZeroException.
        m_CountInput.MaxCnt = dispItem.itemCount / itemAmount;
        // The count starts at the maximum.
        m_CountInput.NowCnt = dispItem.itemCount / itemAmount;
    }

    public override void OnChildClick(GameObject component)
    {
        var name = component.name;

        // A null name and any name not listed below are ignored.
        if (name == null)
        {
        }
        else if (name == "Button_Apply")
        {
            //決定
            OnApplyButton();
        }
        else if (name == "Button_Cancel")
        {
            //キャンセル
            OnCancelButton();
        }
    }

    public override void OnBackKey()
    {
        OnCancelButton();
    }

    private void OnApplyButton()
    {
        if (Result != null)
        {
            Result(m_CountInput.NowCnt);
        }
    }

    private void OnCancelButton()
    {
        if (Result != null)
        {
            // Cancel sends 0, the same value a zero count would give, so handlers cannot tell the
            // two apart.
            Result(0);
        }
    }

    private void SetApplyButtonActive(bool isActive)
    {
        // Turning off the collider blocks clicks, and the gray colors show that the button is
        // disabled.
        m_ApplyButtonCollider.enabled = isActive;

        if (isActive)
        {
            m_ApplyButtonSprite.color = Color.white;
            m_ApplyButtonLabel.color = Color.yellow;
        }
        else
        {
            m_ApplyButtonSprite.color = Color.gray;
            m_ApplyButtonLabel.color = Color.gray;
        }
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

        // The cancel key does not close the dialog; it only moves focus to the cancel button,
        // which the user then has to confirm.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
        };
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.AddRange(m_CountInput.GetFocusObjList());
        // The focusable button objects are the parents of their labels. Focus order is the count
        // input's objects, then apply, then cancel.
        list.Add(m_ApplyButtonLabel.transform.parent.gameObject);
        list.Add(m_CancelButtonLabel.transform.parent.gameObject);

        return list;
    }
}
