/// <summary>
/// A message on the guild board.
/// </summary>
public struct GuildMessageElement
{
	public int charactor_no;
	public string name;
	public string message;
	public System.DateTime update_date;
}
