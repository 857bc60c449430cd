/*
 * Shows and edits a room's publish settings that live in an IPublishSettingManager: an
 * entry-in-absence toggle, a profile-entry toggle and a maximum person count. After Create, the
 * caller must call SetPublishSettingManager, which loads the current values and refreshes the
 * buttons, and then supply the menu, close and back actions through the setters. The count is held
 * in currentPerson, where 0 means profile entry is off. Pressing the decision button sends the
 * absence setting and then the profile setting to the server. While a child dialog is open the
 * window deactivates itself, and the dialog's callback reactivates it.
 */
using UnityEngine;

namespace MyRoom
{
public class PublishSettingWindow : UiPanelControl
{
	[SerializeField]
	private MenuUI m_menu_ui = null;

	[SerializeField]
	private UILabel m_title_label = null;

	[SerializeField]
	private UILabel m_menu_label = null;

	[SerializeField]
	private UILabel m_permission_label = null;
	
	[SerializeField]
	private UITextButton m_permission_button = null;

	[SerializeField]
	private UITextButton m_description_button = null;

	[SerializeField]
	private UILabel m_profile_permission_label = null;

	[SerializeField]
	private UITextButton m_profile_permission_button = null;

	[SerializeField]
	private UITextButton m_max_palyer_button = null;

	[SerializeField]
	private UITextButton m_decision_button = null;

	[SerializeField]
	private UITextButton m_back_button = null;

	/// <summary>
	/// Upper limit offered by the count dialog; defaults to 10 and is replaced in Awake when the
	/// constant exists.
	/// </summary>
	private int maxUserFromProfile = 10;
	/// <summary>
	/// Zero means profile entry is off; a positive value is the maximum person count passed to
	/// ReflectionProfileStart.
	/// </summary>
	private int currentPerson = 1;

	private UIFocusableComponent m_focus = null;

	private IPublishSettingManager m_publish_setting_manager = null;

