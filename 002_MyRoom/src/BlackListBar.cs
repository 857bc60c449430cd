/*
 * Fills one row of a blacklist list with either a player's name, level, job and zero-padded
 * number, or a plain message with the number cleared. Callers fill the row through SetPlayerInfo
 * or SetNotPlayerInfo, and these methods do not read the separately stored data properties.
 */
using Torrelix;
using Torrelix.AutoGuide;
using UnityEngine;



public class BlackListBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_playerNoLabel;
    [SerializeField]
    private BoxCollider m_Col;
    [SerializeField]
    private UIDragPanelContents m_PanelContents;
    [SerializeField]
    private UISlicedSprite m_BackSprite;

    private int m_PlayerNo;
    private string m_PlayerName;
    private int m_Level;
    private int m_JobNo;
    private GameObject m_Parent;
    private BlackListSearchWindow.OPCInfo m_Player;

    public int PlayerNo { get => m_PlayerNo; set => m_PlayerNo = value; }
    public string PlayerName { get => m_PlayerName; set => m_PlayerName = value; }
    public int Level { get => m_Level; set => m_Level = value; }
    public int JobNo { get => m_JobNo; set => m_JobNo = value; }
    public UILabel NameLabel { get => m_NameLabel; set => m_NameLabel = value; }
    public BlackListSearchWindow.OPCInfo Player { get => m_Player; set => m_Player = value; }
    /// <summary>
    /// Height comes from the sprite's transform scale, not from a widget size property.
    /// </summary>
    public float BackSizeY { get=> m_BackSprite.transform.localScale.y; }

    // Start is called before the first frame update
    void Start()
    {
        m_Parent = transform.parent.gameObject;
    }


    public void SetNotPlayerInfo(string message)
    {
        // With no number shown, the name is centred vertically at zero.
        m_NameLabel.transform.SetLocalPosY(0f);
        m_NameLabel.text = message;
        m_playerNoLabel.text = string.Empty;
        m_PlayerNo = 0;
    }

    public void SetPlayerInfo(string name, int lv, string jobName, int id)
    {
        // Places the name at the mirror of the number label's height, so a number at y 20 puts the
        // name at y -20.
        m_NameLabel.transform.SetLocalPosY(-m_playerNoLabel.transform.localPosition.y);
        m_NameLabel.text = string.Format(StringTable.GetStringTable(819), name, lv, jobName);
        // Pads the id to nine digits after the prefix, so 1234 becomes 000001234.
        m_playerNoLabel.text = string.Format("{0}{1:D9}", StringTable.GetStringTable(StringTable.TableData.SYS_UI_MESSAGE_2469), id);
    }

}
