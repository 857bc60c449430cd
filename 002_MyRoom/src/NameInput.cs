//=============================================================================
/// <summary>
/// @file   NameInput.cs
/// 
/// @brief   名前入力の文字数制限処理
/// </summary>
//=============================================================================
using UnityEngine;

//名前入力ウィンドウ
public class NameInput : MonoBehaviour
{
    /// <summary>
    /// Input whose text is cut back whenever it goes over its maxChars limit.
    /// </summary>
    [SerializeField]
    private UIInput m_nameInput;
	// Use this for initialization
	void Awake ()
    {
        // Assigning onSubmit replaces any handler set earlier on this input.
        m_nameInput.onSubmit = (m) =>
        {
            CheckTextLegth();
        };
	}

    //文字変更時処理
    private void OnInputChanged()
    {
        CheckTextLegth();
    }

    /// <summary>
    /// Compares the width-based byte count with maxChars. If only the width is too large, it cuts
    /// by width. If the character count is also over, it cuts by plain character count.
    /// </summary>
    private void CheckTextLegth()
    {
        //文字数超過時
        if (EastAsianWidth.GetStringByte(m_nameInput.text) > m_nameInput.maxChars)
        {
            //長さチェック
            if (m_nameInput.text.Length <= m_nameInput.maxChars)
            {
                m_nameInput.text = EastAsianWidth.Substring(0, m_nameInput.maxChars, m_nameInput.text);
            }
            else
            {
                m_nameInput.text = m_nameInput.text.Substring(0, m_nameInput.maxChars);
            }
        }
    }
}
