/// <summary>
/// One row of MyRoomFurniturePlacementData.
/// </summary>
public class MyRoomFurniturePlacementElement
{
	public int id;
	public int camera_position;
	public int position;
	public float camera_rotate_x;
}
