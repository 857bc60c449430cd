/// <summary>
/// The web page a shop NPC opens.
/// </summary>
public struct NPCUrlElement
{
	public int shopNo;
	public string url;
}
