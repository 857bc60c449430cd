/*
 * Implements a hold-to-repeat numeric stepper with up and down buttons. OnChildPress records the
 * held direction in m_input, and Update turns it into repeated steps whose delay shortens after
 * m_normal_interval_count steps and whose size is multiplied at thresholds taken from
 * m_vary_up_interval_counts. CountUp and CountDown apply a step only inside m_min..m_max.
 * CheckNowValue greys out a button that could not take another m_interval step, and each change is
 * reported through m_call_back.
 */
using UnityEngine;
using System;

public class CountUpDown : UiPanelControl 
{
    #region serialize variable
    [SerializeField]
    UIButton m_up_button = null;
    
    [SerializeField]
    UIButton m_down_button = null;

    [SerializeField]
    int m_interval = 1;

    [SerializeField]
    int m_min = 0;

    [SerializeField]
    int m_max = 99;
    
    [SerializeField]
    int m_now_value = 10;

    [SerializeField]
    float m_normal_interval_time = 0.08f;

    [SerializeField]
    float m_quick_interval_time = 0.02f;

    [SerializeField]
    int m_normal_interval_count = 40;

    [SerializeField]
    int[] m_vary_up_interval_counts = null;

    [SerializeField]
    int m_vary_up_magnification = 10;

    [SerializeField]
    int m_vary_up_max_count = 3;
    #endregion

    #region private variable
    /// <summary>
    /// Current step size; it is multiplied during a hold and reset to m_interval on release.
    /// </summary>
    int m_vary_count; 

    int m_input;

    float m_rest_time;

    int m_continuity_input_count;

    int m_vary_up_count;

    /// <summary>
    /// Step count at which the next multiplication happens; it grows cumulatively from entries of
    /// m_vary_up_interval_counts.
    /// </summary>
    int m_vary_up_interval_count;

    Action<int> m_call_back;
    #endregion

    #region public variable
    /// <summary>
    /// Sets only the base step; the running step picks it up on the next frame with no button held.
    /// </summary>
    public int interval
    {
        set
        {
            m_interval = value;
        }
    }

    /// <summary>
    /// Re-evaluates the buttons and reports the value, but does not clamp the value into the new
    /// range.
    /// </summary>
    public int min
    {
        set 
        { 
            m_min = value;
            CheckNowValue();
            if (m_call_back != null)
            {
                m_call_back(m_now_value);
            }
        }
    }

    public int max
    {
        set 
        { 
            m_max = value;
            CheckNowValue();
            if (m_call_back != null)
            {
                m_call_back(m_now_value);
            }
        }
    }

    public int now_value
    {
        get
        {
            return m_now_value;
        }

        // No clamping here either: CheckNowValue only sets the button states.
        set
        { 
            m_now_value = value;
            CheckNowValue();
            if (m_call_back != null)
            {
                m_call_back(m_now_value);
            }
        }
    }

    public Action<int> call_back
    {
        set 
        { 
            m_call_back = value;
        }
    }
 
    #endregion

    #region override unity_method
    void Start() 
    {
       
        // A tiny rest time makes the first step fire on the first Update after a press.
        m_vary_count = m_interval;
        m_rest_time = 0.0001f;
        // Falls back to {1} so indexing at [0] and [Length - 1] always finds an element; with {1}
        // the step is multiplied after every step until the cap is reached.
        if (m_vary_up_interval_counts == null || m_vary_up_interval_counts.Length == 0)
        {
            m_vary_up_interval_counts = new int[] { 1 };
        }
        m_vary_up_interval_count = m_vary_up_interval_counts[0];
        CheckNowValue();
    }

    void Update() 
    {

        if (m_input != 0) 
        {
            m_rest_time -= Time.deltaTime;
            if (m_rest_time > 0.0f) 
            {
                return;
            }

            m_continuity_input_count++;
            if (m_input > 0) 
            {
                CountUp();
            }
            else 
            {
                CountDown();
            }

            // Example with interval 1, magnification 10, cap 3 and thresholds {10, 5}: step 10
            // adds 1, then raises the step to 10 and the threshold to 15. Step 15 raises it to 100
            // with threshold 20, reusing the last entry. Step 20 raises it to 1000, and the cap
            // stops further growth.
            if (m_continuity_input_count >= m_vary_up_interval_count) 
            {
                if (m_vary_up_count < m_vary_up_max_count) 
                {
                    m_vary_count *= m_vary_up_magnification;
                    m_vary_up_count++;
                    if (m_vary_up_interval_counts.Length > m_vary_up_count)
                    {
                        m_vary_up_interval_count += m_vary_up_interval_counts[m_vary_up_count];
                    }
                    else
                    {
                        m_vary_up_interval_count += m_vary_up_interval_counts[m_vary_up_interval_counts.Length - 1];
                    }
                }
            }

            // After m_normal_interval_count steps in one hold, the quicker delay is used for the
            // rest of that hold.
            if (m_continuity_input_count >= m_normal_interval_count) 
            {
                m_rest_time = m_quick_interval_time;
            }
            else
            {
                m_rest_time = m_normal_interval_time;
            }
        }
        else 
        {
            // Resets all hold state on every idle frame, so each press starts again from the base
            // step.
            m_vary_count = m_interval;
            m_rest_time = 0.0001f;
            m_vary_up_count = 0;
            m_continuity_input_count = 0;
            m_vary_up_interval_count = m_vary_up_interval_counts[0];
        }
    }

