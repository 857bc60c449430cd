/// <summary>
/// Builds a shop product consume request for a target character. The product is named either by
/// product_no or by game_product_id, depending on which constructor is used. All four fields are
/// always written, and the unused identifier goes out as 0.
/// </summary>
public class ShopProductConsumeRequest : RequestPacket {

	private int product_no;
	private int target_character_no;
	private bool at_offline;
	private int game_product_id;

    /// <summary>
    /// Names the product by product_no, and game_product_id is sent as 0.
    /// </summary>
    public ShopProductConsumeRequest(int product_no, int target_character_no, bool at_offline)	
    {
		this.product_no = product_no;
		this.target_character_no = target_character_no;
		this.at_offline = at_offline; 
		this.game_product_id = 0;
    }

    /// <summary>
    /// Names the product by game_product_id. The product_no argument is not stored, and 0 is sent
    /// in its place.
    /// </summary>
    public ShopProductConsumeRequest(int product_no, int target_character_no, bool at_offline, int game_product_id)	
    {
		this.product_no = 0;
		this.target_character_no = target_character_no;
		this.at_offline = at_offline; 
		this.game_product_id = game_product_id;
	}

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SHOP_PRODUCT_CONSUME;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
		request.WriteInt(product_no);
		request.WriteInt(target_character_no);
		request.WriteBool(at_offline);
		request.WriteInt(game_product_id);
    }
}
