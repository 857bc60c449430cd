/*
 * Button bar that keeps the notify type it was given for later reading and shows the given text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailNotifyBar : UGUI.ButtonControlBase<MailNotifyBar>
{
	[SerializeField] private Text TextLabel;

	public MailNotifyWindow.NotifyType notifyType { get; private set; }

	public void SetInfo(MailNotifyWindow.NotifyType type, string text)
	{
		notifyType = type;
		TextLabel.text = text;
	}
}
