/*
 * A single-button window with a title, a message and a framed message, whose labels and sprites
 * are exposed through read-only properties. The OK button and the back key both run ClickAction
 * and then destroy the window. SetModal widens the collider and pulls the window forward in z.
 */
using System.Collections.Generic;
using UnityEngine;

public class OKWindowWithFrame : UiPanelControl {
	// プレハブの名前.
	private const string PrefabName = "OKWindowWithFrame";


	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_OKButtonLabel;
	[SerializeField] UILabel m_Msg;
	[SerializeField] UILabel m_FrameMsg;
	[SerializeField] BoxCollider m_Col;
	[SerializeField] UISprite m_BackSprite;
	[SerializeField] UISprite m_FrmaeSprite;
	[SerializeField] UISprite m_TitleBack;
	
	public System.Action ClickAction{get;set;}

	public UILabel TitleLabel{
		get{
			return m_TitleLabel;
		}
	}

	public UILabel OKButtonLael{
		get{
			return m_OKButtonLabel;
		}
	}

	public UILabel Msg{
		get{
			return m_Msg;
		}
	}

	public UILabel FrameMsg{
		get{
			return m_FrameMsg;
		}
	}

	public BoxCollider Col{
		get{
			return m_Col;
		}
	}

	public UISprite BackSprite{
		get{
			return m_BackSprite;
		}
	}

	public UISprite FrameSprite{
		get{
			return m_FrmaeSprite;
		}
	}

	public UISprite TitleBack{
		get{
			return m_TitleBack;
		}
	}

	public static OKWindowWithFrame Create(bool multipleOk  = false)
	{

		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, PrefabName,multipleOk).GetComponent<OKWindowWithFrame>();

		return window;
	}

	protected override void Awake() {
		base.Awake ();

		// ClickAction starts as a no-op, so ClickOK can call it when a caller never assigns its
		// own.
		ClickAction = () =>{return;};


		var components = new List<GameObject>();
		// The OK button's parent object is the only entry in the focus list.
		components.Add( m_OKButtonLabel.transform.parent.gameObject );
		UIFocusableComponent.CreateAndSetFocus(components.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
	}

	public override void OnChildClick(GameObject component) {
		var componentName = component.name;
		// Clicks are matched by object name, so only a child named "ButtonOK" closes the window.
		if(componentName != null && componentName == "ButtonOK") {
			ClickOK();
		}
	}

	public override void OnBackKey() {
		ClickOK();
	}

	public void SetModal() {
		// The collider is made 1.5 times the UI root's width and height, so it reaches past the
		// root's edges.
		m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);
		var position = gameObject.transform.position;
		// Multiplying by the lossy z scale turns -600 local units into world units; with a z scale
		// of 0.0025 the world z is -1.5.
		position.z = -600f * gameObject.transform.lossyScale.z;
		gameObject.transform.position = position;
	}

	void ClickOK(){
		ClickAction();
		Object.Destroy(this.gameObject);
	}

	public void SetMsg(string title, string msg, string frameMsg)
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
		m_FrameMsg.text = frameMsg;
	}

}
