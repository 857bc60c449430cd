/*
 * One row of a status allocation panel, where plus and minus buttons move whole points between a
 * shared pool held by StUpWindow and this row's value. The value is bounded below by the value
 * given to SetValue and above by the window's STATUS_CAP. A tap moves one point through
 * OnChildClick, while holding a button sets a press flag in OnChildPress that Update turns into a
 * per-frame amount which speeds up over time. ClickPlus and ClickMinus keep the pool and the row
 * in step, refresh the window's point display, and enable or disable each button at the limits.
 * StUpWindow must be assigned before any click or press reaches this row.
 */
using UnityEngine;

public class StatusUpBar : UiPanelControl
{
    public enum BUTTON_KIND : int
    {
        UP = 0,
        DOWN = 1,
    }

    /// <summary>
    /// Hold timings in seconds: repeating starts after INTERVAL_TIME of holding and speeds up after
    /// SPD_UP_TIME. Update uses the literals 30 and 100, which equal FIRST_UP_SPEED and
    /// SECOND_UP_SPEED.
    /// </summary>
    private const float INTERVAL_TIME = 0.2f;
    private const float SPD_UP_TIME = 4f;
    private const int FIRST_UP_SPEED = 30;
    private const int SECOND_UP_SPEED = 100;

    public BUTTON_KIND m_ButtonKind;

    [SerializeField] private GameObject m_PlusButton;
    [SerializeField] private GameObject m_MinusButton;
    [SerializeField] private UISprite m_PlusButtonBack;
    [SerializeField] private UISprite m_MinusButtonBack;
    [SerializeField] private UILabel m_PlusButtonLabel;
    [SerializeField] private UILabel m_MinusButtonLabel;
    [SerializeField] private UILabel m_statusLabel;
    [SerializeField] private UILabel m_StatusValueInputLabel;
    [SerializeField] private UILabel m_RevisionValueInputLabel;
    [SerializeField] private UILabel m_StatusPtInputLabel;

    /// <summary>
    /// Float copy of m_NowValue that collects the fractional per-frame amounts added while a button
    /// is held. m_NowValue is its truncated whole part.
    /// </summary>
    private float m_AddNowValue = 0f;

    public int m_NowValue;
    /// <summary>
    /// m_OriginValue is the value from the last SetValue and is the floor that minus can return to.
    /// m_statusPtValue is the number of points added since then.
    /// </summary>
    public int m_OriginValue = 0;
    public short m_statusPtValue = 0;
    /// <summary>
    /// Color tag placed before the added-points label. Start sets it, and ClickPlus and ClickMinus
    /// switch it when the added count leaves zero or returns to it.
    /// </summary>
    private string m_ValueColor;

    private float m_StartDeltaTime = 0f;
    private bool m_isPress = false;
    public bool m_isChangeValue = false;

    public StatusUpWindowBase StUpWindow { private get; set; }
    public GameObject PlusButtonObj { get { return m_PlusButton; } }
    public GameObject MinusButtonObj { get { return m_MinusButton; } }

