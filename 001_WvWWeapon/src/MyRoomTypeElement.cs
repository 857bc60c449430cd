/// <summary>
/// One row of MyRoomTypeData.
/// </summary>
public class MyRoomTypeElement
{
	public int myroom_type_id;
	public string type_name;
	public int cost_level;
	public int cost_money;
}
