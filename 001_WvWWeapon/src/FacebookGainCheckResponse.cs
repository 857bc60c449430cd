/// <summary>
/// Reads two flags; ios_review is read only if data remains, and otherwise it keeps its default of
/// true.
/// </summary>
public class FacebookGainCheckResponse : ResponsePacket
{
	public bool facebook;

	public bool google_review;

	public bool ios_review = true;

	public override bool ReadResponse(BinaryInputStream response)
	{
		facebook = response.ReadBool();
		google_review = response.ReadBool();
		if (!response.EndOfStream())
		{
			ios_review = response.ReadBool();
		}
		return true;
	}
}
