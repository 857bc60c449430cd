/// <summary>
/// One row of HairSalonSkinColorListData: a skin colour the salon offers, the quest that unlocks it (0: none),
/// its price and the ticket item that pays instead.
/// </summary>
public class HairSalonSkinColorListElement : IHairSatonTypeElement
{
	public int id;
	public int clear_quest;
	public int price;
	public int item_no;
	public int item_count;

	/// <summary>The skin colour the salon sets: the id in the character parts list.</summary>
	public int ID { get { return id; } }
	public int Price { get { return price; } }
	public int ItemNo { get { return item_no; } }
	public int ItemCount { get { return item_count; } }
}
