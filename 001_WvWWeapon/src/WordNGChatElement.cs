/// <summary>
/// A word that chat and mail may not show.
/// </summary>
public class WordNGChatElement
{
	public string NGWord;
}
