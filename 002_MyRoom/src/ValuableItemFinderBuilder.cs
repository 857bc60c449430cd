/// <summary>
/// Builds an ItemFinderOr with six rules, so an item counts as valuable when any of them accepts
/// it: rare 3 or more, build level 2 or more, arousal, element, monster type or slot.
/// </summary>
public class ValuableItemFinderBuilder : ItemFinderBuilder
{
	private ItemFinder m_item_finder;

	public void CreateInstance()
	{
		m_item_finder = new ItemFinderOr();
	}

	/// <summary>
	/// CreateInstance must run first; otherwise m_item_finder is null and this throws.
	/// </summary>
	public void AddItemFindRule()
	{
		m_item_finder.AddItemFindRule( new ItemFindRuleRare( 3 ) );

		m_item_finder.AddItemFindRule( new ItemFindRuleBuildLevel( 2 ) );

		m_item_finder.AddItemFindRule( new ItemFindRuleArousal() );

		m_item_finder.AddItemFindRule( new ItemFindRuleElement() );

		m_item_finder.AddItemFindRule( new ItemFindRuleMonsterType() );

		m_item_finder.AddItemFindRule( new ItemFindRuleSlot() );
	}

	public ItemFinder item_finder
	{
		get { return m_item_finder; }
	}
}
