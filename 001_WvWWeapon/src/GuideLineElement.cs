/// <summary>
/// One row of GuideLineData.
/// </summary>
public class GuideLineElement
{
	public int guideID;
	public int targetInfo;
	public int conditionIdList;
	public int conditionType;
	public int via_transport;
	public string missionDescText;
	public int lineColor;
	public string skipTriggerId;
	public int showFieldsNo;
	public string makerEffectName;
	public int quest_kind;
	public int targetMob1;
	public int targetMob2;
	public int targetMob3;
	public int targetItem1;
	public int targetItem2;
	public int targetItem3;
}
