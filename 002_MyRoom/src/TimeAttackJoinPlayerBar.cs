/*
 * One row in a list of players who joined a time attack, showing name, level and job. SetInfo
 * fills the labels and stores the receiver and method name. OnClick then uses SendMessage to pass
 * this row's player number to that receiver. LabelColorSet recolours the whole row, including the
 * level caption label.
 */
using UnityEngine;



public class TimeAttackJoinPlayerBar : MonoBehaviour
{
    [SerializeField]
    UILabel NameLabel;
    [SerializeField]
    UILabel LevelLabel;
    [SerializeField]
    UILabel JobLabel;
    [SerializeField]
    UILabel LevelTextLabel;

    private GameObject eventReceiver;
    private string callWhenSelected;
    private int playerNo;
    /// <summary>
    /// Set by SetInfo and read back by the list. It is also the value OnClick sends.
    /// </summary>
    public int PlayerNo { get { return playerNo; } set { playerNo = value; } }
    /// <summary>
    /// These setters write straight to the labels. They change only the text, not the stored
    /// receiver or player number.
    /// </summary>
    public string Name { set { NameLabel.text = value; } }
    public int Level { set { LevelLabel.text = value.ToString(); } }
    public string JobName { set { JobLabel.text = value.ToString(); } }
	
	//--------------------------------------------------------------
	//	@brief	ボタンインデックスを取得
	//--------------------------------------------------------------
	int m_Index=0;
	public int Index { get{return m_Index;} set{m_Index=value;}}

    //--------------------------------------------------------------
    //	@brief	情報をセットする
    //--------------------------------------------------------------
    public void SetInfo(GameObject in_eventReceiver, string callName, int in_playerNo, string name, int level, string job, int window_half_size)
    {
        // The receiver and method name are kept for OnClick. Until this runs the receiver is null,
        // and clicks send nothing.
        eventReceiver = in_eventReceiver;
        this.callWhenSelected = callName;
        this.playerNo = in_playerNo;
        NameLabel.text = name;
        LevelLabel.text = level.ToString();
        JobLabel.text = job;
    }
	
	//--------------------------------------------------------------
	//	@brief	クリック時
	//--------------------------------------------------------------
	void OnClick()
    {
        // Both a receiver and a method name are needed before anything is sent. With
        // DontRequireReceiver, a receiver without that method is skipped without an error.
        if (eventReceiver == null == false && callWhenSelected != string.Empty)
        {
            // Only positive player numbers are reported, so a row still holding the default 0
            // never sends.
            if (playerNo > 0)
            {
                eventReceiver.SendMessage(callWhenSelected, playerNo, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    /// <summary>
    /// Covers all four labels, including LevelTextLabel, which SetInfo never writes.
    /// </summary>
    public void LabelColorSet(Color color)
    {
        NameLabel.color = color;
        LevelLabel.color = color;
        JobLabel.color = color;
        LevelTextLabel.color = color;
    }
}
