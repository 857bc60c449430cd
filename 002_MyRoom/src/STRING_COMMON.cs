/// <summary>
/// Rows of the common wording sheet (STRING_CATEGORY.COMMON).
/// </summary>
public enum STRING_COMMON : uint
{
	/// <summary>An item and its amount: {0} the name, {1} the amount.</summary>
	ITEM_AMOUNT = 1,
}
