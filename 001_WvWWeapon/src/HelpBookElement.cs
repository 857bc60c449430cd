/// <summary>
/// One row of HelpBookData.
/// </summary>
public class HelpBookElement
{
	public byte helpNo;
	public string url;
	public bool isPriorityURL;
	public string contentText;
	public string helpItemName;
	public bool released;
}
