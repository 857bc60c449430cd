/// <summary>
/// A sheet of the wording whose rows are numbered: a row's key is the sheet's name followed by
/// its number (StringTable.Get).
/// </summary>
public enum STRING_CATEGORY
{
	COMMON,
	THIRDJOB,
}
