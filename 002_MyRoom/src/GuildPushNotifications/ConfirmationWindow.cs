/*
 * A confirmation window for actions between allied guilds that reuses the friend version's
 * behaviour and only replaces the message text.
 */
using FriendPushNotifications;
using UnityEngine;

namespace GuildPushNotifications
{
	/// <summary>
	/// アライアンス間の操作確認画面
	/// </summary>
	public class ConfirmationWindow : FriendPushNotifications.ConfirmationWindow
	{
		public ConfirmationWindow ()
		{
		}
		
		public static ConfirmationWindow Create ()
		{
			// Creates the window prefab under the UI root and returns its ConfirmationWindow
			// component.
			return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "CommonPanel/GuildPushNotifications_ConfirmationWindow", false).GetComponent<ConfirmationWindow> ();
		}

		protected void Awake ()
		{
			base.Awake ();
			// Runs after base.Awake so this text replaces whatever message the base window set.
			message_text = StringTable.GetStringTable ((StringTable.TableData)5076);
		}
	}
}
