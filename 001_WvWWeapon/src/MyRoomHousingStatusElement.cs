/// <summary>
/// One row of MyRoomHousingStatusData.
/// </summary>
public class MyRoomHousingStatusElement
{
	public int id;
}
