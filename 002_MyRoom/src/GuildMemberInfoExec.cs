/*
 * Builds a scrollable list of guild members. Create instantiates the UI and stores the caller's
 * callback, Awake fills the static labels and sets up focus, and Start runs InfoUpdate. InfoUpdate
 * fetches guild data, puts the leader first and then the sub-leaders, creates one bar per member
 * and rebuilds focus. Tapping a bar hides this screen and opens a profile screen, whose result
 * either reports to the caller and destroys this screen or shows it again. InfoUpdate's callbacks
 * write friend info, guild info and the member array into the shared guildMenu object, and the
 * bars read its master flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMemberInfoExec : UiPanelControl {
	/// <summary>Name of the button on the guild info screen that opens this screen.</summary>
	public const string MemberEvent = "MemberButton";

	[SerializeField]
	UILabel	TitleLabel;
	[SerializeField]
	UILabel	CharaLabel;
	[SerializeField]
	UILabel	PermmisionLabel;
	[SerializeField]
	UILabel	MemberCountLabel;
	[SerializeField]
	UILabel	OkLabel;
	[SerializeField]
	UILabel	MemberCount;
	[SerializeField]
	UILabel	LoginDateLabel;
	[SerializeField]
	UIDraggablePanel draggablePanel;
	[SerializeField]
	UIGrid	Grid;


	private List<GuildMemberBar> m_memberList;
	
	private GameObject				m_barPrefab;

	/// <summary>
	/// Starting value only; InfoUpdate replaces it with DefaultMemberMax plus any member-extension
	/// skill bonus.
	/// </summary>
	private int						memberMax = 10;
	private int memberNum;
	readonly string SELECT_METHOD_NAME = "SelectExec";

	private System.Action<GuildManager.Result> result = null;
	private GuildMenuExec	guildMenu;

	UIFocusableComponent	m_FocusCom;

	//--------------------------------------
	public static GuildMemberInfoExec Create(System.Action<GuildManager.Result> res) {
		GuildMemberInfoExec	menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildMemberInfoUI")
										.GetComponent<GuildMemberInfoExec>();

		// OnBackKey and the profile screen's callback report results through this delegate.
		menu.result = res;
		
		return menu;
	}

//--------------------------------------
	protected override void Awake() {
		base.Awake();

		m_barPrefab = (GameObject)Resources.Load("prefab/Prefab_UI/GuildMemberBar");

		TitleLabel.text			=  StringTable.GetStringTable(StringTable.TableData.GUILD_MEMBER_INFO_TITLE);
		CharaLabel.text			=  StringTable.GetStringTable(StringTable.TableData.GUILD_MEMBER_INFO_TITLE2);
		PermmisionLabel.text	=  StringTable.GetStringTable(StringTable.TableData.GUILD_MEMBER_INFO_TITLE3);
		OkLabel.text			=  StringTable.GetStringTable(StringTable.TableData.GUILD_MEMBER_INFO_OK);
		MemberCountLabel.text	=  StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_COUNT2);

		LoginDateLabel.text		= StringTable.GetStringTable(StringTable.TableData.GUILD_MEMBER_INFO_LOGINDATE); 

		m_memberList			= new List<GuildMemberBar>();
		guildMenu = GuildManager.m_inst.guildMenu;

		// m_memberList is still empty here, so focus starts with only the OK button; InfoUpdate
		// resets the parts once bars exist.
		SetFocus();
	}
	



	private IEnumerator Start() {
		yield return InfoUpdate();
	}

	public IEnumerator InfoUpdate() {
	
		// Removes bars from an earlier run so that a repeated call does not duplicate rows.
		DeleteBar();

		List<GuildMemberInfo>	m_member = new List<GuildMemberInfo>();

		CommonApi.ListingFriend((FriendInfo[] info) => guildMenu.m_friendInfo = info, false);

		CommonUtilBase.CreateConnectDialog();

		// The request is awaited, so its callback has filled m_member and memberMax before the
		// ordering below runs.
		yield return CommonApi.GetGuildInfoStart((GuildInfo info2, GuildMemberInfo[] member) =>
			{
				// おわったら

				guildMenu.m_guildInfo = info2;

				m_member.AddRange(member);
		

				// The skill is looked up by id 2 and the guild's extension level. For example, if
				// DefaultMemberMax were 20 and effect_value 5, the cap would be 25.
				GuildSkillElement	element2 = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(2, (byte)info2.extend_member_lv);

				if(element2 != null) {
					memberMax = GuildManager.DefaultMemberMax + element2.effect_value;
				}
				else {
					memberMax = GuildManager.DefaultMemberMax;
				}
				guildMenu.m_member_infos = member;
			}, 0, true, true, true);

		GuildMemberInfo	leader = m_member.Find((GuildMemberInfo obj) => obj.charactor_no == guildMenu.m_guildInfo.leader_no);

		// まずはリーダーを最初へ
		if(leader.charactor_no > 0) {
			m_member.Remove(leader);
			m_member.Insert(0, leader);
		}


		// 次に副リーダー
		List<GuildMemberInfo>	subleader_list = m_member.FindAll((info) => { return info.sub_leader_flg == 1; } );
		// Sub-leaders are inserted from index 1 in the order they were found. For example,
		// [L,A,S1,B,S2] becomes [L,S1,A,B,S2] and then [L,S1,S2,A,B].
		if(subleader_list != null && subleader_list.Count > 0) {
			int ins_idx = 1;
			foreach (var item in subleader_list)
			{
				m_member.Remove(item);
				m_member.Insert(ins_idx, item);
				ins_idx ++;
			}
		}
	
	
		memberNum = m_member.Count;
		// Shown as count over cap, for example "12/25".
		MemberCount.text = memberNum + "/" + memberMax;
		
		
		foreach(GuildMemberInfo current in m_member) {
			GameObject bar = CommonApiBase.CreatePreUI(m_barPrefab, Grid.transform);
			if(bar != null) {
				GuildMemberBar	memberBar = bar.GetComponent<GuildMemberBar>();
				// Gives the bar this object and the name of SelectExec for its selection callback,
				// plus the viewer's master and sub-master flags.
				memberBar.SetInfo(gameObject, SELECT_METHOD_NAME, current
									, guildMenu.m_masterFlag, guildMenu.m_subMasterFlag);

				m_memberList.Add(memberBar);

				// Links the bar to draggablePanel so that dragging a bar scrolls the list.
				UIDragPanelContents contents = bar.AddComponent<UIDragPanelContents>();
				contents.draggablePanel		= draggablePanel;
			}
		}
		
		// Lays out the newly added bars in the grid.
		Grid.Reposition();


		CommonUtilBase.DeleteConnectDialog();
		
		m_FocusCom.SetParts(GetFocusObjList(), true);
		yield break;
	}


	//--------------------------------------
	void	DeleteBar() {
		int i = 0;

		if(m_memberList != null) {
			for(; i < m_memberList.Count; i ++) {
				// Destroys each bar's GameObject before the list is cleared.
				Destroy(m_memberList[i].gameObject);
			}

			m_memberList.Clear();
		}
	}

	private void SelectExec(GuildMemberBar bar) {

		// The screen stays hidden while the profile is open. Update and Back destroy it after
		// reporting, and any other result shows it again.
		CommonUtilBase.SetActiveRecursively(gameObject, false);

		GuildProfileExec.Create( (GuildManager.Result res) => {
			if(res == GuildManager.Result.Update) {
				result.Invoke(GuildManager.Result.Update);
				DestroyImmediate(gameObject);
			}
			// ベースのメニューへ
			else if(res == GuildManager.Result.Back) {
				// Back from the profile is reported to the caller as Close, returning to the base
				// menu.
				result.Invoke(GuildManager.Result.Close);
				DestroyImmediate(gameObject);
			}
			else {
				CommonUtilBase.SetActiveRecursively(gameObject, true);

			}
		}
		, bar.GetMasterFlag()
		, bar.GetSubMasterFlag()
		, bar.GetMemberInfo()
		);
	}




	public IEnumerator SendPermmision() {
		foreach(GuildMemberBar	bar in m_memberList) {
			yield break;
		}
	}


	
	public override void OnChildClick( GameObject component ) {
		StartCoroutine(OnClickTask(component));
	}
		
	private IEnumerator OnClickTask( GameObject component ) {
		switch(component.name) {
		case "OkButton":
			yield return SendPermmision();
			break;
		}
	}

	public override void OnBackKey() {
		// The back key is ignored while an overlay panel exists.
		if(OverlayUiPanelControl.isExist) {
			return;
		}
		result.Invoke(GuildManager.Result.Back);
		DestroyImmediate(gameObject);
	}

	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> l_objs = new List<GameObject>();
		foreach(var bar in m_memberList)
		{
			l_objs.Add(bar.gameObject);
			// Each bar adds itself and its BackGround/LeaderFlag child, and the OK button comes
			// last, giving the vertical focus order.
			l_objs.Add(bar.transform.Find("BackGround/LeaderFlag").gameObject);
		}
		l_objs.Add(OkLabel.transform.parent.gameObject);

		return l_objs;
	}
}
