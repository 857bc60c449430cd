/*
 * Fills a score window that holds two force bar panels, one for total scores and one for today's
 * scores. Init initialises both panels, which sets their bar widths, and then gives them their own
 * name texts. SetForceInfo writes the player's force name into the participation label. It also
 * feeds each panel the player's own score for its point label and all three sides' scores for its
 * bars. Init should come before SetForceInfo, or the bars have no width to divide.
 */
using UnityEngine;

public class WvWForceWindow : MonoBehaviour
{
    [SerializeField] private UILabel m_TitleLabel = null;
    [SerializeField] private UISprite m_BackGroundSprite = null;
    [SerializeField] private UILabel m_ParticipationLabel = null;
    [SerializeField] private UILabel m_ParticipationTeamLabel = null;
    [SerializeField] private WvWForceBarPanel m_DailyPanel = null;
    [SerializeField] private WvWForceBarPanel m_TotalPanel = null;

    public WvWForceBarPanel DailyForcePanel { get { return m_DailyPanel; } }
    public WvWForceBarPanel TotalForcePanel { get { return m_TotalPanel; } }

    public void Init()
    {
        // Each panel's Init writes a default name, so the table names below must be assigned after
        // these calls.
        m_TotalPanel.Init();
        m_DailyPanel.Init();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_WVW_WINDOW_SCORE_PANEL_TITLE);
        m_TotalPanel.ForceNameText = StringTable.GetStringTable(StringTable.TableData.STT_WVW_WINDOW_SCORE_PANEL_TOTAL);
        m_DailyPanel.ForceNameText = StringTable.GetStringTable(StringTable.TableData.STT_WVW_WINDOW_SCORE_PANEL_NOW);
        m_ParticipationLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_WVW_WINDOW_SCORE_PANEL_PEMISSION);
        m_ParticipationTeamLabel.text = NDefine.UI.WVW.HOUR;        
    }

    public void SetForceInfo(WvWForceInfoControler forceInfo, int myForce)
    {
        // If the force number has no name, the label falls back to the same default text that Init
        // uses.
        string forceName = WvWForceInfoControler.GetForceName(myForce);
        if (!string.IsNullOrEmpty(forceName))
        {
            m_ParticipationTeamLabel.text = forceName;
        }
        else
        {
            m_ParticipationTeamLabel.text = NDefine.UI.WVW.HOUR;
        }

        // The point label shows only the player's own side, while the bars compare all three
        // sides.
        TotalForcePanel.SetPoint(forceInfo.GetForceInfo(myForce).total_score);
        TotalForcePanel.SetForcePoint(forceInfo.RedForce.total_score, forceInfo.BlueForce.total_score, forceInfo.GreenForce.total_score);

        DailyForcePanel.SetForcePoint(forceInfo.RedForce.today_score, forceInfo.BlueForce.today_score, forceInfo.GreenForce.today_score);
        DailyForcePanel.SetPoint(forceInfo.GetForceInfo(myForce).today_score);
    }
}
