/*
 * Drives the chat options panel, which holds four buttons: chat log alpha, fixed-message editing,
 * log type and chat check. It edits a working copy of their values in m_Setting. LoadSetting fills
 * that copy from GameSystem.inst.mainUISetting, clicks change it and refresh labels, and
 * SaveSetting writes it back. ChangeDispObj redraws every value label from m_Setting, so callers
 * run it after loading or resetting. DefaultFixedStringSetting separately writes three default
 * fixed-message tables to files in the temporary cache folder.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UGUI;
using UnityEngine;

public class OptionChatSettingWindow : UiPanelControl
{
	/// <summary>
	/// Alpha values cycle from 1 to this maximum; 0 is never kept by ClickAlphaButton.
	/// </summary>
	private const byte MAX_ALPHA = 5;

	private OptionWindowManager m_Mane;

	/// <summary>
	/// A struct held by value, so LoadSetting, the click handlers and SaveSetting all work on this
	/// one field.
	/// </summary>
	public ChatSetting m_Setting;

	private GameObject m_AlphaButton;

	private GameObject m_FixedChatEditButton;

	private GameObject m_log_type_button;

	private GameObject m_ChatCheck_Button;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_AlphaNameLabel;

	[SerializeField]
	private UILabel m_log_type_label;

	[SerializeField]
	private UILabel m_log_type_description_label;

	[SerializeField]
	private UILabel m_ChatCheck_Label;

	[SerializeField]
	private UILabel m_ChatCheck_Button_Label;

	/// <summary>
	/// Reads m_Mane, so SetManager must run before Start, or m_Mane is null.
	/// </summary>
	private void SetText()
	{
		m_TitleLabel.text = m_Mane.m_TextDict[11];
		m_AlphaNameLabel.text = m_Mane.m_TextDict[35];
		m_log_type_label.text = StringTable.GetStringTable((StringTable.TableData)1568);
		m_ChatCheck_Label.text = StringTable.GetStringTable((StringTable.TableData)1573);
		m_ChatCheck_Button_Label.text = ((!m_Setting.chatCheck) ? StringTable.GetStringTable((StringTable.TableData)1491) : StringTable.GetStringTable((StringTable.TableData)1490));
	}

	private void Start()
	{
		SetText();
	}

	protected override void Awake()
	{
		base.Awake();
		// The child names found here must match the case labels in ClickTask, which dispatches on
		// component.name. A missing child makes Find return null and the .gameObject access throw.
		m_AlphaButton = transform.Find("AlphaButton").gameObject;
		m_FixedChatEditButton = transform.Find("FixedChatEditButton").gameObject;
		m_log_type_button = transform.Find("LogTypeButton").gameObject;
		m_ChatCheck_Button = transform.Find("ChatCheckButton").gameObject;
		// Each button gets a UiComponentControl whose panelControll points back at this panel.
		UiComponentControl alphaControl = m_AlphaButton.AddComponent<UiComponentControl>();
		alphaControl.panelControll = this;
		UiComponentControl fixedChatEditControl = m_FixedChatEditButton.AddComponent<UiComponentControl>();
		fixedChatEditControl.panelControll = this;
		UiComponentControl logTypeControl = m_log_type_button.AddComponent<UiComponentControl>();
		logTypeControl.panelControll = this;
		UiComponentControl chatCheckControl = m_ChatCheck_Button.AddComponent<UiComponentControl>();
		chatCheckControl.panelControll = this;
		m_FixedChatEditButton.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable((StringTable.TableData)1548);
	}

	public void SetManager(OptionWindowManager in_Mane)
	{
		m_Mane = in_Mane;
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks are dropped, not queued, while the manager reports an update task.
		if (!m_Mane.IsUpdateTask)
		{
			StartCoroutine(ClickTask(component));
		}
	}

	/// <summary>
	/// No yield comes before the switch, so the chosen handler runs synchronously inside
	/// StartCoroutine.
	/// </summary>
	private IEnumerator ClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "AlphaButton":
			ClickAlphaButton();
			break;
		case "FixedChatEditButton":
			ClickChatEditButton();
			break;
		case "LogTypeButton":
			ClickLogTypeButton();
			break;
		case "ChatCheckButton":
			ClickChatCheckButton();
			break;
		}
		yield break;
	}

	private void ClickAlphaButton()
	{
		// Modulo 6 wraps 5 to 0, which the check below lifts to 1. For example 3 becomes 4, and 5
		// becomes 1.
		m_Setting.alpha = (byte)((m_Setting.alpha + 1) % (MAX_ALPHA + 1));
		if (m_Setting.alpha == 0)
		{
			m_Setting.alpha = 1;
		}
		m_AlphaButton.transform.Find("Value").GetComponent<UILabel>().text = m_Setting.alpha.ToString();
	}

	private void ClickChatEditButton()
	{
		OptionChatSettingInputWindow.Create();
	}

	private void ClickLogTypeButton()
	{
		StringTable.TableData labelId;
		// Toggles first, so the label chosen below shows the new state: true gives 1569 with
		// description 1572, false gives 1570 with 1571.
		m_Setting.log_type = !m_Setting.log_type;
		if (m_Setting.log_type)
		{
			labelId = (StringTable.TableData)1569;
		}
		else
		{
			labelId = (StringTable.TableData)1570;
		}
		m_log_type_button.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable(labelId);
		m_log_type_description_label.text = ((!m_Setting.log_type) ? StringTable.GetStringTable((StringTable.TableData)1571) : StringTable.GetStringTable((StringTable.TableData)1572));
	}

	private void ClickChatCheckButton()
	{
		m_Setting.chatCheck = !m_Setting.chatCheck;
		m_ChatCheck_Button_Label.text = ((!m_Setting.chatCheck) ? StringTable.GetStringTable((StringTable.TableData)1491) : StringTable.GetStringTable((StringTable.TableData)1490));
	}

	/// <summary>
	/// Only updates the working copy and its labels; nothing reaches mainUISetting until
	/// SaveSetting.
	/// </summary>
	public void DefaultSetting()
	{
		m_Setting.alpha = 3;
		m_Setting.log_type = false;
		m_Setting.chatCheck = false;
		ChangeDispObj();
	}

	/// <summary>
	/// Each of the three default lists fills at most five slots in order. Entries past the fifth
	/// are ignored, and a shorter list leaves the remaining slots as the new FixedStringTableData
	/// has them.
	/// </summary>
	public void DefaultFixedStringSetting()
	{
		FixedStringTableData data1 = new FixedStringTableData();
		FixedStringTableData data2 = new FixedStringTableData();
		FixedStringTableData data3 = new FixedStringTableData();
		FixedChatMessageList messageList = new FixedChatMessageList();
		string[] defaultFixedStrings = messageList.GetDefaultFixedStrings1();
		string[] defaultFixedStrings2 = messageList.GetDefaultFixedStrings2();
		string[] defaultFixedStrings3 = messageList.GetDefaultFixedStrings3();
		int count1 = defaultFixedStrings.Length;
		int count2 = defaultFixedStrings2.Length;
		int count3 = defaultFixedStrings3.Length;
		if (count1 >= 1)
		{
			data1.fixedString0 = defaultFixedStrings[0];
		}
		if (count1 >= 2)
		{
			data1.fixedString1 = defaultFixedStrings[1];
		}
		if (count1 >= 3)
		{
			data1.fixedString2 = defaultFixedStrings[2];
		}
		if (count1 >= 4)
		{
			data1.fixedString3 = defaultFixedStrings[3];
		}
		if (count1 >= 5)
		{
			data1.fixedString4 = defaultFixedStrings[4];
		}
		if (count2 >= 1)
		{
			data2.fixedString0 = defaultFixedStrings2[0];
		}
		if (count2 >= 2)
		{
			data2.fixedString1 = defaultFixedStrings2[1];
		}
		if (count2 >= 3)
		{
			data2.fixedString2 = defaultFixedStrings2[2];
		}
		if (count2 >= 4)
		{
			data2.fixedString3 = defaultFixedStrings2[3];
		}
		if (count2 >= 5)
		{
			data2.fixedString4 = defaultFixedStrings2[4];
		}
		if (count3 >= 1)
		{
			data3.fixedString0 = defaultFixedStrings3[0];
		}
		if (count3 >= 2)
		{
			data3.fixedString1 = defaultFixedStrings3[1];
		}
		if (count3 >= 3)
		{
			data3.fixedString2 = defaultFixedStrings3[2];
		}
		if (count3 >= 4)
		{
			data3.fixedString3 = defaultFixedStrings3[3];
		}
		if (count3 >= 5)
		{
			data3.fixedString4 = defaultFixedStrings3[4];
		}
		// Table one goes to FixedChatMessageList, tables two and three to the same name with
		// suffix 1 and 2.
		DefaultDataSave(ref data1, Application.temporaryCachePath + "/FixedChatMessageList");
		DefaultDataSave(ref data2, Application.temporaryCachePath + "/FixedChatMessageList1");
		DefaultDataSave(ref data3, Application.temporaryCachePath + "/FixedChatMessageList2");
	}

	/// <summary>
	/// File.Create replaces any existing file at path. The finally block disposes the stream even
	/// when Serialize throws, and the exception still propagates to the caller.
	/// </summary>
	private void DefaultDataSave(ref FixedStringTableData defaultData, string path)
	{
		BinaryFormatter formatter = null;
		FileStream stream = null;
		try
		{
			formatter = new BinaryFormatter();
			stream = File.Create(path);
			formatter.Serialize(stream, defaultData);
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	/// <summary>
	/// Redraws every button label from m_Setting, using the same alpha text and string ids the
	/// click handlers pick.
	/// </summary>
	public void ChangeDispObj()
	{
		StringTable.TableData labelId;
		m_AlphaButton.transform.Find("Value").GetComponent<UILabel>().text = m_Setting.alpha.ToString();
		if (!m_Setting.log_type)
		{
			labelId = (StringTable.TableData)1570;
		}
		else
		{
			labelId = (StringTable.TableData)1569;
		}
		m_log_type_button.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable(labelId);
		m_log_type_description_label.text = ((!m_Setting.log_type) ? StringTable.GetStringTable((StringTable.TableData)1571) : StringTable.GetStringTable((StringTable.TableData)1572));
		m_ChatCheck_Button_Label.text = ((!m_Setting.chatCheck) ? StringTable.GetStringTable((StringTable.TableData)1491) : StringTable.GetStringTable((StringTable.TableData)1490));
	}

	/// <summary>
	/// Disabling each button's BoxCollider stops it from receiving clicks until ButtonOn re-enables
	/// all four.
	/// </summary>
	public void ButtonOff()
	{
		m_AlphaButton.GetComponent<BoxCollider>().enabled = false;
		m_FixedChatEditButton.GetComponent<BoxCollider>().enabled = false;
		m_log_type_button.GetComponent<BoxCollider>().enabled = false;
		m_ChatCheck_Button.GetComponent<BoxCollider>().enabled = false;
	}

	public void ButtonOn()
	{
		m_AlphaButton.GetComponent<BoxCollider>().enabled = true;
		m_FixedChatEditButton.GetComponent<BoxCollider>().enabled = true;
		m_log_type_button.GetComponent<BoxCollider>().enabled = true;
		m_ChatCheck_Button.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Returns a new list on each call, in the button order alpha, fixed chat edit, log type, chat
	/// check.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_AlphaButton);
		list.Add(m_FixedChatEditButton);
		list.Add(m_log_type_button);
		list.Add(m_ChatCheck_Button);
		return list;
	}

	/// <summary>
	/// Overwrites the working copy but does not refresh labels, so ChangeDispObj is needed
	/// afterwards.
	/// </summary>
	public void LoadSetting()
	{
		MainUISetting mainUISetting = GameSystem.inst.mainUISetting;
		// The alpha type enum is narrowed to a byte here, and SaveSetting casts it back.
		m_Setting.alpha = (byte)mainUISetting.chatLogAlphaType;
		m_Setting.log_type = mainUISetting.isLogClickEnable;
		m_Setting.chatCheck = mainUISetting.isChatCheck;
	}

	/// <summary>
	/// Copies the three working values into the shared mainUISetting; this is the only place they
	/// are written out.
	/// </summary>
	public void SaveSetting()
	{
		MainUISetting mainUISetting = GameSystem.inst.mainUISetting;
		mainUISetting.chatLogAlphaType = (MainUISetting.ChatLogAlphaType)m_Setting.alpha;
		mainUISetting.isLogClickEnable = m_Setting.log_type;
		mainUISetting.isChatCheck = m_Setting.chatCheck;
	}

	public struct ChatSetting
	{
		public byte alpha;

		public bool log_type;

		public bool chatCheck;
	}
}
