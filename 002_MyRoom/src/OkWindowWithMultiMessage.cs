/*
 * An OK window with a title and several message labels, which can be built from any prefab under
 * any parent. Create fills the labels and stores a callback. Start wires the OK button so its
 * clicks reach OnChildClick and sets focus on it. An OK click goes through OnBackKey, which runs
 * the callback and destroys the window.
 */
using UnityEngine;

public class OKWindowWithMultiMessage : UiPanelControl {
	// プレハブの名前.
	private const string PrefabName = "OKWindowWithMultiMessage";

	[SerializeField] UILabel m_title_label;
	[SerializeField] UILabel[] m_message_labels;
	[SerializeField] UILabel m_ok_button_label;

	UIFocusableComponent m_focus;
	System.Action m_call_back;

	public static OKWindowWithMultiMessage Create( System.Action dst, string resource_path, GameObject parent, string title_text, string[] message_texts, string ok_text ) {
		var window = CommonApiBase.CreateUi(parent, GameConstants.UI_ROOT_PATH, resource_path, true).GetComponent<OKWindowWithMultiMessage>();
		window.title_label_text = title_text;
		window.ok_button_label_text = ok_text;
		// Texts are written from last to first; indices past the number of labels are skipped, so
		// three texts on two labels drop the third.
		for ( var i = message_texts.Length - 1; i >= 0; --i )
			window.SetMessageLabelText( i, message_texts[i] );
		window.call_back = dst;
		return window;
	}

	public static OKWindowWithMultiMessage Create( System.Action dst, string title_text, string message_text ) {
		// The short form uses the default prefab under the UI root, one message, and the table's
		// OK string.
		return Create( dst, PrefabName, GameObject.Find(GameConstants.UI_ROOT_PATH), title_text, new string[]{ message_text }, StringTable.GetStringTable( StringTable.TableData.OK ) );
	}

	public string title_label_text { set { m_title_label.text = value; } }
	public string ok_button_label_text { set { m_ok_button_label.text = value; } }
	public System.Action call_back { set { m_call_back = value; } }

	protected override void Awake() {
		base.Awake();

		// The button starts with the table's OK string.
		m_ok_button_label.text = StringTable.GetStringTable( StringTable.TableData.OK );
	}

	// Use this for initialization
	void Start() {
		// The button's parent gets a UiComponentControl pointing back here, and its clicks are
		// then matched in OnChildClick.
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		UpdateFocusObjects();
	}

	public void SetMessageLabelText( int index, string text ) {
		if ( m_message_labels.Length <= index )
			return;
		m_message_labels[index].text = text;
	}

	public override void OnChildClick( GameObject component ) {
		if ( component == m_ok_button_label.transform.parent.gameObject ) {
			// OK is handled as the back key, so both close the window the same way.
			this.OnBackKey();
		}
	}

	public override void OnBackKey() {
		if ( m_call_back != null )
			m_call_back();
		UnityEngine.Object.Destroy( this.gameObject );
	}

	void UpdateFocusObjects() {
		var components = new GameObject[] {
			m_ok_button_label.transform.parent.gameObject
		};

		if ( m_focus != null )
			UnityEngine.Object.DestroyImmediate( m_focus.gameObject );
		m_focus = UIFocusableComponent.CreateAndSetFocus( components, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
	}
}
