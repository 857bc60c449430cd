/*
 * Fills one guild member row from a GuildMemberInfo. Assigning MemberInfo sets the name label, the
 * level label and the job label, which shows a short job name looked up by the member's job
 * number.
 */
using UnityEngine;

public class SiegeAllianceGuildMemberBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_LevelLabel;
    [SerializeField]
    private UILabel m_LevelTextLabel;
    [SerializeField]
    private UILabel m_JobLabel;

    private readonly int WINDOW_HALF_SIZE = 175;

    public GuildMemberInfo MemberInfo
    {
        set
        {
            this.m_NameLabel.text               = value.name;
            this.m_LevelLabel.text              = value.lv.ToString();
            this.m_JobLabel.text                = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(value.job_no);
        }
    }
}
