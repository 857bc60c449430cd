/*
 * Shows the voice chat settings panel, which reads and writes the shared
 * GameSystem.inst.voiceChatConfig. Create loads the panel prefab and keeps an optional close
 * callback. Awake wires the slider and the two toggle buttons to this panel and sets up focus, and
 * Start fills the texts and slider from the config. Button clicks arrive through OnChildClick by
 * object name. Each toggle changes the config and its label at once, and Close saves the config,
 * destroys the panel, then runs the callback.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------
/// <summary> 通話設定ウインドウ</summary>
//-----------------------------------
public class VoiceChatWindow : UiPanelControl
{
	//------------------------------
	// シリアライズプロパティ(GUI)
	//------------------------------
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_ReceiveLabel;
	[SerializeField]
	private UILabel m_recieiveOnOffButtonLabel;
	[SerializeField]
	private UILabel m_ReceiveVolumeLabel;
	[SerializeField]
	private UISlider m_voiceChatSlider;
	[SerializeField]
	private UILabel m_SendLabel;
	[SerializeField]
	private UILabel m_sendOnOffButtonLabel;

	[SerializeField]
	private UILabel m_OkButtonLabel;

	private System.Action OnCloseCallback;

	public static VoiceChatWindow Create(System.Action callback = null)
	{
		var window = CommonApiBase.CreateUi(
			"Window/prefabs/Menu/VoiceChatPanel",
			"VoiceChatPanel").GetComponent<VoiceChatWindow>();

		window.OnCloseCallback = callback;

		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		// The slider calls this method name on its eventReceiver (set below), so renaming
		// OnVoiceChatSliderChange silently stops volume updates.
		m_voiceChatSlider.functionName = "OnVoiceChatSliderChange";

		// The on/off buttons are the parents of their labels. Each gets a UiComponentControl
		// pointing back at this panel, and OnChildClick matches those parent objects by name.
		m_sendOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_recieiveOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_voiceChatSlider.eventReceiver = this.gameObject;

		SetFocus();
	}

	// Use this for initialization
	void Start ()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Voice_Chat_Title);

		m_ReceiveLabel.text = StringTable.GetStringTable(StringTable.TableData.Voice_Chat_Receive_Header);
		m_ReceiveVolumeLabel.text = StringTable.GetStringTable(StringTable.TableData.Voice_Chat_Receive_Volume_Label);
		m_SendLabel.text = StringTable.GetStringTable(StringTable.TableData.Voice_Chat_Send_Header);

		m_voiceChatSlider.sliderValue = GameSystem.inst.voiceChatConfig.voiceChatVolume;
		// A stored volume of 1 or more is shown on the slider as 0.99.
		if (1f <= m_voiceChatSlider.sliderValue)
		{
			m_voiceChatSlider.sliderValue = 0.99f;
		}

		// The receive label shows the inverse of the mute flag: not muted shows On.
		SetLabelOnOff(m_recieiveOnOffButtonLabel, !GameSystem.inst.voiceChatConfig.isMuteVoiceChat);
		SetLabelOnOff(m_sendOnOffButtonLabel, GameSystem.inst.voiceChatConfig.isSendVoiceChat);

		this.m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BT_Ok);
	}

	/// <summary>
	/// 入力対象を設定する.
	/// </summary>
	public void SetFocus()
	{
		// Focus order is receive toggle, volume slider, send toggle, then OK.
		var objs = new List<GameObject>();
		{
			objs.Add(m_recieiveOnOffButtonLabel.transform.parent.gameObject);
			objs.Add(m_voiceChatSlider.gameObject);
			objs.Add(m_sendOnOffButtonLabel.transform.parent.gameObject);

			objs.Add(m_OkButtonLabel.transform.parent.gameObject);
		}
		UIFocusableComponent.CreateAndSetFocus(objs.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	private void SetLabelOnOff(UILabel label, bool isOn)
	{
		if (isOn)
		{
			label.text = StringTable.GetStringTable(StringTable.TableData.Voice_Chat_On);
		}
		else
		{
			label.text = StringTable.GetStringTable(StringTable.TableData.Voice_Chat_Off);
		}
	}

	private void ClickReceiveOnOffButton()
	{
		GameSystem.inst.voiceChatConfig.isMuteVoiceChat = !GameSystem.inst.voiceChatConfig.isMuteVoiceChat;

		SetLabelOnOff(m_recieiveOnOffButtonLabel, !GameSystem.inst.voiceChatConfig.isMuteVoiceChat);

		// Muting also forces sending off and relabels it, so this panel never leaves sending on
		// while receiving is muted.
		if (GameSystem.inst.voiceChatConfig.isMuteVoiceChat)
		{
			GameSystem.inst.voiceChatConfig.isSendVoiceChat = false;
			SetLabelOnOff(m_sendOnOffButtonLabel, GameSystem.inst.voiceChatConfig.isSendVoiceChat);
		}
	}

	private void OnVoiceChatSliderChange()
	{
		// Rounds the slider to hundredths, e.g. 0.456 becomes 46, which is stored as 0.46.
		int value = UnityEngine.Mathf.RoundToInt(m_voiceChatSlider.sliderValue * 100f);
		GameSystem.inst.voiceChatConfig.voiceChatVolume = value * 0.01f;
	}

	private void ClickSendOnOffButton()
	{
		// マスター受信がオンになっている
		if (false == GameSystem.inst.voiceChatConfig.isMuteVoiceChat)
		{
			// Turning sending off needs no confirmation.
			if (GameSystem.inst.voiceChatConfig.isSendVoiceChat)
			{
				GameSystem.inst.voiceChatConfig.isSendVoiceChat = false;
				SetLabelOnOff(m_sendOnOffButtonLabel, GameSystem.inst.voiceChatConfig.isSendVoiceChat);
			}
			else
			{
				// Turning sending on waits for CheckSendWarning's answer, and the flag changes
				// only on yes. While muted, the send button does nothing.
				GameSystem.inst.voiceChatConfig.CheckSendWarning( (bool isYes) =>
					{
						if (isYes)
						{
							GameSystem.inst.voiceChatConfig.isSendVoiceChat = true;
							SetLabelOnOff(m_sendOnOffButtonLabel, GameSystem.inst.voiceChatConfig.isSendVoiceChat);
						}
					});
			}
		}
	}

	private void Close()
	{
		// The config is saved on every close, including the back key. Unity's Destroy is deferred,
		// so the callback still runs.
		GameSystem.inst.voiceChatConfig.Save();

		Destroy(this.gameObject);

		if (this.OnCloseCallback != null)
		{
			OnCloseCallback();
		}
	}

	/// <summary>
	/// Dispatches by child object name. The slider is not handled here but through its own
	/// callback.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		var compName = component.name;

		if (compName == "ReceiveOnOffButton")
		{
			this.ClickReceiveOnOffButton();
		}
		else if (compName == "SendOnOffButton")
		{
			this.ClickSendOnOffButton();
		}
		else if (compName == "OkButton")
		{
			this.Close();
		}
	}

	public override void OnBackKey()
	{
		this.Close();
	}
}
