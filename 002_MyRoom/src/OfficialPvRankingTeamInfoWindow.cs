/*
 * Shows a paged list of characters, either the members of a tournament team or the members of a
 * guild, using a fixed pool of ten bars. Create stores the ranking window and the tournament
 * number, and Awake builds the bar pool and wires the click and page callbacks. One of the two
 * coroutines must then run: it fills m_MemberInfos, sets the page count, shows page 1 and removes
 * the connect dialog. UpdateBar reads m_MemberInfos, so no page change can be handled before that
 * data exists. Clicking a bar opens a profile window and hides this window and the ranking window
 * until the profile window calls back.
 */
using UnityEngine;
using System.Collections;

public class OfficialPvRankingTeamInfoWindow : UiPanelControl
{
	[SerializeField] private UILabel TitleLabel;
	
	[SerializeField] private BarPageControl m_BarPageCtrl;
	
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
	
	private System.Collections.Generic.List<TimeAttackJoinPlayerBar> m_BarList;
	
	private GameObject m_BarPrefab;
	
	private const int MAX_BAR_COUNT = 10;

	private int m_Tornament_no;
	
	private OfficialPvPteamMemberData[] m_MemberInfos;

	private OfficialPvRankingWindow m_RankingWindow; 
	
    private readonly Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);
	
	public static OfficialPvRankingTeamInfoWindow Create(OfficialPvRankingWindow in_ranking, int tounNo)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/UI/OfficialPvView/OfficialPvRankingTeamInfoWindow");
		OfficialPvRankingTeamInfoWindow infoWindow = obj.GetComponent<OfficialPvRankingTeamInfoWindow>();
		
		infoWindow.m_RankingWindow = in_ranking;
		infoWindow.m_Tornament_no = tounNo;
        return infoWindow;
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		this.m_BarList = new System.Collections.Generic.List<TimeAttackJoinPlayerBar>();
		
		// Bar clicks from the scroll panel are routed to ClickBar, which gets the clicked bar's
		// GameObject.
		this.m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
		{
			ClickBar(bar);
		};
		
        m_BarPrefab = (GameObject)Resources.Load("Prefabs/UI/TimeAttackView/BarPlayer");
        CreateBar();

        this.m_BarPageCtrl.UpdateFunc = (int page) =>
        {
            UpdateBar();
        };
	}
	
	public System.Collections.IEnumerator SetInfo(int team_no, string name)
	{
		CommonUtilBase.CreateConnectDialog();

		this.TitleLabel.text = name;

		// The list is cleared before the request, and the lines after the yield use whatever the
		// callback has stored.
		m_MemberInfos = null;
		
		yield return CommonApi.OPvPGetMemberinfo((datas) => 
		{
			m_MemberInfos = datas; 
		}, m_Tornament_no, team_no);

		this.m_BarPageCtrl.CalcMaxPage(m_MemberInfos.Length, MAX_BAR_COUNT);
		this.m_BarPageCtrl.NowPage = 1;
        this.UpdateBar();

		CommonUtilBase.DeleteConnectDialog();
	}

	public System.Collections.IEnumerator SetGuildMenbers(int guild_no)
	{
		CommonUtilBase.CreateConnectDialog();
		
		yield return CommonApi.GetGuildInfoStart(( info, members) => 
		{ 
			this.TitleLabel.text = info.name;
	
			// Guild members are converted into team member records, but only the four fields that
			// the bars and ClickBar read are copied.
			m_MemberInfos = new OfficialPvPteamMemberData[members.Length];
			
			for(int i = 0; i < members.Length; i++)
			{
				m_MemberInfos[i].char_no = members[i].charactor_no;
				m_MemberInfos[i].charName = members[i].name;
				m_MemberInfos[i].level = members[i].lv;
				m_MemberInfos[i].featureNo = members[i].job_no;
			}
		}, guild_no, true ); 
		
		this.m_BarPageCtrl.CalcMaxPage(m_MemberInfos.Length, MAX_BAR_COUNT);
		this.m_BarPageCtrl.NowPage = 1;
		this.UpdateBar();

		CommonUtilBase.DeleteConnectDialog();
	}

	private void CreateBar()
	{
		// Every bar is made once and then reused for every page. Each bar gets a
		// UIDragPanelContents so that a drag starting on a bar still scrolls the panel. Reposition
		// lays out the whole pool after all bars are added.
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			TimeAttackJoinPlayerBar bar = CommonApiBase.CreatePreUI(this.m_BarPrefab, this.m_ScrollBarPanel.BarRoot.transform).GetComponent<TimeAttackJoinPlayerBar>();
			bar.gameObject.SetActive(false);
			this.m_BarList.Add(bar);
			UIDragPanelContents dragContent = bar.gameObject.AddComponent<UIDragPanelContents>();
			dragContent.draggablePanel = this.m_ScrollBarPanel.draggablePanel;
			this.m_ScrollBarPanel.AddBar(bar.gameObject);
		}
		this.m_ScrollBarPanel.BarRoot.Reposition();
	}
	
	private void UpdateBar()
	{
		// For example, on page 3 the offset is (3 - 1) * 10 = 20, so the bars show records 20 to
		// 29. With 23 members, bars 0 to 2 are shown and bars 3 to 9 are hidden.
		int offset = (this.m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int dataIndex = offset + i;
			
			if (dataIndex < this.m_MemberInfos.Length)
			{
				this.m_BarList[i].Name = this.m_MemberInfos[dataIndex].charName;
				this.m_BarList[i].Level = this.m_MemberInfos[dataIndex].level;
				// The absolute record index is kept on the bar so that ClickBar can find the
				// member again.
				this.m_BarList[i].Index = dataIndex;
				
                string jobName = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(this.m_MemberInfos[dataIndex].featureNo);
                this.m_BarList[i].JobName = jobName;
				
				// The logged-in character is drawn in green and every other member in white.
				if(ShortCutManager.m_inst.loginCharaNo == this.m_MemberInfos[dataIndex].char_no)
				{
					this.m_BarList[i].LabelColorSet(Color.green);
				}
				else
				{
					this.m_BarList[i].LabelColorSet(Color.white);
				}
				
				this.m_BarList[i].PlayerNo = this.m_MemberInfos[dataIndex].char_no;
				
				this.m_BarList[i].gameObject.SetActive(true);
			}
			else
			{
				this.m_BarList[i].gameObject.SetActive(false);
			}
		}
		
		this.m_ScrollBarPanel.ScrollReset();
	}
	
	private void ClickBar(GameObject obj)
	{
		if(obj == null) return;
		
		TimeAttackJoinPlayerBar bar = obj.GetComponent<TimeAttackJoinPlayerBar>();
		if(bar == null) return;
		
		// Clicking the bar of the local field player does nothing, so no profile opens for
		// yourself.
		if(bar.PlayerNo == PlayerController.inst.fieldPlayer.playerNo)
		{
			return;
		}

		OfficialPvPteamMemberData _selectedMemberInfo = this.m_MemberInfos[bar.Index];

		// The callback shows both windows again when the profile window closes. Both are hidden
		// right after the profile window is created.
		OfficialPvProfileWindow.Create((GameConstants.WindowResult res) =>
		{
            this.gameObject.SetActive(true);
		    this.m_RankingWindow.gameObject.SetActive(true);
		},_selectedMemberInfo, string.Empty, false, m_Tornament_no);

		this.m_RankingWindow.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
	}

	public System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		System.Collections.Generic.List<GameObject> btnList = new System.Collections.Generic.List<GameObject>();
		
		// The focus list holds every pooled bar, hidden ones included, followed by the page
		// control's own focus objects.
		foreach(var bar in m_BarList)
			btnList.Add(bar.gameObject);
		
		btnList.AddRange(this.m_BarPageCtrl.GetFocusObjList());
		
		return btnList;
	}
}
