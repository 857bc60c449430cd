/*
 * Shows one guild as a clickable row. A SetInfo overload stores the guild record and a selection
 * callback, then fills the labels and mark, and OnClick hands the stored record back to that
 * callback. The second overload turns the row into a centered 250 by 80 name-only button.
 */
using UnityEngine;
using System;

public class GuildBar : MonoBehaviour {

	[SerializeField] UILabel	nameLabel;
	[SerializeField] UILabel	memberNumLabel;
	[SerializeField] UISprite	eMark;
	[SerializeField] UILabel memberTextLabel;
	[SerializeField] UISlicedSprite m_windowFrame;
	readonly int WINDOW_HALF_SIZE = 160;

	GuildRecruitListRespons.GuildRecruitInfo m_guildInfo;
	System.Action< GuildRecruitListRespons.GuildRecruitInfo > m_callWhenSelected;

	UIPanel	m_panel = null;
	Transform parent = null;
	//=============================
	void Awake () {
		memberTextLabel.text = StringTable.GetStringTable (StringTable.TableData.STR_GUILD_MEMBERS);
		// The empty handler lets OnClick run without a null check if the row is clicked before
		// SetInfo.
		m_callWhenSelected = ( GuildRecruitListRespons.GuildRecruitInfo arg ) => {};
	}
	// Use this for initialization
	void Start () {
		parent = transform.parent;
		m_panel = parent.parent.GetComponent<UIPanel> ();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetInfo (GuildListExec listExec, System.Action<GuildRecruitListRespons.GuildRecruitInfo> dst, GuildRecruitListRespons.GuildRecruitInfo in_guildInfo)
	{
		m_callWhenSelected = dst;
		
		m_guildInfo = in_guildInfo;
		
		nameLabel.text = m_guildInfo.name;

		// The mark is off when applyInfo is disabled; otherwise it shows for the guild matching
		// applyInfo.guildNo, or else for the one matching nonGuildInfo.
		if (!listExec.m_applyInfo.enable)
			eMark.enabled = false;
		else if (listExec.m_applyInfo.guildNo == m_guildInfo.guild_no)
			eMark.enabled = true;
		else
			eMark.enabled = listExec.nonGuildInfo.guild_no == in_guildInfo.guild_no ? true : false;

	}

	public void SetInfo (System.Action<GuildRecruitListRespons.GuildRecruitInfo> dst, GuildRecruitListRespons.GuildRecruitInfo guildInfo) {

		m_callWhenSelected = dst;
		
		m_guildInfo = guildInfo;

		nameLabel.pivot = UIWidget.Pivot.Center;
		nameLabel.transform.SetLocalPosX (0);
		// The collider matches the frame's new 250 by 80 scale below, so the clickable area fits
		// the smaller button.
		gameObject.GetComponent<BoxCollider> ().size = new Vector3 (250, 80, 1);;
		
		memberTextLabel.enabled = false;
		memberNumLabel.enabled = false;
		nameLabel.text = guildInfo.name;
		eMark.enabled = false;
		m_windowFrame.transform.localScale = new Vector3 (250, 80, 0);
	}

	public void SetMemberCount(int in_memberNum, int in_maxMember)
	{
		// For 12 members of 30 this gives 12, NGUIText.dash, then 30.
		memberNumLabel.text = in_memberNum + NGUIText.dash + in_maxMember;
	}

	void OnClick () {

		m_callWhenSelected (m_guildInfo);
	}
}
