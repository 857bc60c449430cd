/*
 * Shows a window listing furniture categories as bars, remembers the category id of the bar last
 * clicked, and offers OK and Cancel buttons. Callers build it with Create, fill it with
 * SetFurnitureCategories, then attach delegates with the two Set*Command methods. Each delegate
 * runs and then the window destroys itself. OK starts disabled and is enabled by a bar click. The
 * back key follows the same path as Cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
public class FurnitureCategorySelectWindow : UiPanelControl
{
	public static FurnitureCategorySelectWindow Create()
	{
		return global::CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
			GameConstants.UI_PREFAB_PATH + "MyRoom/FurnitureCategorySelectWindow").GetComponent<FurnitureCategorySelectWindow>();
	}

	protected string title_label_text
	{
		set
		{
			m_title_label.text = value;
		}
	}

	protected UITextButton ok_button
	{
		get
		{
			return m_ok_button;
		}
	}

	protected UITextButton cancle_button
	{
		get
		{
			return m_cancel_button;
		}
	}

	public int select_category
	{
		get
		{
			return m_select_category;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// A bar click stores the category and enables OK. A change to the list rebuilds the focus
		// so that new bars can be reached.
		m_bar_list.SetBarClickAction(ClickFurnitureCategoryBar);
		m_bar_list.list_chagne_event = UpdateFocus;

		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.FURNITURE_CATEGORY_SELECTION_WINDOW_TITLE);
		m_cancel_button.label_text = StringTable.GetStringTable(StringTable.TableData.UI_BUTTON_TEXT_CANCEL);
		m_ok_button.label_text = StringTable.GetStringTable(StringTable.TableData.UI_BUTTON_TEXT_SELECT);

		// These components are added here so that SetOKButtonCommand and SetCancelButtonCommand
		// can find them with GetComponent. Those calls therefore depend on Awake having run, which
		// Create's instantiation provides.
		m_ok_button.gameObject.AddComponent<ActionCommandComponent>();
		m_cancel_button.gameObject.AddComponent<ActionCommandComponent>();

		// This stays disabled until ClickFurnitureCategoryBar runs, so OK cannot confirm before a
		// category has been picked.
		m_ok_button.is_enabled = false;
	}

	public void SetFurnitureCategories( FurnitureCategoryBar.BarMetaData[] meta_datas)
	{
		m_bar_list.meta_datas = meta_datas;
		// Clicks the first bar after the data is set, then rebuilds the focus to cover the new
		// bars.
		m_bar_list.FirstBarClick();

		UpdateFocus();
	}

	public void SetOKButtonCommand(Action dst)
	{
		m_ok_button.GetComponent<ActionCommandComponent>().action = () =>
		{
			dst();

			// The window is destroyed only after the caller's action returns, so that action can
			// still read select_category.
			GameObject.Destroy(gameObject);
		};
	}

	public void SetCancelButtonCommand(Action dst)
	{
		m_cancel_button.GetComponent<ActionCommandComponent>().action = () =>
		{
			dst();

			GameObject.Destroy(gameObject);
		};
	}

	void Start()
	{
		UpdateFocus();
	}

	void UpdateFocus()
	{
		// The old focus object is destroyed before a new one is made, so repeated calls from Start
		// and list changes leave one focus.
		if (m_focus != null)
		{
			Destroy(m_focus.gameObject);
		}

		m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	protected virtual GameObject[] GetFocusObjects()
	{
		// The vertical focus order is the bars first, then OK, then Cancel.
		List< GameObject > list = new List<GameObject>(m_bar_list.GetFocusObjects());

		list.AddRange(new GameObject[]
		{
			m_ok_button.gameObject,
			m_cancel_button.gameObject
		});

		return list.ToArray();
	}

	public override void OnChildClick(GameObject component)
	{
		// Children without a ButtonCommandComponent are ignored.
		ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();

		if(command != null)
		{
			command.Execute();
		}
	}

	/// <summary>
	/// This reuses the Cancel click path, so the back key runs the cancel delegate through that
	/// component.
	/// </summary>
	public override void OnBackKey()
	{
		OnChildClick(m_cancel_button.gameObject);
	}

	protected virtual void ClickFurnitureCategoryBar(BarBase bar)
	{
		FurnitureCategoryBar.BarMetaData meta_data = (FurnitureCategoryBar.BarMetaData)bar.MetaData;

		m_select_category = meta_data.category_id;
		m_ok_button.is_enabled = true;
	}

	[SerializeField] UILabel		m_title_label;
	[SerializeField] UITextButton	m_ok_button;
	[SerializeField] UITextButton	m_cancel_button;

	[SerializeField] BarListManager m_bar_list;

	UIFocusableComponent			m_focus;

	/// <summary>
	/// Holds 0 until a bar is clicked.
	/// </summary>
	int								m_select_category;
}
}
