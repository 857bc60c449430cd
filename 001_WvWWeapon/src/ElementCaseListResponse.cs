/// <summary>
/// Hands parsing to InventoryListResponsePacket.Read, which fills capacity and dataS; its return
/// value is passed back. This method does not set result.
/// </summary>
public class ElementCaseListResponse : ResponsePacket
{
	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];

	public int capacity;

	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		return InventoryListResponsePacket.Read(out this.capacity, out this.dataS, response);
	}
}
