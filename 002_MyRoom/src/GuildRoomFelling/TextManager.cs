/*
 * Supplies felling display strings from the string table in place of the mining text manager's.
 * The mightiness text also shows the level from the status manager passed in.
 */
using GuildRoomField;
using GuildRoomMining;

namespace GuildRoomFelling
{
	public class TextManager : GuildRoomMining.ITextManager
	{
		private IStatusManager m_status_manager;
		public TextManager(IStatusManager status_manager)
		{
			m_status_manager = status_manager;
		}

		public override string mightiness_info
		{
			get
			{
				// Builds the text on each get: the Equip string and the current level fill the
				// felling format.
				return string.Format(StringTable.GetStringTable(StringTable.TableData.FellMightinessInfo), StringTable.GetStringTable(StringTable.TableData.Equip), m_status_manager.level);
			}
		}

		public override string action_name
		{
			get
			{
				return StringTable.GetStringTable(StringTable.TableData.Fell);
			}
		}

		public override string guild_room_material_get_message
		{
			get
			{
				return StringTable.GetStringTable(StringTable.TableData.Wood);
			}
		}
	}
}
