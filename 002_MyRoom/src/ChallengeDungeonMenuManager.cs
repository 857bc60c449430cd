/*
 * Runs one visit to the challenge-dungeon menu and holds the player data that the menu's screens
 * read. Start shows a connecting dialog and then waits, one request after another, for the pet box
 * counts, the dungeon clear list and the current dungeon point (DP) state. After that it opens the
 * main menu window, whose callback either opens the dungeon select menu or shuts the manager down.
 * The static inst field exposes the live instance so other menus can call back into it.
 * GetNowTryState and TimeUpdate keep a local DP countdown that resyncs with the server.
 * IsTryDungeon, CheckHaveKeyItem and the DP repair windows work on the clear list, the bag list
 * and the server time that the other coroutines fill in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeDungeonMenuManager : MonoBehaviour
{
	//----------------------------------------
	//	定数
	//----------------------------------------

	public readonly string [] PopupStrings = new string [ ]{ StringTable.GetStringTable( StringTable.TableData.Menu_Popup_000 ), StringTable.GetStringTable( StringTable.TableData.Menu_Popup_001 ), StringTable.GetStringTable( StringTable.TableData.Menu_Popup_002 ), StringTable.GetStringTable( StringTable.TableData.Menu_Popup_003 ), StringTable.GetStringTable( StringTable.TableData.Menu_Popup_004 )};
	//----------------------------------------
	//	変数
	//----------------------------------------
	private float m_PrevSyncTime = 0.0f;			//最後に同期を行った時間
	/// <summary>
	/// Resync interval in seconds: TimeUpdate requests fresh DP state whenever the remaining
	/// seconds are an exact multiple of this value.
	/// </summary>
	private readonly float SYNC_TIME = 30.0f;			//同期間隔時間

	/// <summary>
	/// Time until DP is full, as of the moment in m_PrevSyncTime; TimeUpdate subtracts the local
	/// time elapsed since then.
	/// </summary>
	private System.TimeSpan m_RepairTime;	//回復までの時間
	private int				m_TryNum;		//挑戦回数
	private int				m_MaxDP;     		//最大DP
	/// <summary>
	/// Minutes needed to restore one DP, read in Awake; GetNowTryState passes it to
	/// TimeSpan.FromMinutes.
	/// </summary>
	private int				m_DPRepairTime;	//1回復あたりの時間

	//現在時刻
	private System.DateTime m_NowTime;
	//情報を今更新するかどうか
	private bool m_UpdateInfoNow;

	//バッグアイテムリスト
	private List<InventoryListResponsePacket.Bag> m_BagItemList;
	//挑戦ダンジョンクリア情報
	private DungeonClearInfo[] m_ClearDungeonInfoArray;
	
	//DPの回復ダンジョンメニュー
	ChallengeDungeonTryFailMenu DPRepairMenu = null;
	//DPの回復ダンジョン(アイテム選択画面)
	EvolutionDungeonItemSelectMenu DPRepairItemSelectMenu = null;

	//シーンから取得したNPCエレメント
	public virtual NPCElement npcElement { get; set; }

	// ペット詰所データ
	private int m_pet_cur_amount;								// 現在数
	/// <summary>
	/// Both counts stay 0 until the request in Start returns, so isPetBoxEmpty reads false before
	/// then.
	/// </summary>
	private int m_pet_max_amount;								// 最大数

	//----------------------------------------
	// インスタンス(仮)
	//----------------------------------------

	public static ChallengeDungeonMenuManager inst;

	//----------------------------------------
	//	プロパティ
	//----------------------------------------

	//挑戦回数
	public int TryNum	{ get { return m_TryNum; } }

	public List<InventoryListResponsePacket.Bag> BagItemList { get { return m_BagItemList; } }

	/// <summary>
	/// True while the box still has free space, e.g. 5 of 10 gives true and 10 of 10 gives false.
	/// </summary>
	public bool isPetBoxEmpty { get { return m_pet_cur_amount < m_pet_max_amount; } }

	/// <summary>
	/// Holds DateTime.MinValue until GetNowTime has stored a server time.
	/// </summary>
	public System.DateTime NowTime { get { return m_NowTime; } }
	//----------------------------------------
	//	関数
	//----------------------------------------
	public string GetRoomName(string index_string)
	{
		// PopupStrings has five entries, so only "0" to "4" give a name; non-numeric text makes
		// int.Parse throw, and other numbers fail the array index.
		int index_int = int.Parse(index_string);
		return PopupStrings[index_int];
	}

	/// <summary>
	/// Awake runs before Start, so inst and the DP constants are already set when Start's requests
	/// begin; each constant is the first value of its const entry.
	/// </summary>
	void Awake( )
	{
		inst = this;
		m_BagItemList = new List<InventoryListResponsePacket.Bag>();
		m_MaxDP = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_MAX).value[0]);
		m_DPRepairTime = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);
		// An empty array rather than null lets IsTryDungeon's clear-list loop find no matches
		// instead of failing if it runs before the server list arrives.
		m_ClearDungeonInfoArray = new DungeonClearInfo[0];
		m_PrevSyncTime =0;
	}

	/// <summary>
	/// Each yield waits for its request to finish before the next starts, so the connecting dialog
	/// stays open until the DP state has been loaded.
	/// </summary>
	IEnumerator Start( )
	{
		//通信中ダイアログ出す
		CommonUtilBase.CreateConnectDialog();

		//ペット詰所の空きを取得
		yield return CommonApi.PetGetBoxAmountStart((int now, int max) =>
		{
			m_pet_cur_amount = now;
			m_pet_max_amount = max;
		});


		//挑戦ダンジョンクリア情報
		yield return CommonApi.ChallengeDungeonGetClearListStart((DungeonClearInfo[] arg1) =>
		{
			m_ClearDungeonInfoArray = arg1;
		});

		//ダンジョンポイントの残りとDPを回復する時間を取得。
		yield return GetNowTryState();

		CommonUtilBase.DeleteConnectDialog();

		// When the language is on the block list, every result takes the close branch, so the
		// dungeon select menu never opens.
		bool isEvoDunBlockLang = GameConstants.CheckEvolutionDungeonBlockLang(StringTable.languageType);
		ChallengeDungeonMainMenuWindow.Create( ( GameConstants.WindowResult res ) =>
		{
			if( !isEvoDunBlockLang && res == GameConstants.WindowResult.OK )
			{
				GameObject obj = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , GameConstants.DUNGEON_SELECT_MENU_PATH );
				DungeonSelectMenu menu = obj.GetComponent<DungeonSelectMenu>( );
	
				menu.npcElement = npcElement;
			}
			else
			{
				//メニューを閉じる場合、ダンジョンメニューマネージャを破棄して戻る
				ChallengeDungeonMenuManager.inst = null;
				// Gameplay input and the main UI are restored before the manager's object is
				// destroyed.
				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
				Destroy( this.gameObject );
			}
		} );
	}
	
	/// <summary>
	/// m_UpdateInfoNow stays true from here until the response callback clears it, which stops
	/// TimeUpdate from starting a second request while one is in flight.
	/// </summary>
	public IEnumerator GetNowTryState()
	{

		//情報更新フラグON
		m_UpdateInfoNow = true;
		
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((
		obj =>
		{
			// The server gives the time until the next point; each further point up to max adds a
			// full interval. Example: max 5, DP 2 and 60 minutes per point add (5-1-2)*60 = 120
			// minutes.
			m_TryNum = obj.inAdventurePoint;

			//回復時間算出
			int	timenum = ( m_MaxDP - 1 - m_TryNum ) * m_DPRepairTime;

			//マイナスチェック
			if( timenum < 0 )
			{
				// At DP max-1 or above the product is zero or negative, e.g. DP 5 of 5 gives -60,
				// so no extra time is added.
				timenum = 0;
			}


			//次回復時間設定
			m_RepairTime = obj.inAdventureHealTime + System.TimeSpan.FromMinutes(timenum);
			
			//同期開始
			m_PrevSyncTime = Time.unscaledTime;
			
			//現在時間更新が終了したのでFlagを落とす
			m_UpdateInfoNow = false;
			
			return;
			
		} ), new ChrStatRequestPacket());

	}

	/// <summary>
	/// Writes the DP count and the remaining time into the two ref strings, and may start a resync.
	/// </summary>
	public void TimeUpdate(ref string cnt, ref string time)
	{

		// Uses unscaled time, so changes to Time.timeScale do not affect the countdown.
		float diff = Time.unscaledTime - m_PrevSyncTime;

		System.TimeSpan totalTime = m_RepairTime;

		//最大DPでなければ経過時間を反映
		if(m_TryNum < m_MaxDP)
		{
			// At full DP the stored time is shown unchanged. Otherwise it is clamped at zero: 90 s
			// stored with 100.4 s elapsed shows 0, and with 30.7 s elapsed the cast drops the
			// fraction and shows 60 s.
			if( totalTime.TotalSeconds - diff < 0 )
			{
				totalTime = new System.TimeSpan();
			}
			else
			{
				totalTime = totalTime.Subtract(new System.TimeSpan(0, 0, 0, (int)diff));
			}
		}

		cnt = string.Format(StringTable.GetStringTable( StringTable.TableData.UI_Challenge_Dp ), m_TryNum);

        // The hour value is sent with the hour suffix already attached as argument 0; minutes and
        // seconds are arguments 1 and 2.
        time = string.Format(StringTable.GetStringTable( StringTable.TableData.UI_Common_TimeSlash ) + "{0}", totalTime.Hours + StringTable.GetStringTable( StringTable.TableData.UI_Common_TimeHour ), totalTime.Minutes, totalTime.Seconds);

		//同期間隔ごと、または回復時間に達したら情報を更新する(取得中であれば更新のリクエストを行わない)
		if( m_TryNum < m_MaxDP && !m_UpdateInfoNow && diff >= 0.5 )
		{
			// Example: 150 s remaining gives 150 % 30 = 0 and starts a sync, as does reaching 0 s;
			// 149 s does not.
			if( ((totalTime.TotalSeconds % SYNC_TIME) == 0) || (totalTime.TotalSeconds <= 0) )
			{

				// Started on this component, so the coroutine stops if the manager's object is
				// destroyed.
				StartCoroutine(GetNowTryState());
			}
		}
	}

	/// <summary>所持アイテムを取得</summary>
	public IEnumerator GetBagItem(){
		// Both requests start before the first wait, so they run side by side; items are appended
		// in the order the callbacks fire.
		List<Coroutine> coros = new List<Coroutine>();
		// Clearing first keeps repeated calls from duplicating entries.
		m_BagItemList.Clear();

		//倉庫「所持アイテム」
		coros.Add(CommonApi.GetInventoryItemListStart((InventoryListResponsePacket arg1) => {
			m_BagItemList.AddRange(arg1.inBag);
		}));
		//倉庫「大事なもの」
		coros.Add( CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] arg1 , int arg2 ) =>
		{
			m_BagItemList.AddRange(arg1);
		}));

		for (int i = 0; i < coros.Count; i++)
		{
			yield return coros[ i ];
		}
	}

	//挑戦可能なダンジョンかどうか判定する
	public bool IsTryDungeon( ChallengeDungeonElement ele )
	{
		//非表示なら挑戦出来ない
		if( ele.show == false )
		{
			// A dungeon passes only if every check below holds; the first one that fails returns
			// false.
			return false;
		}
		if( ele.hide == 1 )
		{
			return false;
		}
		//ショップ指定のあるダンジョンはNPCのショップに含まれているか
		if( npcElement != null && npcElement.shopNo != 0 && ele.shop_no != 0 && npcElement.ContainShopNo( ele.shop_no ) == false )
		{
			// The shop rule applies only when both the NPC and the dungeon name a shop, and 0
			// means no shop on either side.
			return false;
		}
		// Needs PlayerController.inst to be set when this method is called.
		var playerStatus = PlayerController.inst.playerStatus;
		//能力値が規定以上であるか
		if( ele.limit_inspection > 0 && playerStatus.Inspection < ele.limit_inspection )
		{
			// A limit_inspection of 0 turns this check off.
			return false;
		}
		//転生回数が規定以上であるか
		if( playerStatus.reincarnationCount < ele.limit_reincarnation_count_min )
		{
			return false;
		}
		//地域で許可されていなければ挑戦出来ない
		if( ele.isPermitLocale == false )
		{
			return false;
		}
		//挑戦に必要なダンジョンをクリアしているか
		foreach( var dungeon_id in ele.key_dungeon_id )
		{
			// Zero slots in key_dungeon_id require nothing; each other id must appear as a
			// mission_no in the clear list.
			if( dungeon_id == 0 )
			{
				continue;
			}
			bool isFine = false;
			DungeonClearInfo[ ] array = m_ClearDungeonInfoArray;
			for ( int i = 0; i < array.Length; i++ )
			{
				DungeonClearInfo info = array[ i ];
				if( info.mission_no == dungeon_id )
				{
					isFine = true;
					break;
				}
			}
			//一つでもクリアしていなかったら挑戦出来ない
			if( isFine == false )
			{
				return false;
			}
		}
		//曜日チェック
		if( ele.week != ChallengeDungeonElement.Week.NONE )
		{
			//曜日指定が当日でなければダメ
			ChallengeDungeonElement.Week now_week = (ChallengeDungeonElement.Week)( (int)m_NowTime.DayOfWeek + 1 );
			// DayOfWeek counts Sunday as 0, so adding 1 maps, for example, Monday (1) to Week
			// value 2; m_NowTime comes from the last GetNowTime call.
			if( ele.week != now_week )
			{
				return false;
			}
		}
		//【期間】
		System.DateTime start_datetime = new System.DateTime();
		// With no start given, start_datetime stays at MinValue and always counts as started;
		// end_exist is needed because a default end would reject every dungeon.
		System.DateTime end_datetime = new System.DateTime();
		//時刻のみの指定をチェックするか
		bool check_start_hm = true;
		bool check_end_hm = true;
		bool end_exist = false;
		//期間指定(開始)
		if( string.IsNullOrEmpty( ele.start_time ) == false )
		{
			// A date given without a time starts at 00:00 of that day.
			string start_time = ( string.IsNullOrEmpty( ele.start_time_hm ) ) ? "00:00" : ele.start_time_hm;
			start_datetime = System.DateTime.ParseExact( ele.start_time + " " + start_time, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture );
			// A full start date turns off the daily start-time rule below.
			check_start_hm = false;
		}
		//期間指定(終了)
		if( string.IsNullOrEmpty( ele.end_time ) == false )
		{
			string end_time = ( string.IsNullOrEmpty( ele.end_time_hm ) ) ? "00:00" : ele.end_time_hm;
			// ParseExact throws FormatException unless the text matches "yyyy-MM-dd HH:mm".
			end_datetime = System.DateTime.ParseExact( ele.end_time + " " + end_time, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture );
			check_end_hm = false;
			end_exist = true;
		}
		//【時刻】
		//開始時刻がある
		if( check_start_hm == true && string.IsNullOrEmpty( ele.start_time_hm ) == false )
		{
			// A time given without a date is placed on today's date from m_NowTime, so the window
			// repeats every day.
			string new_starttime = string.Format( "{0}-{1:D2}-{2:D2} {3}", m_NowTime.Year, m_NowTime.Month, m_NowTime.Day, ele.start_time_hm );
			start_datetime = System.DateTime.ParseExact( new_starttime, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture );
		}
		//終了時刻がある
		if( check_end_hm == true && string.IsNullOrEmpty( ele.end_time_hm ) == false )
		{
			string new_endtime   = string.Format( "{0}-{1:D2}-{2:D2} {3}", m_NowTime.Year, m_NowTime.Month, m_NowTime.Day, ele.end_time_hm );
			end_datetime = System.DateTime.ParseExact( new_endtime, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture );
			end_exist = true;
		}
		//まだ始まっていないなら挑戦出来ない
		if( start_datetime > m_NowTime )
		{
			return false;
		}
		//もう終わってるなら挑戦出来ない
		if( end_exist && end_datetime <= m_NowTime )
		{
			// The end is exclusive. Example: a daily window of 10:00–12:00 accepts 11:30 but
			// rejects exactly 12:00.
			return false;
		}
		return true;
	}

	/// <summary>ネットからサーバー時間を取得して反映</summary>
	public IEnumerator GetNowTime()
	{
		// m_NowTime is written only here, and IsTryDungeon compares against whatever value this
		// last stored.
		yield return CommonApi.GetServerTime((System.DateTime arg1) =>
		{
			//サーバータイムをUTCで取得しているため
			m_NowTime = OfficialPvMenuManager.GetServerTime( arg1 );
		});
	}

	//----------------------------------------------------
	//	処理
	//----------------------------------------------------

	//キーアイテムを持っていて挑戦してよい場合は渡された関数をtrueで返す
	public IEnumerator CheckHaveKeyItem( System.Action<bool> res, ChallengeDungeonElement dungeonInfo, bool isRecruit )
	{
		//キーアイテム要求 0→不要
		if( dungeonInfo.key_item_no == 0 )
		{
			// A key item number of 0 means no key is needed, so the result is true with no window
			// shown.
			res( true );
			yield break;
		}
		// The item record is used only for its jpName in the messages.
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find( dungeonInfo.key_item_no );
		//所持アイテム一覧一つ一つチェックして所有しているかチェック。
		bool isHave = false;
		// Reads the list through inst, so it relies on GetBagItem having filled it for the current
		// instance.
		List<InventoryListResponsePacket.Bag> bagItemList = ChallengeDungeonMenuManager.inst.BagItemList;
		for( int i = 0; i < bagItemList.Count; i++ )
		{
			InventoryListResponsePacket.Bag bag = bagItemList[ i ];
			if( bag.itemNo == dungeonInfo.key_item_no )
			{
				isHave = true;
				break;
			}
		}
		//持っていなければ通知して終了
		if( isHave == false )
		{
			OkWindowExec okWindow = OkWindowExec.Create( ( bool arg1 ) => { }, StringTable.GetStringTable( StringTable.TableData.UI_Challenge_KeyItemTitle ), string.Format( StringTable.GetStringTable( StringTable.TableData.UI_Challenge_KeyItemNotHave ), item.jpName ) );
			// The false result is reported only after the OK window has closed.
			while( okWindow != null )
			{
				yield return null;
			}
			res( false );
			yield break;
		}
		//消費しない場合、募集の場合は確認しない
		if( dungeonInfo.consumeType == ChallengeDungeonElement.ConsumeType.NONE || isRecruit )
		{
			// Non-consuming dungeons and recruit entries skip the consumption confirmation.
			res( true );
			yield break;
		}
		//消費の確認
		bool flag = false;
		// flag keeps false unless the window's callback passes true.
		YesNoExec yesNoWindow = YesNoExec.Create( ( bool arg1 ) => { flag = arg1; }, StringTable.GetStringTable( StringTable.TableData.UI_Challenge_KeyItemConsumeTitle ), string.Format( StringTable.GetStringTable( StringTable.TableData.UI_Challenge_KeyItemConsume ), item.jpName ) );
		while( yesNoWindow )
		{
			yield return null;
		}
		res( flag );
	}

	//ダンジョンポイント不足の通知ウィンドウ
	public IEnumerator CreateRepairWindow( GameObject preWindow, bool isFailInDP )
	{
		// On OK, the AC shop purchase dialog opens unless the shop is switched off. A purchase
		// rebuilds the repair menu around the bought bag item; a cancel shows preWindow again.
		yield return OkWindowExec.Create( ( bool flag )=>
		{
			//ショップを使わない設定なら何もしない
			if( TorrelixSetting.Instance.GetDataOnPlatform( ).IgnoreACShop || AcShopManager.ignore_ac_shop )
			{
				return;
			}

			//購入ダイアログ
			AcShopItemBuyMenu.Create(( bool _res, InventoryListResponsePacket.Bag _bag )=>
			{
				if ( _res == false )
				{
					//購入しなかったので元に戻る
					preWindow.SetActive( true );
					return;
				}

				//回数回復ダンジョンを作る
				ChallengeDungeonMenuManager.inst.CreateDPRepairWindow_UseItem(preWindow, _bag);

			}, TorrelixSetting.Instance.GetDataOnPlatform( ).ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable( StringTable.TableData.UI_Window_Timer_003 ) );

		}, StringTable.GetStringTable( StringTable.TableData.UI_Window_Timer_003 ), StringTable.GetStringTable( StringTable.TableData.UI_Window_Timer_007 ));
		
		//前のウィンドウを消す
		preWindow.SetActive(false);
		
		// When the player already holds a repair item, the item-based repair menu also opens after
		// preWindow is hidden.
		bool isHaveRepairItem = ChallengeDungeonMenuManager.inst.IsHaveRepairItem();

		//アイテムを持っている場合
		if( isHaveRepairItem )
		{
			//各ダンジョンポイント回復ダンジョンのリスト
			ChallengeDungeonMenuManager.inst.CreateDPRepairWindow(preWindow, isFailInDP);
		}
	}

	//所持アイテムに回復ダンジョンで使用できるアイテムがあれば返す
	private bool IsHaveRepairItem( )
	{
		//所持アイテム一覧一つ一つチェックして所有しているかチェック。
		List<ConstElement> repairItemNoList;
		// Item numbers come from the first value of each repair-item const entry; null values are
		// skipped, and non-numeric text makes int.Parse throw.
		List<int> noList = new List<int>( );

		repairItemNoList = GlobalResources.GLOBAL_RESOURCES.constData.FindList( GameConstants.DUNGEON_POINT_REPAIR_ITEM );
		if( repairItemNoList != null )
		{
			for( int i = 0; i < repairItemNoList.Count; i++ )
			{
				if( repairItemNoList[ i ].value[ 0 ] != null )
				{
					noList.Add( int.Parse( repairItemNoList[ i ].value[ 0 ] ) );
				}
			}
		}

		//所持品
		foreach( InventoryListResponsePacket.Bag bagItem in BagItemList )
		{
			foreach( int noItem in noList )
			{
				if( noItem == bagItem.itemNo )
				{
					// Returns on the first bag item whose number is in the repair list.
					return true;
				}
			}
		}
		return false;
	}

	//ダンジョンポイント回復メニューを作る
	private void CreateDPRepairWindow( GameObject obj, bool isFailInDP )
	{
		// The hidden window is stored as PreWindow so DeleteDPRepairWindow can show it again.
		obj.SetActive( false );

		// The menu and its item-select screen are made as a pair; the select screen starts hidden
		// and both are set to local Z 0.
		DPRepairMenu = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , CommonDefine.CHALLENGE_DUNGEON_REPAIR_DP_MENU_PATH ).GetComponent<ChallengeDungeonTryFailMenu>( );
		DPRepairItemSelectMenu = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , CommonDefine.CHALLENGE_DUNGEON_REPAIR_DP_ITEM_SELECT_WINDOW_PATH ).GetComponent<EvolutionDungeonItemSelectMenu>( );
		DPRepairItemSelectMenu.gameObject.SetActive( false );
		DPRepairMenu.transform.SetLocalPosZ(0.0f);
		DPRepairItemSelectMenu.transform.SetLocalPosZ(0.0f);

		// A default Bag means no item has been chosen yet.
		DPRepairMenu.Init( default( InventoryListResponsePacket.Bag ), isFailInDP );
		DPRepairMenu.PreWindow = obj;
	}

	//使用アイテムからダンジョンポイント回復メニューを作る
	public void CreateDPRepairWindow_UseItem( GameObject obj, InventoryListResponsePacket.Bag bag )
	{
		// Any existing pair is destroyed first, so the purchased-item menu replaces it.
		if( DPRepairMenu != null ) Destroy( DPRepairMenu.gameObject );
		if( DPRepairItemSelectMenu != null ) Destroy( DPRepairItemSelectMenu.gameObject );
		obj.SetActive( false );	
		DPRepairMenu = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , CommonDefine.CHALLENGE_DUNGEON_REPAIR_DP_MENU_PATH ).GetComponent<ChallengeDungeonTryFailMenu>( );
		DPRepairItemSelectMenu = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , CommonDefine.CHALLENGE_DUNGEON_REPAIR_DP_ITEM_SELECT_WINDOW_PATH ).GetComponent<EvolutionDungeonItemSelectMenu>( );
		DPRepairMenu.transform.SetLocalPosZ(0.0f);
		DPRepairItemSelectMenu.transform.SetLocalPosZ(0.0f);
		DPRepairItemSelectMenu.gameObject.SetActive( false );
		
		DPRepairMenu.Init_UseItem( bag );
		DPRepairMenu.PreWindow = obj;
	}

	//ダンジョンポイント回復ダンジョンを消す
	public void DeleteDPRepairWindow( )
	{
		// Both menus must exist here, otherwise the null references throw.
		DPRepairMenu.PreWindow.SetActive( true );
		Destroy( DPRepairMenu.gameObject );
		Destroy( DPRepairItemSelectMenu.gameObject );
		DPRepairMenu = null;
		DPRepairItemSelectMenu = null;
	}
	//ダンジョンポイント回復ダンジョンのメニューを変える
	public void ChangeDPReparMenu( InventoryListResponsePacket.Bag item , bool isFailInDP )
	{
		// This method and ChangeDPItemSelectWindow switch which screen of the pair is active and
		// re-initialise it.
		DPRepairItemSelectMenu.gameObject.SetActive( false );
		DPRepairMenu.gameObject.SetActive( true );
		DPRepairMenu.Init( item, isFailInDP );
	}
	//ダンジョンポイント回復ダンジョンのアイテム選択画面に変える
	public void ChangeDPItemSelectWindow( bool isFailInDp )
	{
		DPRepairMenu.gameObject.SetActive( false );
		DPRepairItemSelectMenu.gameObject.SetActive( true );
		DPRepairItemSelectMenu.Init( isFailInDp );
	}

	//ダンジョンカテゴリ毎の出す文字を取ってくる
	public string GetCategoryDispMessage( ChallengeDungeonElement.Category category ) 
	{
		// Categories not listed here get an empty string.
		switch( category )
		{
		case ChallengeDungeonElement.Category.DUNGEON_POINT:
			return StringTable.GetStringTable( StringTable.TableData.UI_Challenge_HintTag_DungeonPoint );
		case ChallengeDungeonElement.Category.EVOLUTION:
			return StringTable.GetStringTable( StringTable.TableData.UI_Challenge_HintTag_EvolutonDungeon );
		case ChallengeDungeonElement.Category.SUPPLY:
			return StringTable.GetStringTable( StringTable.TableData.UI_Challenge_HintTag_SpecialMission );
		case ChallengeDungeonElement.Category.KEY:
			return StringTable.GetStringTable( StringTable.TableData.UI_Challenge_HintTag_KeyDemandDungeon );
		case ChallengeDungeonElement.Category.LOTTORY:
			return StringTable.GetStringTable( StringTable.TableData.UI_Challenge_HintTag_RareMedalDungeon );
		case ChallengeDungeonElement.Category.COLORI:
			return StringTable.GetStringTable( StringTable.TableData.UI_Challenge_HintTag_KolorroDungeon );
		case ChallengeDungeonElement.Category.FORMALIN:
			return StringTable.GetStringTable( StringTable.TableData.UI_Challenge_HintTag_FormalinDungeon );
		default :
			return string.Empty;
		}
	}
}
