/*
 * Exposes the field's frame situations as a read-only array.
 */
namespace GuildRoomField
{
	public interface IFrameManager
	{
		FrameSituation[] situations { get; }
	}
}
