/// <summary>
/// Analog triggers of a game pad, read as buttons by the pad config. NONE means no trigger.
/// </summary>
public enum ControllerAnalogTriggers
{
	NONE = 0,
	L2,
	R2,
}
