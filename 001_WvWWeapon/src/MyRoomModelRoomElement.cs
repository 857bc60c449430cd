using System;

/// <summary>
/// One row of MyRoomModelRoomData.
/// </summary>
public class MyRoomModelRoomElement
{
	public int id;
	/// <summary>The map of the model room.</summary>
	public int field_no;
	/// <summary>The AC shop product that sells the room's furniture as a set.</summary>
	public int ac_shop_product_id;
	public DateTime? start_date;
	public DateTime? end_date;
}
