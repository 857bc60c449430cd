/// <summary>
/// Where the character is entered: the sport and the team, both 0 when not entered.
/// </summary>
public class SportGetEntryInfoResponse : ResponsePacket
{
	public int SportNo;

	public int TeamNo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		SportNo = response.ReadInt();
		TeamNo = response.ReadInt();
		return true;
	}
}
