/*
 * Clickable recruitment entry bound to a recruiting player: SetData fills it or destroys it at
 * once, Update keeps checking the recruiter, login and member count, and a click opens a
 * join-check window with the main UI hidden until that window reports back.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyRecruitButton : MonoBehaviour
{
	[SerializeField]
	private Text m_Comment;
	[SerializeField]
	private Image m_KeyTexture;
	[SerializeField]
	private Button button;
	
	private PartyAcceptInfo m_PartyInfo;
	
	FieldPlayerController	RecruitPlayer;

	private PartyManager partyMane
	{
		get { return PartyManager.inst; }
	}

	public PartyAcceptInfo PartyInfo
	{
		get { return m_PartyInfo; }
	}
	
	public bool DispEnable
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	private void Awake()
	{
		m_KeyTexture.enabled = false;
		button.onClick.AddListener(OnClick);
	}

	private void Update()
	{
		// Unity's bool conversion is false for a destroyed controller, so losing the recruiter or
		// logging out removes the button.
		if (!RecruitPlayer || !NetManager.inst.isLogin)
		{
			Destroy(gameObject);
			return;
		}
		//	削除
		if (m_PartyInfo.amount <= 0 || m_PartyInfo.amount > PartyManager.PARTY_MEMBER_MAX)
		{
			// A member count outside 1..PARTY_MEMBER_MAX cancels the recruitment; the button is
			// kept only when the recruiter is the local player.
			partyMane.CancelRecruit(m_PartyInfo);
			if (!RecruitPlayer.isOwnPC && gameObject)
				Destroy(gameObject);
			return;
		}
		if (RecruitPlayer.isDead)
		{
			partyMane.CancelRecruit(m_PartyInfo);
			Destroy(gameObject);
		}
	}
	
	//==================================================
	//!	@brief
	//!			ボタンを押した時
	//**************************************************
	private void OnClick()
	{
		// Clicking an entry whose seat matches the local player's own accept info does nothing.
		if (partyMane.myPartyAcceptInfo.HasValue && m_PartyInfo.seatNo == partyMane.myPartyAcceptInfo.Value.seatNo)
		{
			return;
		}
		if (!UIManager.MainUIVisible || GameSystem.inst.portraitMode)
			return;

		UIManager.MainUIVisible = false;
		PartyJoinCheckWithMemberWindow.Create(res => { UIManager.MainUIVisible = true; }, m_PartyInfo);
	}

	//==================================================
	//!	@brief
	//!			データ設定
	//**************************************************
	public void SetData(PartyAcceptInfo in_PartyInfo, FieldPlayerController recruitPlayer)
	{
		transform.localScale = new Vector3(1, 1, 1);
		m_PartyInfo = in_PartyInfo;
		m_Comment.text = in_PartyInfo.comment;
		RecruitPlayer = recruitPlayer;
		// Discarded at once if the local player is already recruiting, the entry is on the local
		// seat, the party has reached PARTY_MEMBER_MAX or has no members, there is no login, or no
		// recruiter was given.
		if (partyMane.recruitFlag || (int)m_PartyInfo.seatNo == (int)NetManager.inst.mainPlayer.SeatId || m_PartyInfo.amount >= PartyManager.PARTY_MEMBER_MAX || !NetManager.inst.isLogin || m_PartyInfo.amount <= 0 || RecruitPlayer == null)
		{
			Destroy(gameObject);
			return;
		}
		if( m_PartyInfo.password != "" ) {
			m_KeyTexture.enabled = true;
		}
	}
}
