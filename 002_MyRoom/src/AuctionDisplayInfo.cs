/// <summary>
/// One street stall (auction) listing as the server lists it.
/// </summary>
public class AuctionDisplayInfo
{
	public AuctionDisplayNo display_no;

	/// <summary>Character number of the seller.</summary>
	public int owner_no;

	public int item_no;

	/// <summary>0 for a stackable item, else the unique id of the listed item.</summary>
	public long item_uid;

	public int build_count;

	public int uneven_type;

	public int first_item_count;

	public int current_item_count;

	public int unitprice;

	public int rest_hour;

	public bool has_password;

	/// <summary>The password, sent only on the seller's own listings (empty otherwise).</summary>
	public string password_option;

	public bool premium_flg;

	public bool premium_buyer_flg;
}
