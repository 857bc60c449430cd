/*
 * Runs an information panel with a title, a description, a period panel, one button and a
 * help-book button. Clicks and the back key go to callbacks that the caller registers with
 * SetAction. The callbacks are kept in an array indexed by UIEventType. Awake fills every slot
 * with an empty action, so an event with nothing registered does nothing. Init fills the panel's
 * texts from the string table.
 */
using System;
using UnityEngine;

public class WvWInformationWindow : UiPanelControl
{
    public enum UIEventType
    {
        ButtonClick,
        BackKey,
        HelpBookButtonClick,

        /// <summary>
        /// ENUM_COUNT sizes the action array, so any new event type must be declared before it.
        /// </summary>
        ENUM_COUNT,
    }

    private Action[] m_Actions = new Action[(int)UIEventType.ENUM_COUNT];

    [SerializeField] private UILabel m_TitleLabel = null;
    [SerializeField] private UILabel m_ButtonLabel = null;
    [SerializeField] private GameObject m_helpBookButton = null;

    [SerializeField] private UISprite m_BackGroundSprite = null;

    [SerializeField] private ItemDescPanel m_ItemDescPanel = null;

    [SerializeField] private WvWPeriodPanel m_PeriodPanel = null;

    public string TitleText { get { return m_TitleLabel.text; } set { m_TitleLabel.text = value; } }
    public string ButtonText { get { return m_ButtonLabel.text; } set { m_ButtonLabel.text = value; } }
    /// <summary>
    /// The button is the label's parent object, so showing or hiding it affects everything under
    /// that parent.
    /// </summary>
    public bool ButtonActive { set { m_ButtonLabel.transform.transform.parent.gameObject.SetActive(value); } }
    public GameObject ButtonObject { get { return m_ButtonLabel.transform.transform.parent.gameObject; } }
    public bool HelpBookButtonActive { set { m_helpBookButton.SetActive(value); } }

    public Vector3 BackGroundScale { get { return m_BackGroundSprite.transform.localScale; } }

    public bool BackGroundActive { set { m_BackGroundSprite.gameObject.SetActive(value); } }

    public string InfoText { get { return m_ItemDescPanel.DescText; } set { m_ItemDescPanel.DescText = value; } }

    public WvWPeriodPanel PeriodPanel { get { return m_PeriodPanel; } }
    public bool PeriodLabelActive { set { m_PeriodPanel.gameObject.SetActive(value); } }

    public void Init()
    {
        m_PeriodPanel.Init();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_WVW_MAIN_MINIMAP);
        m_ItemDescPanel.DescText = StringTable.GetStringTable(StringTable.TableData.STT_WVW_WINDOW_INFO_TEXT);
        m_ButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_WVW_BUTTON_6);
    }

    public void SetAction(UIEventType eventType, Action action)
    {
        // Passing null leaves the slot null, and the matching event then throws when it fires.
        m_Actions[(int)eventType] = action;
    }

    protected override void Awake()
    {
        base.Awake();

        // These empty actions overwrite any SetAction call made before Awake ran, so callers
        // register after the panel has awoken.
        for (int i = 0; i < m_Actions.Length; i++)
        {
            m_Actions[i] = new Action(() => { });
        }
    }

    public override void OnChildClick(GameObject component)
    {
        string objectName = component.name;

        // The child named UI_BACK fires the ButtonClick slot, not BackKey. A click on any other
        // child is ignored.
        if (objectName == NDefine.UI.COMMON.UI_BACK)
        {
            m_Actions[(int)UIEventType.ButtonClick]();
        }
        else if (objectName == NDefine.UI.WVW.UI_WVW_INFOMATION_HELPBOOK_BUTTON_NAME)
        {
            m_Actions[(int)UIEventType.HelpBookButtonClick]();
        }
    }

    public override void OnBackKey()
    {
        m_Actions[(int)UIEventType.BackKey]();
    }
}
