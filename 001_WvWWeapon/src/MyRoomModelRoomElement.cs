/// <summary>
/// One row of MyRoomModelRoomData.
/// </summary>
public class MyRoomModelRoomElement
{
	public int id;
}
