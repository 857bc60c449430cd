/*
 * Displays one recruitment listing: assigning AcceptInfo fills the comment, leader name and key
 * icon in one step.
 */
using UnityEngine;

public class PartyRecruitingBar : MonoBehaviour
{

	[SerializeField]
	private UILabel			m_CommentLabel;
	[SerializeField]
	private UILabel			m_LeaderNameLabel;
	[SerializeField]
	private UISprite		m_KeySprite;
	
	private PartyAcceptInfo m_AcceptInfo;

	public PartyAcceptInfo AcceptInfo
	{
		get { return m_AcceptInfo; }
		set
		{
			m_AcceptInfo = value;
			m_CommentLabel.text = m_AcceptInfo.comment;
			// A positive channel different from the current one is appended, e.g. channel 3 adds a
			// line "(Ch. 3)"; zero or a negative value adds nothing.
			if( m_AcceptInfo.channel_no > 0 && m_AcceptInfo.channel_no != NetManager.inst.channelNo ) {
				UILabel cl = m_CommentLabel;
				cl.text = cl.text + string.Format("\n(Ch. {0})", m_AcceptInfo.channel_no);
			}
			m_LeaderNameLabel.text = m_AcceptInfo.leader_name;
			m_KeySprite.enabled = (m_AcceptInfo.password != string.Empty);
		}
	}
	
	private void Awake()
	{
		m_KeySprite.enabled = false;
	}


}
