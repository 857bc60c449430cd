using System.Collections.Generic;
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
		if (axes == Axes.None)
		{
			return false;
		}
		int id = Axes2ButtonID(axes);
		bool mapped = id == PadController.TRIGGER_L2_ID ? Input.GetAxis("L2") > 0.5f
			: id == PadController.TRIGGER_R2_ID ? Input.GetAxis("R2") > 0.5f
			: id >= 0 && Input.GetKey(KeyCode.JoystickButton0 + id);
		return mapped || Input.GetButton(axes.ToString());
	}

	public static bool GetButtonDown(Axes axes)
	{
		int id = Axes2ButtonID(axes);
		return axes != Axes.None && ((0 <= id && id < PadController.TRIGGER_L2_ID && Input.GetKeyDown(KeyCode.JoystickButton0 + id)) || Input.GetButtonDown(axes.ToString()));
	}

	public static bool GetButtonUp(Axes axes)
	{
		int id = Axes2ButtonID(axes);
		return axes != Axes.None && ((0 <= id && id < PadController.TRIGGER_L2_ID && Input.GetKeyUp(KeyCode.JoystickButton0 + id)) || Input.GetButtonUp(axes.ToString()));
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

	const string PAD_CONFIG_KEY = "PadConfig_";

	/// <summary>
	/// Pad button ids (see PadController) of the functions a player can assign in the pad config;
	/// the pad config panel's own functions (PadConfigPanel, named after its rows) start with no
	/// button (-1).
	/// </summary>
	static readonly Dictionary<Axes, int> s_DefaultButtonMap = new Dictionary<Axes, int>
	{
		{ Axes.Jump, 0 }, { Axes.DiveRoll, 1 }, { Axes.Squat, 2 }, { Axes.Step, 3 },
		{ Axes.ActionButton1, 4 }, { Axes.ActionButton2, 5 }, { Axes.LockOn, 6 }, { Axes.SelectLockOn, 7 },
		{ Axes.Record, 8 }, { Axes.Pause, 9 },
		{ Axes.ActionButton3, PadController.TRIGGER_L2_ID }, { Axes.ActionButton4, PadController.TRIGGER_R2_ID },
		{ Axes.LStick_Down, -1 }, { Axes.LStick_Up, -1 }, { Axes.LStick_Right, -1 }, { Axes.Button_X, -1 },
		{ Axes.Button_Y, -1 }, { Axes.RStick_Down, -1 }, { Axes.RStick_Up, -1 }, { Axes.RStick_Right, -1 },
		{ Axes.RStick_Left, -1 }, { Axes.Button_LStick, -1 },
	};

	static Dictionary<Axes, int> s_ButtonMap;

	static Dictionary<Axes, int> ButtonMap
	{
		get
		{
			if (s_ButtonMap == null)
			{
				s_ButtonMap = new Dictionary<Axes, int>();
				foreach (KeyValuePair<Axes, int> pair in s_DefaultButtonMap)
				{
					s_ButtonMap[pair.Key] = PlayerPrefs.GetInt(PAD_CONFIG_KEY + pair.Key, pair.Value);
				}
			}
			return s_ButtonMap;
		}
	}

	/// <summary>
	/// The pad button id assigned to the function, or -1 when it has none.
	/// </summary>
	public static int Axes2ButtonID(Axes axes)
	{
		int id;
		return ButtonMap.TryGetValue(axes, out id) ? id : -1;
	}

	/// <summary>
	/// Assigns the pressed button (or trigger) to func and saves it. The function that had that
	/// button takes func's old one, so no two functions share a button. axes and cont name the
	/// function whose text changed and its new button. False when func cannot be assigned or
	/// nothing was pressed.
	/// </summary>
	public static bool ExchangeAxesMap(Axes func, ControllerButtons button, ControllerAnalogTriggers trigger, ref Axes axes, ref ControllerButtons cont)
	{
		int id = PadController.Controller2ButtonID(button, trigger);
		int oldId;
		if (id < 0 || !ButtonMap.TryGetValue(func, out oldId))
		{
			return false;
		}
		foreach (Axes other in new List<Axes>(ButtonMap.Keys))
		{
			if (other != func && ButtonMap[other] == id)
			{
				SetButton(other, oldId);
			}
		}
		SetButton(func, id);
		axes = func;
		cont = button;
		return true;
	}

	/// <summary>
	/// Puts every function back on its default button and saves that.
	/// </summary>
	public static void SetDefaultWithSave()
	{
		foreach (KeyValuePair<Axes, int> pair in s_DefaultButtonMap)
		{
			SetButton(pair.Key, pair.Value);
		}
	}

	static void SetButton(Axes axes, int id)
	{
		ButtonMap[axes] = id;
		PlayerPrefs.SetInt(PAD_CONFIG_KEY + axes, id);
	}
}
