/*
 * Runs a left-side menu panel with up to four buttons, a close button, a help-book button and a
 * background. Awake fills an action array, indexed by UIEventType, with empty actions. Callers
 * then replace entries with SetAction, and an event with nothing registered does nothing.
 * OnChildClick matches the clicked child's name against fixed constants to choose a slot, and
 * OnBackKey fires the BackKey slot. Init loads the labels from the string table, leaves the fourth
 * button blank and hides it. GetButtons hands out the button objects themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WvWLeftMenuWindow : UiPanelControl
{
    public enum UIEventType
    {
        Button1Click,
        Button2Click,
        Button3Click,
        Button4Click,
        CloseButtonClick,
        BackKey,
        HelpBookButtonClick,

        /// <summary>
        /// ENUM_COUNT sizes the action array, so any new event type must be declared before it.
        /// </summary>
        ENUM_COUNT,
    }

    private Action[] m_Actions = new Action[(int)UIEventType.ENUM_COUNT];

    [SerializeField] private UILabel m_TitleLabel = null;
    [SerializeField] private UILabel m_Button1Label = null;
    [SerializeField] private UILabel m_Button2Label = null;
    [SerializeField] private UILabel m_Button3Label = null;
    [SerializeField] private UILabel m_Button4Label = null;
    [SerializeField] private UILabel m_CloseButtonLabel = null;
    [SerializeField] private GameObject m_helpBookButton = null;
    [SerializeField] private UISprite m_BackGroundSprite = null;

    public string TitleText { get { return m_TitleLabel.text; } set { m_TitleLabel.text = value; } }
    public string Button1Text { get { return m_Button1Label.text; } set { m_Button1Label.text = value; } }
    /// <summary>
    /// Each button is its label's parent object. Hiding it hides the label and whatever else sits
    /// under that parent.
    /// </summary>
    public bool Button1Active { set { m_Button1Label.transform.parent.gameObject.SetActive(value); } }
    public string Button2Text { get { return m_Button2Label.text; } set { m_Button2Label.text = value; } }
    public bool Button2Active { set { m_Button2Label.transform.parent.gameObject.SetActive(value); } }
    public string Button3Text { get { return m_Button3Label.text; } set { m_Button3Label.text = value; } }
    public bool Button3Active { set { m_Button3Label.transform.parent.gameObject.SetActive(value); } }
    public string Button4Text { get { return m_Button4Label.text; } set { m_Button4Label.text = value; } }
    public bool Button4Active { set { m_Button4Label.transform.parent.gameObject.SetActive(value); } }
    public string CloseButtonText { get { return m_CloseButtonLabel.text; } set { m_CloseButtonLabel.text = value; } }

    public GameObject CloseButtonObject { get { return m_CloseButtonLabel.transform.parent.gameObject; } }
    public bool HelpBookButtonActive { set { m_helpBookButton.SetActive(value); } }

    public bool BackGroundActive { set { m_BackGroundSprite.gameObject.SetActive(value); } }

    public void Init()
    {
        TitleText = StringTable.GetStringTable(StringTable.TableData.STT_WVW_GUIDE_BOOK_MAPGUIDE_TITLE);
        Button1Text = StringTable.GetStringTable(StringTable.TableData.STT_WVW_BUTTON_4);
        Button2Text = StringTable.GetStringTable(StringTable.TableData.STT_WVW_BUTTON_5);
        Button3Text = StringTable.GetStringTable(StringTable.TableData.STT_WVW_BUTTON_6);
        // The fourth button gets no text and is hidden below, so after Init only three menu
        // buttons show. A caller can bring it back with Button4Text and Button4Active.
        Button4Text = string.Empty;
        CloseButtonText = StringTable.GetStringTable(StringTable.TableData.STT_WVW_BUTTON_9);

        Button4Active = false;
    }

    public void SetAction(UIEventType eventType, Action action)
    {
        // Passing null leaves the slot null, and the matching event then throws when it fires.
        m_Actions[(int)eventType] = action;
    }
    /// <summary>
    /// Builds a new list on each call, in a fixed order: buttons 1 to 4, then the close button. The
    /// hidden fourth button is included, and the help-book button is not.
    /// </summary>
    public List<GameObject> GetButtons()
    {
        List<GameObject> objList = new List<GameObject>();

        objList.Add(m_Button1Label.transform.parent.gameObject);
        objList.Add(m_Button2Label.transform.parent.gameObject);
        objList.Add(m_Button3Label.transform.parent.gameObject);
        objList.Add(m_Button4Label.transform.parent.gameObject);
        objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
        return objList;
    }
    protected override void Awake()
    {
        // The slots are filled before base.Awake, so they are already non-null while it runs. A
        // SetAction call made before Awake would still be overwritten.
        for (int i = 0; i < m_Actions.Length; i++)
        {
            m_Actions[i] = new Action(() => { });
        }
        base.Awake();
    }

    public override void OnChildClick(GameObject component)
    {
        string objectName = component.name;
        // A click whose child name matches none of the constants below fires nothing.
        if (objectName != null)
        {
            if (objectName == NDefine.UI.WVW.UI_WVW_LEFT_MENU_BUTTON1_NAME)
            {
                m_Actions[(int)UIEventType.Button1Click]();
            }
            else if (objectName == NDefine.UI.WVW.UI_WVW_LEFT_MENU_BUTTON2_NAME)
            {
                m_Actions[(int)UIEventType.Button2Click]();
            }
            else if (objectName == NDefine.UI.WVW.UI_WVW_LEFT_MENU_BUTTON3_NAME)
            {
                m_Actions[(int)UIEventType.Button3Click]();
            }
            else if (objectName == NDefine.UI.WVW.UI_WVW_LEFT_MENU_BUTTON4_NAME)
            {
                m_Actions[(int)UIEventType.Button4Click]();
            }
            else if (objectName == NDefine.UI.WVW.UI_WVW_LEFT_MENU_CLOSE_BUTTON_NAME)
            {
                m_Actions[(int)UIEventType.CloseButtonClick]();
            }
            else if (objectName == NDefine.UI.WVW.UI_WVW_MAIN_HELPBOOK_BUTTON_NAME)
            {
                m_Actions[(int)UIEventType.HelpBookButtonClick]();
            }
        }
    }

    public override void OnBackKey()
    {
        m_Actions[(int)UIEventType.BackKey]();
    }
}
