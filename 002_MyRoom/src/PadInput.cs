using UnityEngine;

/// <summary>
/// Game-pad and keyboard input by function: each function (Axes) reads the input axis or button of
/// the same name.
/// </summary>
public static class PadInput
{
	public enum Axes
	{
		None,
		ActionButton1,
		ActionButton2,
		ActionButton3,
		ActionButton4,
		Button_LStick,
		Button_X,
		Button_Y,
		CameraLeft,
		CameraRight,
		CancelButtonUI,
		Conversation,
		DecideAction,
		DiveRoll,
		EmoChange,
		EmoShortcut,
		Horizontal,
		Horizontal2,
		Jump,
		LStick_Down,
		LStick_Right,
		LStick_Up,
		LockOn,
		MainMove,
		Pause,
		RStick_Down,
		RStick_Left,
		RStick_Right,
		RStick_Up,
		Record,
		SELECT,
		SelectLockOn,
		Space,
		Squat,
		Start,
		Step,
		TargetMove,
		Vertical,
		Vertical2,
	}

	public static float GetAxis(Axes axes)
	{
		return axes == Axes.None ? 0f : Input.GetAxis(axes.ToString());
	}

	public static bool GetButton(Axes axes)
	{
		return axes != Axes.None && Input.GetButton(axes.ToString());
	}

	public static bool GetButtonDown(Axes axes)
	{
		return axes != Axes.None && Input.GetButtonDown(axes.ToString());
	}

	public static bool GetButtonUp(Axes axes)
	{
		return axes != Axes.None && Input.GetButtonUp(axes.ToString());
	}

	/// <summary>The keyboard key named like the function.</summary>
	public static bool GetKeyDown(Axes axes)
	{
		return axes != Axes.None && Input.GetKeyDown(axes.ToString());
	}

	/// <summary>The button that opens the menu.</summary>
	public static bool GetMenuButton()
	{
		return GetButtonDown(Axes.Start);
	}
}
