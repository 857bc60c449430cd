/// <summary>
/// One row of CustomNPCData.
/// </summary>
public class CustomNPCElement
{
	public int id;
	public int avatar_display;
}
