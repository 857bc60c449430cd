/*
 * A yes/no dialog with a second message line: Create builds the dialog UI from a prefab, fills the
 * title, both messages and the button labels, and stores the result callback in yes_noFlag.
 */
using UnityEngine;
using System;

public class GuildDedicatedMapCheckDialog : YesNoExec
{
	[SerializeField]
	protected UILabel		m_Message2Label;

	public static GuildDedicatedMapCheckDialog Create( Action< bool > result, String title, String message, String message2 )
	{
		// The short overload takes its yes and no labels from string table entries 11 and 12.
		return Create( result, title, message, message2, StringTable.GetStringTable( StringTable.TableData._11 ), StringTable.GetStringTable( StringTable.TableData._12 ) );
	}

	public static GuildDedicatedMapCheckDialog Create( Action< bool > result, String title, String message, String message2, String yesLabel, String noLabel )
	{
		GameObject ui_dialog = CommonApiBase.CreateUi( Module.gxo<string>(3310789000u), Module.gxo<string>(1554868287u) );
		GuildDedicatedMapCheckDialog dialog = ui_dialog.GetComponent< GuildDedicatedMapCheckDialog >();
		dialog.SetLabel(title, message, message2, yesLabel, noLabel);
		dialog.yes_noFlag = result;
		return dialog;
	}

	public void SetLabel(string title, string message, string message2)
	{
		// The base SetLabel fills the title and first message, and the second message is then
		// written to the extra label.
		SetLabel( title, message );
		m_Message2Label.text	 = message2;
	}
	public void SetLabel(string title, string message, string message2, string yesLabel, string noLabel)
	{
		SetLabel( title, message, yesLabel, noLabel );
		m_Message2Label.text	 = message2;
	}
}
