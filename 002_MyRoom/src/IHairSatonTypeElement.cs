/// <summary>
/// One choice of a hair salon category (hair type, hair colour, face type, skin colour): the part
/// it sets, its price in money, and the ticket item (and how many) that can pay instead.
/// </summary>
public interface IHairSatonTypeElement
{
	int ID { get; }
	int Price { get; }
	int ItemNo { get; }
	int ItemCount { get; }
}
