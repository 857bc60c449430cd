/// <summary>
/// Reads a result code, then a presence flag. Only when the flag is true is info built from the
/// player, team and field numbers and a byte-sized changeable count.
/// </summary>
public class WorldOverInfoGetResponse : ResponsePacket
{
	public ServerApiResult result;

	public WvwSimpleCopyCharacterInfo? info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (response.ReadBool())
		{
			info = new WvwSimpleCopyCharacterInfo
			{
				player_no = response.ReadInt(),
				team_no = response.ReadInt(),
				field_no = response.ReadInt(),
				count_of_team_no_changeable = response.ReadByteAsInt()
			};
		}
		return true;
	}
}
