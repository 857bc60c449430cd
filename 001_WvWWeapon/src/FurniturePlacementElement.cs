/// <summary>
/// One row of FurniturePlacementData.
/// </summary>
public class FurniturePlacementElement
{
	public int id;
	/// <summary>FurnitureData.PlacementCategory of the slot.</summary>
	public byte category;
	public int placement_no;
	public UnityEngine.Vector3 camera_position;
	public float camera_rotate_x;
	public UnityEngine.Vector3 position;
	public float angle;
}
