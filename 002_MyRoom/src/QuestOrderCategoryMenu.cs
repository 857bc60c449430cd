/*
 * Runs a quest board window in two modes, NPC and PC. A reload enters through InitStart or one of
 * the InitStartAfter methods, which all start InitInfo. InitInfo hides the window and calls
 * InfoUpdate. InfoUpdate fetches the player's quest and character data from the server, stops
 * accepted quests whose period has ended, and rebuilds the category lists. InitInfo then picks a
 * category and shows the window. Category clicks go through OnClickTask to SelectCategoryCore,
 * which remembers the last list and category and passes the list to QuestListMenu.instance. A
 * static instance, set in Awake and cleared in OnDestroy, lets OnQuestFinish record finished
 * quests, which WindowClose hands to the tutorial flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestOrderCategoryMenu : UiPanelControl
{
	[SerializeField]
	UILabel				m_titleLabel;
	[SerializeField]
	UILabel				m_closeBtnLabel;
	[SerializeField]
	UILabel				m_npcNoOrderLabel;
	[SerializeField]
	UILabel				m_npcInOrderLabel;
	[SerializeField]
	UILabel				m_npcMapQuestLabel;
	[SerializeField]
	UILabel				m_pcInOrderLabel;
	[SerializeField]
	UILabel				m_pcClearOrderLabel;
	[SerializeField]
	GameObject			m_npcObjectParent;
	[SerializeField]
	GameObject			m_pcObjectParent;
	[SerializeField]
	GameObject			m_npcMapQuestBtnObj;	// 重複発生範囲へ行くボタン
	[SerializeField]
	GameObject			m_helpBookButton;
	HelpBookElement		m_helpBookElement;

	/// <summary>
	/// Shop numbers that a quest must match in isEnableAcceptOrderQuest. Each InitInfo call
	/// replaces them, and the reload methods and Update pass this same array back so the same shops
	/// are queried again.
	/// </summary>
	int[]	m_shopNo = new int[1];
	public  int[]	ShopNo { get { return this.m_shopNo; } }

	[SerializeField]
	UIGrid				m_npcDispGrid;


	[SerializeField]
	GameObject	m_npcReportBtnObj;	// 報告するボタン
	[SerializeField]
	UILabel		m_npcReportBtnLabel;

	[SerializeField]
	GameObject	m_pcReportBtnObj;	// 報告するボタン
	[SerializeField]
	UILabel		m_pcReportBtnLabel;


	/// <summary>
	/// When set, InitInfo hides the main UI even in NPC mode.
	/// </summary>
	bool				m_protoDebug;
	public	bool ProtoDebug						{ set { this.m_protoDebug = value; } }
	//----------------------------------------------------
	ChrStatResponsePacket						m_chrStatus;
	public	ChrStatResponsePacket ChrStatus		{ get { return this.m_chrStatus; } set	{ this.m_chrStatus = value; } }
	/// <summary>
	/// Reads the stored status packet, so it is only usable after InfoUpdate has run its
	/// full-reload branch; before that m_chrStatus is null and the access throws.
	/// </summary>
	public	int DP								{ get { return this.m_chrStatus.inAdventurePoint; } }

	//----------------------------------------------------
	InventoryListResponsePacket.Bag[]			m_bag;
	public	InventoryListResponsePacket.Bag[]	Bag			{ get { return this.m_bag; } set	{ this.m_bag = value; } }

	//----------------------------------------------------
	InventoryListResponsePacket.Bag[]			m_garage;
	public	InventoryListResponsePacket.Bag[]	Garage		{ get { return this.m_garage; } set	{ this.m_garage = value; } }

	//----------------------------------------------------
	EquipListResponsePacket						m_EqInfo;
	public	EquipListResponsePacket				EqInfo		{ get { return this.m_EqInfo; } }

	//----------------------------------------------------
	PvpRoomInfo[]								m_roomInfoS;

	//----------------------------------------------------
	int[]										m_achieve;
	public	int[]								Achieve		{ get { return this.m_achieve; } }
	//----------------------------------------------------
	List<QuestAcceptInfo>						m_questAcceptInfo;
	List<QuestWorldAcceptInfo>					m_questWorldAcceptInfo;
	List<QuestWorldServerStatusInfo>			m_questWorldServerStatusInfo;

	//----------------------------------------------------
	QuestClearInfo[]							m_questClearInfo;

	//----------------------------------------------------
	List<QuestElement>							m_noOrderQuestList;

	//----------------------------------------------------
	List<QuestElement>							m_acceptOrderQuestList;

	//----------------------------------------------------
	List<QuestElement>							m_clearOrderQuestList;

	//----------------------------------------------------
	List<PvpRoomInfo>							m_mapQuestEnterList;

	//----------------------------------------------------
	List<QuestElement>							m_reportQuestList;
	/// <summary>
	/// Quests passed in through OnQuestFinish while this window exists. WindowClose offers them to
	/// the tutorial flow, and WindowCloseTask clears them.
	/// </summary>
	List<QuestElement>							m_reportedQuestList;
	/// <summary>
	/// Set to the quest that CreateTutorialGuideFinger points at; DestroyTutorialGuideFinger clears
	/// it only when a finger object existed.
	/// </summary>
	public System.Nullable<int> TutorialQuestId { get; private set; }

	/// <summary>
	/// True while the window is moved off screen for the shop, so OnBackKey does nothing;
	/// WindowFrameIn and a full InfoUpdate clear it.
	/// </summary>
	bool		m_backEventSkip;

	//----------------------------------------------------
	GameObject	m_AcShopObj;
	/// <summary>
	/// Set together with m_AcShopObj when the shop opens; Update polls the object and reloads the
	/// board once Unity reports it destroyed.
	/// </summary>
	bool		m_acShopActive;

	//----------------------------------------------------
	bool		m_equipInfoGet						= false;

	//----------------------------------------------------
	int			m_acceptOrderCount;
	/// <summary>
	/// Number of accepted quests that are world, world boss, guerrilla raid or item-use quests. The
	/// count starts at the total and drops by one for each found quest that has none of these
	/// flags. For example, 5 accepted with 3 plain ones gives 2; an accepted id missing from
	/// questData is never subtracted, so it stays counted.
	/// </summary>
	public int AcceptQuestNum		{ get { return this.m_acceptOrderCount; } }

	//----------------------------------------------------
	List<QuestElement>	m_lastQuestList				= null;
	/// <summary>
	/// Remembered by SelectCategoryCore so LastSelectCategoryList can restore the view after the
	/// detail screen; InitInfo resets both before it reloads.
	/// </summary>
	QuestUtilInfo.OrderCategory	m_lastCategory		= QuestUtilInfo.OrderCategory.NO_ORDER;

	/// <summary>
	/// Reference time for the date and weekday checks; InfoUpdate first sets it to local time and
	/// then overwrites it with the server's answer.
	/// </summary>
	DateTime				m_serverTime			= new DateTime();
	public	DateTime		ServerTime				{ get { return this.m_serverTime; } }
	//----------------------------------------------------
	QuestOrderCategoryMenu.MenuType	m_menuType;

	/// <summary>
	/// Chooses which rule set isEnableAcceptOrderQuest applies.
	/// </summary>
	enum AccpetOrderType
	{
		NO_ORDER = 0,
		WORLD_AUTO_ACCEPT = 1
	}

	public enum MenuType
	{
		NPC = 0,
		PC = 1,
	}
	/// <summary>
	/// Position that WindowFrameIn moves back to; saved by WindowFrameOut and at the start of
	/// InitInfo.
	/// </summary>
	Vector3     m_pos_save = Vector3.zero;

	//----------------------------------------------------
	bool		m_isAfterAccept				= false;

	//----------------------------------------------------
	bool		m_isAfterStop				= false;
	/// <summary>
	/// List window created in Awake and given a link back to this menu; the clear list is pushed to
	/// it on every InfoUpdate.
	/// </summary>
	QuestListMenu				questListWindow;

	//----------------------------------------------------
	GameObject					tutorialGuideFingerObject;
	/// <summary>
	/// Category whose button the tutorial finger points at. It persists across reloads, and
	/// CreateTutorialGuideFinger only places the finger on the close button when this is still
	/// NO_ORDER.
	/// </summary>
	QuestUtilInfo.OrderCategory	tutorialQuestOrderCategory	= QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER;
	bool						isExistReportQuest;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so OnQuestFinish can tell whether a window exists.
	/// </summary>
	public static	QuestOrderCategoryMenu	instance	{ get; private set; }

	//----------------------------------------------------
	protected override void Awake()
	{
		// Base setup runs first, then the instance is published and the lists are created before
		// anything can read them.
		base.Awake();

		instance	= this;
		m_questAcceptInfo		= new List<QuestAcceptInfo>();

		m_questWorldAcceptInfo			= new List<QuestWorldAcceptInfo>();
		m_questWorldServerStatusInfo	= new List<QuestWorldServerStatusInfo>();

		m_noOrderQuestList		= new List<QuestElement>();
		m_acceptOrderQuestList	= new List<QuestElement>();

		m_clearOrderQuestList	= new List<QuestElement>();

		m_mapQuestEnterList	= new List<PvpRoomInfo>();

		// The quest list window is created here and linked back to this menu; the later show and
		// hide calls go through QuestListMenu.instance.
		GameObject	window_obj		= CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, GameConstants.QUEST_LIST_WINDOW );
		questListWindow		= window_obj.GetComponent<QuestListMenu>();
		questListWindow.CategoryMenu	= this;

		m_reportQuestList				= new List<QuestElement>();
		m_reportedQuestList				= new List<QuestElement>();

		m_titleLabel.text			= StringTable.GetStringTable( StringTable.TableData.TBL_QUEST_LIST_TITLE );
		m_closeBtnLabel.text		= StringTable.GetStringTable( StringTable.TableData.TBL_QUEST_LIST_CLOSE );
		m_npcNoOrderLabel.text		= StringTable.GetStringTable( StringTable.TableData.TBL_QUEST_LIST_NPC_NO_ORDER );
		m_npcInOrderLabel.text		= StringTable.GetStringTable( StringTable.TableData.TBL_QUEST_LIST_NPC_IN_ORDER );
		m_npcMapQuestLabel.text		= StringTable.GetStringTable( StringTable.TableData.TBL_QUEST_LIST_NPC_MAP_QUEST );
		// The PC accepted-quests label uses the same string table entry as the NPC one.
		m_pcInOrderLabel.text		= StringTable.GetStringTable( StringTable.TableData.TBL_QUEST_LIST_NPC_IN_ORDER );
		m_pcClearOrderLabel.text	= StringTable.GetStringTable( StringTable.TableData.TBL_QUEST_LIST_PC_CLEAR_ORDER );

		AddRedirectComponentToChild( m_npcObjectParent );
		AddRedirectComponentToChild( m_pcObjectParent );

		// Stops the level effect build while the board is open; WindowCloseTask sets it back to
		// false.
		PlayerController.inst.IsLvEffectBuildStop = true;
	}

	//----------------------------------------------------
	void OnDestroy()
	{
		// Clearing the static reference makes OnQuestFinish ignore quests once this window is
		// gone.
		instance = null;
	}

	/// <summary>
	/// Resolves the help book once per window; a later call returns at once when one is already
	/// held. The lookup key depends on the mode. A missing or disabled entry hides the button, and
	/// if the help book lookup itself returns nothing, WindowON hides the button instead.
	/// </summary>
	void SetHelpBookElement()
	{
		if( m_helpBookElement != null )
		{
			return;
		}
		
		UiWindowNameEnum	ui_window_no	= UiWindowNameEnum.QuestOrderCategoryMenu_PC;
		if (m_menuType == MenuType.NPC)
		{
			ui_window_no = UiWindowNameEnum.QuestOrderCategoryMenu_NPC;
		}

		var contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(ui_window_no);
		if (!contentInviteElement.HasValue)
		{
			m_helpBookButton.SetActive(false);
			return;
		}

		var contentInvite = contentInviteElement.Value;
		if (!contentInvite.isEnable)
		{
			m_helpBookButton.SetActive(false);
			return;
		}
		
		m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find( contentInvite.help_book_id );
	}

	//----------------------------------------------------
	void Update()
	{
		// The shop was opened from this window. Once its object is destroyed, the board moves back
		// on screen before it reloads (the reload saves the position it finds), and hides the main
		// UI again. The flag is cleared so this runs once.
		if( m_acShopActive )
		{
			if( m_AcShopObj == null )
			{
				WindowFrameIn();

				InitStart(m_menuType, m_shopNo);

				m_acShopActive		= false;

				UIManager.MainUIVisible = false;
			}
		}
	}

	/// <summary>
	/// Only NPC mode gets a finger. The lists are checked in priority order: report list, then
	/// accepted list, then not-accepted list, and the first list holding a tutorial quest ends the
	/// search. For an accepted tutorial quest, the finger goes on the close button only if the
	/// earlier target was the not-accepted list. For example, after the finger pointed at NO_ORDER
	/// and the quest was accepted, the reload moves it to close; with the starting value
	/// NPC_REPORT_ORDER, no finger is made.
	/// </summary>
	void CreateTutorialGuideFinger()
	{
		if(m_menuType != MenuType.NPC)
		{
			return;
		}

		if(m_reportQuestList.Find(questElement => IsTutorialQuest(questElement)) is QuestElement reportolderElement)
		{
			tutorialQuestOrderCategory = QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER;
			tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(new Vector3(120f, -48f, -100f), m_npcReportBtnObj);

			TutorialQuestId = reportolderElement.quest_id;
			return;
		}

		if(m_acceptOrderQuestList.Find(questElement => IsTutorialQuest(questElement)) is QuestElement acceptOrderElement)
		{
			if(tutorialQuestOrderCategory == QuestUtilInfo.OrderCategory.NO_ORDER)
			{
				TutorialQuestId = acceptOrderElement.quest_id;

				tutorialQuestOrderCategory = QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER;
				tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(new Vector3(120f, -48f, -100f), m_closeBtnLabel.transform.parent.gameObject);
			}
			return;
		}

		if(m_noOrderQuestList.Find(questElement => IsTutorialQuest(questElement)) is QuestElement noOrderElement)
		{
			tutorialQuestOrderCategory = QuestUtilInfo.OrderCategory.NO_ORDER;
			tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(new Vector3(120f, -48f, -100f), m_npcNoOrderLabel.transform.parent.gameObject);

			TutorialQuestId = noOrderElement.quest_id;
			return;
		}
	}

	void DestroyTutorialGuideFinger()
	{
		if(tutorialGuideFingerObject)
		{
			Destroy(tutorialGuideFingerObject);
			tutorialGuideFingerObject = null;

			TutorialQuestId = null;
		}
	}

	void ResetTutorialGuideFinger()
	{
		if(tutorialGuideFingerObject)
		{
			 // The finger stays visible when it points at the close button, or when the shown
			 // category is not the one it points at. Once the player opens the pointed-at
			 // category, it hides.
			 tutorialGuideFingerObject.SetActive(tutorialQuestOrderCategory == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || !(m_lastCategory == tutorialQuestOrderCategory));
		}
	}
	//----------------------------------------------------
	public void InitStart(MenuType _type, params int[] _shop_no)
	{
		// Full reload: waits the extra 0.5 s and fetches the garage in NPC mode.
		StartCoroutine( InitInfo( _type, _shop_no, true, true ) );
	}

	/// <summary>
	/// The flag makes InitInfo reopen the accepted category at the last chosen genre. This reload
	/// skips the extra wait and the garage fetch.
	/// </summary>
	public void InitStartAfterAccept()
	{
		m_isAfterAccept			= true;

		StartCoroutine( InitInfo( m_menuType, m_shopNo, false, false ) );
	}

	/// <summary>
	/// The flag makes InitInfo reopen the not-accepted category at the last chosen genre.
	/// </summary>
	public void InitStartAfterStop()
	{
		m_isAfterStop			= true;

		StartCoroutine( InitInfo( m_menuType, m_shopNo, false, false ) );
	}

	/// <summary>
	/// Reloads without the extra wait but still fetches the garage in NPC mode.
	/// </summary>
	public void InitStartAfterFinish()
	{
		StartCoroutine( InitInfo( m_menuType, m_shopNo, false, true ) );
	}

	/// <summary>
	/// Reloads with the extra wait but without the garage fetch.
	/// </summary>
	private void InitStartAfterWorldAcceptReserve()
	{
		StartCoroutine( InitInfo( m_menuType, m_shopNo, true, false ) );
	}

	//----------------------------------------------------
	IEnumerator InitInfo(MenuType _type, int[] _shop_no, bool _wait_skip, bool _inventory_req)
	{
		// In NPC mode the main UI keeps its state here; only PC mode or the debug switch hides it.
		if( _type == MenuType.PC || m_protoDebug )
		{
			UIManager.MainUIVisible = false;
		}

		m_menuType			= _type;

		m_shopNo			= _shop_no;

		// Saved so a later WindowFrameIn returns to this spot.
		m_pos_save			= gameObject.transform.localPosition;

		m_lastQuestList		= null;
		m_lastCategory		= QuestUtilInfo.OrderCategory.NO_ORDER;

		DestroyTutorialGuideFinger();

		// Both windows stay hidden while the data loads, so the half-built lists are never shown.
		CommonUtilBase.SetChildActiveRecursively( gameObject, false );
		CommonUtilBase.SetChildActiveRecursively( QuestListMenu.instance.gameObject, false );

		yield return InfoUpdate( _type, _shop_no, _wait_skip, _inventory_req, true );

		// The finger is placed only after InfoUpdate has rebuilt the lists it searches.
		CreateTutorialGuideFinger();

		// After accept or stop, the matching list is opened on the last genre only if that genre
		// still has quests in it. Otherwise no category is selected on this reload, and the flag
		// is still cleared.
		if( m_isAfterAccept )
		{
			m_isAfterAccept = false;

			if( m_acceptOrderQuestList.Exists( q => ( q.genre == QuestListMenu.instance.LastSelectedGenreName ) ) )
			{
				SelectCategoryCore( m_acceptOrderQuestList, QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER );
				QuestListMenu.instance.CreateGenreList( m_acceptOrderQuestList, QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER, m_questAcceptInfo );
				CommonUtilBase.StartCoroutine( QuestListMenu.instance.SelectGenre( QuestListMenu.instance.LastSelectedGenreName ) );
			}
		}
		else if( m_isAfterStop )
		{
			m_isAfterStop = false;

			if( m_noOrderQuestList.Exists( q => ( q.genre == QuestListMenu.instance.LastSelectedGenreName ) ) )
			{
				SelectCategoryCore( m_noOrderQuestList, QuestUtilInfo.OrderCategory.NO_ORDER );
				QuestListMenu.instance.CreateGenreList( m_noOrderQuestList, QuestUtilInfo.OrderCategory.NO_ORDER, m_questAcceptInfo );
				CommonUtilBase.StartCoroutine( QuestListMenu.instance.SelectGenre( QuestListMenu.instance.LastSelectedGenreName ) );
			}
		}
		else if( m_menuType != MenuType.NPC )
		{
			SelectCategory( m_acceptOrderQuestList, QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER );
		}
		else
		{
			SelectCategory( m_noOrderQuestList, QuestUtilInfo.OrderCategory.NO_ORDER );
		}

		CommonUtilBase.SetChildActiveRecursively( QuestListMenu.instance.gameObject, true );
		CommonUtilBase.SetChildActiveRecursively( gameObject, true );

		// Called before WindowON, because WindowON hides the help button when no element was
		// found.
		SetHelpBookElement();

		WindowON();
	}

	//----------------------------------------------------
	public IEnumerator InfoUpdate()
	{
		// Light refresh: with isReInit false it reloads only the clear list and the accepted list.
		// It opens no dialog and does not rebuild the category lists.
		yield return InfoUpdate(m_menuType, m_shopNo, false, true, false);
	}

	/// <summary>
	/// Fetches server data in sequence, because later steps read what earlier ones stored. The
	/// not-accepted filter needs the clear list, the accepted list, the bag, the status and the
	/// server time. _wait_skip adds a 0.5 s pause, and _inventory_req allows the garage fetch in
	/// NPC mode.
	/// </summary>
	public IEnumerator InfoUpdate
	(
		QuestOrderCategoryMenu.MenuType	_type,
		int[]							_shop_no,
		bool							_wait_skip,
		bool							_inventory_req,
		bool							isReInit = true
	)
	{
		// Local time is a placeholder until GetServerTimeOnLocale answers. The date checks in
		// isEnableAcceptOrderQuest compare against this value.
		m_serverTime	= DateTime.Now;

		// Short pause before the first request.
		yield return new WaitForSeconds( 0.1f );

		// The clear list goes to both this menu and the list window.
		yield return CommonApi.QuestClearListStart( ( _obj ) =>
		{
			m_questClearInfo			= _obj.infoS;
			questListWindow.QuestClearInfo = _obj.infoS;
		} );

		yield return GetQuestAcceptList();

		// The connect dialog is opened and closed only in the isReInit branch.
		if( isReInit )
		{
			CommonUtilBase.CreateConnectDialog();

			m_backEventSkip		= false;

			m_serverTime	= DateTime.Now;

			yield return CommonApi.GetServerTimeOnLocale( ( t ) =>
			{
				m_serverTime	= t;
			} );

			// Only quests found in questData enter the accepted list; see AcceptQuestNum for how
			// the count is reduced.
			m_acceptOrderCount	= m_questAcceptInfo.Count;
			m_acceptOrderQuestList.Clear();
			foreach( QuestAcceptInfo _info in m_questAcceptInfo )
			{
				QuestElement	ele		= GlobalResources.GLOBAL_RESOURCES.questData.find( _info.quest_id );

				if( ele == null )
				{
					continue;
				}

				m_acceptOrderQuestList.Add( ele );

				if( ele.isWorldQuest == false &&
					ele.isWorldBossQuest == false &&
					ele.isGuerrillaRaidQuest == false &&
					ele.isItemUseQuest == false )
				{
					m_acceptOrderCount--;
				}
			}

			// The bag must be stored before the not-accepted filter below, because
			// isQuestTriggerClear checks it for item-use quests.
			yield return GetBagInfo( ( bag ) =>
			{
				m_bag		= bag;
			} );

			yield return CommonApi.GetCharaStatusStart( ( obj ) =>
			{
				m_chrStatus	= obj;
			} );

			yield return CommonUtil.GetEquipList( ( obj ) =>
			{
				m_EqInfo	= obj;
			} );

			yield return CommonApi.AchieveGetClearListStart( ( dst ) =>
			{
				m_achieve	= dst;
			} );

			// The garage is fetched only after this filter, so item-use checks here see the garage
			// from an earlier load, or only the bag when m_garage is still null.
			m_noOrderQuestList.Clear();
			foreach( QuestElement ele in GlobalResources.GLOBAL_RESOURCES.questData )
			{
				if( isEnableNoOrderQuest( ele ) == false )	continue;

				m_noOrderQuestList.Add( ele );
			}

			var silentStopQuestList	= new List<QuestElement>();
			var _stopSuccsessList	= new List<int>();
			foreach( QuestAcceptInfo _info in m_questAcceptInfo )
			{
				// Only accepted quests whose period is over are stopped, one request each with
				// 0.2 s between them.
				QuestElement	stopEle	= GlobalResources.GLOBAL_RESOURCES.questData.find( _info.quest_id );
				// A quest is stopped when it is expired, or when its end time is at or before the
				// server time. For example, an end time of 10:00 with a server time of 10:00 is
				// stopped. An id missing from questData is skipped.
				if( stopEle == null || ( stopEle.isExpired == false && stopEle.endDateTime > m_serverTime ) )
				{
					continue;
				}
				yield return new WaitForSeconds( 0.2f );

				yield return CommonApi.QuestStopStart( ( _res ) =>
				{
					// When the stop goes through, the quest's new-accept mark is removed.
					if( _res == ( int )ServerApiResult.GAMEAPIRESULT_OK )
					{
						int	index			= silentStopQuestList.FindIndex( quest => quest.quest_id == _info.quest_id );

						if( index < 0 )
						{
							_stopSuccsessList.Add( _info.quest_id );
						}

						QuestUtil.DeleteNewAcceptQuest( _info.quest_id );
					}
				},
				_info.quest_id, false );
			}

			int[]		achieve				= null;
			yield return CommonApi.AchieveGetClearListStart( ( dst ) =>
			{
				achieve		= dst;
			} );

			yield return GetSpecialDefeatRoomList();

			// When _wait_skip is true, the loader waits another 0.5 s.
			if( _wait_skip )
			{
				yield return new WaitForSeconds( 0.5f );
			}

			if( m_menuType == MenuType.NPC && _inventory_req )
			{
				yield return GetGarageInfo( ( garage ) =>
				{
					m_garage	= garage;
				} );
			}

			CommonUtilBase.DeleteConnectDialog();
		}
	}

	//----------------------------------------------------
	public void QuestDetailBackWindowON()
	{
		StartCoroutine( __QuestDetailBackWindowON());
	}

	/// <summary>
	/// The window is hidden while the map-join room list refreshes. It is shown again before the
	/// last category is restored, so the restored list lands in a visible window.
	/// </summary>
	IEnumerator __QuestDetailBackWindowON()
	{
		WindowOFF();

		CommonUtilBase.CreateConnectDialog();

		yield return GetSpecialDefeatRoomList();

		CommonUtilBase.DeleteConnectDialog();

		WindowON();

		yield return LastSelectCategoryList();
	}

	//----------------------------------------------------
	public void WindowOFF()
	{
		CommonUtilBase.SetChildActiveRecursively( gameObject, false );
	}

	//----------------------------------------------------
	public void WindowON()
	{
		// Turning all children on would also re-enable the help button, so it is hidden again
		// afterwards when there is no help book.
		QuestListMenu.instance.WindowON();
		CommonUtilBase.SetChildActiveRecursively( gameObject, true );

		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}

		if( m_menuType == MenuType.NPC )
		{
			CommonUtilBase.SetChildActiveRecursively( m_pcObjectParent, false );

			CommonUtilBase.SetChildActiveRecursively( m_npcObjectParent, true );

			// 重複発生範囲へ行くボタンのアクティブを設定 2015/06/25
			CommonUtilBase.SetActiveRecursively( m_npcMapQuestBtnObj, m_mapQuestEnterList.Count > 0 );

			// 報告するボタンは報告出来る物があれば表示する	2015/08/26
			CommonUtilBase.SetActiveRecursively( m_npcReportBtnObj, m_reportQuestList.Count > 0 );

			// Recomputed because the report button's visibility may have just changed.
			ResetTutorialGuideFinger();
		}
		else
		{
			CommonUtilBase.SetChildActiveRecursively( m_pcObjectParent, true );

			CommonUtilBase.SetChildActiveRecursively( m_npcObjectParent, false );
			CommonUtilBase.SetActiveRecursively( m_npcMapQuestBtnObj, false );

			CommonUtilBase.SetActiveRecursively( m_pcReportBtnObj, m_reportQuestList.Count > 0 );
		}

		// The grid is repositioned after the button visibility changes so the visible buttons line
		// up.
		m_npcDispGrid.Reposition();
	}

	//----------------------------------------------------
	public void WindowClose()
	{
		// The tutorial flow is asked first about accepted quests and then about reported quests.
		// If it returns an id, both windows are hidden and WindowCloseTask is handed to the flow
		// instead of running now.
		if (TutorialFlowManager.instance)
		{
			System.Nullable<int> tutorialId = TutorialFlowManager.instance.QuestAcceptOrder(m_acceptOrderQuestList) ?? TutorialFlowManager.instance.AfterQuestReport(m_reportedQuestList);
			if (tutorialId.HasValue)
			{
				WindowOFF();
				QuestListMenu.instance.WindowOFF();
				TutorialFlowManager.instance.Call(WindowCloseTask, tutorialId.Value);
				return;
			}
		}

		WindowCloseTask();
	}
	void WindowCloseTask()
	{
		// The reported list is cleared first so a later close does not offer the same quests to
		// the tutorial again.
		m_reportedQuestList.Clear();
		SceneManager.questProgressManager.ReservationQuestProgressCheck( 0f, QuestProgressManager.RESERVE_TYPE.DEFAULT );

		DestroyTutorialGuideFinger();

		// Unity's Destroy takes effect at the end of the frame, so the lines after it still run on
		// this object.
		Destroy( gameObject );

		QuestListMenu.instance.WindowClose();

		PlayerController.inst.IsLvEffectBuildStop = false;
		UIManager.MainUIVisible = true;
	}

	//----------------------------------------------------
	public void WindowFrameOut()
	{
		// The window is moved up 1000 units instead of deactivated, so its state survives while
		// the shop is open.
		m_backEventSkip			= true;

		m_pos_save				= gameObject.transform.localPosition;
		gameObject.transform.localPosition = m_pos_save + new Vector3( 0f, 1000f, 0f );
		
		QuestListMenu.instance.WindowFrameOut();
	}

	//----------------------------------------------------
	public void WindowFrameIn()
	{
		m_backEventSkip			= false;

		gameObject.transform.localPosition = m_pos_save;

		QuestListMenu.instance.WindowFrameIn();
	}

	//----------------------------------------------------
	public IEnumerator LastSelectCategoryList()
	{
		// The map-join view falls back to the not-accepted list when no room qualifies any more.
		// Report views fetch the achievements again, and every other category reuses the
		// remembered list.
		if( m_lastCategory == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN )
		{
			if( m_mapQuestEnterList.Count > 0 )		MapQuestCategory();
			else									SelectCategory( m_noOrderQuestList, QuestUtilInfo.OrderCategory.NO_ORDER );
		}
		else if( m_lastCategory == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER || m_lastCategory == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR )		yield return SelectReportCategory( m_lastCategory );
		else																	SelectCategory( m_lastQuestList, m_lastCategory );
	}

	//----------------------------------------------------
	IEnumerator GetQuestAcceptList()
	{
		// The lists are cleared before the request, so quests that were dropped on the server
		// disappear. The world lists are only added when the response carries them.
		m_questAcceptInfo.Clear();
		m_questWorldAcceptInfo.Clear();
		m_questWorldServerStatusInfo.Clear();
		yield return CommonApi.QuestAcceptListStart( ( _obj ) =>
		{
			m_questAcceptInfo.AddRange( _obj.infoS );

			if( _obj.world_infoS != null )
			{
				m_questWorldAcceptInfo.AddRange( _obj.world_infoS );
			}

			if( _obj.wld_server_infoS != null )
			{
				m_questWorldServerStatusInfo.AddRange( _obj.wld_server_infoS );
			}
		} );
	}

	private bool IsTutorialQuest(QuestElement questElement)
	{
		return QuestTutorialGuideCreate.IsMatchTutorialQuest(questElement);
	}

	//----------------------------------------------------
	private bool isEnableNoOrderQuest( QuestElement _target_quest )
	{
		// Not-accepted quests use the NO_ORDER rules of isEnableAcceptOrderQuest.
		return this.isEnableAcceptOrderQuest( _target_quest, AccpetOrderType.NO_ORDER );
	}


	private bool isEnableWorldQuest(QuestElement _target_quest)
	{
		return this.isEnableAcceptOrderQuest(_target_quest, AccpetOrderType.WORLD_AUTO_ACCEPT);
	}


	/// <summary>
	/// Every quest must match the shop numbers and must not be accepted yet. The NO_ORDER rules
	/// then reject world or world boss quests, hidden quests, wrong job, level out of range, too
	/// few reincarnations, dates outside the start/end and display windows, unmet triggers, a
	/// cleared group member, several special types, the weekday and any clear record. A world quest
	/// needs a server status entry and must be inside its dates.
	/// </summary>
	private bool isEnableAcceptOrderQuest(QuestElement _target_quest, AccpetOrderType _orderType)
	{
		bool				b_is_enable		= false;

		if( !QuestUtilBase.isEqualShopNo( _target_quest, this.m_shopNo ) )
		{
			return b_is_enable;
		}

		foreach( QuestAcceptInfo _info in m_questAcceptInfo )
		{
			if( _info.quest_id == _target_quest.quest_id )
			{
				b_is_enable			= false;
				return b_is_enable;
			}
		}

		// No Order 
		if( AccpetOrderType.NO_ORDER == _orderType )
		{
			if( _target_quest.isWorldQuest == true )
			{
				return  false;
			}

			if( _target_quest.isWorldBossQuest )
			{
				return  false;
			}

			if( _target_quest.disp_flg == false )
			{
				return  false;
			}

			//タイプで絞る
			if( _target_quest.checkFeature(m_chrStatus.inJobNo) == false )
			{
				return  false;
			}

			//グラ適正レベル
			if( _target_quest.graid_max_lv > 0 )
			{
				if(_target_quest.graid_max_lv < m_chrStatus.inBaseLv)
				{
					return false;
				}
			}

			if( _target_quest.graid_min_lv > 0 )
			{
				if(_target_quest.graid_min_lv > m_chrStatus.inBaseLv)
				{
					return false;
				}
			}

			if( m_chrStatus.inReincarnationCount < _target_quest.limit_reincarnation_count_min )
			{
				return false;
			}

			// 開始前
			if( m_serverTime < _target_quest.startDateTime )
			{
				return false;
			}

			// 終了後
			if( m_serverTime > _target_quest.endDateTime )
			{
				return false;
			}

			// 表示開始前
			if( m_serverTime < _target_quest.dispStartDate )
			{
				return false;
			}

			// 表示終了後
			if( m_serverTime > _target_quest.dispEndDate )
			{
				return false;
			}

			// 終了後
			if( m_serverTime > _target_quest.endDateTime )
			{
				return false;
			}

			if( this.isQuestTriggerClear( _target_quest ) == false )
			{
				return  false;
			}

			if( this.isEnableAcceptGroupQuest( _target_quest ) == false )
			{
				return false;
			}

			if( _target_quest.isFeatureCheck )
			{
				return  false;
			}

			if( _target_quest.isEventQuest )
			{
				return  false;
			}

			if( _target_quest.isRepeatType )
			{
				return  false;
			}

			if( _target_quest.isDailyQuest )
			{
				return	false;
			}

			if( _target_quest.isGuerrillaRaidQuest )
			{
				return	false;
			}

			if( _target_quest.isTimeLimitSet == false )
			{
				return  false;
			}

			// special_trigger 1 to 7 matches DayOfWeek plus one, Sunday being 0. For example, a
			// value of 1 allows the quest only on a Sunday of the server time, and 0 means no
			// weekday rule.
			if(_target_quest.special_trigger > 0)
			{
				if( _target_quest.special_trigger - 1 != ( int )this.m_serverTime.DayOfWeek )
				{
					return false;
				}
			}

			QuestClearInfo[]			infoS	= this.m_questClearInfo;
			int							i;
			QuestClearInfo				clear;

			for( i = 0 ; i < infoS.Length ; ++i )
			{
				clear					= infoS[i];

				if( clear.quest_id == _target_quest.quest_id )	return false;
			}

			return true;
		}

		// World 
		else
		{
			QuestWorldServerStatusInfo?			status_info	= QuestUtil.GetWorldQuestServerInfo( this.m_questWorldServerStatusInfo, _target_quest.quest_id );

			if( status_info == null )		return false;

			if( _target_quest.isWorldQuest == false )		return	false;

			// 開始前
			if( m_serverTime < _target_quest.startDateTime )
			{
				return false;
			}

			// 終了後
			if( m_serverTime > _target_quest.endDateTime )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Guerrilla raid quests count as started even without the world flag, and world boss quests
	/// always count as started. Other world quests need an accept count at least equal to
	/// world_start_num; for example, 2 accepts against 3 gives false. A quest with no accept entry
	/// is not started.
	/// </summary>
	private bool isStartWorldQuest(QuestElement _target_quest)
	{
		bool				b_is_enable = false;

		if( _target_quest.isGuerrillaRaidQuest )		return	true;

		if( _target_quest.isWorldQuest == false )		return	false;

		if( _target_quest.isWorldBossQuest )		return	true;

		foreach( QuestWorldAcceptInfo _info in m_questWorldAcceptInfo )
		{
			if( _info.quest_id == _target_quest.quest_id )
			{
				b_is_enable		= _info.accept_cnt >= _target_quest.world_start_num;
				break;
			}
		}

		return b_is_enable;
	}

	//----------------------------------------------------
	private bool isEnableAcceptGroupQuest( QuestElement _target_quest )
	{
		// A group of zero or one member never blocks a quest. In a larger group, a clear record
		// for any member, the quest itself included, makes the quest unavailable.
		bool b_is_enable = true;

		QuestGroupElement[]		group	= GlobalResources.GLOBAL_RESOURCES.questGroupData.findSameGroupListFromQuestID(_target_quest.quest_id);
		if( group == null || group.Length <= 1 )		return b_is_enable;
		int	i;

		for( i = 0 ; i < group.Length ; i++ )
		{
			QuestGroupElement		ele				= group[i];
			int						index			= Array.FindIndex( m_questClearInfo, clear => ( clear.quest_id == ele.questID ) );

			if( index >= 0 )
			{
				return false;
			}
		}

		return b_is_enable;
	}

	//----------------------------------------------------
	private bool isQuestTriggerClear( QuestElement _target_quest )
	{
		// Checks the trigger level, then each trigger quest id. An id that resolves to a quest
		// must appear in the clear list; an id not found in questData is skipped.
		int[]	trigger		= new int[] { _target_quest.trig_quest_id1, _target_quest.trig_quest_id2, _target_quest.trig_quest_id3 };
		int		q;

		if( m_chrStatus.inBaseLv < _target_quest.trig_lv )				return false;

		for( q = 0 ; q < trigger.Length ; q++ )
		{
			int		trigger_item	= trigger[q];

			QuestElement		t_quest	= GlobalResources.GLOBAL_RESOURCES.questData.find( trigger_item );

			if( t_quest != null )
			{
				QuestClearInfo[]			infoS	= m_questClearInfo;
				int							c;
				QuestClearInfo				clear;
				bool						result	= false;

				for( c = 0 ; c < infoS.Length ; ++c )
				{
					clear					= infoS[c];

					if( clear.quest_id == trigger_item )
					{
						result				= true;
						break;
					}
				}

				if( result == false )		return false;
			}
		}

		// An item-use quest needs one unlocked stack holding at least trig_item_num, first in the
		// bag and then in the garage if it is loaded. Stacks are not summed: two stacks of 2 do
		// not meet a need of 3.
		if( _target_quest.isItemUseQuest )
		{
			int		ind			= Array.FindIndex( m_bag, _info => ( _info.locked == false && _info.itemNo == _target_quest.trig_item_id && _info.itemCount >= _target_quest.trig_item_num ) );
			
			if( ind < 0 && m_garage != null )
			{
				ind				= Array.FindIndex( m_garage, _info => ( _info.locked == false && _info.itemNo == _target_quest.trig_item_id && _info.itemCount >= _target_quest.trig_item_num ) );
			}

			if( ind < 0 )		return false;
		}

		// The level upper limit is checked last and applies to every quest.
		if( m_chrStatus.inBaseLv > _target_quest.level_upper_limit ) return false;

		return true;
	}

	/// <summary>
	/// The list window receives the list, the category and the accepted quests so it can build its
	/// genre view.
	/// </summary>
	void SelectCategory( List<QuestElement> questList, QuestUtilInfo.OrderCategory category )
	{
		SelectCategoryCore( questList, category );
		QuestListMenu.instance.InitGenreInfo( questList, category, m_questAcceptInfo );
	}

	void MapQuestCategory()
	{
		// The map-join view has no quest list, so null is remembered, and LastSelectCategoryList
		// handles this category separately.
		SelectCategoryCore( null, QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN );
		QuestListMenu.instance.InitInfoMapQuest( m_mapQuestEnterList );
	}


	IEnumerator SelectReportCategory(QuestUtilInfo.OrderCategory category)
	{
		int [] achieve = null;
		// The achievements are fetched again on each report view and passed to the list window
		// with the report list.
		yield return CommonApi.AchieveGetClearListStart(dst =>
		{
			achieve = dst;
		});

		SelectCategoryCore( null, category );
		QuestListMenu.instance.InitInfoReport(m_reportQuestList, category, m_questAcceptInfo, achieve);
	}

	void SelectCategoryCore( List<QuestElement> questList, QuestUtilInfo.OrderCategory category )
	{
		m_lastQuestList		= questList;
		m_lastCategory		= category;
		// Every category change refreshes the finger's visibility against the new category.
		ResetTutorialGuideFinger();
	}

	//----------------------------------------------------
	public override void OnChildClick( GameObject component )
	{
		// Runs the click as a coroutine so that report categories can wait for their achievement
		// fetch.
		StartCoroutine( OnClickTask( component ) );
	}

	//----------------------------------------------------
	public override void OnBackKey()
	{
		if( !m_backEventSkip )
		{
			WindowClose();
		}
	}

	//----------------------------------------------------
	void OnClickHelpBook()
	{
		// Both windows are hidden while the help content is open, and its callback shows them
		// again.
		if( m_helpBookElement == null )
		{
			return;
		}

		questListWindow.gameObject.SetActive( false );

		gameObject.SetActive( false );

		HelpContentExec.Create( res => 
			{
				questListWindow.gameObject.SetActive( true );
				gameObject.SetActive( true );
			}, m_helpBookElement );

	}

	//----------------------------------------------------
	IEnumerator OnClickTask( GameObject component )
	{
		// Buttons are matched by their GameObject name, so renaming a button in the prefab breaks
		// its action. Names not listed here do nothing.
		switch( component.name )
		{
			case "bt_close_1":
				WindowClose();
				break;

			// 表示 NPC  開始
			case "M_OrderButtonBase_caa_close":
				SelectCategory( this.m_noOrderQuestList, QuestUtilInfo.OrderCategory.NO_ORDER );
				break;

			case "M_OrderButtonBase_caa_confirmation":
				SelectCategory( this.m_acceptOrderQuestList, QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER );
				break;

			// 表示 PC  開始
			case "label":
			{
				SelectCategory( this.m_acceptOrderQuestList, QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER );
				break;
			}

			case "bt_acshop_quest":
			case "bt_acshop_quest2":
				// The shop opens only when neither the platform setting nor AcShopManager ignores
				// it. Each button gives its own item id, and Update brings the board back after
				// the shop is destroyed.
				if( !TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop && !AcShopManager.ignore_ac_shop )
				{
					int		itemId;
					if( component.name == "bt_acshop_quest" )
					{
						itemId	= TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdQuest;
					}
					else
					{
						itemId	= TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdQuest2;
					}

					WindowFrameOut();

					m_acShopActive	= true;
					m_AcShopObj		= AcShopManager.Create( res => { }, AcShopTopWindow.AcShopCategory.RECOMMEND_ID, itemId ).gameObject;
				}
				break;

			// 表示 PC  クリア後
			case "M_OrderButtonBase_caa_clear":
				SelectCategory( this.m_clearOrderQuestList, QuestUtilInfo.OrderCategory.CLEAR_ORDER );
				break;

			// 重複範囲へいくNPC  開始
			case "M_OrderButtonBase_caa_mapquest":
				{
					this.MapQuestCategory();
					break;
				}

			case "M_OrderButtonBase_caa_report":
				yield return SelectReportCategory( QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER );
				break;

			case "M_OrderButtonBase_caa_close2":
				yield return SelectReportCategory( QuestUtilInfo.OrderCategory.PC_REPORT_OREDR );
				break;

			case "Button_H":
				OnClickHelpBook();
				break;
		}	//switch(name)

		yield return null;
	}

	//----------------------------------------------------
	public List<GameObject> GetFocusObjList()
	{
		// Returns the seven selectable buttons: each is the parent of a category label, apart from
		// the report button, which is added directly.
		List<GameObject> ret = new List<GameObject>();
		ret.Add(m_pcClearOrderLabel.transform.parent.gameObject);
		ret.Add(m_closeBtnLabel.transform.parent.gameObject);
		ret.Add(m_npcInOrderLabel.transform.parent.gameObject);
		ret.Add(m_npcMapQuestLabel.transform.parent.gameObject);
		ret.Add(m_npcNoOrderLabel.transform.parent.gameObject);
		ret.Add(this.m_npcReportBtnObj);
		ret.Add(m_pcInOrderLabel.transform.parent.gameObject);
		return ret;
	}

	//----------------------------------------------------
	public IEnumerator GetBagInfo(Action<InventoryListResponsePacket.Bag[]> res)
	{
		// The response is dropped when no callback is given.
		yield return CommonApi.GetInventoryItemListStart( ( _obj ) =>
		{
			if( res != null )
			{
				res( _obj.inBag );
			}
		} );
	}

	//----------------------------------------------------
	public IEnumerator GetGarageInfo(Action<InventoryListResponsePacket.Bag[]> res)
	{
		// Only the first argument of the garage response is passed on.
		yield return CommonApi.ListupGarageStart((_arg1, _arg2) =>
		{
			if (res != null)
			{
				res(_arg1);
			}
		});
	}

	//----------------------------------------------------
	IEnumerator GetSpecialDefeatRoomList()
	{
		// The list is cleared and refilled with the rooms returned by the server whose mission
		// quest passes isQuestTriggerClear. The loop reads m_roomInfoS, which the request callback
		// stored.
		this.m_mapQuestEnterList.Clear();

		yield return CommonApi.SpecialDefeatQuestListRoomStart( ( _reserve_map_uid, _infoS ) =>
		{
			this.m_roomInfoS			= _infoS;

		}, 2 );

		var	roomInfoS			= m_roomInfoS;
		for( int i = 0 ; i < roomInfoS.Length ; i++ )
		{
			var		_info		= roomInfoS[i];

			QuestElement	quest;
			bool			isfieldQuestJoinEnable;

			quest				= GlobalResources.GLOBAL_RESOURCES.questData.find( _info.mission_no );
			isfieldQuestJoinEnable	= isQuestTriggerClear( quest );

			if( !isfieldQuestJoinEnable )	continue;

			m_mapQuestEnterList.Add( _info );
		}
	}

	//----------------------------------------------------
	public IEnumerator AcceptOrderCount()
	{
		// Rebuilds the accepted list and AcceptQuestNum without the rest of InfoUpdate; the
		// counting rule is the same.
		yield return CommonUtilBase.StartCoroutine( GetQuestAcceptList() );

		m_acceptOrderCount	= m_questAcceptInfo.Count;
		m_acceptOrderQuestList.Clear();
		foreach( QuestAcceptInfo _info in m_questAcceptInfo )
		{
			QuestElement	ele		= GlobalResources.GLOBAL_RESOURCES.questData.find( _info.quest_id );
			if(ele == null)
				continue;
			m_acceptOrderQuestList.Add( ele );
			if( ele.isWorldQuest == false &&
				ele.isWorldBossQuest == false &&
				ele.isGuerrillaRaidQuest == false &&
				ele.isItemUseQuest == false )
			{
				m_acceptOrderCount--;
			}
		}
	}

	/// <summary>
	/// Ignores the quest when no window exists; otherwise the quest is added to the reported list
	/// that WindowClose reads.
	/// </summary>
	public static void OnQuestFinish(QuestElement questEle)
	{
		if(!instance)
		{
			return;
		}
		instance.m_reportedQuestList.Add(questEle);
	}
}
