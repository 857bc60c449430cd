/// <summary>
/// Runs the builder's CreateInstance and then AddItemFindRule, the order both need, and returns its
/// finder.
/// </summary>
public class ItemFinderDirector
{
    public ItemFinder Create(ItemFinderBuilder builder)
    {
        builder.CreateInstance();
        builder.AddItemFindRule();

        return builder.item_finder;
    }
}
