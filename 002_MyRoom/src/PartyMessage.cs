/*
 * Shows a yellow notice naming the party's experience mode by formatting one fixed table entry
 * with an entry chosen per mode.
 */
using UnityEngine;
using UGUI;
using static StringTable;

public class PartyMessage : MonoBehaviour
{
	public enum PartyExpMode
	{
		INDIVIDUAL = 0,
		FAIR,
		LEVEL_SYNC,
	}
	
	public static void ShowChangePartyTypeMessage(PartyMessage.PartyExpMode patyExpMode)
	{
		// LEVEL_SYNC and FAIR each pick their own entry; INDIVIDUAL and any other value fall to
		// the last branch, so a message is always shown.
		if (patyExpMode == PartyMessage.PartyExpMode.LEVEL_SYNC)
		{
			InformTextWindow.ShowText(string.Format(GetStringTable(TableData.Party), GetStringTable(TableData.Party20)), true, Color.yellow);
		}
		else if (patyExpMode == PartyMessage.PartyExpMode.FAIR)
		{
			InformTextWindow.ShowText(string.Format(GetStringTable(TableData.Party), GetStringTable(TableData.Party16)), true, Color.yellow);
		}
		else
		{
			InformTextWindow.ShowText(string.Format(GetStringTable(TableData.Party), GetStringTable(TableData.Party15)), true, Color.yellow);
		}
	}
}
