/// <summary>
/// Reads two ints from the response, remaining count first and then max count, and always returns
/// true.
/// </summary>
public class DungeonEnemyRest : ResponsePacket {

	public int remainingCount;

	public int maxCount;

	public override bool ReadResponse(BinaryInputStream response) {
		remainingCount = response.ReadInt();
		maxCount = response.ReadInt();
		return true;
	}
}
