/*
 * Builds a simple command window in a fixed order: the window first, then its command lists, then
 * the three button actions. The builder's setters must come after CreateWindow, since they work on
 * the window it made.
 */
namespace WvWMenu {
public class SimpleCommandWindowDirector {
	public SimpleCommandWindowDirector ()
	{}

	public SimpleCommandWindow Create (ISimpleCommandWindowBuilder builder)
	{
		builder.CreateWindow ();

		builder.SetCommands ();
		builder.SetForceStatusButtonCommand ();
		builder.SetOccupationButtonCommand ();
		builder.SetCloseButtonCommand ();

		return builder.GetWindow ();
	}
}
}
