/*
 * Holds the facility id and kind set by its owner and reads the level for that kind from the farm
 * controller's section info.
 */
namespace GuildRoomField
{
	public class StatusManager : IStatusManager
	{
		private int m_facility_id;
		private int m_kind;
		public StatusManager()
		{
		}

		public int facility_id { get { return m_facility_id; } set { m_facility_id = value; } }
		public int kind { get { return m_kind; } set { m_kind = value; } }

		/// <summary>
		/// Falls back to 1 when no farm controller instance exists.
		/// </summary>
		public int level
		{
			get
			{
				GuildRoomFarmController controller = GuildRoomFarmController.instance;
				if (controller != null)
				{
					GuildRoomSectionInfo info = controller.section_info;
					return info.GetLevel(m_kind);
				}
				return 1;
			}
		}
	}
}
