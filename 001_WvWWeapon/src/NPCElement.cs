/// <summary>
/// One row of NPCData.
/// </summary>
public class NPCElement
{
	public int shopNo;
	public string name;
	public float directionY;
	public string resident_effect_id;
	public UnityEngine.Vector3 position;
	public int fieldNo;
	public NPCConditionType hideCondition;
	public NPCConditionType showCondition;
	public int npcNo;
	public int hideLevel;
	public int showLevel;
	public int npcType;
	public int objType;
	public string modelPath;
	public string iconName;
	public bool IsForceDisp;
	public bool isPermitLocale;
	public bool is_custom_npc;
	public int custom_npc_id;

	/// <summary>
	/// The look of a custom NPC (is_custom_npc), or null.
	/// </summary>
	public CustomNPCElement custom_element
	{
		get { return GlobalResources.GLOBAL_RESOURCES.customNPCData.FindByID(custom_npc_id); }
	}
	public string message1;
	public string message2;
	public int tall;
	public NpcTextType textType;
	public string dispStartDate;
	public string dispEndDate;
	public int hideConditionId;
	public int showConditionId;
	public int receive_damage;
	public int eventNo;
	public int helpNo;

	/// <summary>
	/// The numbers the NPC's service opens with (shop, recipe list, storage).
	/// </summary>
	public int[] value = new int[4];

	/// <summary>
	/// Every shop the NPC serves, its own first, then its service numbers; 0 (none) is left out.
	/// </summary>
	public int[] shopNos
	{
		get
		{
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
			if (shopNo != 0)
			{
				list.Add(shopNo);
			}
			foreach (int no in value)
			{
				if (no != 0 && !list.Contains(no))
				{
					list.Add(no);
				}
			}
			return list.ToArray();
		}
	}

	/// <summary>
	/// Whether the NPC serves the shop: its own shop or one of its service numbers.
	/// </summary>
	public bool ContainShopNo(int shop_no)
	{
		return shopNo == shop_no || System.Array.IndexOf(value, shop_no) >= 0;
	}

	/// <summary>
	/// Whether the NPC is shown at time now: from dispStartDate up to dispEndDate. An empty or
	/// unreadable date leaves that side open.
	/// </summary>
	public bool IsDispTime(System.DateTime now)
	{
		System.DateTime date;
		if (System.DateTime.TryParse(dispStartDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) && now < date)
		{
			return false;
		}
		if (System.DateTime.TryParse(dispEndDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) && now > date)
		{
			return false;
		}
		return true;
	}
}
