/// <summary>
/// One row of WordNGChatData.
/// </summary>
public class WordNGChatElement
{
	public int id;
}
