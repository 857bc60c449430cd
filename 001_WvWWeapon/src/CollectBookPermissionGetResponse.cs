/// <summary>
/// Reads a result code, then a byte mapped onto AccessPermission: 0 is public, 1 is friend-only and
/// 2 is private.
/// </summary>
public class CollectBookPermissionGetResponse : ResponsePacket
{
	public enum AccessPermission
	{
		ACCESS_PUBLIC,
		ACCESS_FRIENDONLY,
		ACCESS_PRIVATE
	}

	public ServerApiResult result;

	public AccessPermission info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		info = (AccessPermission)response.ReadByteAsInt();
		return true;
	}
}
