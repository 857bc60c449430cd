/*
 * Holds the placement number selected, the key that ceiling and wall calls use.
 */
namespace GuildRoomEdit
{
	public interface ISelectPlacementManager
	{
		int placement_no { get; set; }
	}
}
