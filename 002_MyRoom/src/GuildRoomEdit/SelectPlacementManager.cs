namespace GuildRoomEdit
{
	/// <summary>
	/// Tracks the chosen layout slot number; it starts at 1 and the setter accepts any value
	/// unchecked.
	/// </summary>
	public class SelectPlacementManager : ISelectPlacementManager
	{
		/// <summary>
		/// 選択中の設置no
		/// </summary>
		private int m_placement_no = 1;
		/// <summary>
		/// 選択中の設置no
		/// </summary>
		public int placement_no { get { return m_placement_no; } set { m_placement_no = value; } }
	}
}
