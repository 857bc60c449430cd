/*
 * Password dialog: OK copies the typed text into AnswerPass and sets IsOK, while the back button
 * or back key clears IsOK, and either way the whole object tree is deactivated. OnEnable greys out
 * OK each time the dialog opens, and OnSubmit enables it only while the input holds text. SetModal
 * widens the blocking collider and moves the dialog along z.
 */
using System.Collections.Generic;
using UnityEngine;

public class StStallPassInputWindow : UiPanelControl
{
    /// ------- SCENE InputPass で使用 --------
    [SerializeField]
    private UIInput m_PassInput;
    [SerializeField]
    private UILabel m_TapMsgLabel;
    [SerializeField]
    private UISlicedSprite m_Bg;
    [SerializeField]
    private BoxCollider m_Modal;

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private UISlicedSprite m_OKButtonSprite;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	[SerializeField]
	private BoxCollider m_OKButtonCollider;
	[SerializeField]
	private UILabel m_BackButtonLabel;

	private string m_AnswerPass;
	/// <summary>
	/// Only the OK click fills this from the input; the setter lets other code preset or clear it.
	/// </summary>
	public string AnswerPass { get { return m_AnswerPass; } set { m_AnswerPass = value; } }

	protected override void Awake()
    {
		base.Awake();
		SetFocus();
    }

    private bool m_isOK;
    public bool IsOK { get { return m_isOK; } }

	// InputPass.unity(入力ダイアログ)専用の処理
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "OKButton":
                // m_isOK is never reset on enable, so it keeps the result of the last close until
                // another button or the back key is used.
                m_isOK = true;
				m_AnswerPass = m_PassInput.text;
				CommonUtilBase.SetActiveRecursively(this.gameObject, false);
				break;
			case "BackButton":
                m_isOK = false;
				CommonUtilBase.SetActiveRecursively(this.gameObject, false);
				break;
			case "PassInput":
				m_TapMsgLabel.enabled = false;
				break;
		}
	}

	// キャンセルボタンが押された
	public override void OnBackKey()
	{
        m_isOK = false;
		CommonUtilBase.SetActiveRecursively(this.gameObject, false);
		return;
	}

	void Start()
	{
		StreetStallManager ss_mgr = StreetStallManager.inst;
        m_TitleLabel.text = ss_mgr.GetText( StreetStallManager.TEXT_KEY.BPI_TITLE );
        m_MsgLabel.text = ss_mgr.GetText( StreetStallManager.TEXT_KEY.BPI_MSG );
        m_TapMsgLabel.text = StreetStallManager.inst.GetText( StreetStallManager.TEXT_KEY.BPI_PLEASE_TAP );
        m_OKButtonLabel.text = ss_mgr.GetText( StreetStallManager.TEXT_KEY.OK );
		m_BackButtonLabel.text = ss_mgr.GetText( StreetStallManager.TEXT_KEY.BACK );
	}

	private void OnEnable()
	{
		// OK stays disabled on every opening, even if the input still holds earlier text, until
		// OnSubmit runs again.
		OKButtonOnOff(false);
	}

	private void OnSubmit()
	{
		// パスワード入力が一行以上
		if (m_PassInput.text.Length > 0)
		{
			OKButtonOnOff(true);
			m_TapMsgLabel.enabled = false;
		}
		else
		{
			OKButtonOnOff(false);
			m_TapMsgLabel.enabled = true;
		}
	}

	/// OKボタンの表示設定
	private void OKButtonOnOff(bool isOn)
	{
		if (isOn)
		{
			m_OKButtonSprite.color = Color.white;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonCollider.enabled = true;
		}
		else
		{
			m_OKButtonSprite.color = Color.gray;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonCollider.enabled = false;
		}
	}
	public void SetModal()
    {
        // Each side is the UI root size divided by the background's scale, times 1.5; e.g. width
        // 960 with x-scale 2 gives 720.
        this.m_Modal.size = new Vector3(GameSystemBase.UIRootWidth / (m_Bg.transform.localScale.x) * 1.5f, GameSystemBase.UIRootHeight / (m_Bg.transform.localScale.y) * 1.5f, 1);
        var pos = this.gameObject.transform.position;
        // World z becomes -600 times the lossy z scale, e.g. -1.2 at scale 0.002; x and y stay
        // unchanged.
        pos.z = -600 * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = pos;
    }

    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject
            );
    }

    private List<GameObject> GetFocusObjList()
    {
        var res = new List<GameObject>();
        res.Add( m_PassInput.gameObject );
        // OK and back buttons are registered through their labels' parents, so each label must
        // remain a direct child of its button.
        res.Add( m_OKButtonLabel.transform.parent.gameObject );
        res.Add( m_BackButtonLabel.transform.parent.gameObject );
        return res;
    }
}