	/// <summary>
	/// Instantiates the window under the UI root; every click handler uses the manager, so
	/// SetPublishSettingManager must be called before the player interacts.
	/// </summary>
	public static PublishSettingWindow Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.MY_ROOM_PUBLISH_SETTING_WINDOW).GetComponent<PublishSettingWindow>();
	}

	protected override void Awake()
	{
		base.Awake();
		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.pb_motochousetteiwindow);
		m_menu_label.text = StringTable.GetStringTable(StringTable.TableData.pb_mymenu);
		m_permission_label.text = StringTable.GetStringTable(StringTable.TableData.pb_nyuroppokyotsuki);
		m_permission_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickPermissionButton;
		m_permission_button.SetPanelControl(this);
		m_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_musei);

		m_description_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickDescriptionButton;
		m_description_button.SetPanelControl(this);
		m_description_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_nyuuroom_description_button);

		m_profile_permission_label.text = StringTable.GetStringTable(StringTable.TableData.pb_nyuroppoingokyotuki);
		m_profile_permission_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickProfilePermissionButton;
		m_profile_permission_button.SetPanelControl(this);
		m_profile_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_musei);

		m_max_palyer_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickMaxFriendButton;
		m_max_palyer_button.SetPanelControl(this);
		m_max_palyer_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_howmanyending);

		m_decision_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickDecisionButton;
		m_decision_button.SetPanelControl(this);
		m_decision_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_kettei);

		// The back button's action is left empty here and is assigned by SetBackButtonCommand.
		m_back_button.gameObject.AddComponent<ActionCommandComponent>();
		m_back_button.SetPanelControl(this);
		m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_back);

		// When the constant is found, its first value parsed as an int replaces the default of 10;
		// otherwise 10 stays.
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MY_ROOM_MAX_USER_FROM_PROFILE);
		if (element != null)
		{
			maxUserFromProfile = int.Parse(element.value[0]);
		}
	}

	public void SetPublishSettingManager(IPublishSettingManager manager)
	{
		m_publish_setting_manager = manager;

		// Captured so the asynchronous callback can use Unity's overloaded null test to skip
		// updates if the window was destroyed before the reply.
		var game_object = this.gameObject;
		m_publish_setting_manager.UpdateStart(() => {
			if (game_object == null) {
				return;
			}
			UpdatePermissionButton();
			// The manager's maxPerson seeds the local count; a value of 0 shows profile entry as
			// off and disables the count button.
			currentPerson = m_publish_setting_manager.maxPerson;
			UpdatePermissionFromProfileButton(currentPerson > 0);
		});
	}

	public void SetHousingButtonCommand(System.Action dst)
	{
		m_menu_ui.SetHousingButtonCommand(dst);
	}

	public void SetPermissionButtonCommand(System.Action dst)
	{
		m_menu_ui.SetPermissionButtonCommand(dst);
	}

	public void SetRoomChangeButtonCommand(System.Action dst)
	{
		m_menu_ui.SetRoomChangeButtonCommand(dst);
	}

	public void SetModelRoomButtonCommand(System.Action dst)
	{
		m_menu_ui.SetModelRoomButtonCommand(dst);
	}

	public void SetCloseButtonCommand(System.Action dst)
	{
		// Wraps the caller's action so the window destroys itself after it runs; OnBackKey reaches
		// this same path.
		m_menu_ui.close_button.GetComponent<ActionCommandComponent>().action = () => {
			dst();
			GameObject.Destroy(this.gameObject);
		};
	}

	public void SetBackButtonCommand(System.Action dst)
	{
		m_back_button.GetComponent<ActionCommandComponent>().action = () => {
			dst();
			GameObject.Destroy(this.gameObject);
		};
	}

	void Start()
	{
		UpdateFocus();
	}

	/// <summary>
	/// Any existing focus object is destroyed first, so rebuilding never leaves two focus
	/// controllers on the window.
	/// </summary>
	void UpdateFocus()
	{
		if (m_focus)
		{
			Destroy(m_focus.gameObject);
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	/// <summary>
	/// Lists every button the focus controller manages, including the shared menu buttons; virtual
	/// so a subclass can change the set.
	/// </summary>
	protected virtual GameObject[] GetFocusObjects()
	{
		return new GameObject[]{
			m_permission_button.gameObject//入室許可 
			, m_description_button.gameObject//入室許可のご説明
			, m_profile_permission_button.gameObject//ID入室制限
			, m_max_palyer_button.gameObject//人数
			, m_decision_button.gameObject//設定
			, m_back_button.gameObject//戻る
			, m_menu_ui.housing_button.gameObject//住宅
			, m_menu_ui.permission_button.gameObject//許可
			, m_menu_ui.room_change_button.gameObject//部屋変更
			, m_menu_ui.model_room_button.gameObject//モデルルーム
			, m_menu_ui.shop_button.gameObject//ショップ
			, m_menu_ui.close_button.gameObject//閉じる
		};
	}


	/// <summary>
	/// Only children that have a ButtonCommandComponent react; clicks on anything else are ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
	    var button = component.GetComponent<ButtonCommandComponent>();
	    if(button != null)
		{
                button.Execute();
	    }
	}

	public override void OnBackKey()
	{
		OnChildClick(m_menu_ui.close_button.gameObject);
	}

	private void ClickPermissionButton()
	{
		// Only the manager's flag is changed here; it reaches the server when the decision button
		// is pressed.
		m_publish_setting_manager.entry_in_absence = !m_publish_setting_manager.entry_in_absence;
		UpdatePermissionButton();
	}

	private void ClickDescriptionButton()
	{
		var game_object = this.gameObject;
		// The description dialog reactivates the window when it is dismissed, unless the window
		// was destroyed meanwhile.
		OKWindowWithMultiMessage.Create(() => {
			if (game_object != null)
			{
				game_object.SetActive(true);
			}
		}, "MyRoom_NyuuRoomDescriptionWindow", GameObject.Find(GameConstants.UI_ROOT_PATH), StringTable.GetStringTable(StringTable.TableData.pb_nyuuroom_ninnsuu_gennsoku_description), new string[]{StringTable.GetStringTable(StringTable.TableData.pb_nyuuroom_ninnsuu_gennsoku_description_content)}, StringTable.GetStringTable(StringTable.TableData.pb_ok));
		game_object.SetActive(false);
	}
	private void ClickProfilePermissionButton()
	{
		// Toggles between 0 and 1, so turning the setting back on resets the count. For example, 5
		// becomes 0, then 1 rather than 5.
		currentPerson = currentPerson > 0 ? 0 : 1;
		UpdatePermissionFromProfileButton(currentPerson > 0);
	}

	private void ClickMaxFriendButton()
	{
		var game_object = this.gameObject;
		game_object.SetActive(false);
		// The dialog opens at the current count within the bounds 1 to maxUserFromProfile; the
		// chosen amount replaces currentPerson and the count label is reformatted.
		CountSettingWindow.Create((int amount) => {
			if (game_object == null)
			{
				return;
			}
			game_object.SetActive(true);
			currentPerson = amount;
			m_max_palyer_button.label_text = string.Format(StringTable.GetStringTable(StringTable.TableData.pb_konogozin), currentPerson);
		}, StringTable.GetStringTable(StringTable.TableData.pb_howmanyending), 
			StringTable.GetStringTable(StringTable.TableData.pb_ninnsuu_setting_description), StringTable.GetStringTable(StringTable.TableData.pb_limit), 
			currentPerson, 
			1, maxUserFromProfile);
	}

	private void ClickDecisionButton()
	{
		var game_object = this.gameObject;

		// The absence setting is sent first and the profile setting once it is answered; the dialog
		// then tells the settings saved only when both were taken, else that the server refused.
		m_publish_setting_manager.ReflectionAbsenceStart((absence_result) => {
			m_publish_setting_manager.ReflectionProfileStart((result) => {
				// The result counts as saved only when both calls return OK. For example, if
				// absence is OK and the profile call fails, the server-error title and message are
				// shown.
				bool saved = absence_result == ServerApiResult.GAMEAPIRESULT_OK && result == ServerApiResult.GAMEAPIRESULT_OK;
				OkWindowExec.Create((ok) => {
					game_object.SetActive(true);
				}, 
				StringTable.GetStringTable(saved ? StringTable.TableData.pb_settei : StringTable.TableData.MSG_SERVER_TIMEOUT_TITLE), 
				StringTable.GetStringTable(saved ? StringTable.TableData.pb_setumeindo : StringTable.TableData.MSG_COMMON_SERVER_ERROR));
			}, this.currentPerson);
		});
		// The window hides as soon as the request starts and reappears when the result dialog is
		// acknowledged.
		game_object.SetActive(false);
	}

	private void UpdatePermissionButton()
	{
		// True and false each show a different label.
		if (m_publish_setting_manager.entry_in_absence)
		{
			m_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_musei);
		}
		else
		{
			m_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_yuugou);
		}
	}

	private void UpdatePermissionFromProfileButton(bool enable)
	{
		// The count button is usable only while profile entry is on; when it is off, the button
		// reverts to its prompt text instead of a number.
		m_max_palyer_button.is_enabled = enable;
		if (enable)
		{
			m_profile_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_musei);
			m_max_palyer_button.label_text = string.Format(StringTable.GetStringTable(StringTable.TableData.pb_konogozin), currentPerson);
		}
		else
		{
			m_profile_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_yuugou);
			m_max_palyer_button.label_text = StringTable.GetStringTable(StringTable.TableData.pb_howmanyending);
		}
	}
}

}
