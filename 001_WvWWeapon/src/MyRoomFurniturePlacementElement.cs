/// <summary>
/// One row of MyRoomFurniturePlacementData.
/// </summary>
public class MyRoomFurniturePlacementElement
{
	public int id;
	public int room_size_id;
	/// <summary>MyRoom.FurnitureType of the slot.</summary>
	public byte type;
	public int placement_no;
	public UnityEngine.Vector3 camera_position;
	public float camera_rotate_x;
	public UnityEngine.Vector3 position;
	public float angle;
}
