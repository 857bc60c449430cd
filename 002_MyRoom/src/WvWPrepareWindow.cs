/*
 * Runs a step-by-step WvW preparation window: a first step that can open a separate status window,
 * an item-selection step, a group-choice step and a confirmation step that sends the result to the
 * server. Create instantiates the UI and seeds the group and change count, Awake fills the fixed
 * labels and the group-name dictionary, and Start fetches server time and the carried item list
 * before entering the first state. Each assignment to State runs StateChangeInit, which repaints
 * the step labels, swaps the per-state click handler and rebuilds the focus list. Clicks run as
 * coroutines behind one disable flag, so one handler runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WvWPrepareWindow : UiPanelControl
{
	/// <summary>
	/// Steps in the order the window walks them; the click handlers advance with State + 1, so the
	/// numeric order of these members is the step order.
	/// </summary>
	public enum eState : int
	{
		Prepare01 = 0,
		Prepare02,
		Prepare03,
		Prepare04,
		PrepareConfirm,
	}

	/// <summary>
	/// Group identifiers; None means no group chosen yet, and Max is only a bound, used as the
	/// exclusive upper limit when a group is picked at random.
	/// </summary>
	public enum eGroupKind : int
	{
		None = 0,
		Red,
		Blue,
		Green,
		Max,
	}
	[SerializeField]
	private UILabel m_LeftTitleLabel;		//左
	[SerializeField]
	private UILabel m_RightTitleLabel;      //右

	[SerializeField]
	private UILabel m_Prepare01Label;		// 1
	[SerializeField]
	private UILabel m_Prepare02Label;		// 2
	[SerializeField]
	private UILabel m_Prepare03Label;		// 3
	[SerializeField]
	private UILabel m_PrepareConfirmLabel;	// 4

	[SerializeField]
	private UILabel m_CloseButtonLabel;	// 閉じる
	[SerializeField]
	private UILabel m_ConfirmButtonLabel;	// 確認
	[SerializeField]
	private UILabel m_OKButtonLabel;		// OK
	[SerializeField]
	private ItemDescPanel m_DescPanel;		// 説明文パネル
	[SerializeField]
	private PullDownListButton m_PullDownListButton;	// プルダウンボタン
	[SerializeField]
	private UISprite m_PullDownListButtonSprite;		// プルダウンボタンスプライト
	[SerializeField]
	private BoxCollider m_PullDownListButtonCol;	// プルダウンボタンの当たり判定
	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private GameObject m_helpBookButton;
	/// <summary>
	/// Remaining group changes; the group pull-down is enabled in Prepare03 only while this is
	/// above zero, and it defaults to 1 unless Create receives copy info.
	/// </summary>
	protected int m_GroupChangeableCount = 1; //変更可能回数
	private eState m_State;	//状態
	/// <summary>
	/// The setter calls StateChangeInit on every assignment, even when the value is unchanged, so
	/// writing State is what switches handlers and redraws the window.
	/// </summary>
	protected eState State				{ get { return m_State; } set { m_State = value; StateChangeInit(); } }    //状態
	protected UILabel Prepare01Label               { get { return m_Prepare01Label; } }
	protected UILabel Prepare02Label               { get { return m_Prepare02Label; } }
	protected UILabel Prepare03Label               { get { return m_Prepare03Label; } }
	protected UILabel PrepareConfirmLabel          { get { return m_PrepareConfirmLabel; } }
	protected UILabel RightTitleLabel              { get { return m_RightTitleLabel; } }
	protected UILabel ConfirmButtonLabel           { get { return m_ConfirmButtonLabel; } }
	protected UILabel MsgLabel                     { get { return m_MsgLabel; } }
	protected bool PullDownListButtonActive { set { m_PullDownListButton.gameObject.SetActive (value); } }
	protected UILabel OKButtonLabel	               { get { return m_OKButtonLabel; } }
	protected UILabel CloseButtonLabel	               { get { return m_CloseButtonLabel; } }
	protected ItemDescPanel DescPanel				{ get { return m_DescPanel; } }
	/// <summary>
	/// Handler that OnClickTask runs for clicks other than close and help; StateChangeInit replaces
	/// it on each state change.
	/// </summary>
	private Func<GameObject,IEnumerator>    m_StateClickFunc = null;  //状態別クリック処理を保持する
	protected Func<GameObject,IEnumerator> StateClickFunc { get { return m_StateClickFunc; } set { m_StateClickFunc = value; } }
	/// <summary>
	/// Per-frame callback invoked by Update; null until the first state is entered.
	/// </summary>
	private Action m_StateUpdateFunc = null;
	private UIFocusableComponent m_FocusCom = null;// フォーカスコンポーネント
	protected UIFocusableComponent FocusCom { get { return m_FocusCom; } }
	protected eGroupKind GroupKind				{ get { return m_GroupKind; } set { m_GroupKind = value; } }	// 決定したグループIDを保持するプロパティ
	protected int GroupChangeableCount { set { m_GroupChangeableCount = value; } }	// 変更可能回数	
	protected bool IsSettingChange { get { return m_IsSettingChange; } set { m_IsSettingChange = value; } }	// データ変更可能か
	protected bool IsClickDisable { get { return m_IsClickDisable; } set { m_IsClickDisable = value; } }	// クリック無効か
	/// <summary>
	/// None means undecided; the confirmation step then draws a random group before sending it to
	/// the server.
	/// </summary>
	eGroupKind								m_GroupKind;			// 決定したグループID
	CompactDictionary<eGroupKind, string>	m_GroupNameDic = null;	// グループ名を保持しているディクショナリ
 	protected List<InventoryListResponsePacket.Bag> CarryItemList { get { return m_CarryItemList; } }// 所持アイテムリスト
 	List<InventoryListResponsePacket.Bag>	m_CarryItemList = null;	// 所持アイテムのリスト

	/// <summary>
	/// Whole days since the start of the current WvW period, set in Start from server time; stays 0
	/// when no period matches.
	/// </summary>
	private int					m_WvWStartElapsedDays = 0;	//開始の合戦：経過日
	/// <summary>
	/// Set to true by Create; when true, confirmation asks a Yes/No question first and the group
	/// change is also limited by elapsed days.
	/// </summary>
	private bool m_IsSettingChange = false;	// データ変更可能か
	/// <summary>
	/// Blocks new clicks and the back key while a click coroutine is running.
	/// </summary>
	private bool m_IsClickDisable = false;

	public static WvWPrepareWindow Create()
	{
		return	Create(null);
	}

	/// <summary>
	/// The window object is created first, and its fields are set only after creation; Start runs
	/// later than Awake, so the group and count written here are in place before Start preselects
	/// the pull-down. Without copy info the group stays None and the count stays 1.
	/// </summary>
	public static WvWPrepareWindow Create(System.Nullable<WvwSimpleCopyCharacterInfo> copyCharaInfo)
	{
		WvWPrepareWindow		ret = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(1268129474u)).GetComponent<WvWPrepareWindow>();

		if(copyCharaInfo.HasValue)
		{
			// team_no is cast directly, so 1, 2 and 3 map to Red, Blue and Green and 0 to None.
			ret.m_GroupKind = (eGroupKind)copyCharaInfo.Value.team_no;
			ret.m_GroupChangeableCount = copyCharaInfo.Value.count_of_team_no_changeable;
		}
		ret.m_IsSettingChange = true;

		return	ret;
	}

	protected override void Awake()
	{
		base.Awake();
		// Awake fills only the fixed texts; the per-step texts are set by StateChangeInit once
		// Start enters a state.
		this.m_LeftTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_TITLE_LAST );
		m_RightTitleLabel.text = string.Empty;
		this.m_Prepare01Label.text = Module.gxo<string>(1837989318u) + StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_1_TEAM );
		this.m_Prepare02Label.text = Module.gxp<string>(1394968273u) + StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_2_BGCOPY );
		this.m_Prepare03Label.text = Module.gxn<string>(963030214u) + StringTable.GetStringTable( StringTable.TableData.UI_WVw_PREPARE_3_COPY );
		this.m_PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_CONFIRM_TITLE );

		this.m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CMNU_FREECHAT_CLOSE ); //閉じる
		this.m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CMNU_OK ); //OK

		// グループIDとグループ名の辞書を作る
		m_GroupNameDic = new CompactDictionary<eGroupKind, string>();
 		m_GroupNameDic.Add(eGroupKind.None,  StringTable.GetStringTable(StringTable.TableData.UI_WVW_GROUP_NAME_NONE));	// グループIDなしのグループ名が入る
 		m_GroupNameDic.Add(eGroupKind.Red,   StringTable.GetStringTable(StringTable.TableData.UI_WVW_GROUP_NAME_RED));	// グループID１のグループ名が入る
 		m_GroupNameDic.Add(eGroupKind.Blue,  StringTable.GetStringTable(StringTable.TableData.UI_WVW_GROUP_NAME_BLUE));	// グループID２のグループ名が入る
 		m_GroupNameDic.Add(eGroupKind.Green, StringTable.GetStringTable(StringTable.TableData.UI_WVW_GROUP_NAME_GREEN));	// グループID３のグループ名が入る

		// Runs in Awake so the help button is hidden before the window is first drawn when no help
		// data applies.
		SetHelpBookElement();
	}

	HelpBookElement m_helpBookElement;

	/// <summary>
	/// ヘルプブックデータの設定
	/// </summary>
	void SetHelpBookElement(){
		var wvwInviteEle = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.WvWPrepareWindow);
		// Returns as soon as an enabled entry is found, so the button is hidden only when no
		// enabled entry exists for this window.
		if(wvwInviteEle != null){
			var ele = wvwInviteEle.Value;
			if(ele.isEnable){
				this.m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(ele.help_book_id);
				return;
			}
		}

		if(this.m_helpBookElement == null){
			this.m_helpBookButton.SetActive(false);
		}
	}



	/// <summary>
	/// コルーチン
	/// </summary>
	protected virtual IEnumerator Start()
	{
		// Pull-down entries come from the dictionary's values in the order GetEnumerable yields
		// them, None included.
		List<string>	pulldownList = new List<string>();
		using( var enumerator = m_GroupNameDic.GetEnumerable().GetEnumerator() )
		{
			while( enumerator.MoveNext() )
			{
				var pair = enumerator.Current;
				pulldownList.Add(pair.Value);
			}
		}
		// プルダウンボタンに既に決めたグループを表示しておく
 		m_PullDownListButton.Init( pulldownList,
 			(name) =>
 		{
 			// Maps the selected display name back to its group by comparing values; if two groups
 			// shared a name, the first one enumerated would win.
 			foreach( var pair in m_GroupNameDic.GetEnumerable())
 			{
 				if( pair.Value == name )
 				{
					eGroupKind groupKind = pair.Key;
 					m_GroupKind = groupKind;
 					break;
 				}
 			}
 		} );

		// Preselects the group already held, for example Blue from copy info; if m_GroupKind has
		// no entry, the button keeps its default text.
		foreach( var pair in m_GroupNameDic.GetEnumerable())
		{
			if( pair.Key == m_GroupKind )
			{
				m_PullDownListButton.SelectBar( pair.Value );
				m_PullDownListButton.ButtonLabel.text = pair.Value;
				break;
			}
		}

		// ローディングを表示
		CommonUtil.CreateConnectDialog();

		// Server time is converted to local time and looked up in the WvW timetable. For example,
		// 2.7 days after the period start, the cast to int truncates and stores 2.
		yield return CommonApi.GetServerTime( ( t ) =>
		{
			var localNow = CommonUtil.GetTimeOnLocale(t);

			var ele = GlobalResources.GLOBAL_RESOURCES.wvwTimeTableData.FindPeriod(localNow);
			if (ele != null)
			{
				m_WvWStartElapsedDays = (int)(localNow - ele.StartDate).TotalDays;
			}
		} );

		// The carried item list is fetched only while it is still null; the connect dialog stays
		// up across both server waits.
		if( m_CarryItemList == null )
		{
			yield return WvWPrepareItemSelectWindow.GetEquipItemList( ( res ) => m_CarryItemList = res );
		}

		CommonUtil.DeleteConnectDialog();

		// OKと閉じるボタンのフォーカスを作る
		List<GameObject>	focusObjList = new List<GameObject>();
		focusObjList.Add( m_OKButtonLabel.transform.parent.gameObject );
		focusObjList.Add( m_CloseButtonLabel.transform.parent.gameObject );
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( focusObjList.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject );

		// Entering the first state installs the first click handler; clicks before this point find
		// no handler and only re-enable input.
		State = eState.Prepare01;
	}

	// 削除
	protected void Delete()
	{
		Destroy( this.gameObject );
	}


	/// <summary>
	/// Each state installs an empty callback, so this currently runs no per-frame logic.
	/// </summary>
	private void Update()
	{
		if( m_StateUpdateFunc != null ) m_StateUpdateFunc();
	}

	// クリックイベント共通処理
	public override void OnChildClick( GameObject component )
	{
		// Clicks are dropped while another click coroutine is still running, for example while a
		// sub-window is open.
		if(m_IsClickDisable == false){
			StartCoroutine( OnClickTask( component ) );
		}
	}

	// クリックイベント
	IEnumerator OnClickTask(GameObject component)
	{
		// Set before any await so that a second click during a server call or a sub-window is
		// ignored; it is reset only on the path that runs the state handler.
		m_IsClickDisable = true;
		string name = component.name;
		if( name != null )
		{
			// Close and help are handled before the state handler, so they work in every state.
			if( name == Module.gxp<string>(3959393481u) ) // close ボタン
			{
				Delete();
				yield break;
			}
			if( name == Module.gxl<string>(633066347u) ) // ヘルプボタン
			{
				OnClickHelpBook();
				yield break;
			}
		}
		if( m_StateClickFunc != null )
		{
			// The state handler is awaited in full, including any sub-window it waits on, before
			// clicks are enabled again.
			yield return m_StateClickFunc( component );
		}
		m_IsClickDisable = false;
	}

	/// <summary>
	/// バックキーで閉じれないようにdisableもセット
	/// </summary>
	public override void OnBackKey()
	{
		// The back key closes the window only when no click coroutine is running.
		if(m_IsClickDisable == false){
			Delete();
		}
	}

	private void OnClickHelpBook()
	{
		// Clicks are re-enabled here because OnClickTask leaves the help path without resetting
		// the flag.
		m_IsClickDisable = false;

		if(this.m_helpBookElement != null){

			// ヘルプ表示中はウィンドウを隠す
			gameObject.SetActive(false);

			HelpContentExec.Create(
				(res) =>
				{
					gameObject.SetActive(true);
				},
				this.m_helpBookElement
			);

		}
	}

	/// <summary>
	/// 状態別ボタン処理
	/// </summary>
	protected IEnumerator StateClick_Prepare01(GameObject component)
	{
		string name = component.name;
		if( name == null )
		{
			yield break;
		}

		// One named button advances to the next step, and the other opens a separate window loaded
		// from Resources.
		if( name == Module.gxm<string>(3803067795u) )
		{
			// The step advances through the enum order.
			State = State + 1;
		}
		else if( name == Module.gxo<string>(225775593u) )
		{
			// ウィンドウを画面外へ退避させる
			Vector3 orgPos = gameObject.transform.localPosition;
			Vector3 hidePos = orgPos;
			// The window is moved 5000 units sideways rather than deactivated, so this coroutine
			// keeps running while it waits.
			hidePos.x += 5000f;
			gameObject.transform.localPosition = hidePos;

			// The main UI visibility is recorded before the sub-window opens, so that the state
			// can be restored after it closes.
			bool mainUIVisible = UIManager.MainUIVisible;
			GameObject subWindow = UnityEngine.Object.Instantiate<GameObject>( (GameObject)Resources.Load( Module.gxl<string>(2996639792u) ) );
			StatusWindowManager.Inst.SetWvW();

			// A destroyed Unity object compares equal to null, so this loop waits frame by frame
			// until the sub-window is destroyed.
			while( subWindow != null )
			{
				yield return null;
			}

			// If the main UI was hidden before, it is hidden again, and gameplay input is marked
			// invalid once more after the sub-window closes.
			if( mainUIVisible == false )
			{
				SceneManager.invalidGamePlay = true;
				UIManager.MainUIVisible = false;
			}
			gameObject.transform.localPosition = orgPos;
		}
	}

	protected IEnumerator StateClick_Prepare02(GameObject component)
	{
		string	name = component.name;
		if( name == null )
		{
			yield break;
		}

		if( name == Module.gxl<string>(203220764u) )
		{
			// ウィンドウを画面外へ退避させる
			Vector3 orgPos = gameObject.transform.localPosition;
			Vector3 hidePos = orgPos;
			hidePos.x += 5000f;
			gameObject.transform.localPosition = hidePos;

			// The current list is passed in as the starting selection; a null result keeps the
			// previous list, and any other result is copied into a new list.
			WvWPrepareItemSelectWindow itemSelectWindow = WvWPrepareItemSelectWindow.Create( (res) =>
			{
				if( res != null )
				{
					m_CarryItemList = new List<InventoryListResponsePacket.Bag>( res );
				}
			}, m_CarryItemList );

			while( itemSelectWindow != null )
			{
				yield return null;
			}

			gameObject.transform.localPosition = orgPos;
		}
		else if( name == Module.gxm<string>(3803067795u) )
		{
			// Advances from Prepare02 to Prepare03.
			State = State + 1;
		}
	}

	protected IEnumerator StateClick_Prepare03(GameObject component)
	{
		string	name = component.name;
		if( name != null && name == Module.gxm<string>(3803067795u) )
		{
			// From Prepare03 this gives Prepare04, which StateChangeInit treats the same as
			// PrepareConfirm.
			State = State + 1;
		}
		yield break;
	}

	/// <summary>
	/// 状態別ボタン処理
	/// </summary>
	protected virtual IEnumerator StateClick_PrepareConfirm(GameObject component)
	{
		string	name = component.name;
		// Only one named button is acted on here; the handler never advances State, so this is the
		// last step.
		if( name == null || name != Module.gxp<string>(2797785010u) ) // 決定ボタン以外は無視
		{
			yield break;
		}

		var		isYes = true;
		// The Yes/No question is asked only when m_IsSettingChange is true; otherwise isYes stays
		// true and the server calls go ahead directly.
		if( m_IsSettingChange == true )
		{
			// まずはサーバに送ってもいいかどうか聞く
			yield return CommonApi.YesNoDialogTask( (res) => isYes = res,
				StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_08 ),
				StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_09 ),
				StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_10 ),
				StringTable.GetStringTable( StringTable.TableData.CMNU_CANCEL ),
				true, null );
		}

		// Answering No closes the window without any server call.
		if( isYes == false )
		{
			Delete();
			yield break;
		}

		CommonUtil.CreateConnectDialog();

		// Each carried bag becomes one entry with amount, unique id and item number at the same
		// index; an empty list sends a zero-length array.
		MinimumItemInfo[]	item_list = new MinimumItemInfo[m_CarryItemList.Count];
		for( int i = 0; i < m_CarryItemList.Count; ++i )
		{
			item_list[i].item_amount = m_CarryItemList[i].itemCount;
			item_list[i].item_uid = m_CarryItemList[i].itemUniqueNo;
			item_list[i].item_no = m_CarryItemList[i].itemNo;
		}

		ServerApiResult	result = ServerApiResult.GAMEAPIRESULT_OK;
		// The server calls run in a fixed order: copy, info get, item copy, info set. A failure in
		// any of them shows the error dialog and stops, with the connect dialog deleted only
		// when that dialog closes, so later steps never run after a failed one.
		yield return CommonApi.WorldOverCharacterCopy2Start( (res) => result = res );
		if( result != ServerApiResult.GAMEAPIRESULT_OK )
		{
			OkWindowExec.Create( (res) => CommonUtil.DeleteConnectDialog(),
				StringTable.GetStringTable( StringTable.TableData.UI_WVW_TITLE_LAST ),
				StringTable.GetStringTable( StringTable.TableData.CMNU_SERVER_ERROR ) );
			yield break;
		}

		yield return CommonApi.WorldOverCharacterInfoGetStart( (res, info) =>
		{
			result = res;
			// Shortcuts are copied to the returned player number only when the call succeeds and
			// info is present; a success without info continues without copying.
			if( res == ServerApiResult.GAMEAPIRESULT_OK && info.HasValue )
			{
				ShortCutCopy( info.Value.player_no );
			}
		} );
		if( result != ServerApiResult.GAMEAPIRESULT_OK )
		{
			OkWindowExec.Create( (res) => CommonUtil.DeleteConnectDialog(),
				StringTable.GetStringTable( StringTable.TableData.UI_WVW_TITLE_LAST ),
				StringTable.GetStringTable( StringTable.TableData.CMNU_SERVER_ERROR ) );
			yield break;
		}

		yield return CommonApi.WorldOverCharacterCopyStart( (res) => result = res, item_list );
		if( result != ServerApiResult.GAMEAPIRESULT_OK )
		{
			OkWindowExec.Create( (res) => CommonUtil.DeleteConnectDialog(),
				StringTable.GetStringTable( StringTable.TableData.UI_WVW_TITLE_LAST ),
				StringTable.GetStringTable( StringTable.TableData.CMNU_SERVER_ERROR ) );
			yield break;
		}

		// 陣営が未決定ならランダムで決める
		if( m_GroupKind == eGroupKind.None )
		{
			m_GroupKind = (eGroupKind)UnityEngine.Random.Range( (int)eGroupKind.Red, (int)eGroupKind.Max );
		}

		// フィールドIDはグループIDから取得する
		int		fieldNo = GlobalResources.GLOBAL_RESOURCES.wvwFieldData.GetLobbyRoomFieldNo( (int)m_GroupKind );
		// The session is reconnected and the window deleted only when this last call succeeds.
		yield return CommonApi.WorldOverCharacterInfoSetStart( (res) => result = res, (int)m_GroupKind, fieldNo );
		if( result != ServerApiResult.GAMEAPIRESULT_OK )
		{
			OkWindowExec.Create( (res) => CommonUtil.DeleteConnectDialog(),
				StringTable.GetStringTable( StringTable.TableData.UI_WVW_TITLE_LAST ),
				StringTable.GetStringTable( StringTable.TableData.CMNU_SERVER_ERROR ) );
			yield break;
		}

		// The connect dialog is removed before the session is ended and the WvW login starts, and
		// the window is deleted last.
		CommonUtil.DeleteConnectDialog();

		NetManager.inst.EndAuth();
		NetManager.inst.LoginWvsWStart(0);

		Delete();
	}

 	// 状態変更時に呼ばれる初期化処理
 	protected virtual void StateChangeInit()
 	{
		List<GameObject>	focus_object_list = null;
 		switch( m_State )
 		{
		case eState.Prepare01:
			{
				Prepare01Label.color = Color.green;
				Prepare02Label.color = Color.gray;
				Prepare03Label.color = Color.gray;

				m_PrepareConfirmLabel.color = Color.gray;
				m_PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_CONFIRM_TITLE );
				m_RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_1_TEAM );
				m_ConfirmButtonLabel.transform.parent.gameObject.SetActive( true );
				m_ConfirmButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE__03_COPY );
				m_MsgLabel.gameObject.SetActive( false );

				PullDownListButtonActive = false;
				m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CMNU_OK );
				m_DescPanel.DescText = StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_01 );

				m_StateClickFunc = StateClick_Prepare01;
				m_StateUpdateFunc = () =>
				{
				};

				focus_object_list = new List<GameObject>();
				focus_object_list.AddRange( m_DescPanel.GetFocusObjList() );
				focus_object_list.Add( m_ConfirmButtonLabel.transform.parent.gameObject );
				focus_object_list.Add( m_OKButtonLabel.transform.parent.gameObject );
				focus_object_list.Add( m_CloseButtonLabel.transform.parent.gameObject );
				// The focus order follows the description panel's focus objects, then the confirm
				// button, then OK and then close.
				m_FocusCom.SetParts( focus_object_list, true );
				break;
			}

		case eState.Prepare02:
			{
				Prepare01Label.color = Color.white;
				Prepare02Label.color = Color.green;
				Prepare03Label.color = Color.gray;
				PrepareConfirmLabel.color = Color.gray;

				m_PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_CONFIRM_TITLE );
				m_RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_2_BGCOPY );
				m_ConfirmButtonLabel.transform.parent.gameObject.SetActive( true );
				m_ConfirmButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_2_BGCOPY );

				m_MsgLabel.gameObject.SetActive( false );
				PullDownListButtonActive = false;
				m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CMNU_OK );	// OK
				m_DescPanel.DescText = StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_02 );

				m_StateClickFunc = StateClick_Prepare02;
				m_StateUpdateFunc = () =>
				{
				};

				focus_object_list = new List<GameObject>();
				focus_object_list.AddRange( m_DescPanel.GetFocusObjList() );
				focus_object_list.Add( m_ConfirmButtonLabel.transform.parent.gameObject );
				focus_object_list.Add( m_OKButtonLabel.transform.parent.gameObject );
				focus_object_list.Add( m_CloseButtonLabel.transform.parent.gameObject );
				m_FocusCom.SetParts( focus_object_list, true );
				break;
			}

		case eState.Prepare03:
			{
				Prepare01Label.color = Color.white;
				Prepare02Label.color = Color.white;
				Prepare03Label.color = Color.green;

				m_PrepareConfirmLabel.color = Color.gray;
				m_PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_CONFIRM_TITLE );
				m_RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVw_PREPARE_3_COPY );
				// This step uses the group pull-down instead of the confirm button, so the button
				// is hidden and the message label is shown.
				m_ConfirmButtonLabel.transform.parent.gameObject.SetActive( false );
				m_MsgLabel.gameObject.SetActive( true );

				PullDownListButtonActive = true;
				m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CMNU_OK );
				m_DescPanel.DescText = StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_03 ) + Module.gxn<string>(734184988u) + StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_06 );

				m_StateClickFunc = StateClick_Prepare03;
				m_StateUpdateFunc = () =>
				{
				};

				// 陣営変更が可能かどうか
				ConstElement	constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.WVW_GROUP_CHANGE_ELAPSED_DAYS );
				// The limit comes from the first value of a constant entry and must be an integer
				// string, or int.Parse throws.
				int		changeLimitDays = int.Parse( constEle.value[0] );
				// Changing is allowed only with changes left and either no setting change or fewer
				// elapsed days than the limit. For example, count 1, setting change on and limit
				// 3: elapsed 2 enables the pull-down, elapsed 3 disables it.
				if( m_GroupChangeableCount > 0 && ( m_IsSettingChange == false || m_WvWStartElapsedDays < changeLimitDays ) )
				{
					m_MsgLabel.text = StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_04 );
					m_PullDownListButtonCol.enabled = true;
					m_PullDownListButton.ButtonLabel.color = Color.white;
					m_PullDownListButtonSprite.color = Color.white;
				}
				else
				{
					m_MsgLabel.text = Module.gxm<string>(2624006385u) + StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_07 );
					// The collider is turned off and the label and sprite are grayed to
					// 121/121/121, so the pull-down shows its value but cannot be tapped.
					m_PullDownListButtonCol.enabled = false;
					m_PullDownListButton.ButtonLabel.color = new Color32( 121, 121, 121, 255 );
					m_PullDownListButtonSprite.color = new Color32( 121, 121, 121, 255 );
				}

				focus_object_list = new List<GameObject>();
				focus_object_list.AddRange( m_DescPanel.GetFocusObjList() );
				focus_object_list.AddRange( m_PullDownListButton.GetFocusObjList() );
				focus_object_list.Add( m_OKButtonLabel.transform.parent.gameObject );
				focus_object_list.Add( m_CloseButtonLabel.transform.parent.gameObject );
				m_FocusCom.SetParts( focus_object_list, true );
				break;
			}
			
		case eState.Prepare04:		// this window has no step 4: it is the confirmation
		case eState.PrepareConfirm:	// 状態がPrepareConfirmのとき
			{
				Prepare01Label.color = Color.white;
				Prepare02Label.color = Color.white;
				Prepare03Label.color = Color.white;
				PrepareConfirmLabel.color = Color.green;

				m_PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_4_CONFIRM );
				m_RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_4_CONFIRM );
				// The confirmation step has only OK and close in the focus order; the click
				// handler acts on one named button.
				m_ConfirmButtonLabel.transform.parent.gameObject.SetActive(false);

				m_MsgLabel.gameObject.SetActive( true );
				m_MsgLabel.text = Module.gxl<string>(631923810u) + StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_WINDOW_05 ) + Module.gxn<string>(734184988u) + StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE_WINDOW_06 );
				
				PullDownListButtonActive = false;
				m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WVW_PREPARE__04_OK );	// OK
				m_DescPanel.DescText = StringTable.GetStringTable( StringTable.TableData.GW_WVW_PREPARE_WINDOW_05 );

				m_StateClickFunc = StateClick_PrepareConfirm;
				m_StateUpdateFunc = () =>
				{
				};

				focus_object_list = new List<GameObject>();
				focus_object_list.AddRange( m_DescPanel.GetFocusObjList() );
				focus_object_list.Add( m_OKButtonLabel.transform.parent.gameObject );
				focus_object_list.Add( m_CloseButtonLabel.transform.parent.gameObject );
				m_FocusCom.SetParts( focus_object_list, true );
				break;
			}
 		}
 	}

	/// <summary>
	/// ショートカットを指定キャラにも設定する
	/// </summary>
	/// <param name="CharaNo"></param>
	protected void ShortCutCopy(int CharaNo)
	{
		// Walks every slot of the current character's shortcut data and saves each one to the same
		// index i for the character given by CharaNo.
		Shortcut scData = ShortCutManager.m_inst.myCharaShortcut;
		int i = 0;
		for( i = 0; i < scData.shortcutData.Length; ++i )
		{
			var data = scData.shortcutData[i];
			switch( data.kind )
			{
			// Skill shortcuts are saved with the skill item number, and only when that number is
			// found in the skill item data.
			case ShortcutKind.Skill:
				{
					var skillShortcut = scData.shortcutData[i] as SkillShortcutData;
					if( skillShortcut != null && skillShortcut.skillInfo != null )
					{
						var skillItemInfo = GlobalResources.GLOBAL_RESOURCES.skillItemData.find( skillShortcut.skillInfo.skillItemNo );
						if( skillItemInfo != null )
						{
							ShortCutManager.m_inst.ShortcutSave<SkillShortcutData>( skillShortcut, skillShortcut.kind, i, skillItemInfo.skill_item_no.ToString(), CharaNo );
						}
					}
					break;
				}

			case ShortcutKind.Item:
				{
					// Item shortcuts are not copied; the slot is written as an empty Non entry
					// with an empty key.
					var backUpData = new ShortcutData();
					backUpData.kind = ShortcutKind.Non;
					ShortCutManager.m_inst.ShortcutSave<ShortcutData>( backUpData, ShortcutKind.Non, i, string.Empty, CharaNo );
				}break;

			// Emotions are saved keyed by emotion number; an entry without emotion data leaves
			// that slot unsaved.
			case ShortcutKind.Emotion:
				{
					var emotionShortcut = scData.shortcutData[i] as EmotionShortcutData;
					if( emotionShortcut != null && emotionShortcut.emotionEle != null )
					{
						ShortCutManager.m_inst.ShortcutSave<EmotionShortcutData>( emotionShortcut, emotionShortcut.kind, i, emotionShortcut.emotionEle.emotion_no.ToString(), CharaNo );
					}
					break;
				}

			// Step, attack and jump shortcuts are all saved keyed by their element's skill item
			// number, and any kind not listed in this switch is skipped.
			case ShortcutKind.Step:
				{
					var step = scData.shortcutData[i] as SpecialShortcutData;
					if( step != null && step.ele != null )
					{
						ShortCutManager.m_inst.ShortcutSave<SpecialShortcutData>( step, step.kind, i, step.ele.skill_item_no.ToString(), CharaNo );

					}break;
				}

			case ShortcutKind.Attack:
				{
					var atk = scData.shortcutData[i] as SpecialShortcutData;
					if( atk != null && atk.ele != null )
					{
						ShortCutManager.m_inst.ShortcutSave<SpecialShortcutData>( atk, atk.kind, i, atk.ele.skill_item_no.ToString(), CharaNo );
					}
					break;
				}

			case ShortcutKind.Jump:
				{
					var jump = scData.shortcutData[i] as SpecialShortcutData;
					if( jump != null && jump.ele != null )
					{
						ShortCutManager.m_inst.ShortcutSave<SpecialShortcutData>( jump, jump.kind, i, jump.ele.skill_item_no.ToString(), CharaNo );
					}
					break;
				}
			}//switch

		}//for
	}//ShortCutCopy
}
