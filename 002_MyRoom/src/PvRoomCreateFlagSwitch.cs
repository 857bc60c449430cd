/*
 * A labelled toggle whose button text switches between an "on" string and an "off" string. Setting
 * stores both strings and the initial state. After that, each OnClick flips Enable and relabels
 * the button. DisableInputUI hides the button background and turns off its collider, and it does
 * not change Enable.
 */
using UnityEngine;

public class PvRoomCreateFlagSwitch : MonoBehaviour {
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_ButtonLabel;
    [SerializeField]
    GameObject m_ButtonBackObj;
    [SerializeField]
    Collider m_ButtonCollider;

    bool m_Enable;
    string m_OnText;
    string m_OffText;

    public bool Enable
    {
        get{ return m_Enable; }
    }

    public void Setting( string _title, string _labelOn, string _labelOff, bool _defaultEnable )
    {
        m_TitleLabel.text = _title;
        m_OnText = _labelOn;
        m_OffText = _labelOff;
        SetEnableFlag( _defaultEnable );
    }

    void SetEnableFlag( bool _enable )
    {
        m_Enable = _enable;
        // The button text comes from the strings stored by Setting, so it stays empty until
        // Setting has been called.
        m_ButtonLabel.text = m_Enable ? m_OnText : m_OffText;
    }

    void OnClick(GameObject _sender)
    {
        SetEnableFlag(!m_Enable);
    }

    public void DisableInputUI()
    {
        // The null checks let the method be used when either object is not assigned.
        if(m_ButtonBackObj != null)
            m_ButtonBackObj.SetActive( false );
        if(m_ButtonCollider != null)
            m_ButtonCollider.enabled = false;
    }
}
