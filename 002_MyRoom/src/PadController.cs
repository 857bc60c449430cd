using UnityEngine;

/// <summary>
/// Reads the game pad for the pad config by button id: ids 0 to 9 are the buttons A to START
/// (joystick buttons 0 to 9), 10 and 11 the triggers L2 and R2 (axes "L2" and "R2"); and the
/// analog sticks as directions.
/// </summary>
public class PadController
{
	public const int TRIGGER_L2_ID = 10;
	public const int TRIGGER_R2_ID = 11;
	const int BUTTON_COUNT = 10;

	static readonly PadController s_inst = new PadController();

	public static PadController inst
	{
		get { return s_inst; }
	}

	/// <summary>
	/// True while a game pad with a name is connected.
	/// </summary>
	public bool PadAttached()
	{
		return System.Array.Exists(Input.GetJoystickNames(), name => !string.IsNullOrEmpty(name));
	}

	/// <summary>
	/// The lowest id pressed this frame, or -1 when nothing was pressed.
	/// </summary>
	public int firstInputButtonID
	{
		get
		{
			for (int i = 0; i < BUTTON_COUNT; i++)
			{
				if (Input.GetKeyDown(KeyCode.JoystickButton0 + i))
				{
					return i;
				}
			}
			if (Input.GetAxis("L2") > 0.5f)
			{
				return TRIGGER_L2_ID;
			}
			if (Input.GetAxis("R2") > 0.5f)
			{
				return TRIGGER_R2_ID;
			}
			return -1;
		}
	}

	/// <summary>
	/// Whether the stick is held past half way in the direction.
	/// </summary>
	public bool isDown(ControllerAnalogSticks stick)
	{
		switch (stick)
		{
			case ControllerAnalogSticks.LStickLeft: return Input.GetAxis("Horizontal") < -0.5f;
			case ControllerAnalogSticks.LStickRight: return Input.GetAxis("Horizontal") > 0.5f;
			case ControllerAnalogSticks.R_LEFT: return Input.GetAxis("RHorizontal") < -0.5f;
			case ControllerAnalogSticks.R_RIGHT: return Input.GetAxis("RHorizontal") > 0.5f;
		}
		return false;
	}

	/// <summary>
	/// The button or trigger of id; false, leaving both unchanged, for an unknown id.
	/// </summary>
	public bool ButtonID2Controller(int id, ref ControllerButtons button, ref ControllerAnalogTriggers trigger)
	{
		if (0 <= id && id < BUTTON_COUNT)
		{
			button = (ControllerButtons)(id + 1);
			trigger = ControllerAnalogTriggers.NONE;
			return true;
		}
		if (id == TRIGGER_L2_ID || id == TRIGGER_R2_ID)
		{
			button = ControllerButtons.NONE;
			trigger = id == TRIGGER_L2_ID ? ControllerAnalogTriggers.L2 : ControllerAnalogTriggers.R2;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The id of a button, or of a trigger when button is NONE; -1 for neither.
	/// </summary>
	public static int Controller2ButtonID(ControllerButtons button, ControllerAnalogTriggers trigger)
	{
		if (button != ControllerButtons.NONE)
		{
			return (int)button - 1;
		}
		switch (trigger)
		{
		case ControllerAnalogTriggers.L2: return TRIGGER_L2_ID;
		case ControllerAnalogTriggers.R2: return TRIGGER_R2_ID;
		default: return -1;
		}
	}

	/// <summary>
	/// The name shown for id, as "A" or "L2"; empty for an unknown id.
	/// </summary>
	public string ButtonID2SymbolString(int id)
	{
		ControllerButtons button = ControllerButtons.NONE;
		ControllerAnalogTriggers trigger = ControllerAnalogTriggers.NONE;
		if (!ButtonID2Controller(id, ref button, ref trigger))
		{
			return string.Empty;
		}
		return button != ControllerButtons.NONE ? button.ToString() : trigger.ToString();
	}
}
