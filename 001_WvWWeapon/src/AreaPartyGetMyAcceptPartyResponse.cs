/// <summary>
/// Fills a fresh PartyAcceptInfo with the amount, the level range, and the comment and password
/// strings. Three optional blocks follow: party number, reincarnation range and fighting-power
/// range. Each block is read only if data remains, and any absent block stays zero.
/// </summary>
public class AreaPartyGetMyAcceptPartyResponse : ResponsePacket
{
	public PartyAcceptInfo AcceptInfo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		AcceptInfo = default(PartyAcceptInfo);
		AcceptInfo.amount = response.ReadInt();
		AcceptInfo.minLv = response.ReadInt();
		AcceptInfo.maxLv = response.ReadInt();
		AcceptInfo.comment = response.ReadStdString(false);
		AcceptInfo.password = response.ReadStdString(false);
		if (!response.EndOfStream())
		{
			AcceptInfo.party_no = response.ReadLongLong();
		}
		if (!response.EndOfStream())
		{
			AcceptInfo.minReincarnation = response.ReadInt();
			AcceptInfo.maxReincarnation = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			AcceptInfo.min_fighting_power = response.ReadInt();
			AcceptInfo.max_fighting_power = response.ReadInt();
		}
		return true;
	}
}
