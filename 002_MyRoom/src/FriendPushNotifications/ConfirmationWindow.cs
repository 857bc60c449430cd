/*
 * A confirmation panel for sending friend notifications: it lists the target names and IDs, the
 * entered text and a message, with a send button and a back button. Awake fills the fixed labels
 * and adds an ActionCommandComponent to each button's parent object, and callers then assign the
 * button actions through the write-only properties. Clicks and the back key run the clicked
 * object's command component. Start builds one focus group over the scroll area and both buttons.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications
{
	public class ConfirmationWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label = null;

		[SerializeField]
		private UILabel m_names_label = null;

		[SerializeField]
		private UILabel m_ids_label = null;

		[SerializeField]
		private UILabel m_input_text_label = null;

		[SerializeField]
		private UILabel m_message_label = null;

		[SerializeField]
		private UILabel m_transmission_button_label = null;

		[SerializeField]
		private UILabel m_back_button_label = null;

		[SerializeField]
		private GameObject m_scroll_collider = null;

		private UIFocusableComponent m_focus = null;

		/// <summary>
		/// Instantiates the "ConfirmationWindow" prefab under the UI root and returns its
		/// component.
		/// </summary>
		public static ConfirmationWindow Create()
		{
			return CommonApi.CreateUi(
				GameConstants.UI_ROOT_PATH, 
				"ConfirmationWindow", 
				false)
				.GetComponent<ConfirmationWindow>();
		}

		protected string message_text { set { m_message_label.text = value; } }

		/// <summary>
		/// Sets the action on the component that Awake added to the button's parent, so assign it
		/// only after Awake has run.
		/// </summary>
		public Action transmission_button_action
		{
			set
			{
				m_transmission_button_label
					.transform
					.parent
					.gameObject
					.GetComponent<ActionCommandComponent>()
					.action = value;
			}
		}

		public Action back_button_action
		{
			set
			{
				m_back_button_label
					.transform
					.parent
					.gameObject
					.GetComponent<ActionCommandComponent>()
					.action = value;
			}
		}

		protected void Awake()
		{
			base.Awake();

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_AND_LOOKUP_TITLE);
			m_message_label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_AND_LOOKUP_MESSAGE);
			m_transmission_button_label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_NOTIFICATION);
			// Each button's parent object gets the command component that the action setters and
			// OnChildClick use.
			m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.RETURN);

			m_transmission_button_label
				.transform
				.parent
				.gameObject
				.AddComponent<ActionCommandComponent>();
			m_back_button_label
				.transform
				.parent
				.gameObject
				.AddComponent<ActionCommandComponent>();
		}

		/// <summary>
		/// Puts each name on its own line, so {"A","B"} gives "A\nB\n" and an empty array gives
		/// empty text.
		/// </summary>
		public void SetTargetNames(string[] names)
		{
			string text = string.Empty;

			foreach (string name in names)
			{
				text += name + Environment.NewLine;
			}

			m_names_label.text = text;
		}

		/// <summary>
		/// Formats each ID with the localized ID pattern and puts one per line.
		/// </summary>
		public void SetTargetIDs(int[] ids)
		{
			string text = string.Empty;

			foreach (int id in ids)
			{
				text += string.Format(
					StringTable.GetStringTable(StringTable.TableData.FRIEND_AND_LOOKUP_ID_MESSAGE), id) 
					+ Environment.NewLine;
			}

			m_ids_label.text = text;
		}

		public void SetInputText(string text)
		{
			m_input_text_label.text = text;
		}

		private void Start()
		{
			UpdateFocus();
		}

		/// <summary>
		/// Objects without a ButtonCommandComponent do nothing when clicked.
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			var action_command = component.GetComponent<ButtonCommandComponent>();
			if (action_command != null)
			{
				action_command.Execute();
			}
		}

		/// <summary>
		/// The back key runs the same command as clicking the back button.
		/// </summary>
		public override void OnBackKey()
		{
			OnChildClick(m_back_button_label.transform.parent.gameObject);
		}

		private void UpdateFocus()
		{
			// Removes any earlier focus object so that only one focus group exists.
			if (m_focus != null)
			{
				Destroy(m_focus.gameObject);
			}

			GameObject[] objects = new GameObject[]
			{
				m_scroll_collider,
				m_transmission_button_label.transform.parent.gameObject,
				m_back_button_label.transform.parent.gameObject,
			};

			m_focus 
				= UIFocusableComponent.CreateAndSetFocus(
					objects,
					UIFocusableComponent.OperationMode.NORMAL,
					this.gameObject);
		}
	}
}
