using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the character's extra buffs (one MyPageStatusEffectBar a buff, with its remaining time)
/// and shows the effects of the selected one. IsEnd turns true when the player closes it.
/// </summary>
public class MyPageStatusEffectWindow : UiPanelControl
{
	const string BAR_PATH = "MyPageStatusEffectBar";

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_DescLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	private List<MyPageStatusEffectBar> m_BarList = new List<MyPageStatusEffectBar>();

	private Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// True once the player has closed the window.
	/// </summary>
	public bool IsEnd { get; private set; }

	/// <summary>
	/// Opens the window; it destroys itself on closing, after result has run.
	/// </summary>
	public static MyPageStatusEffectWindow Create(Action<GameConstants.WindowResult> result)
	{
		MyPageStatusEffectWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "MyPageStatusEffectWindow").GetComponent<MyPageStatusEffectWindow>();
		window.m_Result = result;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_STATUS_EFFECT_LABEL);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_CLOSE);
		m_DescLabel.text = string.Empty;
		m_ScrollBarPanel.BarClickFunc = ClickBar;
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	private IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();
		BuffExInfo[] buffInfos = new BuffExInfo[0];
		yield return CommonApi.GetEquipBuffListStart(infos => buffInfos = infos ?? new BuffExInfo[0]);
		CommonUtilBase.DeleteConnectDialog();
		SetBuffList(buffInfos);
	}

	/// <summary>
	/// One bar a buff, numbered from 1; the first is selected.
	/// </summary>
	public void SetBuffList(BuffExInfo[] buffInfos)
	{
		m_ScrollBarPanel.AllBarDestroy();
		m_ScrollBarPanel.CreateAndSetBar<MyPageStatusEffectBar>((bar, i) =>
		{
			BuffExInfo info = buffInfos[i];
			bar.SetParameter(i + 1, info.id, info.time_end, info.time_use, info.item_no, info.time_abs_end, info.time_abs_use);
		}, list => m_BarList = list, buffInfos.Length, BAR_PATH);
		m_FocusCom.SetParts(GetFocusObjList(), true);
		if (m_BarList.Count > 0)
		{
			SelectBar(m_BarList[0]);
		}
		else
		{
			m_DescLabel.text = string.Empty;
		}
	}

	private void ClickBar(GameObject obj)
	{
		MyPageStatusEffectBar bar = obj.GetComponent<MyPageStatusEffectBar>();
		if (bar != null)
		{
			SelectBar(bar);
		}
	}

	/// <summary>
	/// Highlights bar and shows its effects, one line each: the buff's effect rows, then the
	/// bar's special lines.
	/// </summary>
	private void SelectBar(MyPageStatusEffectBar bar)
	{
		foreach (MyPageStatusEffectBar other in m_BarList)
		{
			other.SetSelect(other == bar);
		}
		List<string> lines = new List<string>();
		if (bar.EffectList != null)
		{
			foreach (BuffExElement element in bar.EffectList.list)
			{
				lines.Add(((BuffExElement.BuffExEffectType)element.effect_type).ToString() + " " + element.effect_value);
			}
		}
		lines.AddRange(bar.SpecialEffectList);
		m_DescLabel.text = string.Join("\n", lines.ToArray());
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name == m_CloseButtonLabel.transform.parent.name)
		{
			Close();
		}
	}

	public override void OnBackKey()
	{
		Close();
	}

	private void Close()
	{
		if (IsEnd)
		{
			return;
		}
		IsEnd = true;
		if (m_Result != null)
		{
			m_Result(GameConstants.WindowResult.Close);
			Destroy(gameObject);
		}
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (MyPageStatusEffectBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
