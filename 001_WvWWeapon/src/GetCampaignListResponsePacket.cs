/*
 * Builds a fresh CampaignInfo list from a 16-bit count followed by, per entry, an int campaign
 * number and a bool applied flag; the list is null until ReadResponse runs.
 */
using System.Collections.Generic;

public class GetCampaignListResponsePacket : ResponsePacket
{
	private List<CampaignInfo> campaignInfoList;

	public List<CampaignInfo> CampaignInfoList => campaignInfoList;

	public GetCampaignListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		campaignInfoList = new List<CampaignInfo>();
		short count = response.ReadShort();
		for (int i = 0; i < count; i++)
		{
			int campaignNo = response.ReadInt();
			bool isApplied = response.ReadBool();
			campaignInfoList.Add(new CampaignInfo(campaignNo, isApplied));
		}
		return true;
	}
}
