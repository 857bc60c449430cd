/*
 * Shows an option window where the player flips five show/hide display settings held in a
 * ControlSetting, then hands the result back. Create instantiates the prefab under the UI root and
 * stores the callback and setting. Awake routes each button's clicks to this panel and fills the
 * fixed captions. Start runs after Create has stored the setting, so it writes each toggle's
 * current label and sets focus. OnChildClick routes taps by GameObject name to handlers that each
 * flip one field and relabel its button, and closing by button or back key passes the setting to
 * the callback and destroys the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionIconWindowDispSettingWindow : UiPanelControl
{
	public OptionIconWindowDispSettingWindow()
	{
	}

	/// <summary>
	/// The callback and setting are assigned only after the prefab is created, so code in Awake
	/// cannot rely on them while Start can.
	/// </summary>
	public static OptionIconWindowDispSettingWindow Create(Action<OptionControlSettingWindow.ControlSetting> result, OptionControlSettingWindow.ControlSetting setting)
	{
		OptionIconWindowDispSettingWindow optionIconWindowDispSettingWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Option/OptionIconWindowDispSettingWindow").GetComponent<OptionIconWindowDispSettingWindow>();
		optionIconWindowDispSettingWindow.result = result;
		optionIconWindowDispSettingWindow.setting = setting;
		return optionIconWindowDispSettingWindow;
	}

	protected override void Awake()
	{
		base.Awake();
		// Each UiComponentControl added here forwards clicks to OnChildClick through
		// panelControll; a button without one gets no routing to this panel.
		this.closeButton.AddComponent<UiComponentControl>().panelControll = this;
		this.dispChangeEmotionIconButton.AddComponent<UiComponentControl>().panelControll = this;
		this.dispCheckQuestIconButton.AddComponent<UiComponentControl>().panelControll = this;
		this.dispQuestProgressButton.AddComponent<UiComponentControl>().panelControll = this;
		this.dispCheckQuestIconLabel.text = StringTable.GetStringTable(StringTable.TableData.Text_1508);
		this.dispPortraitIconButton.AddComponent<UiComponentControl>().panelControll = this;
		this.windowTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Text_1525);
		this.dispChangeEmotionIconLabel.text = StringTable.GetStringTable(StringTable.TableData.Text_1504);
		this.dispQuestProgressLabel.text = StringTable.GetStringTable(StringTable.TableData.Text_1521);
		this.dispReturnIconLabel.text = StringTable.GetStringTable(StringTable.TableData.Text_1509);
		this.dispPortraitIconLabel.text = StringTable.GetStringTable(StringTable.TableData.Text_1531);
		// Three of the five value labels are only blanked here; all five get their text in Start
		// through ChangeDispObj, once setting has been assigned.
		this.dispChangeEmotionIconButtonLabel.text = string.Empty;
		this.dispQuestProgressButtonLabel.text = string.Empty;
		this.dispCheckQuestIconButtonLabel.text = string.Empty;
		this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Text_0);
		// The quest progress button got its UiComponentControl earlier in Awake: it keeps that one,
		// so that a tap toggles it once.
		this.dispReturnIconButton.AddComponent<UiComponentControl>().panelControll = this;
		this.dispQuestProgressButton.GetComponent<UiComponentControl>().panelControll = this;
	}

	private void Start()
	{
		// ChangeDispObj runs before the grey-out below, so the emotion button still shows its
		// current value even when it is disabled.
		ChangeDispObj();
		this.SetFocus();
		// In emotion shortcut mode the emotion icon toggle is greyed and its BoxCollider turned
		// off, so taps on it stop reaching OnChildClick and showEmoIcon keeps the value passed to
		// Create.
		if (ShortCutManager.m_inst.Mode == ShortcutMode.Emotion)
		{
			this.dispChangeEmotionIconButtonLabel.color = Color.gray;
			this.dispChangeEmotionIconButton.GetComponentInChildren<UISprite>().color = Color.gray;
			this.dispChangeEmotionIconButton.GetComponent<BoxCollider>().enabled = false;
		}
	}

	private void ChangeDispObj()
	{
		// CheckDispUnDispLabel turns each boolean into its caption, and every click handler reuses
		// it, so a label always reflects its field after a tap.
		this.dispChangeEmotionIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.showEmoIcon);
		this.dispQuestProgressButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.questInfoDispEnable);
		this.dispCheckQuestIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.showQuestIcon);
		this.dispReturnIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.showHomeReturnIcon);
		this.dispPortraitIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.showPortraitChatIcon);
	}

	public override void OnChildClick(GameObject component)
	{
		// Routing is by the clicked object's name; a name matching no branch is ignored, and the
		// close button is recognised only under the name CancelButton.
		string name = component.name;
		if (name == null)
		{
			return;
		}
		if (name == "CancelButton")
		{
			this.ClickCloseButton();
		}
		else if (name == "DispChangeEmotionIconButton")
		{
			this.ClickDispChangeEmotionIconButton();
		}
		else if (name == "DispQuestProgressButton")
		{
			this.ClickDispQuestProgressButton();
		}
		else if (name == "DispCheckQuestIconButton")
		{
			this.ClickDispCheckQuestIconButton();
		}
		else if (name == "DispReturnIconButton")
		{
			this.ClickDispReturnIconButton();
		}
		else if (name == "DispPortraitIconButton")
		{
			this.ClickDispPortraitIconButton();
		}
	}

	private void ClickCloseButton()
	{
		// Without a callback the edited setting is dropped when the window is destroyed.
		if (this.result != null)
		{
			this.result(this.setting);
		}
		// The back key reaches this same path through OnBackKey, so both ways of closing report
		// the setting.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void ClickDispChangeEmotionIconButton()
	{
		this.setting.showEmoIcon = !this.setting.showEmoIcon;
		this.dispChangeEmotionIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.showEmoIcon);
	}

	private void ClickDispQuestProgressButton()
	{
		// Writes 1 under the key questInfoDisp on every tap, whether the toggle turns on or off.
		PlayerPrefs.SetInt("questInfoDisp", 1);
		this.setting.questInfoDispEnable = !this.setting.questInfoDispEnable;
		this.dispQuestProgressButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.questInfoDispEnable);
	}

	private void ClickDispCheckQuestIconButton()
	{
		this.setting.showQuestIcon = !this.setting.showQuestIcon;
		this.dispCheckQuestIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.showQuestIcon);
	}

	private void ClickDispReturnIconButton()
	{
		this.setting.showHomeReturnIcon = !this.setting.showHomeReturnIcon;
		this.dispReturnIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.showHomeReturnIcon);
	}

	private void ClickDispPortraitIconButton()
	{
		this.setting.showPortraitChatIcon = !this.setting.showPortraitChatIcon;
		this.dispPortraitIconButtonLabel.text = OptionControlSettingWindow.CheckDispUnDispLabel(this.setting.showPortraitChatIcon);
	}

	public override void OnBackKey()
	{
		this.ClickCloseButton();
	}

	private void SetFocus()
	{
		// The six buttons from GetFocusObjList are handed over together with this window's
		// GameObject.
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	private GameObject[] GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(this.dispChangeEmotionIconButton);
		list.Add(this.dispReturnIconButton);
		list.Add(this.dispCheckQuestIconButton);
		list.Add(this.dispQuestProgressButton);
		list.Add(this.closeButton);
		list.Add(this.dispPortraitIconButton);
		return list.ToArray();
	}

	[SerializeField]
	private UILabel windowTitleLabel;

	[SerializeField]
	private UILabel dispChangeEmotionIconLabel;

	[SerializeField]
	private UILabel dispChangeEmotionIconButtonLabel;

	[SerializeField]
	private UILabel dispQuestProgressLabel;

	[SerializeField]
	private UILabel dispQuestProgressButtonLabel;

	[SerializeField]
	private UILabel dispCheckQuestIconLabel;

	[SerializeField]
	private UILabel dispCheckQuestIconButtonLabel;

	[SerializeField]
	private UILabel dispReturnIconLabel;

	[SerializeField]
	private UILabel dispReturnIconButtonLabel;

	[SerializeField]
	private UILabel dispPortraitIconLabel;

	[SerializeField]
	private UILabel dispPortraitIconButtonLabel;

	[SerializeField]
	private UILabel closeButtonLabel;

	[SerializeField]
	private GameObject dispChangeEmotionIconButton;

	[SerializeField]
	private GameObject dispQuestProgressButton;

	[SerializeField]
	private GameObject dispCheckQuestIconButton;

	[SerializeField]
	private GameObject dispReturnIconButton;

	[SerializeField]
	private GameObject dispPortraitIconButton;

	[SerializeField]
	private GameObject closeButton;

	/// <summary>
	/// Options state edited by the toggle handlers and passed to result on close; assigned by
	/// Create.
	/// </summary>
	private OptionControlSettingWindow.ControlSetting setting;

	/// <summary>
	/// Called from ClickCloseButton with the current setting; may be null.
	/// </summary>
	private Action<OptionControlSettingWindow.ControlSetting> result;
}
