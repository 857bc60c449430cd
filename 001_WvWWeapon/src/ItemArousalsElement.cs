/// <summary>
/// One row of ItemArousalsData.
/// </summary>
public class ItemArousalsElement
{
	public int id;
	/// <summary>The arousal stone or orb item the row describes.</summary>
	public int item_no;
	/// <summary>How far the stone raises the arousal level limit.</summary>
	public int rank;
	/// <summary>StatusUpDefsData row of the status the orb raises.</summary>
	public int type;
}
