/// <summary>
/// The constructor presets GAMEAPIRESULT_FAIL, so Result reports failure until ReadResponse
/// replaces it with the int read from the stream.
/// </summary>
public class DeleteChrResurrectionResponse : ResponsePacket
{
	private ServerApiResult result;

	public DeleteChrResurrectionResponse()
	{
		this.result = ServerApiResult.GAMEAPIRESULT_FAIL;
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
