/*
 * Toggles the guide-and-quest auto mode from a UI button and keeps the button's look in step with
 * it. A click starts or stops the mode on the player's auto-guide controller. Update polls the
 * running flag every frame and redraws only when it differs from the cached value. The most
 * recently awakened instance is reachable through the static inst.
 */
using Torrelix.AutoGuide;
using UGUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AutoGuideButton : MonoBehaviour, IAutoGuideFocusable
{
	/// <summary>
	/// Last running state drawn by refreshAutoguideButton; Update compares against it, so the
	/// button is restyled only on a change.
	/// </summary>
	private bool savedAutoRunningState;

	[SerializeField]
	private Button button;

	[SerializeField]
	private uTools.Tweener tweenAutoButton;

	[SerializeField]
	private Text autoButtonLabel;

	public static AutoGuideButton inst { get; private set; }

	protected void Awake()
	{
		inst = this;
        button.onClick.AddListener(OnClick);
        autoButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.AUTOGUIDE_Button));
	}

    private void OnEnable()
    {
		refreshAutoguideButton();
    }

    private bool CheckIsRunning()
	{
		// With no player controller, this reports not running, so the button shows its dimmed
		// state.
		if (PlayerController.inst == null)
		{
			return false;
		}
		return PlayerController.inst.autoGuideController.CheckIsRunning(AutoGuidePlayerController.AutoType.GuideAndQuest);
	}

	private void Update()
	{
		if (savedAutoRunningState != CheckIsRunning())
		{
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
        // Redraws at once instead of waiting for Update to notice the new state.
        refreshAutoguideButton();
	}

	private void refreshAutoguideButton()
	{
		savedAutoRunningState = CheckIsRunning();
		// Stopped gives half alpha and a tween rewound and disabled, so it rests on its first
		// frame; running gives full alpha and plays the tween forward.
		if (!savedAutoRunningState)
		{
            button.targetGraphic.SetAlpha(0.5f);
            tweenAutoButton.ResetToBeginning();
            tweenAutoButton.enabled = false;
		}
		else
		{
            button.targetGraphic.SetAlpha(1f);
            tweenAutoButton.PlayForward();
		}
	}

    public void SetAutoGuideFocus(object parameter)
    {
        // Highlights the button itself for three seconds, and the focus object destroys itself
        // once hidden.
        var focusObj = UIAutoGuideFocus_UGUI.Create(button.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
        focusObj.DestroyWhenHidden = true;
        focusObj.Duration = 3;
    }
}
