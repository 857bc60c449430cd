/// <summary>
/// Reads six ints in fixed order: experience, job-experience and drop percentages for a full party,
/// then the same three for the link buff.
/// </summary>
public class PartyGetBonusInfoResponse : ResponsePacket
{
	public int fullPartyExpPercentage;

	public int fullPartyJobExpPercentage;

	public int fullPartyDropPercentage;

	public int linkBuffExpPercentage;

	public int linkBuffJobExpPercentage;

	public int linkBuffDropPercentage;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// These reads must follow the server's field order; swapping two lines swaps the values
		// they land in.
		fullPartyExpPercentage		= response.ReadInt();
		fullPartyJobExpPercentage	= response.ReadInt();
		fullPartyDropPercentage		= response.ReadInt();
		linkBuffExpPercentage		= response.ReadInt();
		linkBuffJobExpPercentage	= response.ReadInt();
		linkBuffDropPercentage		= response.ReadInt();

		return true;
	}
}
