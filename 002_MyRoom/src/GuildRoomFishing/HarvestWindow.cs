/*
 * Fishing version of the guild room harvest window: titles it with the seed found for a frame,
 * sets its own message and button text, and limits focus to the harvest button.
 */
using UnityEngine;

namespace GuildRoomFishing {
public class HarvestWindow : GuildRoomField.HarvestWindow
{
	public override void SetFrameSituation (GuildRoomField.FrameSituation situation)
	{
		// シードデータから対応したシードを検索する
		var seed = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(situation.seed_id);
		// An unknown seed id leaves the current title unchanged.
		if(seed != null)
		{
			//ウインドの表示を更新
			this.title_text = seed.name;
		}	
	}

    protected override void Start()
    {
    	//MessageLabel更新（湧いているの部分）
        base.Start();
        this.message_text = StringTable.GetStringTable(StringTable.TableData.sys_oth4852) ;
        this.harvest_button_label.text = StringTable.GetStringTable(StringTable.TableData.sys_oth4851);
    }

	//エリア全体を暗くしたくないので、そのように対応
    public override GameObject[] GetFocusObjects()
    {
        GameObject[] focus_objects = new GameObject[] { harvest_button_label.transform.parent.gameObject };
        return focus_objects;
    }   
}
}
