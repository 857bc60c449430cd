/*
 * Shows a modal window with a caller-supplied title and message and one OK button. Create
 * instantiates it through CommonApiBase.CreateUi, fills both labels and moves it to the requested
 * depth. Awake gives the OK label its text and routes that button's clicks to OnChildClick. It
 * also sizes the background collider to the whole UI root and gives the OK button focus. A click
 * or the back key hides the window rather than destroying it.
 */
using System.Collections.Generic;

using UnityEngine;

public class CopperCoinGashaOKWindow : UiPanelControl
{
	//-------------------------------------
	//!< 定数-プロパティ
	//-------------------------------------
	private static readonly string	RESOURCE_PATH = Module.gxm<string>(3679984421u);

	/// <summary>
	/// Depth used by the two-argument Create, which forwards to the three-argument overload with
	/// this value.
	/// </summary>
	private static readonly float DEFAULT_Z = -9f;

	//-------------------------------------
	//!< 変数-プロパティ
	//-------------------------------------
	[SerializeField]
	UISprite m_back_ground;

	[SerializeField]
	UILabel m_title_label;

	[SerializeField]
	UILabel m_message_label;

	[SerializeField]
	UILabel	m_ok_button_label;

	//-------------------------------------
	//!< メソッド-プロパティ
	//-------------------------------------
	public CopperCoinGashaOKWindow()
	{
	}

	public static CopperCoinGashaOKWindow Create( string title_text, string message_text )
	{
		return CopperCoinGashaOKWindow.Create( title_text, message_text, DEFAULT_Z );
	}

	public static CopperCoinGashaOKWindow Create( string title_text, string message_text, float z )
	{
		Vector3 local_pos = Vector3.zero;
		CopperCoinGashaOKWindow window = CommonApiBase.CreateUi( Module.gxl<string>(3341118687u) , RESOURCE_PATH ).GetComponent<CopperCoinGashaOKWindow>();
		window.m_title_label.text = title_text;
		window.m_message_label.text = message_text;

		//!< 生成位置補正
		local_pos = window.gameObject.transform.localPosition;

		// Only z is replaced; x and y keep wherever CreateUi placed the window, so a window at
		// (10, 20, 0) created with the default ends at (10, 20, -9).
		window.gameObject.transform.localPosition = new Vector3( local_pos.x, local_pos.y, z );

		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		//!< ラベル反映
		m_ok_button_label.text = StringTable.GetStringTable( StringTable.TableData.BUTTON_OK );

		//!< クリックイベントコンポーネント取得
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		//!< 背景にコリジョン設定
		m_back_ground.GetComponent<BoxCollider>().size = new Vector3( GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight );

		//!< フォーカス設定
		SetFocus();
	}

	public override void OnChildClick( GameObject component )
	{
		// Any click routed to this panel closes it without checking which child sent it; the
		// object is deactivated, not destroyed.
		this.gameObject.SetActive( false );
	}

	public override void OnBackKey()
	{
		this.gameObject.SetActive( false );
	}

	//==============================================
	//!< フォーカス
	//==============================================

	//-----------------------
	//!< Private
	//-----------------------
	private void SetFocus()
	{
		List<GameObject> object_list = new List<GameObject>();

		object_list.Add( m_ok_button_label.transform.parent.gameObject );

		// The OK button is the only focus target, so vertical navigation has nowhere else to go.
		UIFocusableComponent.CreateAndSetFocus( object_list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
	}

}
