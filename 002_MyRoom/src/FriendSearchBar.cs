/*
 * Displays one nearby character's name, level and job on three serialized labels, refreshing them
 * each time CharInfo is assigned.
 */
using UnityEngine;

public class FriendSearchBar : MonoBehaviour
{
    [SerializeField] UILabel m_NameLabel;
    [SerializeField] UILabel m_LevelLabel;
    [SerializeField] UILabel m_JobLabel;

    NearCharacterInfoResponse.NearCharacterInfo
        m_CharInfo;
    public NearCharacterInfoResponse.NearCharacterInfo CharInfo
    {
        set
        {
            m_CharInfo = value;

            m_NameLabel.text = m_CharInfo.name;
            m_LevelLabel.text = m_CharInfo.level.ToString();
            // A job_no of zero skips the job label, which then keeps its earlier text.
            if (m_CharInfo.job_no != 0)
                m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_CharInfo.job_no);
        }

        get
        {
            return m_CharInfo;
        }
    }
}
