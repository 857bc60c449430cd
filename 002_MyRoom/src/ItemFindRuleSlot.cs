/// <summary>
/// Accepts an item when extend_item_noS holds at least one positive entry; a null or empty array
/// fails, as does one whose entries are all zero or less.
/// </summary>
public class ItemFindRuleSlot : ItemFindRule
{
	public ItemFindRuleSlot()
	{
	}

	public bool IsOK( FullItemInfo item )
	{
		if( item.extend_item_noS == null ) return false;

		var extend_item_noS = item.extend_item_noS;

		for( int i = 0; i < extend_item_noS.Length; ++i )
		{
			var extend_item_no = extend_item_noS[ i ];

			if( extend_item_no > 0 ) return true;
		}

		return false;
	}
}
