/*
 * Supplies the default ceiling, wall and floor pattern ids. Each starts from a built-in value,
 * which is replaced by the matching constant-data entry when that entry's first value parses as an
 * integer. The three lookups are independent, so a missing or bad entry keeps only its own
 * default.
 */
using UnityEngine;

namespace MyRoomEdit
{
	public class DefaultPatternManager : GuildRoomEdit.IDefaultPatternManager {
		private int m_ceiling = 100011;
		private int m_wall = 200011;
		private int m_floor = 300011;
		public DefaultPatternManager()
		{
			ConstElement element = null;
			int parsed;
			element = GlobalResources.GLOBAL_RESOURCES.constData.Find("MYROOM_DEFAULT_CEILING");
			// An absent entry or an empty first value skips parsing entirely.
			if (null != element && !string.IsNullOrEmpty(element.value[0]))
			{
				// Only a successful parse replaces the default.
				if (int.TryParse(element.value[0], out parsed)) m_ceiling = parsed;
			}
			element = GlobalResources.GLOBAL_RESOURCES.constData.Find("MYROOM_DEFAULT_WALL");
			if (null != element && !string.IsNullOrEmpty(element.value[0]))
			{
				if (int.TryParse(element.value[0], out parsed)) m_wall = parsed;
			}
			element = GlobalResources.GLOBAL_RESOURCES.constData.Find("MYROOM_DEFAULT_FLOOR");
			if (null != element && !string.IsNullOrEmpty(element.value[0]))
			{
				if (int.TryParse(element.value[0], out parsed)) m_floor = parsed;
			}
		}
		public int ceiling
		{
			get{return m_ceiling;}
		}
		public int wall
		{
			get{return m_wall;}
		}
		public int floor
		{
			get{return m_floor;}
		}
	}
}
