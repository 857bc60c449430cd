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

	/// <summary>
	/// What finishes a guide line: accepting, advancing or clearing one of its quests, clearing an
	/// achievement; the auto-guide also knows a first acceptance and field and dungeon lines.
	/// </summary>
	public enum ConditionType
	{
		None = 0,
		QUEST_ACCEPT,
		QUEST_UPDATE,
		QUEST_CLEAR,
		ACHIEVEMENT_CLEAR,
		FirstAccept,
		DFMORE,
		DG,
	}

	public int guideID;
	public TargetInfo targetInfo = new TargetInfo();

	/// <summary>
	/// What the line leads to: its kind, the id (NPC, field, portal, shop), the NPC type and a
	/// place.
	/// </summary>
	public struct TargetInfo
	{
		public TargetType type;
		public int id;
		public int npcType;
		public UnityEngine.Vector3 pos;
	}
	public int[][] conditionIdList = new int[0][];
	public ConditionType conditionType;
	public bool via_transport;
	public string missionDescText;
	public UnityEngine.Color lineColor = UnityEngine.Color.white;
	public int skipTriggerId;
	public int[] showFieldsNo = new int[0];
	public string makerEffectName;
	public int quest_kind;
	public int targetMob1;
	public int targetMob2;
	public int targetMob3;
	public int targetItem1;
	public int targetItem2;
	public int targetItem3;

	/// <summary>
	/// Whether the id (quest or achievement) is in any of the line's condition groups.
	/// </summary>
	public bool ContainsConditionId(int id)
	{
		foreach (int[] ids in conditionIdList)
		{
			if (System.Array.IndexOf(ids, id) >= 0)
			{
				return true;
			}
		}
		return false;
	}
}
