/// <summary>
/// Reads four ints in a fixed order: stamina, its maximum, the item use count and its maximum.
/// </summary>
public class DefenseStatusGetResponse : ResponsePacket
{
	public int stamina;

	public int stamina_max;

	public int item_use_count;

	public int item_use_count_max;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.stamina = response.ReadInt();
		this.stamina_max = response.ReadInt();
		this.item_use_count = response.ReadInt();
		this.item_use_count_max = response.ReadInt();
		return true;
	}
}
