/*
 * Button showing one fixed chat phrase with its number. SetInfo fills both labels and keeps the
 * phrase in FixedString, and the colour methods switch the phrase label between white and grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixedChatBar : UGUI.ButtonControlBase<FixedChatBar>
{
    [SerializeField]
    private Text m_CountLabel;

    [SerializeField]
    private Text m_Label;

    private string m_FixedString;

    public string CountLabel
    {
        get
        {
            return this.m_CountLabel.text;
        }
        private set
        {
            this.m_CountLabel.text = value;
        }
    }

    public string Label
    {
        get
        {
            return this.m_Label.text;
        }
        private set
        {
            this.m_Label.text = value;
        }
    }

    public string FixedString
    {
        get
        {
            return this.m_FixedString;
        }
        private set
        {
            this.m_FixedString = value;
        }
    }

    public void SetWhiteColor()
    {
        this.m_Label.color = Color.white;
    }

    public void SetGreyColor()
    {
        this.m_Label.color = Color.gray;
    }

    public void SetInfo(int index, string fixedString)
    {
        this.CountLabel = index.ToString();
        this.Label = fixedString;
        // Label and FixedString get the same text, but FixedString holds it without going through
        // the Text component.
        this.FixedString = fixedString;
    }
}
