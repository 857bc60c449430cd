/// <summary>
/// The result of a random-status product and, on success, the statuses it rolled: a short count,
/// then each status type and value.
/// </summary>
public class ShopRandomStatusProductGainResponse : ResponsePacket
{
	public ServerApiResult result;

	public InventoryListResponsePacket.AdditionalStatus_New[] additional_status = new InventoryListResponsePacket.AdditionalStatus_New[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			additional_status = new InventoryListResponsePacket.AdditionalStatus_New[response.ReadShortAsInt()];
			for (int i = 0; i < additional_status.Length; i++)
			{
				additional_status[i].status_type = (InventoryListResponsePacket.RandomStatusType)response.ReadInt();
				additional_status[i].status_value = response.ReadInt();
			}
		}
		return true;
	}
}
