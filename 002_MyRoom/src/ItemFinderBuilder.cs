/// <summary>
/// Makes an item finder in the steps ItemFinderDirector calls.
/// </summary>
public interface ItemFinderBuilder
{
	void CreateInstance();

	void AddItemFindRule();

	ItemFinder item_finder { get; }
}
