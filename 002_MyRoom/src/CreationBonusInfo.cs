using System;

/// <summary>
/// A crafting recipe under a creation bonus and the time the bonus has left.
/// </summary>
public class CreationBonusInfo
{
	public int recipe_no;

	public TimeSpan rest_time;
}
