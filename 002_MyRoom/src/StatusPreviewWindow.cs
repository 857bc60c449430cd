/*
 * Yes/no dialog that wraps a StatusPreviewUI. Create instantiates the prefab, stores the callback,
 * passes the info to the inner panel and sets both button texts. Clicking Yes or No passes true or
 * false to the callback when one is set, then destroys the window. The back key is treated as No,
 * and Start builds the vertical focus order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatusPreviewWindow : UiPanelControl
{
    private static readonly string kResourcePath = "StatusWindow/StatusPreviewWindow";

    [SerializeField]
    private StatusPreviewUI m_status_preview;
    [SerializeField]
    private UILabel m_yes_button_label;
    [SerializeField]
    private UILabel m_no_button_label;

    private UIFocusableComponent m_focus;

    private Action<bool> m_call_back;

    public string yes_button_label_text { set { m_yes_button_label.text = value; } }


    public string no_button_label_text { set { m_no_button_label.text = value; } }

    public Action<bool> call_back { set { m_call_back = value; } }

    #region static method

    public static StatusPreviewWindow Create(Action<bool> call_back, StatusPreviewInfo info, string yes_text, string no_text)
    {
        var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath, false).GetComponent<StatusPreviewWindow>();
        window.call_back = call_back;
        window.SetStatusPreviewInfo(info);
        window.yes_button_label_text = yes_text;
        window.no_button_label_text = no_text;

        return window;
    }
    #endregion

	#region implement unity method

    public void SetStatusPreviewInfo(StatusPreviewInfo info)
    {
        m_status_preview.SetInfo(info);
    }

    private void Start()
    {
        UpdateFocusObject();
    }

    public override void OnChildClick(GameObject component)
    {
        if (component == m_yes_button_label.transform.parent.gameObject)
        {
            if (null != m_call_back)
            {
                m_call_back(true);
            }
        }
        else if(component == m_no_button_label.transform.parent.gameObject)
        {
            if (null != m_call_back)
            {
                m_call_back(false);
            }
        }
        else
        {
            // Any other child returns here, leaving the window open without calling the callback.
            return;
        }

        // Destroy is deferred to the end of the frame, so the callback runs while the window still
        // exists.
        GameObject.Destroy(this.gameObject);
    }

    public override void OnBackKey()
    {
        // Routing through the No button's path gives the callback false and destroys the window.
        OnChildClick(m_no_button_label.transform.parent.gameObject);
    }

    #endregion

    private void UpdateFocusObject()
    {
        var focus_list = new List<GameObject>();

        // フォーカスをリセット.
        if (null != m_focus)
        {
            // Removes an earlier focus component so repeated calls do not stack focus handlers.
            UnityEngine.MonoBehaviour.DestroyImmediate(m_focus.gameObject);
        }

        // 戻るボタンの追加.
        focus_list.Add(m_no_button_label.transform.parent.gameObject);
        // Focus order is No, then Yes, then the preview's three objects, which makes five entries
        // in total.
        focus_list.Add(m_yes_button_label.transform.parent.gameObject);
        focus_list.AddRange(m_status_preview.GetFocusObjects());

        // ボタンにフォーカスを当てる.
        m_focus = UIFocusableComponent.CreateAndSetFocus(focus_list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
    }
}
