/// <summary>
/// The guild guardian facilities; the list follows the result.
/// </summary>
public class GuildGuardianGetFacilityInfoResponse : ResponsePacket
{
	public ServerApiResult result;
	public FacilityData[] data = new FacilityData[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		// The list is read only when bytes remain after the result, so a reply holding just the
		// result leaves data as the empty array.
		if (!response.EndOfStream())
		{
			data = new FacilityData[response.ReadShortAsInt()];
			for (int i = 0; i < data.Length; i++)
			{
				data[i].facility_no = response.ReadInt();
				// The experience is 64-bit on the wire, unlike the 32-bit facility number.
				data[i].exp = response.ReadLongLong();
			}
		}
		return true;
	}
}
