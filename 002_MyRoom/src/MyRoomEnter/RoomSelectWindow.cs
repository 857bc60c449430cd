/*
 * Window where the player picks another player's room and enters it. Awake wires labels and
 * buttons; the caller then supplies the enter manager and a room-list source, whose fetch fills
 * the bar list and selects the first bar. Picking a bar records it and enables Enter; Enter hides
 * the window behind a yes/no dialog, and Yes asks the manager to enter. Success destroys the
 * window, while failure shows an error whose OK brings the window back and fetches the list again.
 */
using System;
using System.Collections.Generic;
using static MyRoom.PermissionBar;
using UnityEngine;

namespace MyRoomEnter
{
	public class RoomSelectWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label = null;

		[SerializeField]
		private UILabel m_message_label = null;

		[SerializeField]
		private BarListManager m_bar_list = null;

		[SerializeField]
		private BarPageControl m_page_control = null;

		[SerializeField]
		private UITextButton m_enter_button = null;

		[SerializeField]
		private UITextButton m_back_button = null;

		private UIFocusableComponent m_focus;

		private BarMetaData m_select_character;

		private IRoomEnterManager m_room_enter_manager;

		private IEnterRoomListAcquisition m_room_list_acquisition;

		/// <summary>
		/// GetComponent returns null if the prefab lacks this component.
		/// </summary>
		public static RoomSelectWindow Create()
		{
			GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/UI/RoomSelectWindow");
			return window.GetComponent<RoomSelectWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.DLG_ENTRY_ITEM_TITLE);
			m_message_label.text = StringTable.GetStringTable(StringTable.TableData.DLG_ENTRY_ITEM_MESSAGE);
			m_enter_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickEnterButton;
			m_enter_button.label_text = StringTable.GetStringTable(StringTable.TableData.ENTRY_OTHER_ROOM_OK_BUTTON);
			// Enter stays disabled until a bar is clicked, since ClickEnterButton reads
			// m_select_character.
			m_enter_button.is_enabled = false;
			// Back gets a command component with no action; SetBackButtonCommand supplies it
			// later.
			m_back_button.gameObject.AddComponent<ActionCommandComponent>();
			m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.Cancel);
			m_bar_list.SetBarClickAction(ClickCharacterBar);
			m_bar_list.list_chagne_event = UpdateFocus;
		}

		public void SetRoomEnterManager(IRoomEnterManager manager)
		{
			m_room_enter_manager = manager;
		}

		public void SetRoomListAcquisition(IEnterRoomListAcquisition room_list)
		{
			m_room_list_acquisition = room_list;
			var self = gameObject;
			m_room_list_acquisition.UpdateStart(() =>
			{
				// Unity objects compare equal to null once destroyed, so a window closed during
				// the fetch is left untouched.
				if (self == null)
				{
					return;
				}
				// Enter is reset because the previous selection may not exist in the new list.
				m_enter_button.is_enabled = false;
				m_bar_list.meta_datas = m_room_list_acquisition.rooms;
				m_bar_list.FirstBarClick();
				UpdateFocus();
			});

		}

		public void SetBackButtonCommand(Action dst)
		{
			m_back_button.GetComponent<ActionCommandComponent>().action = ()=>
			{
				dst();
				// Back runs the caller's action first, then destroys this window.
				UnityEngine.Object.Destroy(this.gameObject);
			};
		}

		void Start()
		{
			UpdateFocus();
		}

		void UpdateFocus()
		{
			// The old focus object is destroyed before a new one is made, so only one remains for
			// this window.
			if(m_focus != null)
			{
				UnityEngine.Object.Destroy(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(),UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		}
		protected virtual GameObject[] GetFocusObjects()
		{
			// Focus order is the list bars, then page controls, then Enter and Back.
			var list = new List<GameObject>(m_bar_list.GetFocusObjects());
			list.AddRange(m_page_control.GetFocusObjList().ToArray());
			list.AddRange(new GameObject[]{ m_enter_button.gameObject, m_back_button.gameObject});
			return list.ToArray();
		}

		public override void OnChildClick(GameObject component)
		{
			var command = component.GetComponent<ButtonCommandComponent>();
			// Clicked children without a ButtonCommandComponent are ignored.
			if(command != null)
			{
				command.Execute();
			}
		}

		public override void OnBackKey()
		{
			// The back key behaves exactly like pressing Back.
			OnChildClick(m_back_button.gameObject);
		}

		private void ClickCharacterBar(BarBase bar)
		{
			// The cast requires every bar in this list to carry BarMetaData.
			var meta_data = (BarMetaData)bar.MetaData;
			m_select_character = meta_data;
			m_enter_button.is_enabled = true;
		}

		private void ClickEnterButton()
		{
			var dialog = YesNoWindowWithMultiMessage.Create(
				(result)=>
				{
					// Choosing No shows this window again; Yes goes on to the enter request.
					if (result == false)
					{
						gameObject.SetActive(true);
						return;
					}
					ClickRoomEnterDialogYesButton();
				}, 
				StringTable.GetStringTable(StringTable.TableData.ENTRY_OTHER_ROOM_CONFIRM), 
				GameObject.Find(GameConstants.UI_ROOT_PATH), 
				StringTable.GetStringTable(StringTable.TableData.IMAGE_ENTRY_OTHER_ROOM_CONFIRM),
				new string[]{ StringTable.GetStringTable(StringTable.TableData.ENTRY_OTHER_ROOM_CONFIRM_MESSAGE)},
				StringTable.GetStringTable(StringTable.TableData.Yes_3),
				StringTable.GetStringTable(StringTable.TableData.No_3));
			var character_info = dialog.GetComponent<CharacterBar>();
			// The chosen character is shown only if the dialog carries a CharacterBar.
			if (character_info != null)
			{
				character_info.SetFriendInfo(m_select_character.friend_info);
			}
			// The id is stored on the manager before hiding, so EnterRoom later acts on this
			// selection.
			m_room_enter_manager.character_id = m_select_character.friend_info.inCharaNo;
			gameObject.SetActive(false);
		}

		private void ClickRoomEnterDialogYesButton()
		{
			var self = gameObject;
			m_room_enter_manager.EnterRoom((result)=>
			{
				if(result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					if(self != null)
					{
						UnityEngine.Object.Destroy(self);
					}
					return;
				}
				string error_message = StringTable.GetStringTable(StringTable.TableData.ERROR_MESSAGE_37);
				// Defaults to one generic detail line and an empty second line; FRIEND_EMPTY
				// replaces the first line, and TOO_LOW_LV fills both lines.
				string[] error_detail = new string[]{ StringTable.GetStringTable(StringTable.TableData.DETAIL_ERROR_MESSAGE_18), string.Empty };
				if(result == ServerApiResult.GAMEAPIRESULT_MYROOM_FRIEND_EMPTY)
				{
					error_detail[0] = StringTable.GetStringTable(StringTable.TableData.DETAIL_ERROR_MESSAGE_20);
				}
				else if(result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_LV)
				{
					error_detail[0] = StringTable.GetStringTable(StringTable.TableData.DETAIL_ERROR_MESSAGE_19);
					error_detail[1] = StringTable.GetStringTable(StringTable.TableData.DETAIL_ERROR_MESSAGE_21);
				}
				OKWindowWithMultiMessage.Create(() =>
					{
						if(self != null)
						{
							self.SetActive(true);
							// Reloads the list through the same source, which also resets the
							// Enter button and the selection.
							SetRoomListAcquisition(m_room_list_acquisition);
						}
					},
					StringTable.GetStringTable(StringTable.TableData.ERROR_POPUP_HEADER_MESSAGE),
					GameObject.Find(GameConstants.UI_ROOT_PATH),
					error_message,
					error_detail,
					StringTable.GetStringTable(StringTable.TableData.OK_3));
			});
		}
	}
}
