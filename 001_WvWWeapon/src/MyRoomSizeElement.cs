/// <summary>
/// One row of MyRoomSizeData.
/// </summary>
public class MyRoomSizeElement
{
	public int id;
	public float grid_count_x;
	public float grid_count_y;
	public int grid_size;
	public int first_grid_position;
}
