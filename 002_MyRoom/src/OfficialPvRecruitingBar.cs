/*
 * Shows a recruiting team as a list row with its leader's name and its member count against a
 * maximum, and on click forwards the team data to a receiver object by method name. Clicks do
 * nothing until SetInfo has stored a receiver.
 */
using UnityEngine;

public class OfficialPvRecruitingBar : MonoBehaviour
{
	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel NumberLabel;

	private GameObject eventReceiver;

	private string callWhenSelected;

	private UIPanel m_panel;

	private Transform parent;

	private int player_no;

	private OfficialPvpTeamdata recruitTeamData;

	public void SetInfo(GameObject in_eventReceiver, string callName, OfficialPvpTeamdata data, int numMax, float in_windowHalfSize)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		recruitTeamData = data;
		NameLabel.text = data.leader_name;
		// With member_num 3 and numMax 4 the label reads "3/4".
		NumberLabel.text = data.member_num + "/" + numMax;
	}

	private void OnClick()
	{
		if (eventReceiver != null)
		{
			string empty = string.Empty;
			// An empty method name means there is nothing to call.
			if (callWhenSelected != empty)
			{
				// DontRequireReceiver means a receiver without that method raises no error.
				eventReceiver.SendMessage(callWhenSelected, recruitTeamData, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
