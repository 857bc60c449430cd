/*
 * Builds a force status window by calling the builder's steps in a fixed order, then returns the
 * built window. CreateWindow comes first because every later step acts on the window it makes.
 */
using UnityEngine;

namespace WvWMenu
{
	public class ForceStatusWindowDirector
	{
		public ForceStatusWindow Create(IForceStatusWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetForcePoint();
			builder.SetOccupationButtonCommand();
			builder.SetSimpleCommandButtonCommand();
			builder.SetRecentLogButtonCommand();
			builder.SetRankInfoButtonCommand();
			builder.SetCloseButtonCommand();
			return builder.GetWindow();
		}
	}
}
