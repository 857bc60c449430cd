/// <summary>
/// A gacha entry whose strings default to empty, not null, until read.
/// </summary>
public class PaidShopGameGachaElement
{
	public int id;

	public string description = string.Empty;

	public string iconImage = string.Empty;

	public string ribbonImage = string.Empty;

	public string detailImage = string.Empty;

	public string probabilityUrl = string.Empty;
}
