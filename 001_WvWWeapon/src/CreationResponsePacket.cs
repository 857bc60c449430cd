/// <summary>
/// The result of making an item: the result code, the recipe, the item made, how many and
/// whether it went to the garage.
/// </summary>
public class CreationResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public int recipe_no;

	public int item_no;

	public int amount;

	public bool created_in_garage;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			recipe_no = response.ReadInt();
			item_no = response.ReadInt();
			amount = response.ReadShortAsInt();
			created_in_garage = response.ReadBool();
		}
		return true;
	}
}
