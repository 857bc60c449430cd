/*
 * Reuses the mining UI client, swapping in felling text and using kind 3 after base Awake runs.
 */
using GuildRoomField;
using GuildRoomMining;

namespace GuildRoomFelling
{
	public class UIClient : GuildRoomMining.UIClient
	{
		protected override void Awake()
		{
			base.Awake();

			{
				text_manager = new TextManager(status_manager);
			}

			{
				status_manager.kind = 3;
				frame_manager = new GuildRoomField.FrameManager(3);
			}
		}
	}
}
