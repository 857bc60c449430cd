/*
 * Toggles the guide-and-quest auto mode from a button and restyles it when the mode changes.
 * Clicks start or stop the mode on the player's auto-guide controller, and Update polls the
 * running flag each frame. The tween is looked up on the button's target graphic in Awake rather
 * than assigned in the inspector. Running is shown by enabling that tween, and the static inst
 * points at the latest awakened instance.
 */
using Torrelix.AutoGuide;
using UGUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AutoGuideButtonInDungeon : MonoBehaviour, IAutoGuideFocusable
{
	private bool savedAutoRunningState;

	[SerializeField]
	private Text autoButtonLabel;

    [SerializeField]
    private Button button;

    /// <summary>
    /// Fetched from the button's target graphic in Awake, so that graphic must carry a
    /// uTools.Tweener.
    /// </summary>
    private uTools.Tweener tweenAutoButton;

	public static AutoGuideButtonInDungeon inst { get; private set; }

	protected void Awake()
	{
		inst = this;
        tweenAutoButton = button.targetGraphic.GetComponent<uTools.Tweener>();
        // Kept off until refreshAutoguideButton finds the mode running.
        tweenAutoButton.enabled = false;
        button.onClick.AddListener(OnClick);
        autoButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.AUTOGUIDE_Button));
	}

    private void OnEnable()
    {
        refreshAutoguideButton();
    }

    private bool CheckIsRunning()
	{
		if (PlayerController.inst == null)
		{
			return false;
		}
		return PlayerController.inst.autoGuideController.CheckIsRunning(AutoGuidePlayerController.AutoType.GuideAndQuest);
	}

	private void Update()
	{
		// Polling catches changes not made through OnClick, which restyles the button itself.
		if (savedAutoRunningState != CheckIsRunning())
		{
			refreshAutoguideButton();
		}
	}

	private void OnDestroy()
	{
		// Clears the static only if it still points here, so a newer instance is left in place.
		if (inst == this)
		{			
            inst = null;
		}
	}

	public void OnClick()
	{
		if (CheckIsRunning())
		{
            PlayerController.inst.autoGuideController.StopNode();
		}
		else
		{
            PlayerController.inst.autoGuideController.Begin(AutoGuidePlayerController.AutoType.GuideAndQuest);
		}
        refreshAutoguideButton();
	}

	private void refreshAutoguideButton()
	{
		savedAutoRunningState = CheckIsRunning();
        // Running means full alpha with the tween enabled so it animates. Stopped means half
        // alpha, with the tween rewound before being disabled so it rests at its start.
        if (savedAutoRunningState)
        {
            button.targetGraphic.SetAlpha(1f);
            tweenAutoButton.enabled = true;
        }
        else
        {
            button.targetGraphic.SetAlpha(0.5f);
            tweenAutoButton.ResetToBeginning();
            tweenAutoButton.enabled = false;
        }
	}

    public void SetAutoGuideFocus(object parameter)
    {
        // The focus docks on this component's own RectTransform, not the button's, and lasts three
        // seconds.
        var focusObj = UIAutoGuideFocus_UGUI.Create(gameObject.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
        focusObj.DestroyWhenHidden = true;
        focusObj.Duration = 3;
    }
}
