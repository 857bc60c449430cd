/*
 * Shows a scrollable list of in-session official PvP events, one bar per element, and sends a
 * chosen bar to the menu window that fits its state and the player's team. Create loads the UI and
 * passes the elements to Init, which starts InfoUpdate. That coroutine builds every bar behind a
 * connect dialog and sets focus. FillInfo then fetches each element's team data one at a time and
 * fills its bar. m_infoIndex and m_barsBuilt let OnEnable resume filling after the window has been
 * hidden. Each child window hides this one, then shows it again on QUIT or destroys it otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvInSessionWindow : UiPanelControl {
	[SerializeField] private UILabel TitleLabel = null;
	[SerializeField] private UILabel CloseButtonLabel = null;
	[SerializeField] private UIGrid Grid = null;
	[SerializeField] private UIDraggablePanel DraggablePanel = null;

	[SerializeField] private GameObject m_helpBookButton;
	/// <summary>
	/// Handed to each bar with this GameObject in SetInfo; it has to keep matching the SelectExec
	/// method below.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	private List<GameObject> barList;
	/// <summary>
	/// Height step per bar, applied before Grid.Reposition lays the bars out.
	/// </summary>
	private readonly int BAR_WINDOW_SIZE = 80;
	GameObject barPrefab;
    OfficialPvElement[] PvInSessionEles;
	private HelpBookElement m_helpBookElement;
	UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Next element whose team data is still to be fetched; a field so FillInfo can resume from it.
	/// </summary>
	private int m_infoIndex = 0;
	/// <summary>
	/// Set once every bar exists, so OnEnable never starts filling bars that are not created yet.
	/// </summary>
	private bool m_barsBuilt = false;


	public static OfficialPvInSessionWindow Create(OfficialPvElement[] in_sessions) {
		OfficialPvInSessionWindow window = CommonApiBase.CreateUi("OfficialPv/OfficialPvInSessionWindow", "ClearingHouse").GetComponent<OfficialPvInSessionWindow>();

		window.Init(in_sessions);
		return window;
	}

    /// <summary>
    /// Runs after Awake has set barList and barPrefab, which InfoUpdate needs; Create calls it
    /// right after instantiating the UI.
    /// </summary>
    private void Init(OfficialPvElement[] in_sessions) {
        PvInSessionEles = in_sessions;
		StartCoroutine(InfoUpdate());
    }

	protected override void Awake() {
		base.Awake();
		barList = new List<GameObject>();
		barPrefab = (GameObject)Resources.Load("Prefabs/OfficialPv/OfficialPvInSessionBar");
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_EVENT_SELECT_PART);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
		SetHelpBookElement();
	}

	/// <summary>
	/// With no invite entry the help button is hidden. With an entry that is not enabled the button
	/// stays visible, but m_helpBookElement stays null and OnClickHelpBook does nothing.
	/// </summary>
	private void SetHelpBookElement()
	{
		var data = GlobalResources.GLOBAL_RESOURCES.contentInviteData
			.Find(UiWindowNameEnum.OfficialPvInSessionWindow);
		if(!data.HasValue)
		{
			m_helpBookButton.SetActive(false);
			return;
		}

		var res = data.Value;
		if(res.isEnable && m_helpBookElement==null)m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(res.help_book_id);

	}

	private IEnumerator InfoUpdate() {
		CommonUtilBase.CreateConnectDialog();
		Transform contentParent = Grid.transform;
		UIDragPanelContents contents;
		for (int i = 0; i < PvInSessionEles.Length; ++i) {
			GameObject bar = CommonApiBase.CreatePreUI(barPrefab, contentParent);
			if (bar != null) {
				barList.Add(bar); // Create prefab and Add to gridLayout.

				OfficialPvInSessionBar barBehaviour = bar.GetComponent<OfficialPvInSessionBar>();

				// Count already includes the new bar, so the third bar gets y = 80 * 3 = 240.
				bar.transform.localPosition = new Vector3(0, (BAR_WINDOW_SIZE * barList.Count), 0);

				contents = bar.AddComponent<UIDragPanelContents>();
				contents.draggablePanel = DraggablePanel;
			}
		}

		Grid.Reposition();
		SetFocus();
		CommonUtilBase.DeleteConnectDialog();
		m_barsBuilt = true;
		
		// Bars are visible and focusable before any team data arrives; FillInfo then fills them
		// one request at a time.
		yield return StartCoroutine(FillInfo());
	}

	private IEnumerator FillInfo() {
		// With no initializer the loop resumes at m_infoIndex. The index moves on only after a bar
		// is filled, so an element whose fetch was cut off is fetched again.
		for (; m_infoIndex < PvInSessionEles.Length; ++m_infoIndex) {
			int i = m_infoIndex;
			System.Nullable<OfficialPvpTeamdata> teamData = null;
			yield return OfficialPvMenuManager.GetMyTeamData((OfficialPvpTeamdata? team) => { teamData = team; }, PvInSessionEles[i]);

			// The state depends on the element and on whether the player has team data for it.
			OfficialPvMenuManager.OfficialPvState state = OfficialPvMenuManager.GetOfficialPvState(PvInSessionEles[i], teamData.HasValue);

			barList[i].GetComponent<OfficialPvInSessionBar>().SetInfo(gameObject, SELECT_METHOD_NAME, PvInSessionEles[i], teamData, state);
		}
	}

	/// <summary>
	/// Unity stops coroutines when the object is deactivated, such as while a child window is open.
	/// This restarts filling if some bars were still left.
	/// </summary>
	void OnEnable() {
		if (m_barsBuilt && m_infoIndex < PvInSessionEles.Length) {
			StartCoroutine(FillInfo());
		}
	}

	private void SelectExec(OfficialPvInSessionBar bar) {
		StartCoroutine(selectExec(bar));
	}

	/// <summary>
	/// Checks run in order. Qualifying with a team opens the preliminary menu. FinalSelection
	/// branches on tournament type and team. End opens the end menu. Otherwise, no team or the
	/// Entry state opens the general menu. Any other state with a team opens nothing.
	/// </summary>
	private IEnumerator selectExec(OfficialPvInSessionBar bar) {
		OfficialPvElement ele = null;
		OfficialPvpTeamdata? teamData = null;
		OfficialPvMenuManager.OfficialPvState state = OfficialPvMenuManager.OfficialPvState.Non;
		bar.GetInfo((OfficialPvElement in_ele, OfficialPvpTeamdata? in_team, OfficialPvMenuManager.OfficialPvState in_state) => {
			ele = in_ele;
			teamData = in_team;
			state = in_state;
		});

		if(teamData.HasValue && state == OfficialPvMenuManager.OfficialPvState.Qualifying)
		{
			this.gameObject.SetActive(false);
			OfficialPvPreliminaryMenuWindow.Create(
				(GameConstants.WindowResult res) => { if(res == GameConstants.WindowResult.QUIT) this.gameObject.SetActive(true); else Destroy(this.gameObject); },
				(OfficialPvpTeamdata)teamData,
				ele
			);
		}
		else if(state == OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			CommonUtilBase.CreateConnectDialog();
			if(ele.tournament_type == OfficialPvElement.TournamentType.Pvp ||
				ele.tournament_type == OfficialPvElement.TournamentType.Gvg)
			{
				int rank = 0;
				yield return OfficialPvMenuManager.GetMyTeamRank((int r) => rank = r, teamData, false, ele);
				CommonUtilBase.DeleteConnectDialog();
				this.gameObject.SetActive(false);
				// Only ranks 1 to 50 get the final-selection menu. Any other rank opens the
				// watching menu, including 0, the starting value kept when the callback never sets
				// it.
				if(rank > 0 && rank <= 50)
				{
					OfficialPvFinalSelectionMenuWindow.WindowCreate(
						(GameConstants.WindowResult res) => { if(res == GameConstants.WindowResult.QUIT) this.gameObject.SetActive(true); else Destroy(this.gameObject); },
						(OfficialPvpTeamdata)teamData,
						ele
					);
				}
				else
				{
					OfficialPvWatchingMenuWindow.Create(
						(GameConstants.WindowResult res) => { if(res == GameConstants.WindowResult.QUIT) this.gameObject.SetActive(true); else Destroy(this.gameObject); },
						ele,
						GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(ele.finalselection_rule_no),
						teamData
					);
				}
			}
			else if(teamData.HasValue)
			{
				System.Nullable<TournamentData> tournamentData = null;
				// A round_no of 0 or less counts as no next battle, which leads to the watching
				// menu instead of the tournament menu.
				yield return CommonApi.OTPvPGetNextBattleInfo((TournamentData arg1) => {
					if(arg1.round_no > 0)
					{
						tournamentData = arg1;
					}
					else
					{
						tournamentData = null;
					}
				}, ele.tournament_no, ((OfficialPvpTeamdata)teamData).team_no);
				CommonUtilBase.DeleteConnectDialog();
				this.gameObject.SetActive(false);

				if(tournamentData.HasValue)
				{
					OfficialPvTournamentMenuWindow.Create(
						(GameConstants.WindowResult res) => { if(res == GameConstants.WindowResult.QUIT) this.gameObject.SetActive(true); else Destroy(this.gameObject); },
						(OfficialPvpTeamdata)teamData,
						ele,
						(TournamentData)tournamentData
					);
				}
				else
				{
					OfficialPvWatchingMenuWindow.Create(
						(GameConstants.WindowResult res) => { if(res == GameConstants.WindowResult.QUIT) this.gameObject.SetActive(true); else Destroy(this.gameObject); },
						ele,
						GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(ele.finalselection_rule_no),
						teamData
					);
				}
			}
			else
			{
				// With no team there is nothing to request, so the dialog opened above is closed
				// right away before the watching menu opens.
				CommonUtilBase.DeleteConnectDialog();
				this.gameObject.SetActive(false);
				OfficialPvWatchingMenuWindow.Create(
					(GameConstants.WindowResult res) => { if(res == GameConstants.WindowResult.QUIT) this.gameObject.SetActive(true); else Destroy(this.gameObject); },
					ele,
					GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(ele.finalselection_rule_no),
					teamData
				);
			}
		}
		else if(state == OfficialPvMenuManager.OfficialPvState.End)
		{
            this.gameObject.SetActive(false);
            OfficialPvEndMenuWindow.Create(
				(GameConstants.WindowResult res) => { if(res == GameConstants.WindowResult.QUIT) this.gameObject.SetActive(true); else Destroy(this.gameObject); },
				ele
			);
		}
		else if(!teamData.HasValue || state == OfficialPvMenuManager.OfficialPvState.Entry)
		{
			this.gameObject.SetActive(false);
			// The team comes first here, and the callback comes last, unlike the other windows.
			OfficialPvMenu.Create(teamData, ele, (GameConstants.WindowResult res) => {
				if(res == GameConstants.WindowResult.QUIT)
				{
					this.gameObject.SetActive(true);
				}
				else
				{
					Destroy(this.gameObject);
				}
			});
		}

		yield break;
	}

    /* ------------------------------------
     *       UiPanelControl methods
     * ------------------------------------*/
	public override void OnChildClick(GameObject component) {
        // Dispatch goes by GameObject name, so these strings must match the names in the prefab.
        string name = component.name;
        if (name == "CommonButtonRed_CloseButton") {
            Destroy(gameObject);
        }
		else if(name == "PvInSessionHelpBook")
		{
			OnClickHelpBook();
		}
	}

	public override void OnBackKey() {
        // The back key is ignored while an overlay panel exists.
        if (OverlayUiPanelControl.isExist) {
			return;
		}
        Destroy(gameObject);
	}

    /// <summary>
    /// Runs whenever this window is destroyed, including when a child window reports a result other
    /// than QUIT.
    /// </summary>
    void OnDestroy() {
        OfficialPvMenuManager.Delete();
    }
    
	private void OnClickHelpBook()
	{
		if(m_helpBookElement==null)return;
		// Hidden while help is open and shown again whatever result comes back.
		gameObject.SetActive(false);
		HelpContentExec exec = HelpContentExec.Create((bool res) => {
			gameObject.SetActive(true);
		} , m_helpBookElement );
	}
	
	private void SetFocus()
	{
		// Focus moves horizontally through the bars in creation order, then to the close button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray() ,UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
	}
	
	public List<GameObject> GetFocusObjList()
	{
		var focusenbleList = new List<GameObject>();
		foreach(var bar in barList)
		{
			focusenbleList.Add(bar);
		}
		// The close label's parent object is the focus target, not the label itself.
		focusenbleList.Add(CloseButtonLabel.transform.parent.gameObject);
		return focusenbleList;
	}
}
