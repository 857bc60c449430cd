/*
 * Lets the player pick a preset command from one of several lists and send it after confirming.
 * The range button cycles through the lists. Each step fills the bar list, sets the chat type on
 * the command manager, selects the first bar and rebuilds focus. Clicking a bar stores its index
 * in the manager and enables the remark button. The remark button hides this window behind a
 * yes/no dialog and calls Remark on yes. SetCommands must run before the range button is used,
 * because the lists come from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WvWMenu {
public class SimpleCommandWindow : UiPanelControl {
	[SerializeField]
	private UILabel	m_title_label = null;
	[SerializeField]
	private UITextButton	m_force_status_button = null;
	[SerializeField]
	private UITextButton	m_occupation_button = null;
	[SerializeField]
	private UITextButton	m_simple_command_button = null;
	[SerializeField]
	private UITextButton	m_range_button = null;
	[SerializeField]
	private BarListManager	m_command_list = null;
	[SerializeField]
	private BarPageControl	m_page_control = null;
	[SerializeField]
	private UITextButton	m_remark_button = null;
	[SerializeField]
	private UITextButton	m_close_button = null;

	private UIFocusableComponent	m_focus = null;

	/// <summary>
	/// Cycled in order by the range button; m_select_command_list indexes into it.
	/// </summary>
	private ISimpleCommandListAcquisition[]	m_command_list_acquisitions;
	private ISimpleCommandManager	m_command_manager;

	private int	m_select_command_list;
	private string	m_select_command_name;
	/// <summary>
	/// Taken from the current list and shown as the second line of the confirmation dialog.
	/// </summary>
	private string	m_dialog_message;

	public SimpleCommandWindow ()
	{}

	public static SimpleCommandWindow Create ()
	{
		return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, PrefabPath.PREFAB_WINDOW_SIMPLE_COMMAND_UI).GetComponent<SimpleCommandWindow> ();
	}

	protected override void Awake ()
	{
		base.Awake ();

		m_title_label.text = StringTable.GetStringTable (StringTable.TableData.Simple_Command_Title);

		m_force_status_button.label_text = StringTable.GetStringTable (StringTable.TableData.Button_Text_Force_Status);
		m_occupation_button.label_text = StringTable.GetStringTable (StringTable.TableData.Button_Text_Ocuupation);
		m_simple_command_button.label_text = StringTable.GetStringTable (StringTable.TableData.Button_Text_Simple_Command);
		m_range_button.label_text = StringTable.GetStringTable (StringTable.TableData.Simple_Command_Range);
		m_remark_button.label_text = StringTable.GetStringTable (StringTable.TableData.Simple_Command_Remark);
		m_close_button.label_text = StringTable.GetStringTable (StringTable.TableData.Button_Text_Close);

		// Stays disabled until a command bar is clicked, so a remark always has a chosen command.
		m_remark_button.is_enabled = false;

		// These actions come from the Set...ButtonCommand methods; the range and remark buttons
		// get theirs here.
		m_force_status_button.gameObject.AddComponent<ActionCommandComponent> ();
		m_occupation_button.gameObject.AddComponent<ActionCommandComponent> ();

		m_range_button.gameObject.AddComponent<ActionCommandComponent> ().action = () => ClickRangeButton ();
		m_remark_button.gameObject.AddComponent<ActionCommandComponent> ().action = () => ClickRemarkButton ();

		m_close_button.gameObject.AddComponent<ActionCommandComponent> ();

		m_command_list.SetBarClickAction (ClickCommandBar);
		// When the bars change, focus is rebuilt so it points at the current bar objects.
		m_command_list.list_chagne_event = () => UpdateFocus ();
	}

	public void SetCommands (ISimpleCommandListAcquisition[] command_list_acquisitions, ISimpleCommandManager command_manager)
	{
		m_command_list_acquisitions = command_list_acquisitions;
		m_command_manager = command_manager;

		// Starting at -1 makes the following ClickRangeButton land on list 0.
		m_select_command_list = -1;
		ClickRangeButton ();
	}

	public void SetForceStatusButtonCommand (Action command)
	{
		m_force_status_button.GetComponent<ActionCommandComponent> ().action = command;
	}

	public void SetOccupationButtonCommand (Action command)
	{
		m_occupation_button.GetComponent<ActionCommandComponent> ().action = command;
	}

	public void SetCloseButtonCommand (Action command)
	{
		m_close_button.GetComponent<ActionCommandComponent> ().action = command;
	}

	private void Start ()
	{
		UpdateFocus ();
	}

	public override void OnChildClick (GameObject component)
	{
		ButtonCommandComponent button_command = component.GetComponent<ButtonCommandComponent> ();
		if (button_command != null) {
			button_command.Execute ();
		}
	}

	public override void OnBackKey ()
	{
		OnChildClick (m_close_button.gameObject);
	}

	private void UpdateFocus ()
	{
		if (m_focus != null) {
			Destroy (m_focus.gameObject);
		}

		m_focus = UIFocusableComponent.CreateAndSetFocus (GetFocusObjects (), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	protected virtual GameObject[] GetFocusObjects ()
	{
		// Focus order follows the layout: top buttons, the command bars, page controls, then
		// remark and close.
		List<GameObject>	focus_list = new List<GameObject> (new GameObject[] {
			m_force_status_button.gameObject,
			m_occupation_button.gameObject,
			m_range_button.gameObject
		});

		focus_list.AddRange (m_command_list.GetFocusObjects());
		focus_list.AddRange (m_page_control.GetFocusObjList().ToArray());

		focus_list.AddRange (new GameObject[] {
			m_remark_button.gameObject,
			m_close_button.gameObject
		});

		return focus_list.ToArray ();
	}

	public void Delete ()
	{
		Destroy (gameObject);
	}

	private void ClickRangeButton ()
	{
		// With no lists, nothing is shown and m_select_command_list stays at -1.
		if (m_command_list_acquisitions.Length < 1) {
			return;
		}

		// The index wraps. With three lists it goes -1 to 0 on setup, then 0, 1, 2, 0 on later
		// clicks.
		m_select_command_list = (m_select_command_list + 1) % m_command_list_acquisitions.Length;
		var	list_acquisition = m_command_list_acquisitions [m_select_command_list];

		m_range_button.label_text = list_acquisition.name;
		m_dialog_message = list_acquisition.dialog_message;
		m_command_list.meta_datas = list_acquisition.commands;
		m_command_manager.chat_type = list_acquisition.chat_type;

		// Selecting the first bar sets the manager's command_index and enables remark, so the new
		// list has a valid choice at once.
		m_command_list.FirstBarClick ();
		m_command_list.ScrollReset ();

		UpdateFocus ();
	}

	private void ClickCommandBar (BarBase bar)
	{
		var	meta_data = (SimpleCommandBar.BarMetaData)bar.MetaData;

		m_command_manager.command_index = meta_data.index;
		m_select_command_name = meta_data.name;

		m_remark_button.is_enabled = true;
	}

	private void ClickRemarkButton ()
	{
		// Captured so the callback can check the window still exists before reactivating it.
		var	game_object = gameObject;

		// The window is hidden while the dialog is open and shown again in the callback for yes or
		// cancel.
		gameObject.SetActive (false);
		YesNoWindowWithMultiMessage.Create (result => {
			if (result) {
				ClickCommandDialogYesButton ();
			}

			if (game_object) {
				game_object.SetActive (true);
			}
		}, PrefabPath.PREFAB_WINDOW_YESNO_WITH_MULTI_MESSAGE_UI, GameObject.Find (GameConstants.UI_ROOT_PATH), StringTable.GetStringTable (StringTable.TableData.Command_Remark), new string[] { m_select_command_name, m_dialog_message }, StringTable.GetStringTable (StringTable.TableData.Simple_Command_Remark), StringTable.GetStringTable (StringTable.TableData.Button_Text_Cancel));
	}

	private void ClickCommandDialogYesButton ()
	{
		// Remark uses the chat_type and command_index set earlier through the range button and a
		// bar click.
		m_command_manager.Remark ();
		gameObject.SetActive (true);
	}
}
} // WvWMenu
