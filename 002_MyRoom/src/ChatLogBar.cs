/*
 * Shows one chat line as three labels (name, colon and message), all tinted with the chat type's
 * color, and keeps the character number, original name and type info for callers to read back.
 */
using UnityEngine;

public class ChatLogBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_MessageLabel;
    [SerializeField]
    private UILabel m_ColonLabel;

    private ChatTypeInfo m_chatType;
    private int          m_charNo;
    /// <summary>
    /// Passed separately from the displayed name; CharName returns this value, not the name label's
    /// text.
    /// </summary>
    private string       m_OriginName;
    
	// ---------------------------------------
	// プロパティ
	/// <summary>
	/// キャラNo！
	/// </summary>
	public int      CharNo   { get { return m_charNo; } }
    /// <summary>
    /// キャラ名！
    /// </summary>
    public string   CharName { get { return m_OriginName; } }

    /// <summary>
    /// テキスト取得
    /// </summary>
    public string   Msg { get { return m_MessageLabel.text; } }

    /// <summary>
    /// 現在の発言タイプ
    /// </summary>
    public ChatTypeInfo chatType { get { return m_chatType; } }

    public void SetData(string in_name, string in_message, ChatType in_chatType, 
    	int in_charNo, string in_originName, string in_colon)
    {
    	m_NameLabel.text = in_name;
    	m_MessageLabel.text = in_message;
    	// The type must resolve to info, because its color is read below without a null check.
    	m_chatType = ChatTypeInfo.GetChatTypeInfo(in_chatType);
        m_charNo = in_charNo;
		m_OriginName = in_originName;
		m_ColonLabel.text = in_colon;

        Color color = m_chatType.color;
        m_MessageLabel.color = color;
        m_ColonLabel.color = color;
        m_NameLabel.color = color;
    }
}
