/*
 * Holds the chosen shortening item, its bag and garage uids and amounts, and the amount to use.
 * shortage_amount has only a getter.
 */
namespace GuildRoomField
{
	public interface ISelectShorteningItemManager
	{
		int item_id { get; set; }
		long uid_bag { get; set; }
		long uid_garage { get; set; }
		int amount_bag { get; set; }
		int amount_garage { get; set; }
		int shortage_amount { get; }
		int use_amount { get; set; }
	}
}
