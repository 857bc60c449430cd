/// <summary>
/// One row of CampaignData.
/// </summary>
public class CampaignElement
{
	public int id;
	public string name;
	public string endTutorialCleardDate;
	public string startTutorialCleardDate;
	public string url;
	public string description;
	public string startDate;
	public string endDate;
}
