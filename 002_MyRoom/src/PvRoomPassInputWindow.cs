/*
 * Shows a password entry window for a room. Init stores the expected word and sets the input's
 * label text, and Start fills the title, message and button labels from the room window manager's
 * text table. Awake sizes a screen-wide collider and sets focus on the input and both buttons. OK
 * sets m_isResult to true and deactivates the window, while Cancel only deactivates it, so a
 * caller can read the flag once the window is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvRoomPassInputWindow : UiPanelControl
{
	[SerializeField]
	private BoxCollider m_ScreenCollider = null;
	public UIInput				m_Input;
	public string				m_AnswerWord;	// 答えの言葉
	/// <summary>
	/// False from Awake onward; only ClickOK sets it to true.
	/// </summary>
	public bool					m_isResult;
	[SerializeField]
	private UILabel m_TitleLabel = null;
	[SerializeField]
	private UILabel m_MsgLabel = null;
	[SerializeField]
	private UILabel m_OKButtonLabel = null;
	[SerializeField]
	private UILabel m_CancelButtonLabel = null;
	[SerializeField]
	private UILabel m_PassInputMsg = null;
    private UIFocusableComponent m_FocusCom = null;

    public string AnswerWord
	{
		get { return m_AnswerWord; }
		set { m_AnswerWord = value; }
	}

	override protected void Awake()
	{
		base.Awake();
		m_isResult = false;

		//コライダーのサイズをスクリーン解像度に合わせて更新
		m_ScreenCollider.size = new Vector3 (Screen.width, Screen.height, 1);
        SetFocus();
    }

    /// <summary>
    /// ウィンドウがモーダルになります。
    /// </summary>
    public void Modal()
	{
		Vector3 pos = this.gameObject.transform.position;
		// The offset is multiplied by the world scale, e.g. lossyScale.z of 0.5 gives a world z of
		// -300.
		pos.z = -600 * this.gameObject.transform.lossyScale.z;
		this.gameObject.transform.position = pos;
	}

	private void SetText()
	{
		PvRoomWindowManager wm;
		wm = PvRoomWindowManager.inst;

		m_TitleLabel.text = wm.m_TextDict[48];
		m_MsgLabel.text = wm.m_TextDict[49];
		m_OKButtonLabel.text = wm.m_TextDict[100];
		m_CancelButtonLabel.text = wm.m_TextDict[103];
		m_PassInputMsg.text		= StringTable.GetStringTable(StringTable.TableData.GVE1919);
    }

    private void Start()
	{
		SetText();
	}

	void Update()
	{

	}

    public void Init(long uid, string pass)
    {
        m_AnswerWord = pass;
        m_Input.label.text = PvRoomWindowManager.inst.m_TextDict[47];
    }

    // UIPanelControllクラスでオーバーライドされている関数たち
    override public void OnChildClick( GameObject component )
	{
		string name = component.name;

		if ( name == "OKButton" )
			ClickOK();
		else if ( name == "CancelButton" )
			CommonUtilBase.SetActiveRecursively( this.gameObject, false );
    }

	override public void OnBackKey()
	{
	}
	 
	private void ClickOK()
	{
		// リザルトをtrueにしてウィンドウを消す。
		m_isResult = true;
		CommonUtilBase.SetActiveRecursively( this.gameObject, false );
		return;
	}

    private void SetFocus()
    {
        // Focus order follows the list: input, then OK, then Cancel.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objectList = new List<GameObject>();
        objectList.Add(m_Input.gameObject);
        // The focusable objects are the buttons, which are the labels' parents.
        objectList.Add(m_OKButtonLabel.transform.parent.gameObject);
        objectList.Add(m_CancelButtonLabel.transform.parent.gameObject);
        return objectList;
    }
}
