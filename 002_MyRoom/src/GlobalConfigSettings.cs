/*
 * Holds per-player skill-button assignments that are deserialized from an XML file into a static
 * instance. affectSkillInfo applies a player's stored skill item numbers to a PlayerController.
 * saveSkillInfo replaces that player's entries with the controller's current non-empty button
 * slots. Load must run before Inst is used.
 */
using System.Collections.Generic;
using System.Xml;

using System.Xml.Serialization;



public class GlobalConfigSettings
{
	public struct EquipedSkillInfo
	{
		/// <summary>
		/// Each field is written as an XML attribute rather than as a child element.
		/// </summary>
		[XmlAttribute]

		public int playerNo;
		[XmlAttribute]
		public int skillItemNo;
		[XmlAttribute]
		public int uiButtonIndex;


		/// <summary>
		/// Only the skill item number is kept from the element, not the element itself.
		/// </summary>
		public EquipedSkillInfo(int playerNo,SkillItemElement skillItem,int uiButtonIndex)
		{
			this.playerNo = playerNo;
			this.skillItemNo = skillItem.skill_item_no;
			this.uiButtonIndex = uiButtonIndex;
		}
	}

	public static GlobalConfigSettings Inst;

	public List<EquipedSkillInfo> equipedSkillInfoS = new List<EquipedSkillInfo>();

	public static void Load()
	{
		Inst = CommonUtilBase.LoadFromXml<GlobalConfigSettings>("ConfigData/GlobalConfigSettings.xml");
	}

	private void save(){
	}

	public void affectSkillInfo(PlayerController playerctrl)
	{
		// Entries are matched by player number and passed in list order. saveSkillInfo adds them
		// in ascending button index order.
		int[] skillItemNos = equipedSkillInfoS.FindAll( delegate(EquipedSkillInfo item)
		{
			return item.playerNo == playerctrl.fieldPlayer.playerNo;
		} ).ConvertAll<int>( item => item.skillItemNo).ToArray();

		playerctrl.SetSkillItem(-1,skillItemNos);
	}

	public void saveSkillInfo(PlayerController playerctrl)
	{
		// Removing the player's old entries first keeps repeated saves from leaving duplicates.
		this.equipedSkillInfoS.RemoveAll( delegate(EquipedSkillInfo item)
		{
			return (item.playerNo == playerctrl.fieldPlayer.playerNo);
		});

		for(int i = 0; i < playerctrl.skillButtonSkillItems.Length; i++)
		{
			// Empty buttons are skipped, so stored uiButtonIndex values can have gaps, for example
			// 0 and 2.
			if( playerctrl.skillButtonSkillItems[i] == null )
				continue;
			this.equipedSkillInfoS.Add(new EquipedSkillInfo(playerctrl.fieldPlayer.playerNo, playerctrl.skillButtonSkillItems[i], i));
		}
		this.save();
	}
}
