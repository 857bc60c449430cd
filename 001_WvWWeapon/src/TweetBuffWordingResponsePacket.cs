/// <summary>
/// Reads one string, with withZipped false, into wording when bytes remain; an empty response
/// leaves it null.
/// </summary>
public class TweetBuffWordingResponsePacket : ResponsePacket
{
	public string wording;

	public TweetBuffWordingResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		if (!response.EndOfStream())
		{
			wording = response.ReadStdString(withZipped: false);
		}
		return true;
	}
}
