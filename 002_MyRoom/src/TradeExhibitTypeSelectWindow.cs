/*
 * A selection panel for choosing between a normal exhibit, a premium exhibit, or going back.
 * Create builds the panel's UI object, stores the caller's callback and the number of tickets
 * already committed, and fills in the button texts. Awake sets the back label and registers the
 * three buttons for vertical focus navigation. When a child button is clicked, OnChildClick
 * matches its object name to a choice, reports that choice through the callback, and destroys the
 * panel at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TradeExhibitTypeSelectWindow : UiPanelControl
{
	public enum ClickEvent : byte
	{
		Normal = 0,
		Premium = 1,
		Back = 2
	}

	[SerializeField]
	private UILabel m_NormalButtonLabel;

	[SerializeField]
	private UILabel m_PremiumButtonLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_MessageTextLabel;

	/// <summary>
	/// Number of premium tickets already committed elsewhere; SetText subtracts it from the owned
	/// count before showing how many remain.
	/// </summary>
	private int m_UseTicletCnt;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Receives the user's choice exactly once, just before the panel destroys itself.
	/// </summary>
	private Action<ClickEvent> m_Result;

	public static TradeExhibitTypeSelectWindow Create(Action<ClickEvent> res, int useTicletCnt)
	{
		TradeExhibitTypeSelectWindow component = CommonApiBase.CreateUi(Module.gxo<string>(3310789000u), Module.gxo<string>(222979278u)).GetComponent<TradeExhibitTypeSelectWindow>();
		component.m_Result = res;
		component.m_UseTicletCnt = useTicletCnt;
		component.SetText();
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1828);
		SetFocus();
	}

	/// <summary>
	/// The premium label gets extra detail only when a premium ticket item number is set and that
	/// item exists in the item data. Otherwise both buttons keep their plain table texts and the
	/// message label is left unchanged.
	/// </summary>
	private void SetText()
	{
		int? premiumTicketItemNo = StreetStallManager.inst.PremiumTicketItemNo;
		ItemElement itemElement = null;
		if (premiumTicketItemNo.HasValue)
		{
			itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(premiumTicketItemNo.Value);
		}
		m_NormalButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3113);
		m_PremiumButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3114);
		if (itemElement != null)
		{
			string text = m_PremiumButtonLabel.text;
			// With 5 tickets owned and 2 committed, num is 3 and num - 1 is 2; both numbers are
			// joined into the premium label after the ticket's name.
			int num = StreetStallManager.inst.PremiumTicketCount - m_UseTicletCnt;
			object[] obj = new object[7]
			{
				text,
				Module.gxn<string>(4258195577u),
				itemElement.jpName,
				Module.gxm<string>(347014278u),
				num,
				Module.gxo<string>(1507905943u),
				(num - 1).ToString()
			};
			m_PremiumButtonLabel.text = string.Concat(obj);
			m_MessageTextLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3115), itemElement.jpName);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// A null name, or one matching none of the three buttons, is ignored, and the panel stays
		// open.
		string text = component.name;
		if (text == null)
		{
			return;
		}
		if (text == Module.gxo<string>(3114952386u))
		{
			m_Result(ClickEvent.Normal);
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
		else if (text == Module.gxn<string>(3278973354u))
		{
			m_Result(ClickEvent.Premium);
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
		else if (text == Module.gxm<string>(555273192u))
		{
			m_Result(ClickEvent.Back);
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, ((Component)this).gameObject);
	}

	/// <summary>
	/// The button objects are the parents of their labels, added in normal, premium, back order,
	/// which becomes the vertical focus order.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> val = new List<GameObject>();
		val.Add(((Component)((Component)m_NormalButtonLabel).transform.parent).gameObject);
		val.Add(((Component)((Component)m_PremiumButtonLabel).transform.parent).gameObject);
		val.Add(((Component)((Component)m_BackButtonLabel).transform.parent).gameObject);
		return val;
	}
}
