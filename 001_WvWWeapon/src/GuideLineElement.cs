/// <summary>
/// One row of GuideLineData.
/// </summary>
public class GuideLineElement
{
	/// <summary>
	/// What a guide line points at.
	/// </summary>
	public enum TargetType
	{
		FieldNo = 0,
		NPC,
		NPCType,
		PortalId,
		Pos,
		Quest,
		npcshopid,
		fixTarget,
		gotoHome,
		AUTO_GUIDE,
		AUTO_GUIDE_RELEASE,
		BUTTON_FOCUS,
		INFORM_TEXT,
		MAIN_MENU,
		MENU_FOCUS,
		SHOP_MENU,
		SUB_MENU,
	}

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
