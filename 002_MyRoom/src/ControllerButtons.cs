/// <summary>
/// Digital buttons of a game pad, as a pad-config dialog reads a press and hands it on to the
/// option windows. NONE means no button.
/// </summary>
public enum ControllerButtons
{
	NONE = 0,
	A,
	B,
	X,
	Y,
	L1,
	R1,
	L3,
	R3,
	SELECT,
	START,
}
