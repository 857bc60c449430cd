/// <summary>
/// One test that an item passes or fails.
/// </summary>
public interface ItemFindRule
{
	bool IsOK( FullItemInfo item );
}
