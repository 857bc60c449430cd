/// <summary>
/// One row of SlotBuffData.
/// </summary>
public class SlotBuffElement
{
	public int id;
	public string buff_info_text;
}
