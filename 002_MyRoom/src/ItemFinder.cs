/// <summary>
/// Picks the items that its rules accept.
/// </summary>
public interface ItemFinder
{
	void AddItemFindRule( ItemFindRule item_find_rule );

	FullItemInfo[] FindItems( FullItemInfo[] items );
}
