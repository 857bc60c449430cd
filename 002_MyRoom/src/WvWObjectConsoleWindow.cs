/*
 * Runs a window for one controllable WvW object, chosen by the id passed to Create, that lists the
 * object's menu actions as bars and lets the player spend crystals on them. On start it loads the
 * player's crystals, the object's menu info and the server time, and ranks the forces by score. It
 * then drops the defence and special-summon menus that the occupation time or the ranking rules
 * out, and builds one bar per remaining menu with the first bar selected. Selecting a bar sets the
 * crystal count range, the OK button state and the detail pane; pressing OK runs that menu's
 * server request behind any dialogs and then reloads everything. One flag blocks further clicks
 * and the back key while a click is being handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WvWオブジェクト管理コンソールのメインウィンドウ
/// </summary>
public class WvWObjectConsoleWindow : UiPanelControl
{
	//テキスト
	[SerializeField] private UILabel m_LeftTitleLabel;
	[SerializeField] private UILabel m_RightTitleLabel;
	[SerializeField] private UILabel m_OKButtonLabel;
	[SerializeField] private UILabel m_BackButtonLabel;
	[SerializeField] private UILabel m_HaveCristalNameLabel;
	/// <summary>
	/// Shows the crystal count loaded in LoadPacket, followed by the COUNT string.
	/// </summary>
	[SerializeField] private UILabel m_HaveCristalNumLabel;

	//プレファブ
	[SerializeField] private ScrollBarPanel_lambda m_SkillBarScrollPanel;
	[SerializeField] private ItemDescPanel m_DescPanel;
	/// <summary>
	/// Crystal amount the player will send; SelectBar_Set resets it to 1 and sets its range, and
	/// the OK handlers read NowCnt.
	/// </summary>
	[SerializeField] private CountInput m_CristalCountInput;
	[SerializeField] private UISprite m_BarIconSprite;
	[SerializeField] private UISprite m_BarIconWaku;
	[SerializeField] private UILabel m_BarNameLabel;
	[SerializeField] private UILabel m_BarPriceLabel;
	/// <summary>
	/// OKButton_SetEnable tints this sprite and the OK label and switches the collider below, so a
	/// disabled OK button takes no clicks.
	/// </summary>
	[SerializeField] private UISprite m_OKButtonSprite;
	[SerializeField] private BoxCollider m_OKButtonCol;

	/// <summary>
	/// Hidden in Awake when no help book is set up for this window.
	/// </summary>
	[SerializeField] private GameObject m_helpBookButton;

	/// <summary>
	/// Bars in display order, matching m_MenuList by index; they form the first entries of the
	/// focus list.
	/// </summary>
	private List<WvWObjectConsoleBar> m_SkillBarList;
	/// <summary>
	/// Currently highlighted bar; the OK handlers read its Data and NameLabel, and each refresh
	/// sets it by selecting bar 0.
	/// </summary>
	private WvWObjectConsoleBar m_SelectSkillBar;
	/// <summary>
	/// Name given to every bar so that OnClickTask can tell a bar click from a button click.
	/// </summary>
	private readonly string SKILL_BAR_NAME = "SkillBar";
	/// <summary>
	/// Object id given to Create and used to look up the menu rows.
	/// </summary>
	private int m_Id;
	/// <summary>
	/// Menu rows shown as bars, after the occupation-time and special-summon filters have removed
	/// some of them.
	/// </summary>
	private List<WvWControlObjectMenuElement> m_MenuList;
	private WvWObjectMenuInfoGetResponsePacket m_ObjectMenuInfo;
	/// <summary>
	/// Crystals the player holds, taken from the character status response.
	/// </summary>
	private int m_MyCristal;
	/// <summary>
	/// Server time from the last load; each elapsed-minute check compares it with a time in
	/// m_ObjectMenuInfo.
	/// </summary>
	private DateTime m_NowTime;
	/// <summary>
	/// Set while OnClickTask runs, so OnChildClick and OnBackKey ignore input until it finishes.
	/// </summary>
	private	bool m_IsClickDisable;

	/// <summary>
	/// Needs a selected bar; it throws while m_SelectSkillBar is still null.
	/// </summary>
	protected WvWControlObjectMenuElement GetSelectSkillBarData()
	{
		return m_SelectSkillBar.Data;
	}

	protected int GetInputCrystalCount()
	{
		return m_CristalCountInput.NowCnt;
	}

	/// <summary>
	/// Focus controller built by SetFocusObjList; CheckFocusMove changes its selected object.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Pairs a force's score info with the rank LoadPacket computed for it.
	/// </summary>
	private class ScoreInfo
	{
		public WvWForceInfo score;
		public int rank;

		public ScoreInfo(WvWForceInfo score, int rank)
		{
			this.score = score;
			this.rank = rank;
		}
	}

	/// <summary>
	/// Refilled on every load; SpecialSummonMenuEnableCheck reads it to find the top score and the
	/// player's own force.
	/// </summary>
	private List<ScoreInfo> m_ScoreInfoList;

	/// <summary>
	/// Help book for this window, or null when none is enabled; with null the help button is hidden
	/// and OnClickHelpBook does nothing.
	/// </summary>
	HelpBookElement m_helpBookElement;

	/// <summary>
	/// Write-only, so a subclass can set the object id before Start loads the menu.
	/// </summary>
	protected int Id
	{
		set { m_Id = value; }
	}


	/// <summary>
	/// Instantiates the window prefab under the UI root and stores the id; Start runs after this
	/// assignment, so the first load sees the id.
	/// </summary>
	public static WvWObjectConsoleWindow Create(int id)
	{
		var prefab = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, UIPrefabPath.WVW_OBJECT_CONSOLE_WINDOW);
		var ret = prefab.GetComponent<WvWObjectConsoleWindow>();
		ret.m_Id = id;
		return ret;
	}

	protected override void Awake()
	{
		base.Awake();

		// The lists are created here, before Start, because UpdateInfomation clears them and
		// LoadPacket fills the score list.
		m_SkillBarList = new List<WvWObjectConsoleBar>();
		m_ScoreInfoList = new List<ScoreInfo>();

		SetHelpBookElement();
	}

	private void SetHelpBookElement()
	{
		// Looks up this window's content-invite entry; the help book is loaded only when the entry
		// exists and is enabled.
		var contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.WvWObjectConsoleWindow);
		if (contentInviteElement != null)
		{
			var contentInvite = contentInviteElement.Value;
			if (contentInvite.isEnable)
			{
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInvite.help_book_id);
			}
		}

		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	private void Delete()
	{
		// Clears invalidGamePlay and shows the main UI again before the window destroys itself;
		// the back button, the back key and a successful pass, transport or move all leave through
		// here.
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
		Destroy(gameObject);
	}

	private IEnumerator Start()
	{
		// Data is loaded and the bars are built first; the labels and button components are set
		// only after that, so the buttons get their UiComponentControl after the first load.
		yield return UpdateInfomation();
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.SKILL_BAR_TITLE);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.SKILL_DESC_TITLE);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.OK);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
		m_HaveCristalNameLabel.text = StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.LEFT_CRISYAL_COUNT) + "?";

		// The back and OK components sit on each label's parent object, which is the object
		// OnClickTask compares the clicked component against.
		UiComponentControl backButton = m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>();
		backButton.panelControll = this;

		UiComponentControl okButton = m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>();
		okButton.panelControll = this;

		UiComponentControl helpBookButton = m_helpBookButton.AddComponent<UiComponentControl>();
		helpBookButton.panelControll = this;
	}

	/// <summary>
	/// 表示情報を更新する
	/// </summary>
	private IEnumerator UpdateInfomation()
	{
		//メニューリストの取得
		m_SkillBarScrollPanel.AllBarDestroy();
		// Old bars are destroyed and the list emptied before rebuilding, so a refresh after an
		// action shows no stale rows.
		m_SkillBarList.Clear();
		// The menu list is copied from the table's rows on every refresh. The two filters below
		// remove entries from the copy, so a refetch restores anything an earlier pass removed.
		m_MenuList = new List<WvWControlObjectMenuElement>(GlobalResources.GLOBAL_RESOURCES.wvwControlObjectMenuData.findMenuList(m_Id));

		// The filters below need the server time, the object info and the ranks that LoadPacket
		// fills in.
		yield return LoadPacket();

		// Defence menus are filtered first, then special summons; both remove rows from
		// m_MenuList, whose final count sets how many bars are created.
		DefMdefMenuEnableCheck();

		SpecialSummonMenuEnableCheck();

		m_SkillBarScrollPanel.ScrollReset(false);

		// The callback fills each bar from m_MenuList at the same index; the third SetParameter
		// value depends on the kind of menu.
		m_SkillBarScrollPanel.CreateAndSetBar<WvWObjectConsoleBar>((bar, idx) =>
		{
			bar.name = SKILL_BAR_NAME;
			
			int sendCrystalCount_AddMHP;
			// The first bar is selected at once, so after each refresh the selection returns to
			// the top row; if that row is the max-HP menu it gets the current add_max tier instead
			// of the crystal count.
			if (idx == 0)
			{
				if (m_MenuList[idx].isAddMHPMenu)
				{
					sendCrystalCount_AddMHP = GetSendCristalCount_AddMHP(m_MenuList[idx]);
					bar.SetParameter(m_MenuList[idx], m_ObjectMenuInfo, sendCrystalCount_AddMHP);
				}
				else
				{
					bar.SetParameter(m_MenuList[idx], m_ObjectMenuInfo, m_MyCristal);
				}
				SelectBar_Set(bar);
			}
			else
			{
				// Whole minutes since charge_time, which a charge menu receives; for example 95.6
				// elapsed minutes becomes 95.
				var span = m_NowTime - m_ObjectMenuInfo.info.charge_time;
				
				if (m_MenuList[idx].isChargeMenu)
				{
					bar.SetParameter(m_MenuList[idx], m_ObjectMenuInfo, (int) span.TotalMinutes);
				}
				else
				{
					bar.SetParameter(m_MenuList[idx], m_ObjectMenuInfo, m_MyCristal);
				}
			}
		}, (list) =>
		{
			// Completion callback that stores the created bars, which SetFocusObjList then walks.
			m_SkillBarList = list;
		}, m_MenuList.Count, WvWObjectConsoleBar.ResPath, this);
		
		// The focus list is rebuilt on each refresh because the bar objects are new.
		SetFocusObjList();
	}

	/// <summary>
	/// Virtual so a subclass can replace the loading; the filters and bars read m_MyCristal,
	/// m_ObjectMenuInfo, m_NowTime and m_ScoreInfoList, so a replacement has to fill them.
	/// </summary>
	protected virtual IEnumerator LoadPacket()
	{
		// A connect dialog covers the three requests below and is removed at the end of this
		// method.
		CommonUtilBase.CreateConnectDialog();

		ChrStatResponsePacket chrResPacket = null;
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj => { chrResPacket = obj; }, new ChrStatRequestPacket());
		// inHaveMoney is the crystal count used for every MaxCnt cap and every cost check in this
		// window.
		m_MyCristal = chrResPacket.inHaveMoney;

		yield return CommonApi.WvWObjectMenuInfoGetStart((arg1 => { m_ObjectMenuInfo = arg1; }));

		// All later elapsed-minute checks use this server time, not the device clock.
		yield return CommonApi.GetServerTime((arg1 => { m_NowTime = arg1; }));

		//勢力ごとの順位を求める
		m_ScoreInfoList.Clear();
		var forceInfos = m_ObjectMenuInfo.info.force_infoS;
		// Rank is 1 plus the number of other forces with a strictly higher total score, so ties
		// share a rank: scores 500, 500 and 300 give ranks 1, 1 and 3. An entry with the same
		// force_no counts as the same force and is skipped.
		for (int i = 0; i < forceInfos.Length; i++)
		{
			int rank = 1;
			for (int j = 0; j < forceInfos.Length; j++)
			{
				if (forceInfos[i].force_no == forceInfos[j].force_no)
				{
					continue;
				}

				if (forceInfos[i].total_score < forceInfos[j].total_score)
				{
					rank++;
				}
			}

			m_ScoreInfoList.Add(new ScoreInfo(forceInfos[i], rank));
		}

		m_HaveCristalNumLabel.text = m_MyCristal + StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.COUNT);

		CommonUtilBase.DeleteConnectDialog();
	}

	private void SpecialSummonMenuEnableCheck()
	{
		// Finds the top force's score and the player's own rank and score by matching the player's
		// team type against force_no.
		var topScore = 0;
		var myScore = 0;
		int myRank = 0;
		foreach (var score in m_ScoreInfoList)
		{
			if (score.rank == 1)
			{
				topScore = score.score.total_score;
			}

			if ((int) PlayerController.inst.fieldPlayer.teamType == score.score.force_no)
			{
				myRank = score.rank;
				myScore = score.score.total_score;
			}
		}

		// Clamping to 1 keeps the ratio below from dividing by zero when the player's force has no
		// score.
		if (myScore <= 0)
		{
			myScore = 1;
		}

		var tmpMenuList = new List<WvWControlObjectMenuElement>();

		bool isEnable = false;

		// Ratio of the top score to the player's score: a top score of 300 against 200 gives 1.5,
		// which passes rule 3, while 500 against 200 gives 2.5, which fails it.
		float per = (float) topScore / (float) myScore;

		// Only special-summon menus are tested here; every other menu stays in the list.
		foreach (var data in m_MenuList)
		{
			if (!data.isSpSummonLv1Menu && !data.isSpSummonLv2Menu && !data.isSpSummonLv3Menu)
			{
				continue;
			}

			// summon_rule chooses the test: 0 keeps the menu, 1 needs the player's rank to equal
			// summon_rule_option, 2 needs rank 1 or lower, and 3 needs the score ratio to be under
			// 2.
			if (data.summon_rule == 0)
			{
				isEnable = true;
			}

			if (data.summon_rule == 1)
			{
				isEnable = false;
				if (data.summon_rule_option == myRank)
				{
					isEnable = true;
				}
			}

			if (data.summon_rule == 2)
			{
				isEnable = false;
				if (myRank <= 1)
				{
					isEnable = true;
				}
			}

			if (data.summon_rule == 3)
			{
				isEnable = false;
				if (per < 2f)
				{
					isEnable = true;
				}
			}

			// Rejected menus are collected and removed after the loop, because removing them
			// inside the foreach would break the enumerator.
			if (!isEnable)
			{
				tmpMenuList.Add(data);
			}
		}

		foreach (var data in tmpMenuList)
		{
			m_MenuList.Remove(data);
		}
	}

	private void DefMdefMenuEnableCheck()
	{
		// Without object info no menu is removed.
		if (m_ObjectMenuInfo != null)
		{
			// Minutes the object has been occupied; a defence menu is removed once this reaches
			// its add_defmdef_occupy_time, for example 45 minutes against a threshold of 30.
			var span = m_NowTime - m_ObjectMenuInfo.info.occupy_start_time;
			var i = m_MenuList.Count - 1;
			// Walks backwards so that RemoveAt does not shift the rows still to be visited.
			while (i >= 0)
			{
				if (m_MenuList[i].isAddDefMdefLv1Menu)
				{
					if (span.TotalMinutes >= m_MenuList[i].add_defmdef_occupy_time)
					{
						m_MenuList.RemoveAt(i);
					}
				}
				else if (m_MenuList[i].isAddDefMdefLv2Menu)
				{
					if (span.TotalMinutes >= m_MenuList[i].add_defmdef_occupy_time)
					{
						m_MenuList.RemoveAt(i);
					}
				}
				else if (m_MenuList[i].isAddDefMdefLv3Menu)
				{
					if (span.TotalMinutes >= m_MenuList[i].add_defmdef_occupy_time)
					{
						m_MenuList.RemoveAt(i);
					}
				}

				i--;
			}
		}
	}

	/// <summary>
	/// Returns the add_max of the last add_info entry whose occupy_time has been reached and whose
	/// add_max is positive, or 0 when no entry qualifies or either input is missing.
	/// </summary>
	private int GetSendCristalCount_AddMHP(WvWControlObjectMenuElement data)
	{
		if (m_ObjectMenuInfo != null && data != null)
		{
			var span = m_NowTime - m_ObjectMenuInfo.info.occupy_start_time;
			var i = data.add_info.Length - 1;

			// Example: entries with occupy_time 0 and 60 and add_max 100 and 200; after 90 minutes
			// the scan stops at the second entry and returns 200, and after 30 minutes it passes
			// it and returns 100.
			while (i >= 0)
			{
				if (span.TotalMinutes >= data.add_info[i].occupy_time)
				{
					if (data.add_info[i].add_max > 0)
					{
						return data.add_info[i].add_max;
					}
				}

				i--;
			}
		}

		return 0;
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks made while a task is running are dropped, not queued.
		if (!m_IsClickDisable)
		{
			StartCoroutine(OnClickTask(component));
		}
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Cleared at the end of this coroutine, after any refresh has finished.
		m_IsClickDisable = true;
		bool isUpdate = false;

		// A bar click only changes the selection and the focus; it does not start a refresh.
		if (component.name == SKILL_BAR_NAME)
		{
			WvWObjectConsoleBar bar = component.GetComponent<WvWObjectConsoleBar>();
			if (bar != null)
			{
				SelectBar_Set(bar);
				CheckFocusMove();
			}
		}
		else if (component == m_BackButtonLabel.transform.parent.gameObject)
		{
			Delete();
		}
		else if (component == m_helpBookButton)
		{
			OnClickHelpBook();
		}
		else if (component == m_OKButtonLabel.transform.parent.gameObject)
		{
			// Every OK press reloads the data at the end, whatever the menu did and even when its
			// dialog was cancelled.
			isUpdate = true;

			// Data.type is cast to the menu enum; each case may yield on dialogs and server calls,
			// and a type not listed does nothing.
			var type = (WvWControlObjectMenuElement.CONTROL_MENU_TYPE) m_SelectSkillBar.Data.type;
			switch (type)
			{
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.HEAL://HP回復
				{
					//確認ダイアログ
					var confirmResult = false;
					// The window is moved 5000 units to the right while the confirm dialog is open
					// and put back afterwards.
					var basePosition = transform.localPosition;
					var hidePosition = basePosition;
					hidePosition.x += 5000f;
					transform.localPosition = hidePosition;
					// HEAL goes through the virtual factory, so a subclass can supply its own
					// dialog; the other confirm cases call Create directly.
					var confirm = CreateWvWObjectConsoleConfirmWindow((result) => { confirmResult = result; });
					// Destroyed Unity objects compare equal to null, so this loop waits until the
					// dialog has closed.
					while (confirm != null)
					{
						yield return null;
					}

					transform.localPosition = basePosition;

					// Only a confirmed dialog sends the request, with the selected object id and
					// the chosen crystal count.
					if (confirmResult)
					{
						ServerApiResult res = ServerApiResult.None;
						yield return CommonApi.WvWObjectHealStart(arg1 => res = arg1
							, m_SelectSkillBar.Data.object_control_id
							, m_CristalCountInput.NowCnt);
						// Each listed result code shows its own message; any other code shows the
						// generic system message.
						switch (res)
						{
							case ServerApiResult.GAMEAPIRESULT_OK:
							{
								//成功時のダイアログ
								yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
									m_SelectSkillBar.NameLabel.text,
									string.Format(StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.ACTION_SUCCESS_MSG),
										m_SelectSkillBar.NameLabel.text)
									, true);
							}
								break;
							case ServerApiResult.GAMEAPIRESULT_WVW_HEAL_ALREADY_MAX:
							{
								yield return CommonApiBase.MessageBoxStart(
									StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.HP_FULL_MSG), true);
							}
								break;
							default:
							{
								yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
							}
								break;
						}
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_MHP://移設増強
				{
					//確認ダイアログ
					var confirmResult = false;
					var basePosition = transform.localPosition;
					var hidePosition = basePosition;
					hidePosition.x += 5000f;
					transform.localPosition = hidePosition;
					// Same confirm flow as HEAL; the results add messages for the status limit and
					// for a full stock.
					var confirm = WvWObjectConsoleConfirmWindow.Create((result) => { confirmResult = result; },
						m_SelectSkillBar.Data, m_CristalCountInput.NowCnt);
					while (confirm != null)
					{
						yield return null;
					}

					transform.localPosition = basePosition;

					if (confirmResult)
					{
						ServerApiResult res = ServerApiResult.None;
						yield return CommonApi.WvWObjectAddMhpStart(arg1 => res = arg1
							, m_SelectSkillBar.Data.object_control_id
							, m_CristalCountInput.NowCnt);
						switch (res)
						{
							case ServerApiResult.GAMEAPIRESULT_OK:
							{
								//成功時のダイアログ
								yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
									m_SelectSkillBar.NameLabel.text,
									string.Format(StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.ACTION_SUCCESS_MSG),
										m_SelectSkillBar.NameLabel.text)
									, true);
							}
								break;
							case ServerApiResult.GAMEAPIRESULT_WVW_STATUS_ADD_MAX:
							{
								yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
									m_SelectSkillBar.NameLabel.text,
									StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.LIMIT_OVER_MSG), true);
							}
								break;
							case ServerApiResult.GAMEAPIRESULT_WVW_SUMMON_ALREADY_MAX:
							{
								yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
									m_SelectSkillBar.NameLabel.text,
									StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.STOCK_FULL_MSG), true);
							}
								break;
							default:
							{
								yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
							}
								break;
						}
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CHARGE://蓄積
				{
					WvWChargeResponsePacket res = null;
					// Charge has no confirm dialog and sends no crystal count; on success the
					// message includes the crystals gained.
					yield return CommonApi.WvWChargeStart((arg1 => { res = arg1; }), m_SelectSkillBar.Data.object_control_id);

					if (res.result == ServerApiResult.GAMEAPIRESULT_OK)
					{
						yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
							m_SelectSkillBar.NameLabel.text,
							string.Format(StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.CHARGE_SUCCESS_MSG),
								m_SelectSkillBar.NameLabel.text,
								res.get_crystal + StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.COUNT))
							, true);
					}
					else
					{
						yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1://防守行動
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2:
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3:
				{
					//確認ダイアログ
					var confirmResult = false;
					var basePosition = transform.localPosition;
					var hidePosition = basePosition;
					hidePosition.x += 5000f;
					transform.localPosition = hidePosition;
					var confirm = WvWObjectConsoleConfirmWindow.Create((result) => { confirmResult = result; },
						m_SelectSkillBar.Data, m_CristalCountInput.NowCnt);
					while (confirm != null)
					{
						yield return null;
					}

					transform.localPosition = basePosition;

					if (confirmResult)
					{
						ServerApiResult res = ServerApiResult.None;
						// The selected row's level flag chooses which of the three endpoints gets
						// the request; if no flag is set, res stays None and the generic message
						// is shown.
						if (m_SelectSkillBar.Data.isAddDefMdefLv1Menu)
						{
							yield return CommonApi.WvWObjectAddDefMdefLv1Start((arg1 => { res = arg1; })
								, m_SelectSkillBar.Data.object_control_id
								, m_CristalCountInput.NowCnt);
						}
						else if (m_SelectSkillBar.Data.isAddDefMdefLv2Menu)
						{
							yield return CommonApi.WvWObjectAddDefMdefLv2Start((arg1 => { res = arg1; })
								, m_SelectSkillBar.Data.object_control_id
								, m_CristalCountInput.NowCnt);
						}
						else if (m_SelectSkillBar.Data.isAddDefMdefLv3Menu)
						{
							yield return CommonApi.WvWObjectAddDefMdefLv3Start((arg1 => { res = arg1; })
								, m_SelectSkillBar.Data.object_control_id
								, m_CristalCountInput.NowCnt);
						}

						switch (res)
						{
							case ServerApiResult.GAMEAPIRESULT_OK:
							{
								//成功時のダイアログ
								yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
									m_SelectSkillBar.NameLabel.text,
									string.Format(StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.ACTION_SUCCESS_MSG),
										m_SelectSkillBar.NameLabel.text)
									, true);
							}
								break;
							case ServerApiResult.GAMEAPIRESULT_WVW_STATUS_ADD_MAX:
							{
								yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
									m_SelectSkillBar.NameLabel.text,
									StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.LIMIT_OVER_MSG), true);
							}
								break;
							case ServerApiResult.GAMEAPIRESULT_WVW_SUMMON_ALREADY_MAX:
							{
								yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
									m_SelectSkillBar.NameLabel.text,
									StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.STOCK_FULL_MSG), true);
							}
								break;
							default:
							{
								yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
							}
								break;
						}
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.PASS://通過
				{
					ServerApiResult res = ServerApiResult.None;
					// Pass needs no dialog or crystals; on success the window closes through
					// Delete.
					yield return CommonApi.WvWPassFieldStart(arg1 => res = arg1);
					switch (res)
					{
						case ServerApiResult.GAMEAPIRESULT_OK:
						{
							Delete();
						}
							break;
						default:
						{
							yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
						}
							break;
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.MOVE://移動
				{
					// transElem stays null unless the transport window reports a destination, and
					// null ends this case.
					WvWTransportElement transElem = null;
					var basePosition = transform.localPosition;
					var hidePosition = basePosition;
					hidePosition.x += 5000f;
					transform.localPosition = hidePosition;
					var transportDialog = WvWObjectConsoleTransportWindow.Create((elem) => { transElem = elem; });
					while (transportDialog != null)
					{
						yield return null;
					}

					transform.localPosition = basePosition;

					if (transElem != null)
					{
						var field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(transElem.trans_field);

						var yesNoAnswer = false;
						var yesOrNoWindow = YesNoWindowWithFrame.Create((answer) => { yesNoAnswer = answer; });

						// The confirm text shows the destination field's name and the crystal
						// cost.
						yesOrNoWindow.SetMsgLabel(
							StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.MOVE_MSG_CONFIRM),
							string.Format(StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.DEST_NAME), field.field_jname),
							StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.BUY_CRYSTAL_COUNT) + transElem.cost +
							StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.COUNT), string.Empty);

						// When the cost is more than the crystals held, only the button labels
						// change; the player can still send the request.
						if (transElem.cost > m_MyCristal)
						{
							yesOrNoWindow.SetButtonLabel(
								StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.MOVE),
								StringTable.GetStringTable(StringTable.TableData.WVW_CONFIRM_MSG_RETURN));
						}

						yesOrNoWindow.SetModal();

						while (yesOrNoWindow != null)
						{
							yield return null;
						}

						if (yesNoAnswer)
						{
							ServerApiResult res = ServerApiResult.None;
							yield return CommonApi.WvWTransportFieldStart(result => res = result, transElem.trans_field);

							switch (res)
							{
								case ServerApiResult.GAMEAPIRESULT_OK:
								{
									Delete();
								}
									break;
								default:
								{
									// A failed transport is reported as a crystal shortage when
									// the cost is more than the crystals loaded before the click.
									if (transElem.cost > m_MyCristal)
									{
										yield return CommonApiBase.MessageBoxStart(
											StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.NOT_ENOUGH_CRYSTAL_MSG), true);
									}
									else
									{
										yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
									}
								}
									break;
							}
						}
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1://召喚
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2:
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3:
				{
					//確認ダイアログ
					var confirmResult = false;
					var basePosition = transform.localPosition;
					var hidePosition = basePosition;
					hidePosition.x += 5000f;
					transform.localPosition = hidePosition;
					var confirm = WvWObjectConsoleConfirmWindow.Create((result) => { confirmResult = result; },
						m_SelectSkillBar.Data, m_CristalCountInput.NowCnt);
					while (confirm != null)
					{
						yield return null;
					}

					transform.localPosition = basePosition;

					if (confirmResult)
					{
						ServerApiResult res = ServerApiResult.None;
						// Chooses the summon endpoint by level flag in the same way as the defence
						// case.
						if (m_SelectSkillBar.Data.isSpSummonLv1Menu)
						{
							yield return CommonApi.WvWSpecialSummonLv1Start((arg1 => { res = arg1; })
								, m_SelectSkillBar.Data.object_control_id,
								m_CristalCountInput.NowCnt);
						}
						else if (m_SelectSkillBar.Data.isSpSummonLv2Menu)
						{
							yield return CommonApi.WvWSpecialSummonLv2Start((arg1 => { res = arg1; })
								, m_SelectSkillBar.Data.object_control_id,
								m_CristalCountInput.NowCnt);
						}
						else if (m_SelectSkillBar.Data.isSpSummonLv3Menu)
						{
							yield return CommonApi.WvWSpecialSummonLv3Start((arg1 => { res = arg1; })
								, m_SelectSkillBar.Data.object_control_id,
								m_CristalCountInput.NowCnt);
						}

						switch (res)
						{
							case ServerApiResult.GAMEAPIRESULT_OK:
							{
								//成功時のダイアログ
								yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
									m_SelectSkillBar.NameLabel.text,
									string.Format(StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.ACTION_SUCCESS_MSG),
										m_SelectSkillBar.NameLabel.text)
									, true);
							}
								break;
							case ServerApiResult.GAMEAPIRESULT_WVW_SUMMON_ALREADY_MAX:
							{
								yield return CommonApiBase.MessageBoxStart(new Action(() => { }),
									m_SelectSkillBar.NameLabel.text,
									StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.STOCK_FULL_MSG), true);
							}
								break;
							default:
							{
								yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
							}
								break;
						}
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.MOVE_LV1:
				{
					WvWMoveResponsePacket wvw_move_response = null;
					yield return CommonApi.WvWMoveStart(
						(response) => { wvw_move_response = response; }
						, m_SelectSkillBar.Data.WvWMoveId);

					switch (wvw_move_response.Result)
					{
						case ServerApiResult.GAMEAPIRESULT_OK:
						{
							// On success the player is placed at the returned position and turned
							// to the returned yaw, then the window closes.
							PlayerController.inst.transform.position = wvw_move_response.Position;
							PlayerController.inst.transform.eulerAngles =
								new Vector3(0, wvw_move_response.RotY, 0);
							Delete();
						}
							break;
						default:
						{
							yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
						}
							break;
					}
				}
					break;
				default:
					break;
			}
		}

		// The refresh rebuilds the bars and selects the first one again, so the earlier selection
		// is not kept.
		if (isUpdate)
		{
			yield return UpdateInfomation();
		}

		m_IsClickDisable = false;
	}

	public override void OnBackKey()
	{
		// Ignored while a click task runs, so the window cannot be closed during a server call.
		if (!m_IsClickDisable)
		{
			Delete();
		}
	}

	private void OnClickHelpBook()
	{
		if (m_helpBookElement == null)
		{
			return;
		}

		// The window is hidden while the help content is shown, and the callback makes it active
		// again whatever result it passes.
		gameObject.SetActive(false);

		HelpContentExec.Create((bool res) => 
		{
			gameObject.SetActive(true);
		}, m_helpBookElement);
	}

	/// <summary>
	/// バーを選択する
	/// </summary>
	/// <param name="bar"></param>
	private void SelectBar_Set(WvWObjectConsoleBar bar)
	{
		// Selecting the bar that is already selected does nothing, so the count input keeps its
		// value.
		if (m_SelectSkillBar != bar)
		{
			if (m_SelectSkillBar != null)
			{
				m_SelectSkillBar.ChangeNormalColor();
			}

			m_SelectSkillBar = bar;
			m_SelectSkillBar.ChangeSelectColor();
			WvWControlObjectMenuElement.CONTROL_MENU_TYPE type =
				(WvWControlObjectMenuElement.CONTROL_MENU_TYPE) m_SelectSkillBar.Data.type;

			var needHpCrystalCount = 0;
			var needAddMhpCrystalCount = 0;
			var needPower_1Count = 0;
			var needPower_2Count = 0;
			var needPower_3Count = 0;
			var needSummonCrystalCount_1Count = 0;
			var needSummonCrystalCount_2Count = 0;
			var needSummonCrystalCount_3Count = 0;

			// Each new selection resets the count to 1 before the range is set.
			m_CristalCountInput.NowCnt = 1;

			// Sets the OK label: pass and MOVE_LV1 use the move text, special summons the summon
			// text, and every other type the plain OK text.
			switch (type)
			{
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.PASS:
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.MOVE_LV1:
				{
					m_OKButtonLabel.text =
						StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.MOVE_MENU);
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1:
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2:
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3:
				{
					m_OKButtonLabel.text =
						StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.SUMMON_MENU);
				}
					break;
				default:
				{
					m_OKButtonLabel.text =
						StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.OK);
				}
					break;
			}

			// Sets the crystal range and the OK state per menu; a counted menu caps MaxCnt at the
			// smaller of the crystals held and the amount still needed, and disables OK when that
			// cap is 0 or less.
			switch (type)
			{
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.HEAL://HP回復
				{
					// Crystals needed equal the missing HP: mhp 1000, hp 940 and 20 crystals held
					// give MaxCnt 20, while full HP gives 0 and a disabled button.
					needHpCrystalCount = m_ObjectMenuInfo.info.mhp - m_ObjectMenuInfo.info.hp;
					m_CristalCountInput.gameObject.SetActive(true);
					m_CristalCountInput.MinCnt = 1;
					m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, needHpCrystalCount);
					if (m_CristalCountInput.MaxCnt > 0)
					{
						OKButton_SetEnable(true);
					}
					else
					{
						OKButton_SetEnable(false);
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_MHP://移設増強
				{
					m_CristalCountInput.gameObject.SetActive(true);
					m_CristalCountInput.MinCnt = 1;
					// Need is the current add_max tier minus the max HP already added; for example
					// a tier of 200 with 150 already added leaves 50.
					needAddMhpCrystalCount = GetSendCristalCount_AddMHP(m_SelectSkillBar.Data) - m_ObjectMenuInfo.info.add_mhp;
					m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, needAddMhpCrystalCount);
					if (m_CristalCountInput.MaxCnt > 0)
					{
						OKButton_SetEnable(true);
					}
					else
					{
						OKButton_SetEnable(false);
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CHARGE://力蓄積
				{
					m_CristalCountInput.gameObject.SetActive(false);
					var span = m_NowTime - m_ObjectMenuInfo.info.charge_time;
					// Minutes left until the next charge; OK is enabled only once this reaches 0
					// or less, so an interval of 60 after 45 minutes leaves 15 and keeps OK
					// disabled.
					int haveCristalCount = m_SelectSkillBar.Data.charge_interval - (int) span.TotalMinutes;
					if (haveCristalCount > 0)
					{
						OKButton_SetEnable(false);
					}
					else
					{
						OKButton_SetEnable(true);
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1://初級防守行動
				{
					// Need is this level's cost minus the stock already paid in; the level 2 and 3
					// cases below follow the same rule with their own stock.
					needPower_1Count = m_SelectSkillBar.Data.add_defmdef_need_cost - m_ObjectMenuInfo.info.lv1_add_defmdef_stock;
					m_CristalCountInput.gameObject.SetActive(true);
					m_CristalCountInput.MinCnt = 1;
					m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, needPower_1Count);
					if (m_CristalCountInput.MaxCnt > 0)
					{
						OKButton_SetEnable(true);
					}
					else
					{
						OKButton_SetEnable(false);
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2://中級防守行動
				{
					needPower_2Count = m_SelectSkillBar.Data.add_defmdef_need_cost - m_ObjectMenuInfo.info.lv2_add_defmdef_stock;
					m_CristalCountInput.gameObject.SetActive(true);
					m_CristalCountInput.MinCnt = 1;
					m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, needPower_2Count);
					if (m_CristalCountInput.MaxCnt > 0)
					{
						OKButton_SetEnable(true);
					}
					else
					{
						OKButton_SetEnable(false);
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3://上級防守行動
				{
					needPower_3Count = m_SelectSkillBar.Data.add_defmdef_need_cost - m_ObjectMenuInfo.info.lv3_add_defmdef_stock;
					m_CristalCountInput.gameObject.SetActive(true);
					m_CristalCountInput.MinCnt = 1;
					m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, needPower_3Count);
					if (m_CristalCountInput.MaxCnt > 0)
					{
						OKButton_SetEnable(true);
					}
					else
					{
						OKButton_SetEnable(false);
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.PASS://通行
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.MOVE://移動
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.MOVE_LV1:
				{
					// These menus take no crystal amount, so the input is hidden and OK is
					// enabled.
					m_CristalCountInput.gameObject.SetActive(false);
					OKButton_SetEnable(true);
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1:
				{
					// Need is this level's summon cost minus its crystal stock, capped in the same
					// way as the other counted menus.
					needSummonCrystalCount_1Count = m_SelectSkillBar.Data.summon_need_cost - m_ObjectMenuInfo.info.lv1_summon_crystal_stock;
					m_CristalCountInput.gameObject.SetActive(true);
					m_CristalCountInput.MinCnt = 1;
					m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, needSummonCrystalCount_1Count);
					if (m_CristalCountInput.MaxCnt > 0)
					{
						OKButton_SetEnable(true);
					}
					else
					{
						OKButton_SetEnable(false);
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2:
				{
					needSummonCrystalCount_2Count = m_SelectSkillBar.Data.summon_need_cost - m_ObjectMenuInfo.info.lv2_summon_crystal_stock;
					m_CristalCountInput.gameObject.SetActive(true);
					m_CristalCountInput.MinCnt = 1;
					m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, needSummonCrystalCount_2Count);
					if (m_CristalCountInput.MaxCnt > 0)
					{
						OKButton_SetEnable(true);
					}
					else
					{
						OKButton_SetEnable(false);
					}
				}
					break;
				case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3:
				{
					needSummonCrystalCount_3Count = m_SelectSkillBar.Data.summon_need_cost - m_ObjectMenuInfo.info.lv3_summon_crystal_stock;
					m_CristalCountInput.gameObject.SetActive(true);
					m_CristalCountInput.MinCnt = 1;
					m_CristalCountInput.MaxCnt = Mathf.Min(m_MyCristal, needSummonCrystalCount_3Count);
					if (m_CristalCountInput.MaxCnt > 0)
					{
						OKButton_SetEnable(true);
					}
					else
					{
						OKButton_SetEnable(false);
					}
				}
					break;
			}

			// The detail pane copies the bar's name and price texts and shows the menu's
			// description and icon.
			m_BarNameLabel.text = m_SelectSkillBar.NameLabel.text;
			m_BarPriceLabel.text = m_SelectSkillBar.PriceLabel.text;

			m_DescPanel.DescText = m_SelectSkillBar.Data.skill_explain;
			AtlasResources.inst.SetSkillSpriteAtlas(m_BarIconSprite, 
				m_SelectSkillBar.Data.icon_name);
		}
	}

	/// <summary>
	/// OKボタンを使えるようにするか設定する
	/// </summary>
	/// <param name="enable">使えるようにするか</param>
	private void OKButton_SetEnable(bool enable)
	{
		// Disabling turns the collider off so clicks stop, and greys the label and sprite to 121.
		if (enable)
		{
			m_OKButtonCol.enabled = true;
			m_OKButtonLabel.color = new Color32(255, 255, 255, 255);
			m_OKButtonSprite.color = new Color32(255, 255, 255, 255);
		}
		else
		{
			m_OKButtonCol.enabled = false;
			m_OKButtonLabel.color = new Color32(121, 121, 121, 255);
			m_OKButtonSprite.color = new Color32(121, 121, 121, 255);
		}
	}

	private void SetFocusObjList()
	{
		// Focus order is the bars, the back button, the description pane, the count input and then
		// OK.
		var objList = new List<GameObject>();
		foreach (var skillBar in m_SkillBarList)
		{
			objList.Add(skillBar.gameObject);
		}

		objList.Add(m_BackButtonLabel.transform.parent.gameObject);
		objList.AddRange(m_DescPanel.GetFocusObjList());
		objList.AddRange(m_CristalCountInput.GetFocusObjList());
		objList.Add(m_OKButtonLabel.transform.parent.gameObject);

		m_FocusCom =
			UIFocusableComponent.CreateAndSetFocus(objList.ToArray(),
				UIFocusableComponent.OperationMode.SELECT_CALLBACK, this.gameObject);
	}

	/// <summary>
	/// After a bar click, focus moves to the count input's up arrow when the input is shown and
	/// that arrow is enabled, or to OK when the input is hidden and OK is enabled; otherwise the
	/// focus stays where it was.
	/// </summary>
	private void CheckFocusMove()
	{
		if (m_CristalCountInput.gameObject.activeSelf)
		{
			if (m_CristalCountInput.isEnableUpArrow)
			{
				m_FocusCom.selectedObject = m_CristalCountInput.UpArrowObj;
			}
			else
			{
				return;
			}
		}
		else
		{
			if (!m_OKButtonCol.enabled)
			{
				return;
			}

			m_FocusCom.selectedObject = m_OKButtonCol.gameObject;
		}
	}

	/// <summary>
	/// Overridable hook for the HEAL confirm dialog; by default it passes the selected menu and the
	/// current count.
	/// </summary>
	protected virtual WvWObjectConsoleConfirmWindow CreateWvWObjectConsoleConfirmWindow(Action<bool> result)
	{
		return WvWObjectConsoleConfirmWindow.Create(result, m_SelectSkillBar.Data, m_CristalCountInput.NowCnt);
	}
}
