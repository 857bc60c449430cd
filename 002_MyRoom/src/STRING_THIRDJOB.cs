/// <summary>
/// Rows of the third job change's wording sheet (STRING_CATEGORY.THIRDJOB).
/// </summary>
public enum STRING_THIRDJOB : uint
{
	/// <summary>The job experience held: {0} the amount.</summary>
	MASTER_HAVE_JEXP = 1,
}
