/// <summary>
/// Directions of a game pad's analog sticks, read as held buttons: the left stick on the axis
/// "Horizontal", the right stick on the axis "RHorizontal".
/// </summary>
public enum ControllerAnalogSticks
{
	LStickLeft,
	LStickRight,
	R_LEFT,
	R_RIGHT,
}
