/*
 * A one-button message dialog. Both Create overloads build the prefab, place it at z -600 and set
 * the title and message, while Awake sets the OK label and gives focus to that button. The action
 * passed to the second overload runs when OK is clicked or the back key is pressed, and then the
 * window destroys itself. The first overload leaves the action null, so those two events only
 * close the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class ACShopOKWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_MsgLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;

    private System.Action m_Action;

    protected override void Awake()
    {
        base.Awake();
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
        SetFocus();
    }

    public static ACShopOKWindow Create(string title, string msg)
    {
        var instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, StringTable.UI_COMMON_SET_M_ACSHOP_CONFIRM_WINDOW).GetComponent<ACShopOKWindow>();
        {
            var trans = instance.transform;
            // Only z is given, so x and y become 0: the window sits at its parent's origin, moved
            // to z -600.
            Vector3 baseScaleZOffset = new Vector3(0f, 0f, -600f);
            trans.localPosition = baseScaleZOffset;

            instance.SetText(title, msg);
        }

        return instance;
    }

    public static ACShopOKWindow Create(System.Action action, string title, string msg)
    {
        var instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, StringTable.UI_COMMON_SET_M_ACSHOP_CONFIRM_WINDOW).GetComponent<ACShopOKWindow>();
        // The action is stored here only; the title and message can be set only through Create,
        // because SetText is private.
        instance.m_Action = action;
        {
            var trans = instance.transform;
            Vector3 baseScaleZOffset = new Vector3(0f, 0f, -600f);
            trans.localPosition = baseScaleZOffset;

            instance.SetText(title, msg);
        }

        return instance;
    }

    public override void OnChildClick(GameObject component)
    {
        var ActionName = component.name;
        if (ActionName != null)
        {
            if (string.Equals(ActionName, VALUE.COMMON_BUTTION_NAME_OK))
            {
                // A null check is needed because the first Create overload never sets m_Action.
                if (m_Action != null)
                    m_Action();
                Destroy(gameObject);
            }
        }
    }

    public override void OnBackKey()
    {
        if(m_Action != null)
        {
            m_Action();
        }
        Destroy(gameObject);
    }

    private void SetText(string title, string msg)
    {
        m_TitleLabel.text = title;
        m_MsgLabel.text = msg;

    }
    void SetFocus()
    {
        var list = new List<GameObject>();
        // The button is the label's parent object, so focus lands on the button and not on the
        // label.
        list.Add(m_OKButtonLabel.transform.parent.gameObject);

        UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }
}
