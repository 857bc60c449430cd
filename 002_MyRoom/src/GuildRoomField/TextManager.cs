/*
 * Supplies the farm screen's display texts from the string table, filling in the level from the
 * status manager and seed names from the seed item data.
 */
using UnityEngine;

namespace GuildRoomField
{
	public class TextManager : ITextManager
	{
		private IStatusManager m_status_manager;
		public TextManager(IStatusManager status_manager)
		{
			m_status_manager = status_manager;
		}
		/// <summary>
		/// Formats the detail-info template with the mightiness label and the current level, so the
		/// text follows the status manager's kind and the controller's state.
		/// </summary>
		public override string mightiness_info { get { return string.Format(StringTable.GetStringTable(StringTable.TableData.GUILDROOM_FARM_DETAIL_INFO), StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_SETTING_MIGHTINESS), m_status_manager.level); } }

		public override string mightiness_name { get { return StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_SETTING_MIGHTINESS); } }

		public override string item_select_text { get { return StringTable.GetStringTable(StringTable.TableData.GUILDROOM_FARM_SELECT_SEED); } }

		public override string item_buy_title { get { return StringTable.GetStringTable(StringTable.TableData.GUILDROOM_BUY_SEED_TITLE); } }

		public override string item_detail { get { return StringTable.GetStringTable(StringTable.TableData.GUILDROOM_BUY_SEED_DETAIL); } }

		/// <summary>
		/// Returns an empty string when seed_id has no seed item entry, otherwise the finish
		/// message with that seed's name inserted.
		/// </summary>
		public override string GetItemCheckMessage(int seed_id)
		{
			string message = string.Empty;
			var item = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(seed_id);
			if (item != null)
			{
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILDROOM_FARM_DETAIL_FINISH), item.name);
			}
			return message;
		}

		/// <summary>
		/// Same lookup and empty fallback as GetItemCheckMessage, formatting the set-item template
		/// instead.
		/// </summary>
		public override string GetItemSetSuceesMessage(int seed_id)
		{
			string message = string.Empty;
			var item = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(seed_id);
			if (item != null)
			{
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILDROOM_FARM_SET_ITEM), item.name);
			}
			return message;
		}

		public override string item_set_filure_message { get { return StringTable.GetStringTable(StringTable.TableData.GUILDROOM_FARM_FAILURE); } }

		public override string not_item_message { get { return StringTable.GetStringTable(StringTable.TableData.PLEASE_CHECK_WEAPON_FRIENDS_PRESENT_BOX); } }

		public override string shortening_title { get { return StringTable.GetStringTable(StringTable.TableData.GUILDROOM_QUICK_FINISH); } }
	}
}
