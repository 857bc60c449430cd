/*
 * A titled text input that, on submit, replaces its own text with the output of the NG-word
 * filter's changeString.
 */
using UnityEngine;

public class PvRoomCreateInput : MonoBehaviour {
    [SerializeField]
    UILabel titleLabel;
    [SerializeField]
    UIInput labelInpt;    

    public string TitleLabel
    {
        set{ titleLabel.text = value; }
    }

    public UIInput LabelInput
    {
        get{ return labelInpt; }
    }

    void Awake()
    {
        labelInpt.onSubmit = OnIputWord;
    }



    private void OnIputWord(string text)
    {
        // The text parameter is ignored; the field's current text is read again and passed through
        // the filter.
        this.labelInpt.text =
            GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString
            (this.labelInpt.text);
    }
}
