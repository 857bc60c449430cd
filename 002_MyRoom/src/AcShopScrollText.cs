/*
 * Scrolls a label leftward across a frame, showing an array of notice texts one after another in
 * an endless loop. Awake caches the starting x of the label and the frame, so ScrollStart must
 * come after it; Update then moves the label each frame and hands over to NextText once the text
 * has fully passed the frame.
 */
using UnityEngine;

public class AcShopScrollText : MonoBehaviour
{
	[SerializeField] private UIPanel m_Panel;
	[SerializeField] private UILabel m_TextLabel;
	[SerializeField] private Transform m_FrameTr;

	[SerializeField] private float m_ScrollSpead = 120.0f;

	/// <summary>テキスト位置の初期値</summary>
	private float m_LabelDefPosX;
	/// <summary>スクロールのフレームの位置</summary>
	private float m_FrameDefPosX;
	/// <summary>何番目の表示文か</summary>
	private int m_DispTextIdx;
	/// <summary>テキストの表示幅</summary>
	private float m_TextLength;

	/// <summary>テキストラベルのトランスフォーム</summary>
	private Transform m_LabelTr;
	/// <summary>スクロール中か</summary>
	private bool m_IsScrolling;
	/// <summary>スクロールさせるテキスト</summary>
	private string[] m_NoticeTexts;

	public bool IsScrolling
	{ 
		get{ return m_IsScrolling; }
		set
		{ 
			m_IsScrolling = value;
			// Every assignment, even true to true, puts the label back at its starting x; NextText
			// relies on this to restart each text.
			m_TextLabel.transform.SetLocalPosX (m_LabelDefPosX);
		}
	}

	public string [] NoticeTexts
	{ 
		get{ return m_NoticeTexts; }
		set{ m_NoticeTexts = value; }
	}

	public void ScrollStart ( string[] texts )
	{
		m_NoticeTexts = texts;
		ScrollStart ();
	}


	public void ScrollStart()
	{
		if ( m_NoticeTexts != null ) 
		{
			m_DispTextIdx = 0;
			// An empty array leaves the label blank, and IsScrolling is then set false.
			m_TextLabel.text = ( m_NoticeTexts.Length > 0 ) ? m_NoticeTexts [ m_DispTextIdx ] : string.Empty;

			IsScrolling = ( m_NoticeTexts.Length > 0 );

			m_TextLength = ( m_TextLabel.relativeSize.x * m_LabelTr.localScale.x );
		}
	}

	// Use this for initialization
	void Awake ()
	{
		m_LabelTr = m_TextLabel.transform;
		m_LabelDefPosX = m_LabelTr.localPosition.x;
		m_FrameDefPosX = m_FrameTr.localPosition.x;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( m_IsScrolling == false )
		{
			return;
		}

		float move = ( Time.deltaTime * m_ScrollSpead );
		m_LabelTr.AddLocalPosX ( -move );

		// The right edge is the label x plus its width; with the frame at 0 and a 200-wide text,
		// the switch happens once x drops below -230.
		if ( ( m_LabelTr.localPosition.x + m_TextLength ) < ( m_FrameDefPosX - 30 ) )
		{
			NextText ();
		}

	}

	private void NextText()
	{
		m_DispTextIdx++;
		if ( m_DispTextIdx >= m_NoticeTexts.Length )
		{
			// Wrapping to the first text makes the loop endless.
			m_DispTextIdx = 0;        
		}

		m_TextLabel.text = m_NoticeTexts[ m_DispTextIdx ];

        IsScrolling = ((m_NoticeTexts.Length > 0));

		m_TextLength = (m_TextLabel.relativeSize.x * m_LabelTr.localScale.x);
    }

}
