/// <summary>
/// GetSkillBoostInfoレスポンス
/// </summary>
public class SkillBoostListResponsePacket : ResponsePacket
{
	public SkillBoostInfo[] SkillBoostArray = new SkillBoostInfo[0];

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse(BinaryInputStream response)
	{
		// Reads an int count and sizes the array from it; each entry is a skill item number, a
		// time and a byte-backed cooldown flag.
		int size = response.ReadInt();
		SkillBoostArray = new SkillBoostInfo[size];
		for (int i = 0; i < size; i++)
		{
			SkillBoostArray[i].skill_item_no = response.ReadInt();
			SkillBoostArray[i].time = response.ReadInt();
			SkillBoostArray[i].is_cooldown = response.ReadByteAsBool();
		}
		return true;
	}
}
