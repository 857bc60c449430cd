/// <summary>
/// Requests the full list of one inventory type; the type goes out as a byte and not_clear as a
/// bool.
/// </summary>
public class InventoryFullListRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTORYLIST_FULL;
		}
	}

	public InventoryFullListRequestPacket(InventoryType type, bool not_clear)
	{
		this.type = type;
		this.not_clear = not_clear;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)this.type);
		request.WriteBool(this.not_clear);
	}

	/// <summary>
	/// The same fields as command arguments, for the inventory_total command.
	/// </summary>
	public string[] GetParams()
	{
		// bool.ToString gives "True" or "False", so the second argument is that text, not 0 or 1;
		// the type is its byte value in decimal.
		return new string[] { ((byte)this.type).ToString(), this.not_clear.ToString() };
	}

	private InventoryType type;

	private bool not_clear;
}
