/*
 * Holds the FrameSituation currently selected for field actions.
 */
namespace GuildRoomField
{
	public interface ISelectFrameManager
	{
		FrameSituation situation { get; set; }
	}
}
