/*
 * Drives the room-list panel for a technical battle mode. It fetches rooms from two server calls
 * and keeps only those whose level and reincarnation limits fit the player. It shows them ten per
 * page in pooled bars and keeps a dungeon-point readout and repair button current. Create
 * instantiates the panel, Awake fills labels and wires the page and bar callbacks, and Init must
 * be called to load data. Clicking a button or bar hides this panel and opens another window; that
 * window's result either closes the whole manager or reactivates this panel and reloads it with
 * Init(true).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRoomSelectMenu : UiPanelControl
{
	//=--===============================
	#region LocalVariables

	private const string BAR_PATH = "ui/TechBattle/TechBattleRoomBar";

	[SerializeField]
	private ScrollBarPanel_lambda m_BarPanel; //バーパネル

	[SerializeField]
	private BarPageControl m_PageCtrl; //ページ

	[SerializeField]
	private UILabel m_MenuTitleLabel; //タイトル

	[SerializeField]
	private UILabel m_CreateLabel; //「ルームを作る」

	[SerializeField]
	private UILabel m_RankingLabel; //「ランキング」

	[SerializeField]
	private UILabel m_RankingRewardLabel; //「ランキング報酬」

	[SerializeField]
	private UILabel m_CloseLabel; //「戻る」

	[SerializeField]
	private UILabel m_DungeonPointLabel; //維持ＤＰ表示

	[SerializeField]
	private UILabel m_DPRepairValLabel; //DP情報表示

	[SerializeField]
	private UILabel m_DPRepairButtonLabel; //DP修復テキスト

	[SerializeField]
	private UISprite m_DPRepairButtonSprite; //DP修復ボタンスプライト

	[SerializeField]
	private Collider m_DpRepairButtonCollider;

	[SerializeField]
	private GameObject		m_helpBookButton;

	[SerializeField]
	private UILabel m_ListTitleLabel; //「ルーム一覧」

	[SerializeField]
	private UILabel m_UpdateLabel; //「ルーム一覧更新」

	private List<TechBattleRoomBar> m_BarList;

	private List<PvpRoomInfo> m_RoomList;

	/// <summary>
	/// Rooms per page, and also the number of bar instances CreateBar makes, so a page never needs
	/// more bars than exist.
	/// </summary>
	private int BAR_MAX = 10;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Number of bars active on the current page; UpdateLinks uses it to find the last visible
	/// room, and UpdateBar sets it to 1 when the list is empty.
	/// </summary>
	private int dispRoomCount;

	/// <summary>
	/// Handed to the focus component through UpdateLinks; Init sets it from its argument, while
	/// page changes clear it.
	/// </summary>
	private bool reset;

	private HelpBookElement	m_helpBookElement;

	// 時間（DP・制限時間）表示の更新間隔
	private float prevDPTextUpdateTime;
	private const float DP_TEXT_UPDATE_INTERVAL = 0.1f;
	#endregion
	//===================================





	//=--===============================
	#region Monobehaviour Methods

	//=================================
	public static TechBattleRoomSelectMenu Create ()
	{
		// Z is zeroed after creation so the panel sits on the UI root's plane whatever depth the
		// prefab holds.
		TechBattleRoomSelectMenu menu = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleRoomSelectMenu", false).GetComponent<TechBattleRoomSelectMenu> ();
		UIExtension.SetLocalPosZ (menu.transform, 0f);
		return menu;
	}

	//=================================
	protected override void Awake ()
	{
		base.Awake ();

		// LabelTextを定義ファイル経由で設定
		m_MenuTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.CONNECT_BATTLE_MENU_MENU_TITLE_RANK);
		m_CreateLabel.text = StringTable.GetStringTable (StringTable.TableData.CONNECT_BATTLE_MENU_MENU_CREATE_RANK);
		m_RankingLabel.text = StringTable.GetStringTable (StringTable.TableData.CONNECT_BATTLE_MENU_MENU_BATTLE_COUNT_RANK);
		m_RankingRewardLabel.text = StringTable.GetStringTable(StringTable.TableData.TA_SCENE_TRY_RANK);
		m_CloseLabel.text = StringTable.GetStringTable (StringTable.TableData.CONNECT_BATTLE_MENU_MENU_BACK_RANK);
		m_UpdateLabel.text = StringTable.GetStringTable (StringTable.TableData.DD_INFO_UPDATE);
		// Shows zero until the first Update tick replaces it with the manager's remaining DP.
		m_DungeonPointLabel.text = GetDungeonPointLabelText (0);
		m_DPRepairValLabel.text = StringTable.GetStringTable (StringTable.TableData.DD_DUNGEON_DETAIL_004);
		m_DPRepairButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.DD_DUNGEON_DETAIL_003);
		m_ListTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.DD_DUNGEON_LIST_TITLE);


		m_BarList = new List<TechBattleRoomBar> ();
		// Page changes redraw from the already-fetched m_RoomList without any server call, and
		// clear reset before UpdateLinks runs.
		m_PageCtrl.UpdateFunc = delegate(int idx) {
			reset = false;
			UpdateBar();
		};
		m_BarPanel.BarClickFunc = delegate(GameObject obj) {
			BarClick (obj);
		};
		// Created here so UpdateBar and GetRoomList always have a list, even before the first
		// load.
		m_RoomList = new List<PvpRoomInfo> ();

		SetHelpBookElement();

		// Runs before any bars exist, so the first focus list holds only buttons and page
		// controls; UpdateLinks registers the parts again once bars are built.
		SetFocus();
	}

	private string GetDungeonPointLabelText(int dungeonPoint)
	{
		// Joins the caption with the formatted value wrapped in a rich-text colour tag, so only
		// the number is tinted.
		return StringTable.GetStringTable (StringTable.TableData.CONNECT_BATTLE_MENU_VITALITY_POINT) +
			"<color=#FFB400>" + string.Format (StringTable.GetStringTable (StringTable.TableData.CONNECT_BATTLE_MENU_VITALITY_POINT2),dungeonPoint) + "</color>";
    }

	//=================================
	private void SetHelpBookElement()
	{
		// The pattern test also fails on a null lookup, so the help button is hidden when there is
		// no invite entry, when the entry is disabled, or when its help book id finds nothing.
		if( GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find( UiWindowNameEnum.TechBattleRoomSelectMenu ) is ContentInviteElement contentInviteElement )
		{
			m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.help_book_id);
			if( !contentInviteElement.isEnable || m_helpBookElement == null )
			{
				m_helpBookButton.SetActive( false );
			}
		}
		else
		{
			m_helpBookButton.SetActive( false );
		}
	}

	//=================================

	public void Init (bool isReset)
	{
		reset = isReset;

		// The coroutine runs on the manager rather than on this panel, so deactivating this panel,
		// as the click handlers do, does not stop a load in progress.
		TechBattleManager.Inst.StartCoroutine (InitTask ());
	}

	//=================================
	private  IEnumerator InitTask ()
	{
		// The connecting dialog stays up across all three awaited requests and is removed only
		// after the bars are drawn.
		CommonUtilBase.CreateConnectDialog ();

		yield return TechBattleManager.Inst.StartCoroutine (TechBattleManager.Inst.GetBagItem ());

		yield return TechBattleManager.Inst.StartCoroutine (TechBattleManager.Inst.GetNowTryState ());

		yield return TechBattleManager.Inst.StartCoroutine (GetRoomList ());

		// Run after the DP state is fetched so the repair button matches current DP.
		isRepairButton ();

		// Page count comes from the filtered list, and every load returns to page 1.
		m_PageCtrl.CalcMaxPage (m_RoomList.Count, BAR_MAX);
		m_PageCtrl.NowPage = 1;

		// Bars are pooled: they are created on the first load only and reused by every later Init.
		if (m_BarList.Count == 0) {
			CreateBar ();
		}

		UpdateBar ();

		CommonUtilBase.DeleteConnectDialog ();

	}

	//=================================
	void isRepairButton()
	{

		// At or above max DP the repair button is greyed and its parent collider disabled; below
		// max both are restored. UpdateLinks reads that parent collider to decide whether focus
		// may land on the button.
		if (TechBattleManager.Inst.NowDP >= TechBattleManager.Inst.MaxDP) {
			m_DPRepairButtonLabel.color = Color.gray;
			m_DPRepairButtonSprite.color = Color.gray;
			if (m_DpRepairButtonCollider.enabled) {
				m_DPRepairButtonLabel.transform.parent.GetComponent<Collider> ().enabled = false;
			}
		} else {
			m_DPRepairButtonLabel.color = Color.white;
			m_DPRepairButtonSprite.color = Color.white;
			if (!m_DpRepairButtonCollider.enabled) {
				m_DPRepairButtonLabel.transform.parent.GetComponent<Collider> ().enabled = true;
			}
		}
	}

	//=================================
	private IEnumerator GetRoomList ()
	{
		// Player level and reincarnation count are read once, before any request, and every room's
		// limits are checked against these values.
		TechnicalBattleElement element = null;
		int myPlayerrReincarnationCount = PlayerController.inst.playerStatus.reincarnationCount;

		int playerLevel = PlayerController.inst.playerStatus.level;

		// Holds ids of rooms already accepted, so a room returned by both list calls is added at
		// most once.
		List<long> uidList = new List<long>();
		List<PvpRoomInfo> pvpRoomInfoList = new List<PvpRoomInfo>();
		// Cleared before the requests so a reload never keeps rooms from the previous list.
		m_RoomList.Clear ();

        //先に、自動マッチング（転生回数 == テクニカル開催時の転生回数）を表示させる
		yield return CommonApi.TechnicalBattleListRoomStart ((long id, PvpRoomInfo[] infos) => {
			// Both calls append to one pool in order, technical rooms first, so they lead the
			// displayed list.
			pvpRoomInfoList.AddRange (infos);
		}, 0);

        //次に、その他の戦闘（夢幻の王国）を表示させる
		yield return CommonApi.PvpListRoomStart ((long idx, PvpRoomInfo[] info)=> {
			pvpRoomInfoList.AddRange(info);
		});

		foreach(var roomInfo in pvpRoomInfoList)
		{
			//重複チェック
			if (uidList.Contains (roomInfo.room_uid))
				continue;
			
			//表示モード範囲外のルームは表示させない
			element = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(roomInfo.mission_no);
			// Only rooms whose mission is a multi-player course are listed. The lookup result is used
			// without a null check, so every mission_no must exist in technicalBattleData.
			if (!element.isMultiCourse)
				continue;
			
			// Detail requests go out one room at a time, each awaited, so callbacks never overlap.
			yield return CommonApi.PvpGetRoomDetailStart(((res) => {
				// A null response skips the room without recording its id.
				if(res == null) return;
				PvpRoomDetailInfo info = res.Value;
				
				// Limits are inclusive at both ends. Example: a room allowing reincarnations 1 to
				// 3 and levels 50 to 99 accepts a player with 2 reincarnations at level 60, but
				// not the same player at level 40.
				if (info.limit_reincarnation_count_min <= myPlayerrReincarnationCount
				    && info.limit_reincarnation_count_max >= myPlayerrReincarnationCount
				    && info.limit_lv_min <= playerLevel
				    && info.limit_lv_max >= playerLevel){
					
					m_RoomList.Add(roomInfo);
					uidList.Add(roomInfo.room_uid);
				}
			}), roomInfo.room_uid);
		}
    }

	//=================================
	private void CreateBar ()
	{
		//Barを作る
		m_BarPanel.CreateAndSetBar<TechBattleRoomBar>(
			delegate(TechBattleRoomBar bar, int idx) {
			}, 
			delegate(List<TechBattleRoomBar> list) {
			// Replaces the empty list from Awake with the created bars; the per-bar setup delegate
			// above does nothing.
			m_BarList = list;
		}, BAR_MAX, BAR_PATH
		);
	}

	//=================================
	private void UpdateBar ()
	{
		dispRoomCount = 0;

		// Example: with 23 rooms and a page index of 2, baseIdx is 20, bars 0 to 2 show rooms 20
		// to 22, bars 3 to 9 are hidden and dispRoomCount ends at 3.
		int baseIdx = m_PageCtrl.NowPageAsIdx * BAR_MAX;

		for(int i=0; i < m_BarList.Count; ++i)
		{
			if(baseIdx + i >= m_RoomList.Count)
			{
				m_BarList[i].gameObject.SetActive(false);
				continue;
			}
			
			dispRoomCount++;
			
			m_BarList[i].gameObject.SetActive(true);

			PvpRoomInfo? roomInfo = m_RoomList[baseIdx + i];
			m_BarList[i].SetInfo(roomInfo, GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(m_RoomList[baseIdx + i].mission_no));
		}

		// With no rooms, bar 0 is shown with null info so it can carry a message, and
		// dispRoomCount of 1 gives UpdateLinks a valid last room.
		if(m_RoomList.Count == 0)
		{
			//テキスト表示のためにBarをひとつ使用
			dispRoomCount = 1;
			m_BarList[0].gameObject.SetActive(true);
			m_BarList[0].SetInfo(null, null);
		}

		// Links are rebuilt after every redraw because the set of visible bars, and so lastRoom,
		// changes with the page.
		m_BarPanel.ScrollReset();

		UpdateLinks(reset);
    }

	void Update()
	{
		// Throttled on unscaled time so pausing or slowing the game clock does not freeze the
		// readout. Example: after a refresh at 5.00 s, a frame at 5.08 s is skipped and one at
		// 5.10 s refreshes. prevDPTextUpdateTime starts at 0, so the first refresh comes once 0.1
		// s of unscaled time has passed.
		if(DP_TEXT_UPDATE_INTERVAL <= Time.unscaledTime - prevDPTextUpdateTime)
		{
			prevDPTextUpdateTime = Time.unscaledTime;

			string minSymbol = string.Empty;
			string hourSymbol = string.Empty;
			int remainingDP = 0;
			System.TimeSpan remainingTime = new System.TimeSpan();
			// The manager fills the ref values; the hour and minute symbols are not used here.
			TechBattleManager.Inst.TimeUpdate(ref hourSymbol, ref minSymbol, ref remainingDP, ref remainingTime);

			m_DungeonPointLabel.text = GetDungeonPointLabelText (remainingDP);
			isRepairButton();

			// Fields are not zero-padded, so 1 h 5 min 3 s shows as 1:5:3.
			m_DPRepairValLabel.text = string.Format (StringTable.GetStringTable (StringTable.TableData.DD_DUNGEON_DETAIL_004) + "{0}:{1}:{2}"
				, "" + remainingTime.Hours.ToString(), remainingTime.Minutes, remainingTime.Seconds);
		}
	}

	#endregion
	//=================================



	//=--===============================
	#region UiPanelControl Methods
	//=================================
	public override void OnChildClick (GameObject component)
	{
		// Buttons are told apart by GameObject name; the table is rebuilt on every click and names
		// not in it are ignored.
		Dictionary<string, int> keyTable = new Dictionary<string, int> (7);
		keyTable.Add ("Return", 0);
		keyTable.Add ("RoomCreateBtn", 1);
		keyTable.Add ("RankingBtn", 2);
		keyTable.Add ("RankingRewardBtn", 3);
        keyTable.Add("DPRepairButton", 4);
        keyTable.Add("DecreDPRepair", 5);
		keyTable.Add("ButtonLeft", 6);

		string key = component.name;
		int val;

		if (key != null && keyTable.TryGetValue (key, out val)) 
		{
			switch (val) 
			{
			case 0:
				// Each sub-window hides this panel while open. A Close result shuts the whole
				// manager; otherwise the panel is shown again and reloaded with Init(true). Here a
				// DP_REPAIR result returns early and leaves the panel hidden.
				TechBattleRoomCreateMenu.Create (
					(res) => {
						if(res == GameConstants.WindowResult.Close)
						{
							TechBattleManager.Inst.Close();
							return;
						}

						if(res == GameConstants.WindowResult.DP_REPAIR)
						{
							return;
						}
						
						gameObject.SetActive (true);
						Init(true);
					}, TechBattleRoomCreateMenu.MenuMode.Create
					);
				gameObject.SetActive (false);
				break;
			case 1:
				TechBattleRoomCreateMenu.Create (
					(res) => {
						if(res == GameConstants.WindowResult.Close)
						{
							TechBattleManager.Inst.Close();
							return;
						}
						
						gameObject.SetActive (true);
						Init(true);
					}, TechBattleRoomCreateMenu.MenuMode.Ranking, TechBattleRoomCreateMenu.RankingMode.Now
				);
				gameObject.SetActive (false);
				break;
			case 2:

				TechBattleRankRewardSelectMenu.Create(
					(result) =>{
						if(result == GameConstants.WindowResult.Close)
						{
							TechBattleManager.Inst.Close();
							return;
						}

						gameObject.SetActive(true);
						Init(true);
					}, TechnicalBattleElement.Course.Single, TechnicalBattleElement.Type.Rush);
				gameObject.SetActive (false);

				break;
			case 3:
				TechBattleManager.Inst.Close ();
				break;
        	case 4:
				// Reloads rooms and DP without passing a focus reset.
				Init (false);
				break;
			case 5:
				// The callback refreshes the repair button state once the repair window finishes.
				StartCoroutine (TechBattleManager.Inst.CreateDPRepairWindow (gameObject, false, () => {
					isRepairButton ();	
				}));
				gameObject.SetActive(false);
				break;
			case 6:
				OnClickHelpBook();
				break;
			}
		}
	}

	//=================================
	public override void OnBackKey ()
	{
		// Back is ignored while ConnectingDialogBase.Inst is set, so closing the manager cannot
		// cut into an open connecting dialog.
		if (ConnectingDialogBase.Inst != null) {
			return;
		}

		TechBattleManager.Inst.Close ();
	}

	//=================================
	private void OnClickHelpBook()
	{
		// Covers the case where SetHelpBookElement found no entry or no help book.
		if( m_helpBookElement == null )
		{
			return;
		}

		gameObject.SetActive( false );
		// The help window only re-shows this panel on return; unlike the other sub-windows, no
		// Init follows.
		var execObject = HelpContentExec.Create( ( isContinue ) =>
		{
			gameObject.SetActive( true );
		},m_helpBookElement );
	}

	//=================================
	//=================================
	private void BarClick (GameObject obj)
	{
		PvpRoomInfo? info = obj.GetComponent<TechBattleRoomBar>().RoomInfo;

		// Bars without room info do nothing.
		if(info == null)
			return;

		// Declared before assignment so the callback can reach the created detail menu and open
		// the repair window over it; in that case this panel stays hidden.
		TechBattleRoomDetailMenu detailMenu = null;
		detailMenu = TechBattleRoomDetailMenu.Create ((GameConstants.WindowResult res) => {

				if (res == GameConstants.WindowResult.Close)
				{
					TechBattleManager.Inst.Close();
					return;
				}

				if (res == GameConstants.WindowResult.DP_REPAIR)
				{
					CommonUtilBase.StartCoroutine(TechBattleManager.Inst.CreateDPRepairWindow(detailMenu.gameObject, true, () => { }));
					return;
				}
				
				gameObject.SetActive(true);
				Init(true);
			}, info.Value);

		gameObject.SetActive (false);
	}

	#endregion
	//===================================


	//=--===============================
	#region UIFocusable

	private void SetFocus()
	{
		// Default left/right moves are turned off, so horizontal movement comes only from the
		// explicit links in UpdateLinks, and cancel maps to the close button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus (GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.EXCLUSIVE, gameObject);
		m_FocusCom.disableDefaultLRMove = true;
        m_FocusCom.SetCancelButtonChange(m_CloseLabel.transform.parent.gameObject);
    }

	//=================================
	private void UpdateLinks(bool isReset)
	{
		// The registered parts include hidden bars, but only the first dispRoomCount bars get link
		// entries.
		m_FocusCom.SetParts (GetFocusObjList(), isReset);

		m_FocusCom.ResetItemLinkElem();
		
		GameObject repairButton = m_DPRepairButtonLabel.transform.parent.gameObject;
		GameObject createButton = m_CreateLabel.transform.parent.gameObject;
		GameObject rankingButton = m_RankingLabel.transform.parent.gameObject;
		GameObject rankingRewardButton = m_RankingRewardLabel.transform.parent.gameObject;
		GameObject closeButton = m_CloseLabel.transform.parent.gameObject;
		GameObject updateButton = m_UpdateLabel.transform.parent.gameObject;
		GameObject firstRoom = m_BarList[0].gameObject;
		// The last active bar, so moving up from any page control lands on the bottom visible
		// room.
		GameObject lastRoom = m_BarList[dispRoomCount-1].gameObject;
		GameObject pageLeft = m_PageCtrl.LeftArrowObject;
		GameObject pageInputObject = m_PageCtrl.PageInputObject;
		GameObject pageRight = m_PageCtrl.RightArrowObject;
		bool repairEnable = repairButton.GetComponent<Collider>().enabled;
		// When the repair button's collider is disabled, links that would lead to it go to the
		// close or create button instead, so focus skips the greyed button.
		GameObject createUpTarget = repairEnable ? repairButton : closeButton;
		GameObject nextBackTarget = repairEnable ? repairButton : createButton;

		// フォーカスリストへアイテム追加
		List<UIFocusableItemLinkElem> elemList = new List<UIFocusableItemLinkElem>();

		// The left-column buttons form a loop from repair through create, ranking and ranking
		// reward to close and back; each of them links across to the update button, except close,
		// which leads to the page controls.
		elemList.Add(new UIFocusableItemLinkElem(repairButton, closeButton, createButton, updateButton, null));
		elemList.Add(new UIFocusableItemLinkElem(createButton, createUpTarget, rankingButton, updateButton, null));
		elemList.Add(new UIFocusableItemLinkElem(rankingButton, createButton, rankingRewardButton, updateButton, null));
		elemList.Add(new UIFocusableItemLinkElem(rankingRewardButton, rankingButton, closeButton, updateButton, null));
		elemList.Add(new UIFocusableItemLinkElem(closeButton, rankingRewardButton, nextBackTarget, pageLeft, null));
		elemList.Add(new UIFocusableItemLinkElem(updateButton, pageLeft, firstRoom, null, nextBackTarget));
		elemList.Add(new UIFocusableItemLinkElem(pageLeft, lastRoom, updateButton, pageInputObject, closeButton));
		elemList.Add(new UIFocusableItemLinkElem(pageInputObject, lastRoom, updateButton, pageRight, pageLeft));
		elemList.Add(new UIFocusableItemLinkElem(pageRight, lastRoom, updateButton, null, pageInputObject));

		// Rooms join the rest only through the first bar, which links up to the update button;
		// every room links back to the left column.
		for (int i = 0; i < dispRoomCount; i++)
		{
			elemList.Add(new UIFocusableItemLinkElem(
				m_BarList[i].gameObject, 
				i == 0 ? updateButton : null, 
				null, 
				null, 
				nextBackTarget));
		}

		// 下部登録処理
		for (int i = 0; i < elemList.Count; i++)
		{
			m_FocusCom.AddItemLinkElem(elemList[i]);
		}
	}

	//=================================
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> gObjList = new List<GameObject>();

		// Order is the six buttons, then every pooled bar including hidden ones, then the page
		// controls.
		gObjList.Add(m_DPRepairButtonLabel.transform.parent.gameObject);
		gObjList.Add(m_CreateLabel.transform.parent.gameObject);
		gObjList.Add(m_RankingLabel.transform.parent.gameObject);
		gObjList.Add(m_RankingRewardLabel.transform.parent.gameObject);
		gObjList.Add(m_CloseLabel.transform.parent.gameObject);
		gObjList.Add(m_UpdateLabel.transform.parent.gameObject);

		foreach (TechBattleRoomBar obj in m_BarList)
		{
			gObjList.Add(obj.gameObject);
		}

		gObjList.AddRange(m_PageCtrl.GetFocusObjList());
		
		return gObjList;
	}

	#endregion
	//===================================
}
