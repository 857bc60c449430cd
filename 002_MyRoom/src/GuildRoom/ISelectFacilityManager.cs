/*
 * Holds the selected Facility together with the frame index it goes with.
 */
namespace GuildRoom
{
	public interface ISelectFacilityManager
	{
		Facility select_facility { get; set; }
		int frame_index { get; set; }
	}
}
