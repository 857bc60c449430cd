/*
 * Holds the furniture category the player has selected, as an int.
 */
namespace GuildRoom
{
	public interface ISelectCategoryManager
	{
		int furniture_category { get; set; }
	}
}
