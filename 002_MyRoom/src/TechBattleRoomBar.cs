/*
 * Fills one row of a room list from optional room info and its battle element: the category name
 * and a current/maximum member count when both exist, otherwise one fixed message with the other
 * labels hidden. SetTextAsRoomDetailBar instead centres a single text in the category label.
 */
using UnityEngine;

public class TechBattleRoomBar : MonoBehaviour
{
	[SerializeField]
	private UILabel CourseLabel;

	[SerializeField]
	private UILabel CategoryLabel;

	[SerializeField]
	private UILabel MemberLabel;

	private PvpRoomInfo? myRoomInfo;

	private TechnicalBattleElement missionEle;

	public PvpRoomInfo? RoomInfo
	{
		get
		{
			return myRoomInfo;
		}
	}

	public void SetInfo(PvpRoomInfo? in_roomInfo, TechnicalBattleElement ele)
	{
		myRoomInfo = in_roomInfo;
		missionEle = ele;
		if (myRoomInfo.HasValue && missionEle != null)
		{
			bool flag = false;
			// Only a positive campaign id found in the routine campaign data marks the room,
			// prefixing the category name with the campaign text line.
			if (in_roomInfo.Value.campaign_id > 0 && GlobalResources.GLOBAL_RESOURCES.routineCampaignData.Find(in_roomInfo.Value.campaign_id) != null)
			{
				flag = true;
			}
			CourseLabel.text = string.Empty;
			CategoryLabel.text = (flag ? (RoutineCampaignUtil.routineCampaignTextLine + missionEle.name) : missionEle.name);
			// For example, 3 joined of 4 allowed shows "3/4".
			MemberLabel.text = in_roomInfo.Value.current_join + "/" + in_roomInfo.Value.maximum_join;
			CategoryLabel.enabled = true;
			MemberLabel.enabled = true;
		}
		else
		{
			CourseLabel.lineWidth = 480;
			CourseLabel.text = StringTable.GetStringTable(StringTable.TableData.MultiplayRoomSelect_8347);
			CategoryLabel.enabled = false;
			MemberLabel.enabled = false;
		}
	}

	public void SetTextAsRoomDetailBar(string text)
	{
		CourseLabel.text = string.Empty;
		MemberLabel.text = string.Empty;
		CategoryLabel.text = text;
		CategoryLabel.pivot = UIWidget.Pivot.Center;
		CategoryLabel.transform.SetLocalPosX(0f);
		CategoryLabel.lineWidth = 0;
	}
}
