/*
 * A list bar that shows one tournament's name and a status line chosen from its state, and reports
 * clicks to another object. SetInfo stores the element, team data, state and click target. OnClick
 * sends the stored message name to that target with this bar as the argument, so the receiver can
 * call GetInfo to read the stored values back.
 */
using System;
using UnityEngine;

public class OfficialPvInSessionBar : MonoBehaviour
{
	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel StateLabel;

	private GameObject eventReceiver;

	private string callWhenSelected;

	private OfficialPvElement inSessionEle;

	private OfficialPvpTeamdata? teamData;

	private OfficialPvMenuManager.OfficialPvState pvState;

	public void GetInfo(Action<OfficialPvElement, OfficialPvpTeamdata?, OfficialPvMenuManager.OfficialPvState> dst)
	{
		// Before SetInfo runs, this passes nulls and the enum's default state.
		dst(inSessionEle, teamData, pvState);
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, OfficialPvElement ele, OfficialPvpTeamdata? in_teamData, OfficialPvMenuManager.OfficialPvState in_state)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		inSessionEle = ele;
		teamData = in_teamData;
		pvState = in_state;
		// ele must not be null.
		NameLabel.text = inSessionEle.tournament_name;
		string text = string.Empty;
		if (pvState == OfficialPvMenuManager.OfficialPvState.Qualifying)
		{
			text = StringTable.GetStringTable(StringTable.TableData.PV_SIGN_IN_FINISH);
		}
		else if (pvState == OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			text = StringTable.GetStringTable(StringTable.TableData.PV_DAILY_GAME_WAIT);
		}
		else if (pvState != OfficialPvMenuManager.OfficialPvState.End)
		{
			text = StringTable.GetStringTable(StringTable.TableData.PV_IN_SESSION);
		}
		else
		{
			text = StringTable.GetStringTable(StringTable.TableData.PV_TOURNAMENT_END);
		}
		StateLabel.text = text;
	}

	private void OnClick()
	{
		if (eventReceiver != null)
		{
			if (callWhenSelected != string.Empty)
			{
				// DontRequireReceiver keeps SendMessage from logging an error when no method
				// matches the name.
				eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
