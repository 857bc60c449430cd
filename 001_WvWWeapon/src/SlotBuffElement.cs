/// <summary>
/// One row of SlotBuffData.
/// </summary>
public class SlotBuffElement
{
	public int id;
	public string buff_info_text;
	/// <summary>Whether the buff adds up when several slots give it.</summary>
	public bool isOverlap;
	/// <summary>Whether the buff counts in the crystal case.</summary>
	public bool isReflectedCrystalCase;
}
