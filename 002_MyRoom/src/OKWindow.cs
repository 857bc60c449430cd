/*
 * A dismissable OK message window. Create instantiates the OKwindow prefab and attaches this
 * component, whose Awake caches the message label and makes the confirmation button the focus
 * target. SetText fills the title and message, and SetModal enlarges the sibling block collider
 * and moves the window in z. Clicking the confirmation button or pressing back only deactivates
 * the window. It is destroyed on disable only if SetAutoDestroyFlag(true) was called beforehand.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     OKウインドウのコンポーネント.
///    
///     このコンポーネントを利用したい時はOKWindow.Create()を呼び出して下さい。
/// 
///     使い方
///     //生成
///     OKWindow okWindow = OKWindow.Create();
///     okWindow.SetText(“タイトル”, “コメント”);
/// 
///     ・タイトル : OKウインドウに表示するタイトル
///     ・コメント : OKウインドウに表示するメッセージ
/// </summary>
public class OKWindow : UiPanelControl
{
	//サポートエンコーディングを適用するかどうかのプロパティ.
	public bool EnableSupportEncoding
	{
		// Reads m_MsgLabel, which is assigned in Awake, so this property only works after Awake
		// has run.
		get { return m_MsgLabel.supportEncoding; }
		set { m_MsgLabel.supportEncoding = value; }
	}

	//OwkWindowを生成.
	public static OKWindow Create()
	{
		//GameObjectの生成
		var obj = CommonApiBase.CreateUi("Prefabs/UI/Menu/Menu/", "OKwindow");
		var okWindow = obj.AddComponent<OKWindow>();
		return okWindow;
	}

	protected override void Awake()
	{
		base.Awake();

		this.m_MsgLabel = this.gameObject.transform.Find("ConservationContent/Label").GetComponent<UILabel>();

		var focusGameObjectList = new List<GameObject>();
		focusGameObjectList.Add(this.gameObject.transform.Find("ComfirmationButton").gameObject);
		UIFocusableComponent.CreateAndSetFocus(focusGameObjectList.ToArray(), UIFocusableComponent.OperationMode.NORMAL,
			this.gameObject);
	}

	///<summary>
	///メッセージとタイトルの設定.
	///
	///title:ウィンドウの上に出るテキスト
	///message:テキストボックスに出るテキスト
	///</summary>
	public void SetText(string in_title, string in_message)
	{
		this.gameObject.transform.Find("Output_Title").GetComponent<UILabel>().text = in_title;
		this.gameObject.transform.Find("ConservationContent/Label").GetComponent<UILabel>().text = in_message;
	}

	/// <summary>
	/// Besides the text, this overload also sets the message label's pivot and local position to
	/// the given values.
	/// </summary>
	public void SetText(string in_title, string in_message, UIWidget.Pivot pivot, Vector3 msgPos)
	{
		this.gameObject.transform.Find("Title_Text").GetComponent<UILabel>().text = in_title;

		var label = this.gameObject.transform.Find("ConservationContent/Label").GetComponent<UILabel>();
		label.text = in_message;
		label.pivot = pivot;
		label.transform.localPosition = msgPos;
	}

	public void SetButtonText(string Text)
	{
		var cmpTrn = this.gameObject.transform.Find("ComfirmationButton");
		var label = cmpTrn.GetComponent<UILabel>();
		label.text = Text;
	}

	public void SetModal()
	{
		var parentTransfom = this.gameObject.transform.parent.transform;
		var modalEventObj = parentTransfom.Find("UiBlockObject").gameObject;

		var	temp = this.gameObject.transform.position;
		// Dividing by the block object's local scale makes the collider span 1.5 times the UI root
		// once that scale is applied. For example, a width of 1280 with scale.x 2 gives 960 local
		// units, which becomes 1920 after scaling.
		modalEventObj.GetComponentInChildren<BoxCollider>().size = new Vector3(GameSystemBase.UIRootWidth / modalEventObj.transform.localScale.x * 1.5f, GameSystemBase.UIRootHeight / modalEventObj.transform.localScale.y * 1.5f, 1);

		// Scales -600 by the window's world z scale, so the window sits at -600 in its own scale.
		// For example, lossyScale.z 0.5 gives a world z of -300.
		temp.z = -600 * this.gameObject.transform.lossyScale.z;
		this.gameObject.transform.position = temp;
	}

	public void SetAutoDestroyFlag(bool enable)
	{
		this.m_AutoDestroyFlag = enable;
	}

	/// <summary>
	/// With the default false, closing only hides the window, so the same instance can be shown
	/// again.
	/// </summary>
	private bool m_AutoDestroyFlag = false;
	private UILabel m_MsgLabel;

	#region UiPanelControl implementation

	/// <summary>
	///     OKボタンが押されたかどうか.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (component.name == "ComfirmationButton")
		{
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	///     キャンセルボタンが押されたかどうか.
	/// </summary>
	public override void OnBackKey()
	{
		this.gameObject.SetActive(false);
	}

	#endregion

	/// <summary>
	/// Runs on SetActive(false) from either close path, and also whenever the object is disabled by
	/// any other means.
	/// </summary>
	private void OnDisable()
	{
		if (m_AutoDestroyFlag)
		{
			Destroy(this.gameObject);
		}
	}
}
