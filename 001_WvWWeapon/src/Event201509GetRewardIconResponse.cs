/// <summary>
/// The 2015-09 event reward icon a character shows (0 for none).
/// </summary>
public class Event201509GetRewardIconResponse : ResponsePacket
{
	public ServerApiResult result;

	public int icon_no;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			icon_no = response.ReadInt();
		}
		return true;
	}
}
