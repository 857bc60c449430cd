/*
 * Shows one selectable row of fixed chat words in a scroll list. It swaps sprite name and tint
 * between the selected and normal constants of ScrollBarBase, and it holds the word index that
 * SetParameter assigns.
 */
using UnityEngine;

public class WvWFixedChatSelectBar : ScrollBarBase
{
    [SerializeField]protected UISprite m_BackSprite;
    [SerializeField]protected UISprite m_IndexSprite;
    [SerializeField]protected UILabel m_IndexLabel;
    private int m_WordIndex = 0;
    
    /// <summary>
    /// Exposes the stored index as text, for example 12 becomes "12"; it reads "0" until
    /// SetParameter runs.
    /// </summary>
    public string WordIndex
    {
        get{ return m_WordIndex.ToString();}
    }

    public static string ResPath
    {
        get{ return "wvw_fixed_chat_select";}
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        GetPanelRange();
    }

    public void ChangeSelectColor()
    {
        m_BackSprite.spriteName = SELECT_SPRITE;
        m_BackSprite.color = SELECT_COLOR;
        m_IndexSprite.spriteName = SELECT_SPRITE;
        m_IndexSprite.color = SELECT_COLOR;
    }

    public void ChangeNormalColor()
    {
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
        m_BackSprite.color = NON_SELECT_COLOR;
        m_IndexSprite.spriteName = NON_SELECT_SPRITE;
        m_IndexSprite.color = NON_SELECT_COLOR;
    }

    /// <summary>
    /// The shown number and the stored word index are separate, so row 1 can carry word index 7.
    /// </summary>
    public void SetParameter(int index, int wordIndex, string word)
    {
        m_IndexLabel.text = index.ToString();
        NameLabel.text = word;
        m_WordIndex = wordIndex;
    }
}
