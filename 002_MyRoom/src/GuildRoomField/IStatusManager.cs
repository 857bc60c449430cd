/*
 * Holds the facility id and kind, with level readable but not settable.
 */
namespace GuildRoomField
{
	public interface IStatusManager
	{
		int facility_id { get; set; }
		int kind { get; set; }
		int level { get; }
	}
}
