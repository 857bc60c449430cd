/*
 * Manages one chat-setting input bar. Awake finds the count label, text label, background sprite
 * and UIInput under this object, and every other member uses those references. Text passed to
 * SetFixedString or submitted through OnSubmit goes through NG-word conversion and then
 * invalid-character replacement before it is shown. m_FixedString holds the last accepted text; an
 * empty submission falls back to it, and PreProcess copies it into the input.
 */
using UnityEngine;

public class OptionChatSettingInputBar : MonoBehaviour
{
    /// <summary>
    /// Length limit for shown text. Awake copies it into the label's maxLineCount, which both
    /// truncation checks compare against.
    /// </summary>
    [SerializeField]
    private int m_MaxString;

    private UILabel m_CountLabel;
    private UILabel m_Label;
    private string m_FixedString;
    private UISprite m_BackSprite;
    private UIInput m_Input;

    private readonly string OriginalSpriteName = "chat_input_pale";
    private readonly Color OriginalColor = new Color32(255, 255, 255, 255);

    private readonly string SelectSpriteName = "chat_input_blue";
    private readonly Color SelectColor = new Color32(84, 255, 0, 80);

    public string CountLabel
    {
        get
        {
            return m_CountLabel.text;
        }
        set
        {
            m_CountLabel.text = value;
        }
    }

    public string Label
    {
        get
        {
            return m_Label.text;
        }
        set
        {
            m_Label.text = value;
        }
    }

    public string FixedString
    {
        get
        {
            return m_FixedString;
        }
        set
        {
            m_FixedString = value;
        }
    }

    public void SetBlueColor()
    {
        m_Label.color = new Color32(76, 204, 255, 255);
    }

    public void SetWhiteColor()
    {
        m_Label.color = new Color32(255, 255, 255, 255);
    }

    /// <summary>
    /// This must run before any other member uses the references, and the named children must exist
    /// under this transform.
    /// </summary>
    private void Awake()
    {
        m_CountLabel = this.transform.Find("InputRightLable").GetComponent<UILabel>();
        m_CountLabel.text = string.Empty;
        m_FixedString = string.Empty;
        m_Label = this.transform.Find("LabelInput").GetComponent<UILabel>();
        m_Label.maxLineCount = m_MaxString;
        m_BackSprite = this.transform.Find("SymbolInputBack").GetComponent<UISlicedSprite>();
        m_Input = GetComponent<UIInput>();
    }

    public void ChangeColor(bool isSelect)
    {
        if (isSelect)
        {
            m_BackSprite.spriteName = SelectSpriteName;
            m_BackSprite.color = SelectColor;
        }
        else
        {
            m_BackSprite.spriteName = OriginalSpriteName;
            m_BackSprite.color = OriginalColor;
        }
    }

    private void OnSubmit()
    {
        // Input longer than the UIInput limit is ignored, so the label and m_FixedString stay
        // unchanged.
        if (m_Input.text.Length <= m_Input.maxChars)
        {
            var changeText = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_Input.text);
            var invalidCharReplacedText = CommonUtilBase.ReplaceInvalidChars(changeText);   //特殊文字を空白に置き換える 例《→空白

            string result = null;
            result = invalidCharReplacedText;
            // Cuts the text to m_MaxString characters. For example, with a limit of 10, a
            // 14-character result keeps its first 10.
            if (m_Label.maxLineCount < invalidCharReplacedText.Length)
            {
                result = invalidCharReplacedText.Substring(0, m_MaxString);
            }

            m_Input.text = result;
            // Empty filtered text does not clear the field. Both the label and the input revert to
            // the previous m_FixedString.
            if (invalidCharReplacedText.Length == 0)
            {
                m_Label.text = m_FixedString;
                m_Input.text = m_FixedString;
            }
            else
            {
                m_Label.text = result;
                m_FixedString = result;
            }
        }
    }

    /// <summary>
    /// 入力欄のdefaultValue
    /// </summary>
    /// <param name="fixedString"></param>
    public void SetFixedString(string fixedString)
    {
        string text = null;
        //入力された文字を表示する直前でNG入力を変換する関数を噛ませる
        //SetFixedStringをしているのが表示されているものが入力されているものなのでここで変換
        var changeText = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(fixedString);
        var invalidCharReplacedText = CommonUtilBase.ReplaceInvalidChars(changeText);
        text = invalidCharReplacedText;
        if (m_Label.maxLineCount < invalidCharReplacedText.Length)
        {
            text = invalidCharReplacedText.Substring(0, m_MaxString);
        }

        // The stored value keeps the full converted text, while only the label shows the cut
        // version.
        m_FixedString = invalidCharReplacedText;
        m_Label.text = text;
    }

    private void PreProcess()
    {
        // Puts the last accepted text back into the input, dropping any edits that were not
        // submitted.
        m_Input.text = m_FixedString;
    }
}
