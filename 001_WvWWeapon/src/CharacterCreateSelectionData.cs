/// <summary>
/// The shape choices offered when a character is made: head, tail, horizontal and vertical ids.
/// </summary>
public class CharacterCreateSelectionData
{
	public int[] headID = new int[0];
	public int[] tailID = new int[0];
	public int[] horiID = new int[0];
	public int[] vertID = new int[0];

	public static CharacterCreateSelectionData Instance()
	{
		return GlobalResources.GLOBAL_RESOURCES.charCreateSelDat;
	}

	public void SetDatas(int[] headID, int[] tailID, int[] horiID, int[] vertID)
	{
		this.headID = headID;
		this.tailID = tailID;
		this.horiID = horiID;
		this.vertID = vertID;
	}
}
