/// <summary>
/// Whether an account exists for the sign-in id asked about.
/// </summary>
public class UniqIdExistsResponse : ResponsePacket
{
	public bool isExist;

	public override bool ReadResponse(BinaryInputStream response)
	{
		isExist = response.ReadBool();
		return true;
	}
}
