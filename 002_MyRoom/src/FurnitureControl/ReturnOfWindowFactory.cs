namespace FurnitureControl
{
	/// <summary>
	/// ボタンで戻る先の WindowFactory のウインドウ番号.
	/// </summary>
	public static class ReturnOfWindowFactory
	{
		public enum WindowIndex
		{
			/// <summary>家具の編集ウインドウ.</summary>
			kGuildRoomFurniture = 0,
			/// <summary>台座に置く家具の選択ウインドウ.</summary>
			kGuildRoomFurniturePlacement = 5,
		}
	}
}
