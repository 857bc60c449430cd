/*
 * Confirm windows that report back through a callback. Each Create variant instantiates one of
 * several OKwindow_Execute prefabs, stores the Action<bool> callback, and fills the title and
 * message through SetLabel. It then overwrites the local z, to -600, or to 0 in the named variant.
 * SetLabel also resizes the serialized collider to the UI root size. Pressing the confirmation
 * button or the back key calls the callback with true, when one is set, and then destroys the
 * window, so the callback cannot tell the two apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     OKウインドウのコンポーネント.
///    
///     このコンポーネントを利用したい時は OkWindowExec.Create()を呼び出して下さい。
/// 
///     使い方
///     //コールバック処理
///     void ResultOK(bool result);
///     //生成
///     OkWindowExec okWindow = OkWindowExec.Create(ResultOK, “タイトル”, “コメント”);
/// 
///     ・ResultOK : OKが押された時の処理
///     ・タイトル : OKウインドウに表示するタイトル
///     ・コメント : OKウインドウに表示するメッセージ
/// </summary>
public class OkWindowExec : OverlayUiPanelControl
{
	//タイトルラベル.
	[SerializeField]
	private UILabel m_TitleLabel;

	//メッセージラベル.
	[SerializeField]
	private UILabel m_MessageLbel;

	//背景画像
	[SerializeField]
	private UISlicedSprite Background;

	//コライダー
	[SerializeField]
	private BoxCollider m_Collider;

	//OwkWindowを生成.
	public static OkWindowExec Create(Action<bool> res, string title, string message)
	{
		var okWindow = CommonApiBase.CreateUi("Prefabs/UI/Menu/Menu/", "OKwindow_Execute").GetComponent<OkWindowExec>();
		okWindow.result = res;
		okWindow.SetLabel(title, message);

		//生成直後に親子座標がずれるケースがあるため、終了時に補正を行う
		var pos = okWindow.transform.localPosition;
		// Only z is replaced; x and y keep whatever CreateUi produced.
		okWindow.transform.localPosition = new Vector3(pos.x, pos.y, -600);

		return okWindow;
	}

	//ピボットの変更
	public static OkWindowExec Create(Action<bool> res, string title, string message, UIWidget.Pivot pivot)
	{
		var okWindow = CommonApiBase.CreateUi("Prefabs/UI/Menu/Menu/", "OKwindow_Execute_Center").GetComponent<OkWindowExec>();
		okWindow.result = res;
		okWindow.SetLabel(title, message);
		// Applied after SetLabel, so it overrides the pivot the Center prefab's message label came
		// with.
		okWindow.m_MessageLbel.pivot = pivot;

		//生成直後に親子座標がずれるケースがあるため、終了時に補正を行う
		var pos = okWindow.transform.localPosition;
		okWindow.transform.localPosition = new Vector3(pos.x, pos.y, -600);

		return okWindow;
	}

	//OK,キャンセルボタンが複数出現する可能性がある場合
	public static OkWindowExec Create(Action<bool> res, string title, string message, bool opacity, bool multiOk = false)
	{
		var okWindow =
			CommonApiBase.CreateUi("Prefabs/UI/Menu/Menu/", "OKwindow_Execute", multiOk).GetComponent<OkWindowExec>();

		okWindow.result = res;

		okWindow.SetLabel(title, message);
		if (opacity)
		{
			// Any true value calls SetBackgroundAlpha with alpha 1; false leaves the prefab
			// background untouched.
			okWindow.SetBackgroundAlpha(1);
		}

		//生成直後に親子座標がずれるケースがあるため、終了時に補正を行う
		var pos = okWindow.transform.localPosition;
		okWindow.transform.localPosition = new Vector3(pos.x, pos.y, -600);

		return okWindow;
	}
	//オブジェクト名を指定する場合
	public static OkWindowExec Create(Action<bool> res, string name, string title, string message)
	{
		var okWindow = CommonApiBase.CreateUi("Prefabs/UI/Menu/Menu/", "OKwindow_Execute").GetComponent<OkWindowExec>();
		okWindow.result = res;
		// Replaces the prefab's object name with the caller's name before the labels are set.
		okWindow.name = name;
		okWindow.SetLabel(title, message);

		//生成直後に親子座標がずれるケースがあるため、終了時に補正を行う
		var pos = okWindow.transform.localPosition;
		// Unlike the other variants, z is set to 0 here.
		okWindow.transform.localPosition = new Vector3(pos.x, pos.y, 0);

		return okWindow;
	}

	public static OkWindowExec CreateLabelScrollMenu(Action<bool> res, string title, string message)
	{
		var okWindow = CommonApiBase.CreateUi("Prefabs/UI/Menu/Menu/", "OKwindow_Scroll_Execute").GetComponent<OkWindowExec>();
		okWindow.result = res;
		okWindow.SetLabel(title, message);

		//生成直後に親子座標がずれるケースがあるため、終了時に補正を行う
		var pos = okWindow.transform.localPosition;
		okWindow.transform.localPosition = new Vector3(pos.x, pos.y, -600);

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
				// The callback runs before Destroy, and Unity defers Destroy to the end of the
				// frame, so the callback can still use this window.
				if (this.result != null)
				{
					this.result(true);
				}
				Destroy(this.gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// The back key takes the same path as OK, passing true as well.
	/// </summary>
	public override void OnBackKey()
	{
		if (this.result != null)
		{
			this.result(true);
		}
		Destroy(this.gameObject);
	}

	/// <summary>
	/// When null, closing just destroys the window without notifying anyone.
	/// </summary>
	protected Action<bool> result;

	public void SetLabel(string title, string message)
	{
		this.m_TitleLabel.text = title;
		this.m_MessageLbel.text = message;
		// Called on every SetLabel, so the collider is resized again each time the text changes.
		ColliderSet();
	}
	public void SetLabel(string title, string message, UIWidget.Pivot pivot, Vector3 messagePos)
	{
		SetLabel(title, message);
		this.m_MessageLbel.pivot = pivot;
		this.m_MessageLbel.transform.localPosition = messagePos;
	}	

	public void SetButtonLabelText(string text)
	{
		var cmpTrn = this.gameObject.transform.Find("ComfirmationButton/Label");
		var label = cmpTrn.GetComponent<UILabel>();
		label.text = text;
	}

	//背景ボタンの処理
	public void SetBackgroundAlpha(float alpha =1)
	{
		Background.spriteName = "Window_All_Back";
		Background.alpha = alpha;

		// AddChild instantiates a copy of Background under this window while the original keeps
		// the new sprite and alpha. After one call two backgrounds exist, and each further call
		// adds another copy at depth 1.
		var tmpBackground = NGUITools.AddChild(this.transform.gameObject, Background.gameObject);
		var backgroundSprite = tmpBackground.GetComponent<UISlicedSprite>();
		backgroundSprite.spriteName = "Window_All_Back";
		backgroundSprite.depth = 1;
		backgroundSprite.transform.localScale = Background.transform.localScale;
	}

	private void ColliderSet()
	{
		// Matches the UI root's width and height in the collider's local units, with a z size of
		// 0.
		this.m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
	}
}
