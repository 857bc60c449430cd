/// <summary>
/// Pushed skill adjustments: a short count, then each skill item and its speed and size rates.
/// </summary>
public class SkillAdjustStatusResponse : ResponsePacket
{
	public SkillAdjustStatus[] infoS = new SkillAdjustStatus[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new SkillAdjustStatus[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].skillitem_no = response.ReadInt();
			infoS[i].attackSpeed = response.ReadJavaFloat();
			infoS[i].coolSpeed = response.ReadJavaFloat();
			infoS[i].castSpeed = response.ReadJavaFloat();
			infoS[i].chargeSpeed = response.ReadJavaFloat();
			infoS[i].rangeRate = response.ReadJavaFloat();
			infoS[i].collisionRate = response.ReadJavaFloat();
		}
		return true;
	}
}