    #region  LifeCycle
    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        // Minus starts disabled because no points have been added yet.
        MinusOff();
        m_ValueColor = "[FD4725]";
        m_isPress = false;
    }

    public void SetValue(int in_value, int view_value = 0, int revision_value = 0)
    {
        // Sets the accumulator, the current value and the origin to the same number, so the added
        // count starts at zero. For view_value and revision_value, zero means not given: the value
        // label falls back to m_NowValue and the revision label is cleared.
        m_AddNowValue = m_NowValue = m_OriginValue = in_value;
        m_StatusValueInputLabel.text = (view_value != 0) ? view_value.ToString() : m_NowValue.ToString();
        if (m_RevisionValueInputLabel != null)
        {
            m_RevisionValueInputLabel.text = (revision_value != 0) ? string.Format("[FE6800]{0}", revision_value) : string.Empty;
        }
        m_statusPtValue = 0;
        m_StatusPtInputLabel.text = string.Format("[FD4725]{0}", m_statusPtValue);
        PlusOn();
        MinusOff();
    }

    void Update()
    {
        if (m_isPress)
        {
            float value = 0f;
            // Hold time is measured from m_StartDeltaTime. In the first 0.2 s the amount is 0.
            // From 0.2 s to 4 s at 60 fps it is 0.5 per frame, and after 4 s it is about 1.67 per
            // frame.
            if (Time.time > m_StartDeltaTime + SPD_UP_TIME)
            {
                value = 100f * Time.deltaTime;
            }
            else if (Time.time > m_StartDeltaTime + INTERVAL_TIME)
            {
                value = 30f * Time.deltaTime;
            }

            if (m_ButtonKind == BUTTON_KIND.UP)
            {
                ClickPlus(value);
            }
            else if (m_ButtonKind == BUTTON_KIND.DOWN)
            {
                ClickMinus(value);
            }
        }
    }
    #endregion

    public override void OnChildClick(GameObject component)
    {
        // A tap moves exactly one point. The child names "PushButton" and "MinusButton" select the
        // direction.
        string strName = component.name;
        if (strName == null)
        {
            return;
        }

        if (strName == "PushButton")
        {
            ClickPlus(1f);
        }

        if (strName == "MinusButton")
        {
            ClickMinus(1f);
        }
    }

    public override void OnChildPress(GameObject component, bool isPressed)
    {
        // Both press and release restart the timer. A release clears m_isPress, which stops
        // Update.
        m_StartDeltaTime = Time.time;
        m_isPress = isPressed;
        string strName = component.name;
        if (strName == null)
        {
            return;
        }

        if (strName == "PushButton")
        {
            m_ButtonKind = BUTTON_KIND.UP;
        }

        if (strName == "MinusButton")
        {
            m_ButtonKind = BUTTON_KIND.DOWN;
        }
    }
    void ClickPlus(float value)
    {
        // Adds only while the pool has points and the row is below the cap. A zero added count
        // marks the first point of a session, which turns Minus on.
        if (StUpWindow.currentStatusPt > 0)
        {
            if (m_NowValue < StUpWindow.STATUS_CAP)
            {
                if (m_statusPtValue <= 0)
                {
                    MinusOn();
                    m_ValueColor = "[00ffff]";
                }
                // The float accumulator keeps fractional hold steps, and only whole points move
                // between the pool and this row. At 30 per second and 60 fps each frame adds 0.5,
                // so one point moves every second frame. Min keeps a step from taking more than
                // the pool holds or going past the cap.
                m_AddNowValue += Mathf.Min(Mathf.Min(StUpWindow.currentStatusPt, StUpWindow.STATUS_CAP - m_AddNowValue), value);
                // Only whole points are taken from the pool. For example, from 10 the accumulator
                // reaches 10.5, which truncates to 10 and takes 0. The next frame it reaches 11.0,
                // and 1 point is taken.
                StUpWindow.currentStatusPt -= (short)(m_AddNowValue - m_NowValue);
                m_NowValue = (short)m_AddNowValue;
                StUpWindow.UpdateStatusPt();
                m_statusPtValue = (short)(m_NowValue - m_OriginValue);
                m_StatusPtInputLabel.text = string.Format("{0}{1}", m_ValueColor, m_statusPtValue);
                // ClickMinus turns Plus back on when the row leaves the cap.
                if (m_NowValue >= StUpWindow.STATUS_CAP)
                {
                    PlusOff();
                }
            }
        }
    }
    void ClickMinus(float value)
    {
        // Only points added since SetValue can be removed, so the value never drops below
        // m_OriginValue.
        if (m_statusPtValue > 0)
        {
            if (m_NowValue >= StUpWindow.STATUS_CAP)
            {
                PlusOn();
            }
            // Truncation makes removal immediate. For example, 12 minus 0.5 gives 11.5, which
            // truncates to 11, so 1 point returns to the pool at once.
            m_AddNowValue -= Mathf.Min(m_statusPtValue, value);
            StUpWindow.currentStatusPt += (short)(m_NowValue - (short)m_AddNowValue);
            StUpWindow.UpdateStatusPt();
            m_NowValue = (short)m_AddNowValue;
            m_statusPtValue = (short)(m_NowValue - m_OriginValue);
            m_StatusPtInputLabel.text = string.Format("{0}{1}", m_ValueColor, m_statusPtValue);
            if (m_statusPtValue <= 0)
            {
                MinusOff();
                m_ValueColor = "[1E90FF]";
            }
        }
    }
    /// <summary>
    /// Turning off the collider stops clicks and presses from reaching the button. Its back is
    /// dimmed to half alpha and its label is grayed. MinusOn reverses this.
    /// </summary>
    public void MinusOff()
    {
        m_MinusButton.GetComponent<BoxCollider>().enabled = false;
        Color color = m_MinusButtonBack.color;
        m_MinusButtonBack.color = new Color(color.r, color.g, color.b, 0.5f);
        m_MinusButtonLabel.color = Color.gray;
    }
    public void MinusOn()
    {
        m_MinusButton.GetComponent<BoxCollider>().enabled = true;
        Color color = m_MinusButtonBack.color;
        m_MinusButtonBack.color = new Color(color.r, color.g, color.b, 1f);
        m_MinusButtonLabel.color = Color.white;
    }

    public void PlusOff()
    {
        m_PlusButton.GetComponent<BoxCollider>().enabled = false;
        Color color = m_PlusButtonBack.color;
        m_PlusButtonBack.color = new Color(color.r, color.g, color.b, 0.5f);
        m_PlusButtonLabel.color = Color.gray;
    }
    public void PlusOn()
    {
        m_PlusButton.GetComponent<BoxCollider>().enabled = true;
        Color color = m_PlusButtonBack.color;
        m_PlusButtonBack.color = new Color(color.r, color.g, color.b, 1f);
        m_PlusButtonLabel.color = Color.white;
    }
    /// <summary>
    /// Hides the button and value labels and grays the status name. FontOn restores them.
    /// </summary>
    public void FontOff()
    {
        m_PlusButtonLabel.gameObject.SetActive(false);
        m_MinusButtonLabel.gameObject.SetActive(false);
        m_StatusValueInputLabel.gameObject.SetActive(false);
        m_StatusPtInputLabel.gameObject.SetActive(false);
        m_statusLabel.color = Color.gray;
    }
    public void FontOn()
    {
        m_PlusButtonLabel.gameObject.SetActive(true);
        m_MinusButtonLabel.gameObject.SetActive(true);
        m_StatusValueInputLabel.gameObject.SetActive(true);
        m_StatusPtInputLabel.gameObject.SetActive(true);
        m_statusLabel.color = Color.white;
    }

    private void OnDisable()
    {
        // Clears the hold so that a release missed while this row was disabled does not keep
        // moving points when it is enabled again.
        m_isPress = false;
    }
}
