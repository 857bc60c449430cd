/*
 * Shows a window with three on/off photo options (NPC and monster names, a notice log on capture,
 * and the shutter sound), working on a setting value handed in through Create. Awake fills the
 * fixed caption texts and hooks each button to this panel through UiComponentControl, and Start
 * then writes each option's current state and sets up focus. Clicks come back through
 * OnChildClick, which picks a handler by the clicked object's name. Each option handler flips one
 * flag and rewrites its button text at once. Closing, by button or back key, hands the edited
 * setting to the callback and then destroys the window.
 */
using System;
using UnityEngine;

/// <summary>画面撮影設定ウィンドウ</summary>
public class OptionScreenShotSettingWindow : UiPanelControl
{
	#region SerializeFiled

	[SerializeField]
	private UILabel windowTitleLabel;

	[SerializeField]
	private UILabel dispNPCMonsterNameLabel;

	[SerializeField]
	private UILabel dispNPCMonsterNameButtonLabel;

	[SerializeField]
	private UILabel dispPhotographingNotificationLogLabel;

	[SerializeField]
	private UILabel dispPhotographingNotificationLogButtonLabel;

	[SerializeField]
	private UILabel enableShutterSoundLabel;

	[SerializeField]
	private UILabel enableShutterSoundButtonLabel;

	[SerializeField]
	private UILabel closeButtonLabel;

	[SerializeField]
	private GameObject dispNPCMonsterNameButton;

	[SerializeField]
	private GameObject dispPhotographingNotificationLogButton;

	[SerializeField]
	private GameObject enableShutterSoundButton;

	[SerializeField]
	private GameObject closeButton;

	#endregion SerializeFiled

	/// <summary>
	/// The working options that the toggle handlers change; they are only passed back through
	/// result when the window closes.
	/// </summary>
	private OptionControlSettingWindow.ControlSetting setting;
	/// <summary>
	/// Callback that receives the setting on close; if it is null, closing only destroys the
	/// window.
	/// </summary>
	private Action<OptionControlSettingWindow.ControlSetting> result;

	public static OptionScreenShotSettingWindow Create(Action<OptionControlSettingWindow.ControlSetting> result, OptionControlSettingWindow.ControlSetting setting)
	{
		// Instantiation runs Awake here, before setting and result are assigned below, which is
		// why Awake leaves the state texts empty.
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI/OptionScreenShotSettingWindow").GetComponent<OptionScreenShotSettingWindow>();

		window.result = result;
		window.setting = setting;

		return window;
	}

	/// <summary>閉じるボタン押下</summary>
	private void ClickCloseButton()
	{
		// 閉じる
		if (result != null)
		{
			// Runs before Destroy, so the callback gets the final flags while the window still
			// exists.
			result(setting);
		}
		Destroy(gameObject);
	}

	/// <summary>NPC,モンスター名ボタン押下</summary>
	private void ClickDispNPCMonsterNameButton()
	{
		// Each press inverts the flag, so two presses return it to its starting value.
		setting.npc_monster_name_enable = !setting.npc_monster_name_enable;
		// NPC,モンスター名ラベル設定
		dispNPCMonsterNameButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.npc_monster_name_enable);
	}

	/// <summary>撮影時通知ログ表示ボタン押下</summary>
	private void ClickPhotographingNotificationLogButton()
	{
		setting.photographing_notification_log_enable = !setting.photographing_notification_log_enable;
		// 撮影時通知ログ表示ラベル設定
		dispPhotographingNotificationLogButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.photographing_notification_log_enable);
	}

	/// <summary>シャッター音ボタン押下</summary>
	private void ClickEnableShutterSoundButton()
	{
		// Uses the on/off wording rather than the show/hide wording used by the other two options.
		setting.shutter_sound_enable = !setting.shutter_sound_enable;
		// シャッター音ラベル設定
		enableShutterSoundButtonLabel.text = OptionControlSettingWindow.CheckOnOffLabel(setting.shutter_sound_enable);
	}

	/// <summary>戻るキー押下時の処理</summary>
	public override void OnBackKey()
	{
		// The back key acts exactly like the close button, including passing the setting back.
		ClickCloseButton();
	}

	protected override void Awake()
	{
		base.Awake();

		// タイトルラベル設定
		windowTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_DRAWING_SETTING);
		dispNPCMonsterNameLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_DRAWING_SETTING_DISP_NPC_MONSTER_NAME);
		// NPC,モンスター名ラベル設定
		dispNPCMonsterNameButtonLabel.text = string.Empty;
		dispPhotographingNotificationLogLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_DRAWING_SETTING_DISP_PHOTOGRAPHING_NOTIFICATION_LOG);
		// 撮影時通知ログ表示ラベル設定
		dispPhotographingNotificationLogButtonLabel.text = string.Empty;
		enableShutterSoundLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_DRAWING_SETTING_ENABLE_SHUTTER_SOUND);
		// シャッター音ラベル設定
		enableShutterSoundButtonLabel.text = string.Empty;
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);

		// These components route clicks on the buttons to this panel's OnChildClick.
		closeButton.AddComponent<UiComponentControl>().panelControll = this;
		dispNPCMonsterNameButton.AddComponent<UiComponentControl>().panelControll = this;
		dispPhotographingNotificationLogButton.AddComponent<UiComponentControl>().panelControll = this;
		enableShutterSoundButton.AddComponent<UiComponentControl>().panelControll = this;
	}

	/// <summary>
	/// Runs after Create has returned, so setting is already assigned here and the state texts can
	/// be filled.
	/// </summary>
	private void Start()
	{
		// 表示オブジェクト切替処理
		ChangeDispObj();

		// フォーカス設定
		SetFocus();
	}

	/// <summary>表示オブジェクト切替処理</summary>
	private void ChangeDispObj()
	{
		// NPC,モンスター名ラベル設定
		dispNPCMonsterNameButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.npc_monster_name_enable);
		// 撮影時通知ログ表示ラベル設定
		dispPhotographingNotificationLogButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(setting.photographing_notification_log_enable);
		// シャッター音ラベル設定
		enableShutterSoundButtonLabel.text = OptionControlSettingWindow.CheckOnOffLabel(setting.shutter_sound_enable);
	}

	public override void OnChildClick(GameObject component)
	{
		// Dispatch relies on the scene object names matching these strings exactly; a click on any
		// other name does nothing.
		var name = component.name;

		// NPCモンスター名設定ボタン
		if (name == "DispNPCMonsterNameButton")
		{
			ClickDispNPCMonsterNameButton();
		}
		// 撮影時通知ログ表示設定ボタン
		else if (name == "DispPhotographingNotificationLogButton")
		{
			ClickPhotographingNotificationLogButton();
		}
		// シャッター音設定ボタン
		else if (name == "EnableShutterSoundButton")
		{
			ClickEnableShutterSoundButton();
		}
		// 閉じるボタン
		else if (name == "CloseButton")
		{
			ClickCloseButton();
		}
	}

	/// <summary>フォーカス設定</summary>
	private void SetFocus()
	{
		// Focus moves through the buttons in the order GetFocusObjList returns them.
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	/// <summary>フォーカス対象オブジェクトリスト取得</summary>
	private GameObject[] GetFocusObjList()
	{
		// The array order sets the focus order: the three option buttons top to bottom, then the
		// close button.
		var objs = new GameObject[] {
			dispNPCMonsterNameButton,
			dispPhotographingNotificationLogButton,
			enableShutterSoundButton,
			closeButton,
		};
		return objs;
	}
}
