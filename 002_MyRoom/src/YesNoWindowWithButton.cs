/*
 * Shows a dialog with an extra button beside yes and no, and reports the press to a callback as an
 * sbyte code: 1 for yes, 2 for the extra button, and 0 for no or the back key. Both factory
 * methods instantiate a prefab, store the callback in a static field and pass the object to
 * CommonApiBase.AddDeleteUIObject. After the callback runs, every choice destroys the window at
 * once. The labels and collider come from serialized fields, so the prefab must assign them before
 * Awake sets up focus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class YesNoWindowWithButton : UiPanelControl
{
	#region シリアライズ変数
	[SerializeField]
	UILabel	m_TitleLabel;

	[SerializeField]
	UILabel m_ButtonLabel;

	[SerializeField]
	UILabel m_YesButtonLabel;

	[SerializeField]
	UILabel m_NoButtonLabel;

	[SerializeField]
	UILabel m_Msg;

	[SerializeField]
	BoxCollider	m_Col;

	/// <summary>
	/// Being static, this field is shared by every instance, so creating another window replaces
	/// the callback of any window still open.
	/// </summary>
	static private Action<SByte> m_ButtonAction;
	#endregion
	#region prefabのプロパティ
	public UILabel TitleLabel{ get{return m_TitleLabel;} }
	public UILabel ButtonLael{ get{return m_ButtonLabel;} }
	public UILabel YesButtonLael{ get{return m_YesButtonLabel;} }
	public UILabel NoButtonLael{ get{return m_NoButtonLabel;} }
	public UILabel Msg{ get{return m_Msg;} }
	public BoxCollider Col{get{return m_Col;}}
	#endregion
	#region  static methods
	public static YesNoWindowWithButton Create(Action<SByte> buttonAction)
	{
		YesNoWindowWithButton b = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "Prefabs/Window/YesNoWindowWithButton" , false).GetComponent<YesNoWindowWithButton>();
		m_ButtonAction = buttonAction;
		CommonApiBase.AddDeleteUIObject(b.gameObject);
		return b;
	}
	/// <summary>
	/// Works the same as Create but loads a different prefab.
	/// </summary>
	public static YesNoWindowWithButton CreateWithButton2(Action<SByte> buttonAction)
	{
		YesNoWindowWithButton b = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ActiveSkill/YesNoWinBattleSkill" , false).GetComponent<YesNoWindowWithButton>();
		m_ButtonAction = buttonAction;
		CommonApiBase.AddDeleteUIObject(b.gameObject);
		return b;
	}
	#endregion

	protected override void Awake()
	{
		base.Awake();
		List<GameObject> lst = new List<GameObject>();
		// Focus order follows this list: the extra button, then yes, then no. Each entry is the
		// label's parent button object.
		lst.Add( m_ButtonLabel.transform.parent.gameObject );
		lst.Add( m_YesButtonLabel.transform.parent.gameObject );
		lst.Add( m_NoButtonLabel.transform.parent.gameObject );
		#region フォーカス設定(ジョイスティック用)
		UIFocusableComponent.CreateAndSetFocus(lst.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
		#endregion
	}
	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (name == "Button_OK")
			{
				// The callback runs before the window is destroyed, so it can still read this
				// window's labels.
				m_ButtonAction((sbyte)1);
				this.ClickYesButton();
				return;
			}
			else if (name == "SelectWindow1")
			{
				m_ButtonAction((sbyte)2);
				this.ClickButton();
				return;
			}
			else if (name == "Button_NG")
			{
				m_ButtonAction((sbyte)0);
				this.ClickNoButton();
				return;
			}
		}
	}

	public override void OnBackKey()
	{
		m_ButtonAction((sbyte)0);
		this.ClickNoButton();
	}

	/// <summary>
	/// モーダル加工
	/// </summary>
	public void SetModal(){
		// Unlike YesNoWindow.SetModal, the size is not divided by a local scale. For example, a
		// root 1280 wide gives 1920 units.
		m_Col.size = new Vector3(GameSystemBase.UIRootWidth*1.5f, GameSystemBase.UIRootHeight*1.5f, 1f);
		Vector3 position = base.gameObject.transform.position;
		position.z = -600f * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = position;

	}

	private void ClickButton()
	{
		// DestroyImmediate removes the object inside this click handler, so nothing should use
		// this instance after the call.
		UnityEngine.Object.DestroyImmediate(this.gameObject);
	}

	private void ClickYesButton()
	{
		UnityEngine.Object.DestroyImmediate(this.gameObject);
	}

	private void ClickNoButton()
	{
		UnityEngine.Object.DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// Set label text for button.
	/// </summary>
	public void SetButtonLabel( string buttonStr, string yesButtonStr, string noButtonStr )
	{
		m_ButtonLabel.text = buttonStr;
		m_YesButtonLabel.text = yesButtonStr;
		m_NoButtonLabel.text = noButtonStr;
	}

	/// <summary>
	/// Set Msg text.
	/// </summary>
	public void SetMsgLabel( string title, string msg )
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
	}
}
