/*
 * Wraps a UIButton and its UILabel so the caption and colour can be set and the button enabled or
 * disabled as one control.
 */
using UnityEngine;

public class UITextButton : MonoBehaviour
{
    [SerializeField]
    UIButton    m_button;
    [SerializeField]
    UILabel     m_label;

    public string label_text { get { return m_label.text; } set { m_label.text = value; } }
    public Color label_color { get { return m_label.color; } set { m_label.color = value; } }

    public bool is_enabled
    {
        get
        {
            return m_button.isEnabled;
        }

        set
        {
            m_button.isEnabled = value;
            // Disabling greys the label and enabling sets it to white, which overwrites any colour
            // set through label_color.
            m_label.color = (value == true ? Color.white : Color.gray);
        }
    }

    public void SetPanelControl(UiPanelControl parent)
    {
        var component = gameObject.GetComponent<UiComponentControl>();
        if (component == null)
        {
            component = gameObject.AddComponent<UiComponentControl>();
        }
        component.panelControll = parent;
    }
}
