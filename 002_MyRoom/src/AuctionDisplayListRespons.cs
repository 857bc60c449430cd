/// <summary>
/// Reply to AuctionDisplayListRequest: a count-prefixed list of listings (each with its seller), then how many are left
/// after this page (0 on the last page).
/// </summary>
public class AuctionDisplayListRespons : ResponsePacket
{
	public AuctionDisplayInfo[] output_display = new AuctionDisplayInfo[0];

	public int rest;

	public override bool ReadResponse(BinaryInputStream response)
	{
		output_display = new AuctionDisplayInfo[response.ReadInt()];
		for (int i = 0; i < output_display.Length; i++)
		{
			var info = new AuctionDisplayInfo();
			info.display_no = (AuctionDisplayNo)response.ReadLongLong();
			info.owner_no = response.ReadInt();
			info.item_no = response.ReadInt();
			info.item_uid = response.ReadLongLong();
			info.build_count = response.ReadInt();
			info.uneven_type = response.ReadInt();
			info.first_item_count = response.ReadInt();
			info.current_item_count = response.ReadInt();
			info.unitprice = response.ReadInt();
			info.rest_hour = response.ReadInt();
			info.has_password = response.ReadBool();
			info.premium_flg = response.ReadBool();
			info.premium_buyer_flg = response.ReadBool();
			info.password_option = response.ReadStdString();
			output_display[i] = info;
		}
		rest = response.ReadInt();
		return true;
	}
}
