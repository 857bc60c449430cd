/*
 * Unity/NGUI view of the valuable-item confirmation dialog. Each text setter stores its value in a
 * plain ValuableItemConfirmationWindow model and then copies it onto the matching label, so the
 * model and the screen stay in step. Start attaches both buttons to this panel and sets up focus.
 * Cancel, the back key and the end button each report a result through the stored callback, when
 * one is set, and then destroy the dialog.
 */
using System;
using UnityEngine;

public class NGUIValuableItemConfirmationWindow : UiPanelControl, IValuableItemConfirmationWindow
{
	[SerializeField]
	private UILabel m_title_label;

	[SerializeField]
	private UILabel m_header_label;

	[SerializeField]
	private UILabel m_item_name_label;

	[SerializeField]
	private UILabel m_white_message_label;

	[SerializeField]
	private UILabel m_red_message_label;

	[SerializeField]
	private UILabel m_cancel_button_label;

	[SerializeField]
	private UILabel m_ok_button_label;

	[SerializeField]
	private GameObject m_drag_collision;

	/// <summary>
	/// Holds the text and callback state; the labels only show what it stores.
	/// </summary>
	private ValuableItemConfirmationWindow m_window = new ValuableItemConfirmationWindow();

	public string title_text
	{
		set
		{
			m_window.title_text = value;
			m_title_label.text = m_window.title_text;
		}
	}

	public string header_text
	{
		set
		{
			m_window.header_text = value;
			m_header_label.text = m_window.header_text;
		}
	}

	public string white_message_text
	{
		set
		{
			m_window.white_message_text = value;
			m_white_message_label.text = m_window.white_message_text;
		}
	}

	public string red_message_text
	{
		set
		{
			m_window.red_message_text = value;
			m_red_message_label.text = m_window.red_message_text;
		}
	}

	public string cancel_button_text
	{
		set
		{
			m_window.cancel_button_text = value;
			m_cancel_button_label.text = m_window.cancel_button_text;
		}
	}

	public string ok_button_text
	{
		set
		{
			m_window.ok_button_text = value;
			m_ok_button_label.text = m_window.ok_button_text;
		}
	}

	public Action<ValuableItemConfirmationResult> call_back
	{
		set{ m_window.call_back = value; }
	}

	public void SetItemNameText( FullItemInfo[] items )
	{
		// The model builds the combined name list; the label only displays it.
		m_window.SetItemNameText( items );
		m_item_name_label.text = m_window.item_name_text;
	}

	public override void OnChildClick( GameObject component )
	{
		// Clicks from any other child are ignored and leave the dialog open.
		if( component.name == "ButtonCancel" )
		{
			// The callback runs before the dialog is destroyed; with no callback set, the dialog
			// still closes.
			if( m_window.call_back != null ) m_window.call_back( ValuableItemConfirmationResult.kConfirmationCancel );

			Destroy( gameObject );
		}
		else if( component.name == "ButtonEnd" )
		{
			// component.name is always ButtonEnd in this branch, so this reports kConfirmationOK.
			if( m_window.call_back != null ) m_window.call_back( component.name != "ButtonCancel" ? ValuableItemConfirmationResult.kConfirmationOK : ValuableItemConfirmationResult.kConfirmationCancel );

			Destroy( gameObject );
		}
	}

	public override void OnBackKey()
	{
		if( m_window.call_back != null )
		{
			m_window.call_back( ValuableItemConfirmationResult.kConfirmationCancel );
		}

		Destroy( gameObject );
	}

	void Start()
	{
		// The parent of each button label is the button object; it gets a UiComponentControl whose
		// panelControll is this panel.
		m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// Focus order is the drag collision, then the cancel button, then the OK button.
		UIFocusableComponent.CreateAndSetFocus( new GameObject[]{ m_drag_collision, m_cancel_button_label.transform.parent.gameObject, m_ok_button_label.transform.parent.gameObject }, UIFocusableComponent.OperationMode.NORMAL, gameObject );
	}
}
