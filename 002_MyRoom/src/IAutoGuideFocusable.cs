/// <summary>
/// A window or button that the auto-guide can point the player at.
/// </summary>
public interface IAutoGuideFocusable
{
	void SetAutoGuideFocus(object parameter);
}
