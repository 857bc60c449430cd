/*
 * Drives the on-screen button that toggles the player's hunt-type auto guide, showing it at full
 * alpha with its tween playing while hunting runs and dimmed with the tween stopped otherwise.
 * Awake records this component in the static inst and wires the click handler. Update polls the
 * controller every frame and redraws only when the running state differs from the cached one.
 * OnClick starts or stops the hunt, then redraws at once. The auto-guide focus system can also
 * spotlight the button.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;
using UGUI;
using static StringTable;
using Torrelix.AutoGuide;

public class AutoHuntButton : MonoBehaviour, IAutoGuideFocusable
{
    // Inspector.
    [SerializeField]
    private Button      button;
    [SerializeField]
    private Tweener     tweenAutoButton;
    [SerializeField]
    private Text		autoButtonLabel;

    // Fields.
    private bool        savedAutoRunningState;

    // Static Property.
    public static AutoHuntButton    inst { get; private set; }

    #region Unity Events.
    protected void Awake()
    {
        // The last instance to wake becomes inst; OnDestroy clears it only if it still points
        // here, so destroying an older instance does not wipe a newer one.
        inst = this;

        button.onClick.AddListener(OnClick);
        autoButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.GetStringTable((TableData)5830));
    }

    private void OnEnable()
    {
        refreshAutoguideButton();
    }
   
    //Autoguideの押されてるかのフラグを取る
    private bool CheckIsRunning()
    {
        if (PlayerController.inst == null)
        {
            // With no player controller the hunt counts as not running, so the button shows
            // dimmed.
            return false;
        }

        var autoGuide = PlayerController.inst.autoGuideController;

        return autoGuide.CheckIsRunning(AutoGuidePlayerController.AutoType.Hunt);
    }

    private void Update()
    {
        //状態が変わったら
        if (savedAutoRunningState != this.CheckIsRunning())
        {
            // Polling catches changes made elsewhere, such as the guide stopping by itself; the
            // refresh re-caches the state, so this fires once per change.
            refreshAutoguideButton();
        }
    }

    private void OnDestroy()
    {
        if (inst == this)
        {
            inst = null;
        }
    }
    #endregion

    #region Private Events.
   //クリックしたら呼ばれる
    public void OnClick()
    {
        // Hunt.
        if (!this.CheckIsRunning())
        {
			PlayerController.inst.autoGuideController.Begin(AutoGuidePlayerController.AutoType.Hunt);
        }
        // Cancel.
        else
        {
            PlayerController.inst.autoGuideController.StopNode();
        }

        refreshAutoguideButton();
    }
    #endregion

    #region Private Method.
    private void refreshAutoguideButton()
    {
        // This cached value is what Update compares against.
        savedAutoRunningState = this.CheckIsRunning();
        // Running gives alpha 1, idle gives 0.5.
        this.button.targetGraphic.SetAlpha(savedAutoRunningState ? 1f : 0.5f);

        if (savedAutoRunningState)
        {
			this.tweenAutoButton.PlayForward();
        }
        else
        {
			this.tweenAutoButton.ResetToBeginning();
			// The tween is rewound to its start pose before being disabled, so it stops in its
			// resting look.
			this.tweenAutoButton.enabled = false;
        }
    }
    #endregion

    #region IAutoGuideFocusable.
    public void SetAutoGuideFocus(object parameter)
    {
        // Spotlights the button's centre for 3 seconds, and the focus object destroys itself once
        // hidden; the parameter is not used.
        var focus = UIAutoGuideFocus_UGUI.Create(this.button.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
        focus.DestroyWhenHidden = true;
        focus.Duration = 3.0f;
    }
    #endregion
}
