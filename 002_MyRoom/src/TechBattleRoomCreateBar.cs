/*
 * Unity component whose two properties read and write the text of two serialized labels, and which
 * also stores an integer index.
 */
using UnityEngine;

public class TechBattleRoomCreateBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_LeftLabel;
    [SerializeField]
    private UILabel m_RightLabel;

    /// <summary>
    /// There is no separate field, so the text lives only in the label, and the label must be
    /// assigned in the inspector before use.
    /// </summary>
    public string LeftText { get => m_LeftLabel.text; set => m_LeftLabel.text = value; }
    public string RightText { get => m_RightLabel.text; set => m_RightLabel.text = value; }
    public int Idx { get; set; }
}
