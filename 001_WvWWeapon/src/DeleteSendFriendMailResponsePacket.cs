/// <summary>
/// Reads the reply to deleting a sent friend mail, whose body is a single 4-byte integer cast to
/// ServerApiResult and exposed through Result.
/// </summary>
public class DeleteSendFriendMailResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	public DeleteSendFriendMailResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
