/*
 * Shows a list of recent logs with a close button, built from a prefab under the UI root. Awake
 * sets the label texts from the string table and attaches an empty action component to the close
 * button. The caller then supplies the log rows through SetLogs and the close behaviour through
 * SetCloseButtonCommand. Start builds the focus set, and the back key goes through the same click
 * path as the close button.
 */
using System;
using UnityEngine;

namespace WvWMenu {
public class RacentLogWindow : UiPanelControl {
	[SerializeField]
	private UILabel	m_title_label = null;
	[SerializeField]
	private UILabel	m_log_panel_title_label = null;
	[SerializeField]
	private UITextButton	m_close_button = null;
	[SerializeField]
	private DynamicLayoutBarListManager m_log_list = null;

	private UIFocusableComponent	m_focus = null;

	public RacentLogWindow ()
	{}

	public static RacentLogWindow Create ()
	{
		return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, PrefabPath.PREFAB_WINDOW_RACENT_LOGS_UI).GetComponent<RacentLogWindow> ();
	}

	protected override void Awake ()
	{
		base.Awake ();

		m_title_label.text = StringTable.GetStringTable (StringTable.TableData.WvW_Racent_Logs_Title);
		m_log_panel_title_label.text = StringTable.GetStringTable (StringTable.TableData.Racent_Logs_Panel_Title);

		m_close_button.label_text = StringTable.GetStringTable (StringTable.TableData.Button_Text_Close);
		// The component starts with no action, so the close button does nothing until
		// SetCloseButtonCommand is called after Create.
		m_close_button.gameObject.AddComponent<ActionCommandComponent> ();
	}

	public void SetLogs (RacentLogBar.BarMetaData[] meta_datas)
	{
		m_log_list.meta_datas = meta_datas;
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
		// Children without a ButtonCommandComponent are ignored.
		ButtonCommandComponent button_command = component.GetComponent<ButtonCommandComponent> ();
		if (button_command != null) {
			button_command.Execute ();
		}
	}

	public override void OnBackKey ()
	{
		// The back key and a close click therefore run the same action.
		OnChildClick (m_close_button.gameObject);
	}

	private void UpdateFocus ()
	{
		// The old focus object is destroyed first, so only one focus set stays alive per window.
		if (m_focus != null) {
			Destroy (m_focus.gameObject);
		}

		m_focus = UIFocusableComponent.CreateAndSetFocus (GetFocusObjects (), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	protected virtual GameObject[] GetFocusObjects ()
	{
		return new GameObject[] {
			m_close_button.gameObject
		};
	}

	public void Delete ()
	{
		Destroy (gameObject);
	}
}
} // WvWMenu
