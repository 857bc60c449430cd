/// <summary>
/// プレハブのパス.
/// </summary>
public static class Bundles
{
	public static class UI
	{
		/// <summary>防衛戦ロビーの部屋のバー.</summary>
		public static class DefenseRoomBar
		{
			/// <summary>
			/// Path constant for the defense lobby room bar prefab.
			/// </summary>
			public const string PrefabPath = "Prefab/GUI/Waiting/DefenseRoomBar";
		}
	}
}
