 /*
  * Shows a yes/no confirmation dialog whose body is split across several message labels. The full
  * Create instantiates a given prefab under a parent and pushes title, messages, button texts and
  * callback through setters. The short overload uses the default prefab under the UI root with a
  * single message. Start routes the buttons' clicks to this panel and builds focus over them.
  * Either button or the back key reports the result, true only for Yes, and destroys the window.
  */
 using System;
using UnityEngine;

public class YesNoWindowWithMultiMessage : UiPanelControl
{
	[SerializeField]
	private UILabel m_title_label;

	[SerializeField]
	private UILabel[] m_message_labels;

	[SerializeField]
	private UILabel m_yes_button_label;

	[SerializeField]
	private UILabel m_no_button_label;

	private UIFocusableComponent m_focus;

	private System.Action<bool> m_call_back;

	public static YesNoWindowWithMultiMessage Create( System.Action<bool> dst, string resource_path, GameObject parent, string title_text, string[] message_texts, string yes_text, string no_text )
	{
		YesNoWindowWithMultiMessage YesNoWindowWithMultiMessage = CommonApiBase.CreateUi( parent, GameConstants.UI_ROOT_PATH, resource_path, false ).GetComponent<YesNoWindowWithMultiMessage>();

		YesNoWindowWithMultiMessage.title_label_text = title_text;

		// Texts beyond the number of labels are dropped by SetMessageLabelText; with 3 texts and 2
		// labels, the third is ignored.
		for( int ii = message_texts.Length - 1; ii >= 0; --ii )
		{
			YesNoWindowWithMultiMessage.SetMessageLabelText( ii, message_texts[ii] );
		}

		YesNoWindowWithMultiMessage.yes_button_label_text = yes_text;
		YesNoWindowWithMultiMessage.no_button_label_text = no_text;
		YesNoWindowWithMultiMessage.call_back = dst;

		return YesNoWindowWithMultiMessage;
	}

	public static YesNoWindowWithMultiMessage Create( System.Action<bool> dst, string title_text, string message_text, string yes_text, string no_text )
	{
		// Wraps the single message into a one-element array so the full overload handles it.
		return Create( dst, R.ui_yes_no_with_multi_message, GameObject.Find( GameConstants.UI_ROOT_PATH ), title_text, new string[] { message_text }, yes_text, no_text );
	}

	public string title_label_text { set { m_title_label.text = value; } }
	public string yes_button_label_text { set { m_yes_button_label.text = value; } }
	public string no_button_label_text { set { m_no_button_label.text = value; } }
	public System.Action<bool> call_back { set { m_call_back = value; } }

	public UILabel[] Message { get { return m_message_labels; } }
	public UILabel YesButtonLabel { get { return m_yes_button_label; } }
	public UILabel NoButtonLabel { get { return m_no_button_label; } }

	private void Start()
	{
		// Adding UiComponentControl to each button's parent object, linked to this panel, is what
		// makes their clicks arrive in OnChildClick.
		m_yes_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_no_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		UpdateFocusObjects();
	}

	public void SetMessageLabelText( int index, string text )
	{
		// An index at or past the label count is silently ignored; negative indexes are not
		// checked.
		if( m_message_labels.Length <= index )
		{
			return;
		}

		m_message_labels[index].text = text;
	}

	public void SetTextColor( int index, Color color )
	{
		if( m_message_labels.Length <= index )
		{
			return;
		}

		m_message_labels[index].color = color;
	}

	public void SetYesButtonEnabled( bool enabled )
	{
		// A disabled Yes button is drawn at half alpha and its collider is switched off so it
		// cannot be clicked.
		m_yes_button_label.alpha = enabled ? 1f : 0.5f;
		m_yes_button_label.transform.parent.GetComponent<Collider>().enabled = enabled;
	}

	public override void OnChildClick( GameObject component )
	{
		// Clicks from any other child are ignored; the callback receives true only when the Yes
		// button's object was clicked.
		if( component == m_yes_button_label.transform.parent.gameObject || component == m_no_button_label.transform.parent.gameObject )
		{
			if( m_call_back != null )
			{
				m_call_back( component == m_yes_button_label.transform.parent.gameObject );
			}
			Destroy( gameObject );
		}
	}

	public override void OnBackKey()
	{
		if( m_call_back != null )
		{
			m_call_back( false );
		}
		Destroy( gameObject );
	}

	private void UpdateFocusObjects()
	{
		// Focus order puts No first, then Yes.
		GameObject[] objs = new GameObject[]
		{
			m_no_button_label.transform.parent.gameObject,
			m_yes_button_label.transform.parent.gameObject,
		};

		// Any previous focus object is destroyed immediately, so only one focus component exists
		// for this window.
		if( m_focus != null )
		{
			DestroyImmediate( m_focus.gameObject );
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus( objs, UIFocusableComponent.OperationMode.NORMAL, gameObject );
	}
}
