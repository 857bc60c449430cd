/*
 * Manages the minimap options: an on/off switch, a scale step and a transparency step, all held in
 * the public MiniMapSetting struct m_Setting. It depends on an OptionWindowManager passed in
 * through SetManager, which supplies caption text in Start and blocks clicks while its
 * IsUpdateTask is true. Clicks are routed by name to handlers that change m_Setting and rewrite
 * the matching label. ChangeDispObj rewrites all three labels at once, and DefaultSetting resets
 * m_Setting before calling it.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionMiniMapSettingWindow : UiPanelControl
{
	protected override void Awake()
	{
		base.Awake();
		// The UiComponentControl goes on each value label's parent GameObject, the same objects
		// GetFocusObjList returns.
		this.m_DrawAlphaLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_MapOnOffLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_MapScaleLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
	}

	private void SetText()
	{
		// m_TextDict is read by integer key, so SetManager must have run before Start or m_Mane is
		// null here.
		this.m_TitleLabel.text = this.m_Mane.m_TextDict[12];
		this.m_MapDispNameLabel.text = this.m_Mane.m_TextDict[40];
		this.m_ScaleNameLabel.text = this.m_Mane.m_TextDict[41];
		this.m_AlphaNameLabel.text = this.m_Mane.m_TextDict[42];
	}

	private void Start()
	{
		this.SetText();
	}

	public void SetManager(OptionWindowManager opmane)
	{
		this.m_Mane = opmane;
	}

	public override void OnChildClick(GameObject component)
	{
		// While the manager reports an update task, clicks are dropped without touching m_Setting.
		if (this.m_Mane.IsUpdateTask)
		{
			return;
		}
		string name = component.name;
		if (name == null)
		{
			return;
		}
		if (name == "MapOnOffLabel")
		{
			this.ClickMapOnOff();
		}
		else if (name == "MapScaleLabel")
		{
			this.ClickMapScale();
		}
		else if (name == "DrawAlphaLabel")
		{
			this.ClickDrawAlpha();
		}
	}

	private void ClickMapOnOff()
	{
		if (this.m_Setting.m_isDisp == OptionMiniMapSettingWindow.IsDisp.FALSE)
		{
			this.m_Setting.m_isDisp = OptionMiniMapSettingWindow.IsDisp.TRUE;
			this.m_MapOnOffLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.Text_1578);
		}
		else
		{
			this.m_Setting.m_isDisp = OptionMiniMapSettingWindow.IsDisp.FALSE;
			this.m_MapOnOffLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.Text_1579);
		}
	}

	private void ClickMapScale()
	{
		// Wraps mod 3 and turns 0 into 1, so the value alternates between 1 and 2: from 1 it
		// becomes 2, and from 2 it becomes 0 and then 1.
		this.m_Setting.m_Scale = (this.m_Setting.m_Scale + 1) % 3;
		int scale = this.m_Setting.m_Scale;
		if (scale == 0)
		{
			this.m_Setting.m_Scale = 1;
		}
		UILabel component = this.m_MapScaleLabel.GetComponent<UILabel>();
		StringTable.TableData tableData;
		// Only 1 gets Text_1580; every other value, including 0, gets Text_1581.
		if (this.m_Setting.m_Scale == 1)
		{
			tableData = StringTable.TableData.Text_1580;
		}
		else
		{
			tableData = StringTable.TableData.Text_1581;
		}
		component.text = StringTable.GetStringTable(tableData);
	}

	private void ClickDrawAlpha()
	{
		// Same cycle as the scale: the default 2 becomes 0 and then 1 on the first tap, and 1
		// becomes 2 on the next.
		this.m_Setting.m_DispAlpha = (this.m_Setting.m_DispAlpha + 1) % 3;
		int dispAlpha = this.m_Setting.m_DispAlpha;
		if (dispAlpha == 0)
		{
			this.m_Setting.m_DispAlpha = 1;
		}
		UILabel component = this.m_DrawAlphaLabel.GetComponent<UILabel>();
		StringTable.TableData tableData;
		if (this.m_Setting.m_DispAlpha == 1)
		{
			tableData = StringTable.TableData.Text_1583;
		}
		else
		{
			tableData = StringTable.TableData.Text_1582;
		}
		component.text = StringTable.GetStringTable(tableData);
	}

	public void ButtonOff()
	{
		// Only direct children are checked; colliders deeper in the hierarchy keep their state.
		for (int i = 0; i < this.transform.childCount; i++)
		{
			GameObject gameObject = this.transform.GetChild(i).gameObject;
			BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				boxCollider.enabled = false;
			}
		}
	}

	public void ButtonOn()
	{
		// Enables every collider found on a direct child, including any that were already off
		// before ButtonOff ran.
		for (int i = 0; i < this.transform.childCount; i++)
		{
			GameObject gameObject = this.transform.GetChild(i).gameObject;
			BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				boxCollider.enabled = true;
			}
		}
	}

	public static OptionMiniMapSettingWindow.MiniMapSetting GetDefaultMiniMapSetting()
	{
		OptionMiniMapSettingWindow.MiniMapSetting result;
		// Each field of the local struct is assigned before return; ChangeDispObj shows these as
		// Text_1578, Text_1580 and Text_1582.
		result.m_isDisp = OptionMiniMapSettingWindow.IsDisp.TRUE;
		result.m_Scale = 1;
		result.m_DispAlpha = 2;
		return result;
	}

	public void DefaultSetting()
	{
		// Resets only this window's m_Setting and labels; nothing is stored elsewhere here.
		this.m_Setting = OptionMiniMapSettingWindow.GetDefaultMiniMapSetting();
		this.ChangeDispObj();
	}

	public void ChangeDispObj()
	{
		// Because m_Setting is public, code that writes it directly must call this afterwards,
		// since the labels are updated nowhere else.
		if (this.m_Setting.m_isDisp == OptionMiniMapSettingWindow.IsDisp.TRUE)
		{
			this.m_MapOnOffLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.Text_1578);
		}
		else
		{
			this.m_MapOnOffLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.Text_1579);
		}
		UILabel mapScaleLabel = this.m_MapScaleLabel.GetComponent<UILabel>();
		StringTable.TableData tableData;
		if (this.m_Setting.m_Scale == 1)
		{
			tableData = StringTable.TableData.Text_1580;
		}
		else
		{
			tableData = StringTable.TableData.Text_1581;
		}
		mapScaleLabel.text = StringTable.GetStringTable(tableData);
		UILabel drawAlphaLabel = this.m_DrawAlphaLabel.GetComponent<UILabel>();
		StringTable.TableData tableData2;
		if (this.m_Setting.m_DispAlpha == 1)
		{
			tableData2 = StringTable.TableData.Text_1583;
		}
		else
		{
			tableData2 = StringTable.TableData.Text_1582;
		}
		drawAlphaLabel.text = StringTable.GetStringTable(tableData2);
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(this.m_MapOnOffLabel.transform.parent.gameObject);
		list.Add(this.m_MapScaleLabel.transform.parent.gameObject);
		list.Add(this.m_DrawAlphaLabel.transform.parent.gameObject);
		return list;
	}

	private const int MAX_ALPHA = 3;

	private const int MAX_SCALE = 3;

	[SerializeField]
	private GameObject m_DrawAlphaLabel;

	[SerializeField]
	private GameObject m_MapOnOffLabel;

	[SerializeField]
	private GameObject m_MapScaleLabel;

	private OptionWindowManager m_Mane;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_MapDispNameLabel;

	[SerializeField]
	private UILabel m_ScaleNameLabel;

	[SerializeField]
	private UILabel m_AlphaNameLabel;

	[HideInInspector]
	public OptionMiniMapSettingWindow.MiniMapSetting m_Setting;

	/// <summary>
	/// TRUE is 0, so a zeroed MiniMapSetting counts as shown, with scale and transparency 0, which
	/// display as Text_1581 and Text_1582.
	/// </summary>
	public enum IsDisp
	{
		TRUE,
		FALSE
	}

	public struct MiniMapSetting
	{
		public OptionMiniMapSettingWindow.IsDisp m_isDisp;

		public int m_Scale;

		public int m_DispAlpha;
	}
}
