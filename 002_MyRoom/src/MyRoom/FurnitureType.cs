namespace MyRoom
{
	/// <summary>
	/// The kind of a room slot, as MyRoomFurniturePlacementData stores it (the bits of
	/// FurnitureData.PlacementCategory).
	/// </summary>
	public enum FurnitureType
	{
		CEILING = 1,
		WALL = 2,
	}
}
