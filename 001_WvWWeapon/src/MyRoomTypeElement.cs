/// <summary>
/// One row of MyRoomTypeData.
/// </summary>
public class MyRoomTypeElement
{
	public int myroom_type_id;
	public string type_name;
	public int cost_level;
	public int cost_money;
	public string description;
	public int room_size_id;
	/// <summary>The map of the room when visited.</summary>
	public int field_id;
	/// <summary>The map of the room while its owner edits the layout.</summary>
	public int edit_field_id;
}
