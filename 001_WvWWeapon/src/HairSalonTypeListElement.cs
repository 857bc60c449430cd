/// <summary>
/// One row of HairSalonTypeListData: a hair type the salon offers, the quest that unlocks it (0: none),
/// its price and the ticket item that pays instead.
/// </summary>
public class HairSalonTypeListElement : IHairSatonTypeElement
{
	public int id;
	public int hair_type_id;
	public int clear_quest;
	public int price;
	public int item_no;
	public int item_count;

	/// <summary>The hair type the salon sets: the id in the character parts list.</summary>
	public int ID { get { return hair_type_id; } }
	public int Price { get { return price; } }
	public int ItemNo { get { return item_no; } }
	public int ItemCount { get { return item_count; } }
}
