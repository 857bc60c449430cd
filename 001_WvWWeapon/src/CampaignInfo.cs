/// <summary>
/// Immutable pair of a campaign number and whether it is applied.
/// </summary>
public struct CampaignInfo
{
	public readonly int CampaignNo;

	public readonly bool IsApplied;

	public CampaignInfo(int campaignNo, bool isApplied)
	{
		CampaignNo = campaignNo;
		IsApplied = isApplied;
	}
}