    /// <summary>
    /// A direction is accepted only while idle, so pressing the other button during a hold is
    /// ignored; releasing either button ends the hold.
    /// </summary>
    public override void OnChildPress(GameObject component, bool isPressed) 
    {
        if (m_input == 0)
        {
            if (isPressed)
            {
                if (component == m_up_button.gameObject)
                {
                    m_input = 1;
                }
                else if (component == m_down_button.gameObject)
                {
                    m_input = -1;
                }
            }
        }
        else if (!isPressed && (component == m_up_button.gameObject || component == m_down_button.gameObject))
        {
            m_input = 0;
        }
    }

    /// <summary>
    /// Returns the up button and then the down button, for use in focus lists.
    /// </summary>
    public GameObject[] GetFocusObjects() 
    {
        return (new GameObject[] {m_up_button.gameObject, m_down_button.gameObject});
    }

    #endregion
    #region private method
    /// <summary>
    /// Requires that a base m_interval step still fits under m_max. A multiplied step that would
    /// overshoot is divided by the magnification and retried, and the smaller step stays in
    /// m_vary_count. For example, at 95 with max 99, interval 1 and step 10, the step drops to 1
    /// and the value becomes 96.
    /// </summary>
    void CountUp() 
    { 
        if ((m_now_value + m_interval) <= m_max) 
        { 
            if (m_vary_count > m_interval) 
            { 
                if ((m_now_value + m_vary_count) <= m_max) 
                { 
                    m_now_value += m_vary_count; 
                    CheckNowValue(); 
                    if (m_call_back != null) 
                    { 
                        m_call_back(m_now_value); 
                    } 
                } 
                else 
                { 
                    if (m_vary_up_magnification > 1) 
                    { 
                        m_vary_count /= m_vary_up_magnification; 
                        CountUp(); 
                    } 
                } 
            } 
            else 
            { 
                m_now_value += m_vary_count; 
                CheckNowValue(); 
                if (m_call_back != null) 
                { 
                    m_call_back(m_now_value); 
                } 
            } 
        } 
    } 

    /// <summary>
    /// Mirror of CountUp, checked against m_min.
    /// </summary>
    void CountDown() 
    { 
        if ((m_now_value - m_interval) >= m_min) 
        { 
            if (m_vary_count > m_interval) 
            { 
                if ((m_now_value - m_vary_count) >= m_min) 
                { 
                    m_now_value -= m_vary_count; 
                    CheckNowValue(); 
                    if (m_call_back != null) 
                    { 
                        m_call_back(m_now_value); 
                    } 
                } 
                else 
                { 
                    if (m_vary_up_magnification > 1) 
                    { 
                        m_vary_count /= m_vary_up_magnification;
                        CountDown();
                    } 
                } 
            } 
            else 
            { 
                m_now_value -= m_vary_count; 
                CheckNowValue(); 
                if (m_call_back != null) 
                { 
                    m_call_back(m_now_value); 
                } 
            } 
        } 
    } 
    
    /// <summary>
    /// Enables a button only if one more m_interval step stays in range, and tints its child label
    /// white or gray to match; m_now_value is left untouched.
    /// </summary>
    void CheckNowValue() 
    { 
        bool upEnable = true; 
        bool downEnable = true; 
        if ((m_now_value + m_interval) > m_max) 
        { 
            upEnable = false; 
        } 
     
        if ((m_now_value - m_interval) < m_min) 
        { 
            downEnable = false; 
        } 
     
        m_up_button.isEnabled = upEnable; 
     
        UILabel label = m_up_button.GetComponentInChildren<UILabel>(); 
        if (label != null) 
        { 
            label.color = (upEnable) ? Color.white : Color.gray; 
        } 
     
        m_down_button.isEnabled = downEnable; 
     
        label = m_down_button.GetComponentInChildren<UILabel>(); 
        if (label != null) 
        { 
            label.color = (downEnable) ? Color.white : Color.gray; 
        } 
    } 
    #endregion
}
