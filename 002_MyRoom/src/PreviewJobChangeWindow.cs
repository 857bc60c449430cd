/*
 * Screen that holds the job-change preview: it owns the avatar preview, button, skill, description
 * and job-list panels and exposes them to other code. The preview camera runs only when the window
 * is active and previewVisible is true, and each of those two setters recomputes this from the
 * other. topUiVisible switches the top UI camera, its object and preview touch together. Awake
 * scales the top UI camera to the screen shape, and SetFocus gathers the controls into one focus
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PreviewJobChangeWindow : UiPanelControl
{
    private const float targetSize4to3 = 1.2f;
    private const float ratio4to3 = 0.75f;
    private const float adjustStartRatio = 0.625f;

    [SerializeField]
    private SkillAvatarPreview _avatarPreview;

    [SerializeField]
    private JobChangeButtonPanel _buttonPanel;

    [SerializeField]
    private JobSkillSelectPanel _skillPanel;

    [SerializeField]
    private JobDescriptionPanel _descriptionPanel;

    [SerializeField]
    private JobSelectPanel _selectPanel;

    [SerializeField]
    private Camera _topUiCamera;

    [SerializeField]
    private GameObject _topUiObject;

    [SerializeField]
    private UILabel _cautionLabel;

    public SkillAvatarPreview avatarPreview { get { return _avatarPreview; } }
    public JobChangeButtonPanel buttonPanel { get { return _buttonPanel; } }
    public JobSkillSelectPanel skillPanel { get { return _skillPanel; } }
    public JobDescriptionPanel descriptionPanel { get { return _descriptionPanel; } }
    public JobSelectPanel selectPanel { get { return _selectPanel; } }

    public Camera topUiCamera { get { return _topUiCamera; } }
    private GameObject topUiObject { get { return _topUiObject; } }
    private UILabel cautionLabel { get { return _cautionLabel; } }

    private UnityEvent _onBackKey = new UnityEvent();
    public UnityEvent onBackKey { get { return _onBackKey; } }

    /// <summary>
    /// Starts true, so showing the window turns the preview camera on unless the preview was hidden
    /// first.
    /// </summary>
    private bool _previewVisible = true;

    public bool visible {
        get { return this.gameObject.activeSelf; }
        set {
            this.gameObject.SetActive(value);
            this.avatarPreview.CameraActive = previewVisible && value;
        }
    }

    public bool previewVisible {
        get { return this._previewVisible; }
        set
        {
            this._previewVisible = value;
            this.avatarPreview.CameraActive = visible && value;
        }
    }

    public bool topUiVisible
    {
        // Reports true only when the camera is enabled and the object is active in the hierarchy,
        // so a disabled parent reads as hidden.
        get { return this.topUiCamera.enabled && this.topUiObject.activeInHierarchy; }
        set
        {
            this.topUiCamera.enabled = value;
            this.topUiObject.SetActive(value);
            this.avatarPreview.isTouchEnabled = value;
        }
    }

    public override void OnBackKey()
    {
        this.onBackKey.Invoke();
    }

    protected override void Awake()
    {
        base.Awake();

        // Worked through: a ratio below 0.625 leaves the size as set; at 0.6875 the rate is 0.5
        // and the size is 1.1; at 0.75 or taller, baseRatio is capped and the size is 1.2.
        if (GameSystemBase.UIRootHeight / GameSystemBase.UIRootWidth >= adjustStartRatio)
        {
            var ratio = GameSystemBase.UIRootHeight / GameSystemBase.UIRootWidth;
            var baseRatio = ratio > ratio4to3 ? ratio4to3 : ratio;
            var rate = (baseRatio - adjustStartRatio) / (ratio4to3 - adjustStartRatio);
            topUiCamera.orthographicSize = 1 + (targetSize4to3 - 1) * rate;
        }
        this.avatarPreview.isTouchEnabled = true;

        this.cautionLabel.text = StringTable.GetStringTable(StringTable.TableData.fx_ui);
    }

    public void SetFocus()
    {
        // The order of adds is the order handed to the focus component: back, skill icons, help,
        // job bars, then okay, including hidden pooled icons and bars.
        var list = new List<GameObject>();
        list.Add(this.buttonPanel.backButton);
        list.AddRange(this.skillPanel.iconObjects);
        list.Add(this.buttonPanel.helpButton);
        list.AddRange(this.selectPanel.barGameObjects);
        list.Add(this.buttonPanel.okayButton);

        var focusComponent = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }
}
