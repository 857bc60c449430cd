/*
 * Shows a modal "connecting" dialog whose message ends in animated dots. Create builds it under
 * the UI root and calls SetModal. Awake publishes the instance through the static Inst and loads
 * the base text. Every 0.7 seconds, Update rebuilds the message label as the message, the base
 * text and zero to three dots. Destroy and OnDestroy both clear Inst.
 */
using UnityEngine;

public class ConnectingMsgDialog : MonoBehaviour
{
	public static ConnectingMsgDialog Inst;

	const int DOT_MAX = 4;
	const float DOT_INTERVAL = 0.7f;
	const string DOT_CHAR = "・";
	[SerializeField]
	private UILabel m_TitleLabel = null;
	[SerializeField]
	private UILabel m_MsgLabel = null;
	[SerializeField]
	private UILabel m_MsgLabel2 = null;

	[SerializeField]
	private BoxCollider m_Collider = null;
	[SerializeField]
	private UISlicedSprite m_Bg = null;

	private float m_Timer = 0;
	private int m_DotCnt = 0;
	private string m_BaseText;
	private string m_Msg;

	public static ConnectingMsgDialog Create()
	{
		ConnectingMsgDialog ret = CommonApiBase.CreateUi(
			GameConstants.UI_ROOT_PATH,
			"ConnectingMsgDialog").GetComponent<ConnectingMsgDialog>();
		ret.SetModal();
		return ret;
	}

	void Awake()
	{
		Inst = this;
		SetText();
	}

	void SetText()
	{
		m_BaseText = StringTable.SystemUI42;
	}

	void Update()
	{
		m_Timer += Time.deltaTime;

		if(m_Timer > DOT_INTERVAL)
		{
			m_Timer = 0;
			m_DotCnt++;

			// DOT_MAX is 4, so the count cycles 0, 1, 2, 3 and four dots are never shown.
			if(m_DotCnt == DOT_MAX)
			{
				m_DotCnt = 0;
			}

			m_MsgLabel.text = m_Msg + m_BaseText;
			for(int cnt = 0; cnt < m_DotCnt; cnt++)
			{
				m_MsgLabel.text += DOT_CHAR;
			}
		}
	}

	public void SetMsg(string title, string msg, string msg2)
	{
		m_TitleLabel.text = title;
		m_MsgLabel.text = m_Msg = msg;
		m_MsgLabel2.text = msg2;
		// The second assignment overwrites the first at once, so the label shows the message
		// followed by the base text with no dots until the next Update tick.
		m_MsgLabel.text = m_Msg + m_BaseText;
	}

	public void SetModal()
	{
		// Each side is 1.5 times the UI root's size divided by the background's local scale, so
		// the collider reaches past the screen edges.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth / m_Bg.transform.localScale.x * 1.5f, GameSystemBase.UIRootHeight / m_Bg.transform.localScale.y * 1.5f, 1.0f);

		Vector3 pos = gameObject.transform.position;
		pos.z = -595f * gameObject.transform.lossyScale.z;
		gameObject.transform.position = pos;
	}

	/// <summary>
	/// ダイアログ破棄
	/// </summary>
	public void Destroy()
	{
		Inst = null;
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// 安全破棄
	/// </summary>
	void OnDestroy()
	{
		Inst = null;
	}
}
