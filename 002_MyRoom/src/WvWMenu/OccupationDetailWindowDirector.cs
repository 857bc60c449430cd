/*
 * Builds an occupation detail window by running the builder's steps in order, creating the window
 * first.
 */
namespace WvWMenu
{
	public class OccupationDetailWindowDirector
	{
		public OccupationDetailWindow Create(IOccupationDetailWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetRescueCommandManager();
			builder.SetFieldInfo();
			builder.SetCloseButtonCommand();
			return builder.GetWindow();
		}
	}
}
