/*
 * Two-tab panel that shows a status text and a model preview. Awake creates the ModelViewer and
 * wires the optional reset button. Start sets the localized tab labels and colors the tab bars.
 * SetInfo fills the labels and starts the preview. A click on a tab or the reset button decides
 * which tab is active, then updates both windows, reset button visibility, viewer input and bar
 * colors together.
 */
using UnityEngine;

public class StatusPreviewUI : UiPanelControl
{
    [SerializeField]
    private UILabel m_title_label;
    [SerializeField]
    private UILabel m_status_button_label;
    [SerializeField]
    private UILabel m_preview_button_label;
    [SerializeField]
    private UILabel m_status_label;
    [SerializeField]
    private GameObject m_scroll_collider;
    [SerializeField]
    private GameObject m_status_window;
    [SerializeField]
    private GameObject m_preview_window;
    [SerializeField]
    private Transform m_top_left;
    [SerializeField]
    private Transform m_button_right;
    [SerializeField]
    private GameObject m_preview_collider;
    [SerializeField]
    private UITextButton m_reset_button;

    /// <summary>
    /// Created in Awake; SetInfo and ResetModelViewer dereference it, so they must not run before
    /// Awake.
    /// </summary>
    private ModelViewer m_viewer;

	#region implement unity method

    protected override void Awake()
    {
        base.Awake();

        m_viewer = ModelViewer.Create(
                this.gameObject,
                m_top_left,
                m_button_right,
                m_preview_collider);

        // The reset button is optional; every use of it is guarded by this same check.
        if (m_reset_button)
        {
            m_reset_button.SetPanelControl(this);
            m_reset_button.gameObject.AddComponent<ActionCommandComponent>();
        }
    }

    private void Start()
    {
        m_status_button_label.text = StringTable.GetStringTable(StringTable.TableData.CMN_STATUS);
        m_preview_button_label.text = StringTable.GetStringTable(StringTable.TableData.ROOM_PREVIEW);

        ButtonColorUpdate();

        if (m_reset_button)
        {
            m_reset_button.label_text = StringTable.GetStringTable(StringTable.TableData.DIALOG_BACK);
        }
    }

    public void SetInfo(StatusPreviewInfo info)
    {
        // The title label may be missing, but the status label and viewer are used without checks.
        if (null != m_title_label)
        {
            m_title_label.text = info.title_text;
        }
        m_status_label.text = info.status_text;
        m_viewer.PreviewStart(info.preview_starter);
    }

    public override void OnChildClick(GameObject component)
    {
        // Starts from the current tab so a reset click or any other child keeps the tab as it is.
        bool is_status_window = m_status_window.activeSelf;
        if (component == m_status_button_label.transform.parent.gameObject)
        {
            is_status_window = true;
        }
        else if (component == m_preview_button_label.transform.parent.gameObject)
        {
            is_status_window = false;
        }
        else if (m_reset_button && component == m_reset_button.gameObject)
        {
            ResetModelViewer();
        }
        
        if (m_reset_button)
        {
            // The reset button is shown only on the preview tab, e.g. clicking the preview tab
            // gives is_status_window false and shows it.
            m_reset_button.gameObject.SetActive(!is_status_window);
        }

        m_status_window.SetActive(is_status_window);
        m_preview_window.SetActive(!is_status_window);
        // The viewer takes input only while the preview tab is shown.
        m_viewer.is_enabled_preview = !is_status_window;
        // Runs after the SetActive calls because the colors are read from activeSelf.
        ButtonColorUpdate();
    }

    private void ButtonColorUpdate()
    {
        UISprite sprite_status = m_status_button_label.transform.parent.GetComponentInChildren<UISprite>();
        UISprite sprite_preview = m_preview_button_label.transform.parent.GetComponentInChildren<UISprite>();

        if (null != sprite_preview)
        {
            // Each bar's color follows whether its own window is active.
            CommonApiBase.ChangeBarColor(sprite_preview, m_preview_window.activeSelf);
        }

        if (null != sprite_status)
        {
            CommonApiBase.ChangeBarColor(sprite_status, m_status_window.activeSelf);
        }
    }

    public GameObject[] GetFocusObjects()
    {
        // The order is status tab, preview tab, then scroll collider; StatusPreviewWindow appends
        // these after its No and Yes buttons.
        var ret = new GameObject[]
        {
            m_status_button_label.transform.parent.gameObject,
            m_preview_button_label.transform.parent.gameObject,
            m_scroll_collider
        };

        return ret;
    }

    public void ResetModelViewer()
    {
        m_viewer.ResetViewer();
    }

	#endregion
}
