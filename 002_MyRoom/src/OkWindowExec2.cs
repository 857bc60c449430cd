/*
 * A confirm window with two separate message labels. Create instantiates the OKwindow_Execute_E
 * prefab, stores the callback, and fills the title and both messages. Unlike OkWindowExec, it does
 * not adjust the position. Awake makes the confirmation button the focus target. The confirmation
 * button and the back key both call the callback with true, when one is set, and then destroy the
 * window immediately instead of at the end of the frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     OKウインドウのコンポーネント.
///    
///     このコンポーネントを利用したい時は OkWindowExec2.Create()を呼び出して下さい。
/// 
///     使い方
///     //コールバック処理
///     void ResultOK(bool result);
///     //生成
///     OkWindowExec2 okWindow = OkWindowExec2.Create(ResultOK, “タイトル”, “コメント1”, “コメント2”);
/// 
///     ・ResultOK : OKが押された時の処理
///     ・タイトル : OKウインドウに表示するタイトル
///     ・コメント : OKウインドウに表示するメッセージ
///     
///     メッセージが2種用意されている
/// </summary>
public class OkWindowExec2 : UiPanelControl
{
	//タイトルラベル.
	[SerializeField]
	private UILabel m_TitleLabel;

	//メッセージラベル1.
	[SerializeField]
	private UILabel m_MessageLbel1;

	//メッセージラベル2.
	[SerializeField]
	private UILabel m_MessageLbel2;

	//OwkWindowを生成.
	public static OkWindowExec2 Create(Action<bool> res, string title, string message1 , string message2)
	{
		// GetComponent relies on the prefab already carrying an OkWindowExec2 component, since
		// none is added here.
		var okWindow = CommonApiBase.CreateUi("Prefabs/UI/Menu/Menu/", "OKwindow_Execute_E").GetComponent<OkWindowExec2>();
		okWindow.result = res;
		okWindow.SetLabel(title, message1, message2);

		return okWindow;
	}
	
	protected override void Awake()
	{
		base.Awake();

		var focusGameObjectList = new List<GameObject>();
		focusGameObjectList.Add(this.gameObject.transform.Find("ComfirmationButton").gameObject);
		UIFocusableComponent.CreateAndSetFocus(focusGameObjectList.ToArray(), UIFocusableComponent.OperationMode.NORMAL,
			this.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "ComfirmationButton":
			{
				if (this.result != null)
				{
					this.result(true); // true:OKが押された
				}
				// DestroyImmediate removes the object at once, so nothing on this window can be
				// used after the callback returns, even later in the same frame.
				DestroyImmediate(this.gameObject);
				break;
			}
		}
	}

	public override void OnBackKey()
	{
		if (this.result != null)
		{
			this.result(true);
		}
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// Private, unlike OkWindowExec's protected field, so only Create sets it.
	/// </summary>
	private Action<bool> result;

	public void SetLabel(string title, string message1, string message2)
	{
		this.m_TitleLabel.text = title;
		this.m_MessageLbel1.text = message1;
		this.m_MessageLbel2.text = message2;
	}
	public void SetLabel(string title, string message1, string message2,
		UIWidget.Pivot pivot1, Vector3 messagePos1, UIWidget.Pivot pivot2, Vector3 messagePos2)
	{
		// The texts are set first, then each message label gets its own pivot and local position
		// independently of the other.
		SetLabel(title, message1, message2);
		this.m_MessageLbel1.pivot = pivot1;
		this.m_MessageLbel1.transform.localPosition = messagePos1;
		this.m_MessageLbel2.pivot = pivot2;
		this.m_MessageLbel2.transform.localPosition = messagePos2;
	}
}
