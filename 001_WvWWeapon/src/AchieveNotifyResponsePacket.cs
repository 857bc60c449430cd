/// <summary>
/// Pushed when the character clears an achievement.
/// </summary>
public class AchieveNotifyResponsePacket : ResponsePacket
{
	public int achive_no;

	public override bool ReadResponse(BinaryInputStream response)
	{
		achive_no = response.ReadInt();
		return true;
	}
}
