/*
 * Supplies the item ids of the default ceiling, wall and floor patterns. The constructor starts
 * from built-in ids. It replaces each one with the first value of its entry in the global constant
 * data when that value parses as an integer.
 */
namespace GuildRoomEdit
{
	public class DefaultPatternManager : IDefaultPatternManager
	{
		/// <summary>
		/// These built-in values stay in use when the configuration has no matching entry or its
		/// value is empty or not a number.
		/// </summary>
		private int m_ceiling = 100011;

		private int m_wall = 200011;

		private int m_floor = 300011;

		public int ceiling => m_ceiling;

		public int wall => m_wall;

		public int floor => m_floor;

		public DefaultPatternManager()
		{
			int parsed;
			ConstElement constElement = FindConstElement(GlobalResources.GLOBAL_RESOURCES.constData, Module.gxm<string>(2785769197u));
			if (constElement != null && !IsEmpty(constElement.value[0]))
			{
				// For example, a value of "100012" sets the ceiling id to 100012, while a
				// non-numeric value leaves it at 100011.
				if (int.TryParse(constElement.value[0], out parsed)) m_ceiling = parsed;
			}
			constElement = FindConstElement(GlobalResources.GLOBAL_RESOURCES.constData, Module.gxn<string>(1099326339u));
			if (constElement != null && !IsEmpty(constElement.value[0]))
			{
				if (int.TryParse(constElement.value[0], out parsed)) m_wall = parsed;
			}
			constElement = FindConstElement(GlobalResources.GLOBAL_RESOURCES.constData, Module.gxn<string>(2000685934u));
			if (constElement != null && !IsEmpty(constElement.value[0]))
			{
				if (int.TryParse(constElement.value[0], out parsed)) m_floor = parsed;
			}
		}

		internal static ConstElement FindConstElement(ConstData data, string key)
		{
			return data.Find(key);
		}

		internal static bool IsEmpty(string value)
		{
			return string.IsNullOrEmpty(value);
		}
	}
}
