/// <summary>
/// One row of FurniturePlacementData.
/// </summary>
public class FurniturePlacementElement
{
	public int id;
	public int camera_position;
	public int position;
	public float camera_rotate_x;
}
