/// <summary>
/// A blacklisted character.
/// </summary>
public struct BlackListElement
{
	public int charactor_no;
	public string name;
	public short? level;
	public byte? job_no;
}
