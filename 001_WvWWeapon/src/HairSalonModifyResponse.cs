/// <summary>
/// The result of changing the hair, skin and face.
/// </summary>
public class HairSalonModifyResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
