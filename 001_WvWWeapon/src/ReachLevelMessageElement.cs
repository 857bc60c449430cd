/// <summary>
/// One row of ReachLevelMessageData.
/// </summary>
public class ReachLevelMessageElement
{
	public int id;
}
