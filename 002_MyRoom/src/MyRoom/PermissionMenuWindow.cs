/*
 * Shows a permission menu window: a paged bar list of permission characters, edit and
 * publish-setting buttons, and the shared menu buttons. Callers inject actions through the
 * setters, and most of them are forwarded to the MenuUI. The edit and publish actions run the
 * caller's action and then destroy the window. Keyboard focus is rebuilt at Start and again
 * whenever the bar list changes. Child clicks run the clicked object's ButtonCommandComponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom {
	public class PermissionMenuWindow : UiPanelControl {
		[SerializeField] private MenuUI m_menu_ui;
		[SerializeField] private UILabel m_right_title_label;
		[SerializeField] private UILabel m_menu_label;
		[SerializeField] private UITextButton m_edit_button;
		[SerializeField] private UITextButton m_publish_setting_button;
		[SerializeField] private BarListManager m_bar_list;
		[SerializeField] private BarPageControl m_page_control;
		private UIFocusableComponent m_focus;
	
		public static PermissionMenuWindow Create(){
			return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "MyRoom/MyRoomWindows/PermissionMenuWindow").GetComponent<PermissionMenuWindow> ();
		}

		protected override void Awake(){
			base.Awake ();
			// The ActionCommandComponent is added here so that SetEditButtonCommand and
			// SetPublishSettingButtonCommand can fetch it with GetComponent. If those setters ran
			// before Awake, they would find no component.
			m_edit_button.gameObject.AddComponent<ActionCommandComponent> ();
			m_publish_setting_button.gameObject.AddComponent<ActionCommandComponent> ();
			m_right_title_label.text = StringTable.GetStringTable (StringTable.TableData.eMyRoomMenuRightTitle);
			m_menu_label.text = StringTable.GetStringTable (StringTable.TableData.eMyRoomMenuLeftTitle);
			m_edit_button.label_text = StringTable.GetStringTable (StringTable.TableData.eMyRoomMenuEditButton);
			m_publish_setting_button.label_text = StringTable.GetStringTable (StringTable.TableData.eMyRoomMenuPublishSettingButton);
			m_edit_button.SetPanelControl (this);
			m_publish_setting_button.SetPanelControl (this);
			// Rebuilds focus whenever the bar list changes, so the focus targets match the bars
			// currently shown.
			m_bar_list.list_chagne_event = UpdateFocus;
		}

		public void SetHousingButtonCommand(Action dst){
			m_menu_ui.SetHousingButtonCommand (dst);
		}

		public void SetRoomChangeButtonCommand(Action dst){
			m_menu_ui.SetRoomChangeButtonCommand (dst);
		}

		public void SetModelRoomButtonCommand(Action dst){
			m_menu_ui.SetModelRoomButtonCommand (dst);
		}

		public void SetCloseButtonCommand(Action dst){
			m_menu_ui.SetCloseButtonCommand (dst);
		}

		public void SetPermissionCharacters(PermissionBar.BarMetaData[] meta_datas){
			m_bar_list.meta_datas = meta_datas;
		}

		public void SetEditButtonCommand(Action dst){
			// The caller's action runs before the window is destroyed; if dst throws, Destroy is
			// not reached and the window stays.
			m_edit_button.GetComponent<ActionCommandComponent> ().action = () => {
				dst();
				Destroy(this.gameObject);
			};
		}

		public void SetPublishSettingButtonCommand(Action dst){
			m_publish_setting_button.GetComponent<ActionCommandComponent> ().action = () => {
				dst();
				Destroy(this.gameObject);
			};
		}

		private void Start(){
			UpdateFocus ();
		}

		/// <summary>
		/// フォーカス更新.
		/// </summary>
		private void UpdateFocus(){
			if (m_focus != null) {
				// Removes the previous focus object so it does not linger next to the new one.
				Destroy (m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(
				GetFocusObjects(),
				UIFocusableComponent.OperationMode.VERTICAL,
				gameObject
			);
		}

		/// <summary>
		/// Gets the focus objects.
		/// </summary>
		/// <returns>The focus objects.</returns>
		protected virtual GameObject[] GetFocusObjects(){
			// The list order sets the vertical navigation order: the permission, room-change,
			// model-room, shop and close buttons, then the bars, the page controls, edit, publish
			// setting, and last the housing button.
			var result = new List<GameObject>(new GameObject[]{
				m_menu_ui.permission_button.gameObject,
				m_menu_ui.room_change_button.gameObject,
				m_menu_ui.model_room_button.gameObject,
				m_menu_ui.shop_button.gameObject,
				m_menu_ui.close_button.gameObject
			});
			result.AddRange (m_bar_list.GetFocusObjects());
			result.AddRange (m_page_control.GetFocusObjList ().ToArray());
			result.AddRange( new GameObject[]{
				m_edit_button.gameObject,
				m_publish_setting_button.gameObject,
				m_menu_ui.housing_button.gameObject
			});
			return result.ToArray();
		}

		public override void OnChildClick(GameObject component)
		{
			// A child without a ButtonCommandComponent is ignored.
			ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();
			if (command_component != null)
			{
				command_component.Execute();
			}
		}

		public override void OnBackKey(){
			// The back key acts as a click on the close button and runs whatever command that
			// button has.
			OnChildClick (m_menu_ui.close_button.gameObject);
		}

	}
}
