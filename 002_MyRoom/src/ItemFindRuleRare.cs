/// <summary>
/// Looks up the item's master entry by item_no and accepts it when that entry's rare is at least
/// the boundary, 3 by default; items missing from itemData fail.
/// </summary>
public class ItemFindRuleRare : ItemFindRule
{
	private byte m_rare_boundary = 3;

	public ItemFindRuleRare()
	{
	}

	public ItemFindRuleRare( byte rare_boundary )
	{
		m_rare_boundary = rare_boundary;
	}

	public bool IsOK( FullItemInfo item )
	{
		var item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.item_no );

		return item_element != null && item_element.rare >= m_rare_boundary;
	}

	public byte rare_boundary
	{
		set{ m_rare_boundary = value; }
	}
}
