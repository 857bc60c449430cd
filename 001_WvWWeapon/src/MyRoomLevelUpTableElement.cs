/// <summary>
/// One row of MyRoomLevelUpTableData.
/// </summary>
public class MyRoomLevelUpTableElement
{
	public int id;
}
