/*
 * Drives the guild board panel, which lists recommended recruiting guilds and opens the guild
 * search, recruit and detail windows. Awake fills the static labels and decides whether the help
 * button stays visible. The Start coroutine then shows a connect dialog and builds one bar per
 * recommended guild. It checks the player's guild rank to grey out recruiting, stores the
 * application state for later detail windows, and sets focus only after the bars exist. Each child
 * window hides this panel; its callback either destroys the panel on Close or reactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildBoardMenu : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel SearchButtonLabel;

    [SerializeField]
    private UILabel RecruitButtonLabel;

    [SerializeField]
    private UILabel CloseButtonLabel;

	[SerializeField]
	private GameObject RecruitButtonObj;

	[SerializeField]
	private UISlicedSprite RecruitButtonBack;

	[SerializeField]
	private GameObject m_helpBookButton;

	[SerializeField]
	private UILabel RightTitleLabel;

	[SerializeField]
	private UIDraggablePanel m_guildDraggblePanel;

	[SerializeField]
	private UIGrid m_grid;

    [SerializeField]
    private GameObject m_guildBar;

    private GuildListExec.ApplyInfo m_applyInfo;

	private List<GameObject> m_guildBarList;

	/// <summary>
	/// Grey (141 on each colour channel, fully opaque) applied to the recruit button's background
	/// and label when recruiting is not allowed.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(141, 141, 141, 255);

	private HelpBookElement m_helpBookElement;

    protected override void Awake()
    {
        base.Awake();
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_Menu_Title);
        SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_Menu_WhatGuild);
        RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_Menu_FellowRecruit);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_CloseButton);
		RightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.Guild_Menu_RecruitListTitle);
		// Created here so it exists before Start adds bars to it and before GetFocusObjList walks
		// it.
		m_guildBarList = new List<GameObject> ();
		SetHelpBookElement ();
    }

	private void SetHelpBookElement()
	{
		// The lookup returns a nullable struct, so the help element is only looked up when an
		// entry exists and is enabled; otherwise it stays null and the help button is hidden.
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find (UiWindowNameEnum.GuildBoardMenu);
		if (contentInviteElement != null) {
			if (contentInviteElement.Value.isEnable) {
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find (contentInviteElement.Value.help_book_id);
			}
		}
		if (m_helpBookElement == null) {
			m_helpBookButton.SetActive (false);
		}
	}

    IEnumerator Start()
    {
        // The dialog stays up across all three requests below and is removed at the end of Start.
        CommonUtilBase.CreateConnectDialog();

        // ギルドリスト作成
        yield return CreateRecommendGuildBar();

        // Runs after the bars are built, and SetFocus runs after both, so the focus list includes
        // every guild bar.
        yield return GuildBelongCheck();

        yield return CommonApi.GetGuildApplicationStart((bool in_enable, int in_guildNo, bool? in_lastResult) =>
        {
            m_applyInfo.enable = in_enable;
            m_applyInfo.guildNo = in_guildNo;
            m_applyInfo.last_result = in_lastResult;
        });

        SetFocus();
        CommonUtilBase.DeleteConnectDialog();
    }
    
    IEnumerator GuildBelongCheck()
    {
        // These defaults mean that if the callback never runs, the loop does nothing and leader_no
        // 0 disables the recruit button.
        int leader_no = 0;
        GuildMemberInfo[] memberInfoArray = new GuildMemberInfo[0];
        yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] member) => { leader_no = info.leader_no; memberInfoArray = member; }, 0, true);

        int chr_no = PlayerController.inst.fieldPlayer.playerNo;
        for (int i = 0; i < memberInfoArray.Length; ++i)
        {
            GuildMemberInfo member = memberInfoArray[i];
            if (member.charactor_no == chr_no)
            {
                // Only updated when the player appears in the member list; otherwise the flag
                // keeps whatever value it already had.
                GuildManager.permmisionFlag = member.permission_scout;
                break;
            }
        }

        //  ギルド加入check
        if (leader_no <= 0 || (PlayerController.inst.fieldPlayer.playerNo != leader_no && !GuildManager.permmisionFlag))
        {
            // Reached when there is no guild (leader_no <= 0) or the player is neither leader nor
            // allowed to scout. For example, leader 5, player 7 and flag false disables it.
            // Turning off the collider keeps clicks from reaching the button.
            RecruitButtonBack.color = OFF_BUTTON_COLOR;
            RecruitButtonLabel.color = OFF_BUTTON_COLOR;
            RecruitButtonObj.GetComponent<Collider>().enabled = false;
        }
    }

	IEnumerator CreateRecommendGuildBar()
	{
        yield return CommonApi.GuildListRecruitRecommended((GuildRecruitListRespons.GuildRecruitInfo[] in_guildInfo) => {
            for (int i = 0;i < in_guildInfo.Length; ++i)
            {
                CreateGuildBar(in_guildInfo[i]);
            }
        });
        // Laid out once, after the callback has added every bar.
        m_grid.Reposition();
	}

	private void CreateGuildBar(GuildRecruitListRespons.GuildRecruitInfo info)
	{
		// A null result skips the bar entirely, so it is neither listed nor focusable.
		GameObject obj = CommonApiBase.CreatePreUI(m_guildBar,m_grid.transform);
		if (obj != null) {
			GuildBar guildbar = obj.GetComponent<GuildBar> ();
			guildbar.SetInfo(
				(
					(GuildRecruitListRespons.GuildRecruitInfo arg)=>{
						SelectExec(arg);
					}
				),
				info);
			m_guildBarList.Add (obj);
			// Links the bar to the draggable panel so that dragging on a bar scrolls the list.
			UIDragPanelContents uIDragPanelContents = obj.AddComponent<UIDragPanelContents> ();
			uIDragPanelContents.draggablePanel = this.m_guildDraggblePanel;
		}
	}

	public void SelectExec(GuildRecruitListRespons.GuildRecruitInfo info)
	{
		// Hides the whole panel while the detail window is open, passing along the application
		// state fetched in Start.
		CommonUtilBase.SetActiveRecursively (this.gameObject, false);
		GuildDetailExec.Create ((GuildManager.Result res) => {
			if (res == GuildManager.Result.Close) {
				GameObject.DestroyImmediate (this.gameObject);
			}
			else {
				CommonUtilBase.SetActiveRecursively (this.gameObject, true);
				// Reactivating recursively turns the help button back on, so it is hidden again
				// when no help element exists.
				if (m_helpBookElement == null) {
					m_helpBookButton.SetActive (false);
				}
			}
		}, info, m_applyInfo);
	}

    public override void OnChildClick(GameObject component)
    {
        if (component != null)
        {
            // Dispatch depends on the child objects' names matching these strings exactly.
            if (component.name.Equals("SearchButton"))
            {
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);
                GuildAsyncRecruitExec.Create ((GuildManager.Result res) => {
					if (res == GuildManager.Result.Close) {
						UIManager.MainUIVisible = true;
						Object.DestroyImmediate(this.gameObject);
					}
					else {
						CommonUtilBase.SetActiveRecursively(this.gameObject, true);
						if (m_helpBookElement == null) {
							m_helpBookButton.SetActive (false);
						}
					}
				});
            }
			else if (component.name.Equals("CloseButton"))
			{
				// Restores the main UI before the panel removes itself.
				UIManager.MainUIVisible = true;
				Object.DestroyImmediate(this.gameObject);
			}
            else if (component.name.Equals("RecruitButton"))
            {
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);
                GuildListExec.Create ((GuildManager.Result res) => {
                    if (res == GuildManager.Result.Close) {
						UIManager.MainUIVisible = true;
						Object.DestroyImmediate(this.gameObject);
					}
					else {
                        CommonUtilBase.SetActiveRecursively(this.gameObject, true);
						if (m_helpBookElement == null) {
							m_helpBookButton.SetActive (false);
						}
					}
				});
            }
            else if (component.name.Equals("HelpDetailBtn"))
            {
                OnClickHelpBook ();
            }
        }
    }

    /// <summary>
    /// The back key behaves like the close button.
    /// </summary>
    public override void OnBackKey()
    {
		UIManager.MainUIVisible = true;
		Object.DestroyImmediate (this.gameObject);
    }

	private void OnClickHelpBook()
	{
		if (m_helpBookElement == null) { return; }
		// Only the root is toggled here, and it is restored whatever result the help window
		// reports.
		this.gameObject.SetActive(false);
		HelpContentExec helpContentExec = HelpContentExec.Create ((bool res) => {
			this.gameObject.SetActive(true);
		}, m_helpBookElement);
	}

    private void SetFocus()
    {
        List<GameObject> objList = GetFocusObjList();
        UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> listObj = new List<GameObject>();
        GameObject obj;
        // Focus order is search, recruit, close, then the guild bars in creation order; the search
        // and close buttons are found as their labels' parents.
        listObj.Add(SearchButtonLabel.transform.parent.gameObject);
        listObj.Add(RecruitButtonObj);
        listObj.Add(CloseButtonLabel.transform.parent.gameObject);

		foreach(GameObject guildBar in m_guildBarList)
		{
			obj = guildBar;
			listObj.Add(obj);
		}
        return listObj;
    }
}
