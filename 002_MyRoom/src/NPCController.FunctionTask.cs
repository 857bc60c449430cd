/*
 * Runs what happens after the player talks to an NPC, as one static coroutine. Before dispatch it
 * may demand account registration, starts the NPC's talk event, refreshes a help page and notifies
 * the movie system. It then opens the window, task or message that matches the NPC type and polls
 * each frame until that UI is destroyed or reports completion. SceneManager.invalidGamePlay and
 * UIManager.MainUIVisible are the global state it shares with the rest of the game; several
 * branches change them on entry. The tapped controller supplies per-instance data and hosts the
 * nested coroutines of the siege and boarding branches.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UGUI;
using Torrelix;
using Torrelix.Context;

/// <summary>
/// NPCController.
/// </summary>
public partial class NPCController : FieldPlayerController
{
	/// <summary>
	/// NPCの実行. talkCount is how many times the NPC was talked to in a row; fieldPlayerController
	/// is the tapped character (its siege object, reward value and raid id are read).
	/// </summary>
	public static IEnumerator ExecNPCFunctionTask(NPCElement npcElement, int talkCount, FieldPlayerController fieldPlayerController)
	{
		// Coroutine run when the player talks to this NPC. It picks one branch by NPC type, waits
		// until the opened window or task ends, and on every path that reaches the bottom it
		// re-enables play and the main UI. The NPC_SITDOWN1 branch leaves
		// through yield break with play still disabled.
		NPCType npcType = (NPCType)npcElement.npcType;

		// アカウント連携が必要なNPC.
		if( Torrelix.CommonUtil.isNeedGarnorexAccountNPC( npcElement.npcNo ) && !Torrelix.Context.AlvotoAuthService.isGarnorexAccountLongin )
		{
			// Only a CallingSuccess result from registration counts. Any other result code, or a callback
			// that never fires, leaves this false.
			bool isChange = false;
			// RegisterAccount runs as a nested coroutine, and its callback writes isChange from
			// inside it; the check below reads the flag only after that routine has finished.
			yield return Torrelix.Context.AlvotoAuthService.RegisterAccount( delegate( auth.SMSAuth.SMSAuthResultCode res )
			{
				isChange = res == auth.SMSAuth.SMSAuthResultCode.CallingSuccess;
			} );

			// On failure the method restores play and the main UI itself and exits. No talk event,
			// help page, movie request or NPC function runs for an account that was not
			// registered.
			if( !isChange )
			{
				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
				yield break;
			}

			// After a successful registration a confirmation window is shown, and waiting
			// continues until the okWindow reference compares equal to null.
			OkWindowExec okWindow = OkWindowExec.Create( null,
				StringTable.Get( StringTable.TableData.REGISTER_ACCOUNT_TITLE ),
				StringTable.Get( StringTable.TableData.REGISTER_ACCOUNT_MESSAGE ) );
			yield return new WaitUntil( delegate() { return okWindow == null; } );
		}

		// NPCにイベントが設定されています.
		if( npcElement.eventNo != 0 )
		{
			// The result callback is empty, so a failed event start does not stop the rest of the
			// talk.
			yield return CommonApi.AchieveNpcTalkEventStart( ( result ) => { }, npcElement.npcNo );
		}

		// A helpNo of 0 means the NPC has no daily help page to update.
		if( npcElement.helpNo != 0 )
		{
			// 日替わりページを開く処理.
			HelpBookManager.m_inst.HelpUpdateMessage( (byte)npcElement.helpNo );
		}

		// Runs for every talk that gets past the registration check, whatever the NPC type.
		AppMovieSystem.GetInstance().HandleRequest( MovieSystem.Phenomenon.NpcTalk, npcElement.npcNo );

		// Each case waits for its own UI before break, so the code after the switch runs only once
		// that UI is gone. Cases that load a UI and break without waiting reach that code at once
		// while their UI stays on screen.
		switch( npcType )
		{
		// NPC : ショップ.
		case NPCType.NPC_SHOP:
		case NPCType.NPC_MARKET_SHOP:
		case NPCType.NPC_SPECIAL_SHOP:
			{
				// All three shop types share one prefab. value[0] picks the shop, and NpcType lets
				// the window tell the three types apart.
				GameObject shopPrefab = UGUI.UIUtil.GetPrefab( Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "shop_window" );
				GameObject shopObject = GameObject.Instantiate( shopPrefab );
				shopObject.name = shopPrefab.name;
				ShopWindowManager shopWindow = shopObject.GetComponent<ShopWindowManager>();
				shopWindow.SetShopNo( npcElement.value[ 0 ] );
				shopWindow.NpcType = npcType;

				// The wait has two stages: first until the shop object is destroyed, then for as
				// long as ACShopWindowManager.Inst is non-null. Play stays blocked while either
				// one exists.
				while( shopObject != null )
				{
					yield return null;
				}
				while( ACShopWindowManager.Inst != null )
				{
					yield return null;
				}
			}
			break;

		// NPC : 防具作成ショップ.
		case NPCType.NPC_ARMOR_SHOP:
			{
				// The loop tests the GameObject's implicit bool, which turns false once Unity
				// destroys the object. Most cases below use the same pattern.
				GameObject createWindow = CreateWindowManager.CreateWindowManagerCreate( npcElement.value[ 0 ], npcElement.eventNo );
				while( createWindow )
				{
					yield return null;
				}
			}
			break;

		// NPC : アプリ終了.
		case NPCType.NPC_APPLICATION_CLOSE:
			// The paid-shop cache is cleared before the close dialog appears, so it is gone
			// whatever the dialog's outcome.
			PaidShop.PaidShopUtil.DeleteCache();
			yield return Torrelix.DialogUtil.ApplicationCloseDialog();
			break;

		// NPC : 装備強化 (進化・強化・覚醒・属性・タイプ強化の選択).
		case NPCType.NPC_EQUIP_UPGRADE:
			{
				// The upgrade selection menu is created under UI_ROOT_PATH, and its lifetime alone
				// ends the wait.
				GameObject upgradeMenu = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "UpgradeUISelectMenu" );
				while( upgradeMenu )
				{
					yield return null;
				}
			}
			break;

		// NPC : 露店.
		case NPCType.NPC_STREET_STALL:
			{
				// Only the stall manager's GameObject is kept, so destroying that object ends the
				// wait.
				GameObject stall = StreetStallManager.Create().gameObject;
				while( stall )
				{
					yield return null;
				}
			}
			break;

		// NPC : 倉庫.
		case NPCType.NPC_WAREHOUSE:
			{
				// Completion comes from the OnClose event, not from destruction. If the window
				// never raises OnClose, this loop keeps yielding.
				bool isFinish = false;
				WarehouseWindowManager warehouse = WarehouseWindowManager.Create();
				warehouse.OnClose += delegate() { isFinish = true; };
				while( !isFinish )
				{
					yield return null;
				}
			}
			break;

		// NPC : 受け取る.
		case NPCType.NPC_RECIEVE:
			{
				// The stock window gets no data from the NPC element; the talk ends when its
				// object is destroyed.
				GameObject stockPrefab = UGUI.UIUtil.GetPrefab( Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "stock_warehouse_window" );
				GameObject stockObject = GameObject.Instantiate( stockPrefab );
				while( stockObject )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_BANKDEALER:
		case NPCType.NPC_EVENT_PVROOM:
			{
				// The bank dealer and the event PvP room share the warehouse_window prefab and its
				// PvRoomWindowManager. value[0] is passed as the shop number, and only the event
				// type sets IsEventPvP.
				GameObject roomPrefab = UGUI.UIUtil.GetPrefab( Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "warehouse_window" );
				GameObject roomObject = GameObject.Instantiate( roomPrefab );
				PvRoomWindowManager manager = roomObject.GetComponent<PvRoomWindowManager>();
				manager.NPCShopNo = npcElement.value[ 0 ];
				if( npcType == NPCType.NPC_EVENT_PVROOM )
				{
					manager.IsEventPvP = true;
				}
				while( roomObject )
				{
					yield return null;
				}
			}
			break;

		// job改
		case NPCType.NPC_JOB_LEVEL_UP:
			{
				// The whole NPC element goes to the job window, which reads what it needs from it.
				GameObject jobwm = JobWindowManager.Create( npcElement );
				while( jobwm )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_TUTORIAL:
			// The session timeout is set to 0 before the tutorial. If TutorialManager.inst is
			// null, no window opens and the talk ends at once.
			CommonApi.SetServerSessionTimeOut( 0 );
			if( TutorialManager.inst != null )
			{
				yield return TutorialManager.inst.CreateWindow();
			}
			break;

		case NPCType.NPC_TUTORIAL_EXIT:
			{
				// A new empty GameObject carries TutorialExitTransfer, and the loop waits until
				// that object is destroyed.
				GameObject exitObject = new GameObject( "TutorialExitTransfer" );
				exitObject.AddComponent<TutorialExitTransfer>();
				while( exitObject )
				{
					yield return null;
				}
			}
			break;

		// NPC : ギルドメンバー募集.
		case NPCType.NPC_GUILDTEAMIN:
			{
				// Guild member recruiting and guild board both come from GuildManager.m_inst, and
				// each waits on the object it returns.
				GameObject obj = GuildManager.m_inst.GuildNpcMenuCreate();
				while( obj )
				{
					yield return null;
				}
			}
			break;

		// NPC : ギルド情報表示.
		case NPCType.NPC_GUILDTEAMPLAN:
			{
				GameObject obj = GuildManager.m_inst.GuildBoardMenuCreate();
				while( obj )
				{
					yield return null;
				}
			}
			break;

		// NPC : PvPランキング
		case NPCType.NPC_PVP_RANKING:
			{
				bool is_finished = false;
				// This branch blocks play and hides the main UI before the ranking client starts.
				// Only the client's completion callback ends the wait.
				SceneManager.invalidGamePlay = true;
				UIManager.MainUIVisible = false;
				PvPRanking.UIClient c = new PvPRanking.UIClient();
				c.Start( delegate() { is_finished = true; } );
				while( !is_finished )
				{
					yield return null;
				}
			}
			break;

		// NPC : 対戦ランキング (個人戦・ギルド戦)
		case NPCType.NPC_PV_RANKING:
			{
				GameObject menu = PvRankingMenu.Create().gameObject;
				while( menu )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_TRANSPORTER:
			{
				// When the menu reports false, the callback restores play and the main UI straight
				// away. A true result leaves them for the code after the switch, once the menu is
				// gone.
				TransporterNpcMenu menu = TransporterNpcMenu.Create( delegate( bool res )
				{
					if( !res )
					{
						SceneManager.invalidGamePlay = false;
						UIManager.MainUIVisible = true;
					}
				}, npcElement.fieldNo, npcElement.value[ 0 ] );
				while( menu )
				{
					yield return null;
				}
			}
			break;

		// NPC : バトルアリーナ パーティ選択.
		case NPCType.NPC_RANKING:
			{
				// The battle arena uses the same guild_corps_select_window prefab as the quest and
				// raid ranking cases further down.
				GameObject obj = GameObject.Instantiate( UGUI.UIUtil.GetPrefab( Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "guild_corps_select_window" ) );
				while( obj )
				{
					yield return null;
				}
			}
			break;

		// 転職屋
		case NPCType.NPC_BROKER:
			{
				// The bag window's result is ignored; only the destruction of its object matters.
				GameObject bagObject = EvolutionBagWindow.Create( delegate( GameConstants.WindowResult res ) { } ).gameObject;
				while( bagObject )
				{
					yield return null;
				}
			}
			break;

		// NPC : クエストショップ
		case NPCType.NPC_QUEST_SHOP:
			{
				// The quest menu receives the NPC's shopNos list rather than value[0].
				GameObject wnd = QuestUtil.CreateNPCQuestMenu( npcElement.shopNos );
				while( wnd )
				{
					yield return null;
				}
			}
			break;

		//第２職業変更
		case NPCType.NPC_SECOND_JOB_CHANGE:
			{
				// The NPC number is handed to SecondJobChangeMenuManager before the first frame
				// wait.
				GameObject obj2 = GameObject.Instantiate( UIUtil.GetPrefab( Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "class_change/class_change" ) );
				obj2.GetComponent<SecondJobChangeMenuManager>().NPCNo = npcElement.npcNo;
				while( obj2 )
				{
					yield return null;
				}
			}
			break;

		// NPC : 討伐PVマッチングメニュー.
		case NPCType.NPC_OFFICIAL_PVP_MATCHING:
			{
				// Both the NPC number and the shopNos list go to the official PV menu.
				GameObject wnd = OfficialPvMenuManager.Create( npcElement.npcNo, npcElement.shopNos ).gameObject;
				while( wnd )
				{
					yield return null;
				}
			}
			break;

		// NPC : 攻城戦 オブジェクト.
		case NPCType.NPC_SIEGE_OBJECT:
			// Without a TowerAttackController this NPC does nothing. For the attacking guild the
			// build coroutine runs on the tapped controller and is awaited; otherwise the revive
			// starts and this coroutine goes on without waiting.
			if( TowerAttackController.m_inst != null )
			{
				if( TowerAttackController.m_inst.IsAttackGuild )
				{
					yield return fieldPlayerController.StartCoroutine( WvWBuildWeapon.WvWBuildWeaponExec.BuildExec( fieldPlayerController.siegeObjectID ) );
				}
				else
				{
					TowerAttackController.m_inst.ObjReviveStart( fieldPlayerController.siegeObjectID );
				}
			}
			break;

		case NPCType.NPC_OCCUPIED_TOWER_ITEM_BOX:
			{
				// value[0] is wrapped in a one-element array for the item box.
				GameObject box = OccupiedTowerItemBox.Create( new int[]{ npcElement.value[ 0 ] } ).gameObject;
				while( box )
				{
					yield return null;
				}
			}
			break;

		// NPC : 攻城戦 砦入口.
		case NPCType.NPC_SIEGE_ENTRY:
			{
				// The siege entrance and siege reception both use SiegeMenuWindowManager and
				// differ only in CreateMode. Reception also sets the session timeout to 0 first.
				GameObject window = SiegeMenuWindowManager.Create( npcElement.npcNo, SiegeMenuWindow.CreateMode.EntranceRoom ).gameObject;
				while( window )
				{
					yield return null;
				}
			}
			break;

		// NPC : 攻城戦受付.
		case NPCType.NPC_SIEGE_RECEPTION:
			{
				CommonApi.SetServerSessionTimeOut( 0 );
				GameObject window = SiegeMenuWindowManager.Create( npcElement.npcNo, SiegeMenuWindow.CreateMode.PreparationRoom ).gameObject;
				while( window )
				{
					yield return null;
				}
			}
			break;

		// NPC : ギルドダンジョンルーム
		case NPCType.NPC_GUILD_DEDICATED_ROOM:
			{
				// value[0] selects the room that the guild dungeon menu shows.
				GameObject menuTest = GuildDedicatedMapMenu.Create( npcElement.value[ 0 ] ).gameObject;
				while( menuTest )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_HAIR_SALON:
			{
				// HairSalonDialog is polled through its Unity object bool until destroyed.
				HairSalonDialog dialog = HairSalonDialog.Create();
				while( dialog )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_CHALLENGE_DUNGEON:
			// With a reward manager present, the reward window gets the tapped NPC's GeneralValue,
			// and that NPC is removed after the window finishes. Otherwise the challenge dungeon
			// menu opens with this NPC's element.
			if( ChallengeDungeonRewardManager.inst != null )
			{
				yield return ChallengeDungeonRewardManager.inst.CreateRewardWindow( fieldPlayerController.GeneralValue );
				SceneManager.npcManager.DestroyNPC( fieldPlayerController );
			}
			else
			{
				GameObject menuObject = GameObject.Instantiate( UGUI.UIUtil.GetPrefab( Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "challenge_dungeon_menu" ) );
				ChallengeDungeonMenuManager menu = menuObject.GetComponent<ChallengeDungeonMenuManager>();
				menu.npcElement = npcElement;
				while( menuObject )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_DUNGEON_SELECT:
			{
				// The select menu is loaded under UI_ROOT_PATH, and the NPC element is assigned
				// before the first wait.
				GameObject selectObject = UIUtil.LoadUI( GameConstants.UI_ROOT_PATH, Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "dungeon_select_menu" );
				DungeonSelectMenu menu = selectObject.GetComponent<DungeonSelectMenu>();
				menu.npcElement = npcElement;
				while( selectObject )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_QUEST_DUNGEON_TRANSFER:
			{
				GameObject transferObject = GameObject.Instantiate( UGUI.UIUtil.GetPrefab( Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "quest_dungeon_transfer" ) );
				QueDunTransfer transfer = transferObject.GetComponent<QueDunTransfer>();
				// ShopNo is set only when the prefab carries QueDunTransfer; the wait runs either
				// way.
				if( transfer != null )
				{
					transfer.ShopNo = npcElement.value[ 0 ];
				}
				while( transferObject )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_PV_TRANSFER:
			{
				// The transfer manager component is added at construction, and its object's
				// lifetime ends the wait.
				GameObject transferObject = new GameObject( "PvTransferManager", typeof( PvTransferManager ) );
				while( transferObject )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_TECHNIQUE_GAME:
			{
				// The NPC element goes to the technique battle manager.
				GameObject techObject = TechBattleManager.Create( npcElement ).gameObject;
				while( techObject )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_PET_COUNTER:
			{
				PetWindowManager petWindow = PetWindowManager.Create();
				while( petWindow )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_WVW_CONSOLE:
			{
				// Play is re-enabled before the console opens, so the field stays playable while
				// the console is up.
				SceneManager.invalidGamePlay = false;
				WvWConsole.MainWindow2 console = WvWConsole.MainWindow2.Create( fieldPlayerController.siegeObjectID );
				while( console != null )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_WVW_RECEPTION:
			{
				bool isChange = false;
				WvWPrepareMenuWindow wndPrepareMenu = WvWPrepareMenuWindow.Create();
				// Only the prepare window's lifetime ends this wait; the button callback merely
				// sets a local flag.
				wndPrepareMenu.PrepareInfoWindow.SetAction( WvWInformationWindow.UIEventType.ButtonClick, delegate() { isChange = true; } );
				while( wndPrepareMenu != null )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_WVW_COPY_PREPARE:
			{
				SceneManager.invalidGamePlay = true;
				// copyCharaInfo stays null if the callback never runs or passes null. The result
				// code is ignored, and only HasValue decides which PrepareWindow2.Create overload
				// runs.
				System.Nullable<WvwSimpleCopyCharacterInfo> copyCharaInfo = null;
				yield return CommonApi.WorldOverCharacterInfoGetStart( delegate( ServerApiResult result, System.Nullable<WvwSimpleCopyCharacterInfo> info )
				{
					copyCharaInfo = info;
				} );

				WvW.PrepareWindow2 prepareWindow;
				if( copyCharaInfo.HasValue )
				{
					prepareWindow = WvW.PrepareWindow2.Create( copyCharaInfo );
				}
				else
				{
					prepareWindow = WvW.PrepareWindow2.Create();
				}
				while( prepareWindow != null )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_NOBUNAGA_MYPEDIA_REWARD:
			{
				// rewardResult starts as FAIL. The NPC is destroyed only when the callback reports
				// OK and the controller's userRaidRewardAutoDelete is set.
				ServerApiResult rewardResult = ServerApiResult.GAMEAPIRESULT_FAIL;
				UserRaidRewardWindow rewardWindow = UserRaidRewardWindow.Create( delegate( ServerApiResult result ) { rewardResult = result; }, fieldPlayerController.userRaidUID );
				while( rewardWindow )
				{
					yield return null;
				}
				if( rewardResult == ServerApiResult.GAMEAPIRESULT_OK && fieldPlayerController.userRaidRewardAutoDelete )
				{
					SceneManager.npcManager.DestroyNPC( fieldPlayerController );
				}
			}
			break;

		case NPCType.NPC_BOSS_SCHEDULE: // ボススケジュール
			// The boss schedule window opens and the case breaks without waiting, so play resumes
			// while the window is still shown.
			WindowManager.Create( delegate( GameConstants.WindowResult result ) { }, Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "boss_schedule" );
			break;

		case NPCType.NPC_NOBUNAGA_CHALLENGE:
			{
				// The NPC number picks what the case select menu offers.
				CaseSelectMenu menu = CaseSelectMenu.CreateNPC( npcElement.npcNo );
				while( menu )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_INSPECTION_RANKING:
			{
				GameObject ranking = InspectionRanking.InspectionRankingWindow.Create().gameObject;
				while( ranking )
				{
					yield return null;
				}
			}
			break;

		// NPC : 総合ポイントランキング
		case NPCType.NPC_TOTAL_POINT_RANKING:
			{
				// The ranking manager lives on a fresh GameObject. The loop tests the component,
				// which turns false once it or its object is destroyed.
				TotalPointRankingManager totalPoint = new GameObject( "TotalPointRankingManager" ).AddComponent<TotalPointRankingManager>();
				totalPoint.NPCNo = npcElement.npcNo;
				while( totalPoint )
				{
					yield return null;
				}
			}
			break;

		// NPC : クエストランキング
		case NPCType.NPC_QUEST_RANKING:
			{
				// Quest ranking and raid ranking load the same window through a literal path and
				// differ only in the case label.
				GameObject obj2 = GameObject.Instantiate( UGUI.UIUtil.GetPrefab( "window/guild_corps_select_window" ) );
				while( obj2 )
				{
					yield return null;
				}
			}
			break;

		// NPC : レイドランキング
		case NPCType.NPC_RAID_RANKING:
			{
				GameObject obj2 = GameObject.Instantiate( UGUI.UIUtil.GetPrefab( "window/guild_corps_select_window" ) );
				while( obj2 )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_FISING:
			// The fishing UI is loaded and the case breaks at once; the loaded UI runs on its own.
			UIUtil.LoadUI( GameConstants.UI_ROOT_PATH, GuildRoom.UIClient.kResourcePath );
			break;

		// NPC : コラボムービー
		case NPCType.NPC_COLLABO_TICKET:
			{
				// The movie feature runs only if the COLLABO_MOVIE_ENABLE entry exists and its
				// value[0] parses as 1; value[1] gives the movie count. int.Parse throws if either
				// value is not an integer.
				ConstElement enableElement = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.COLLABO_MOVIE_ENABLE );
				if( enableElement != null && int.Parse( enableElement.value[ 0 ] ) == 1 )
				{
					int movieCount = int.Parse( enableElement.value[ 1 ] );
					ConstElement[] movieElements = new ConstElement[ movieCount ];
					int serverUrlNo = 1;
					for( int h = 0; h < movieCount; h++ )
					{
						// Entries are looked up as COLLABO_MOVIE_NAME plus a suffix starting at 1.
						// For example, a count of 2 fills index 0 from NAME1 and index 1 from
						// NAME2, and a missing entry stays null.
						movieElements[ h ] = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.COLLABO_MOVIE_NAME + serverUrlNo.ToString() );
						serverUrlNo = serverUrlNo + 1;
					}

					// 255 means no match was found. Each non-null entry's value[2] is compared
					// with the NPC's value[0], and since the loop never stops early, the last
					// matching index wins.
					int movieIndex = 255;
					for( int i = 0; i < movieCount; i++ )
					{
						if( movieElements[ i ] != null && npcElement.value[ 0 ] == int.Parse( movieElements[ i ].value[ 2 ] ) )
						{
							movieIndex = i;
						}
					}

					if( movieIndex != 255 )
					{
						// For the match, value[1] sets the session timeout, and value[0] is
						// appended to the current API host to form the movie URL. The movie plays
						// full screen until input cancels it.
						CommonApi.SetServerSessionTimeOut( int.Parse( movieElements[ movieIndex ].value[ 1 ] ) );
						string url1 = ServerInfo.currentServerInfo.ApiHost + movieElements[ movieIndex ].value[ 0 ];
						yield return Handheld.PlayFullScreenMovie( url1, Color.black, FullScreenMovieControlMode.CancelOnInput );
					}
				}
			}
			break;

		case NPCType.NPC_SUPPORT:
			// The support UI is loaded with the extra false argument, and the GetComponent result
			// is discarded.
			UIUtil.LoadUI( GameConstants.UI_ROOT_PATH, Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "whole_screen/guild_room_field", false ).GetComponent<GuildRoomField.UIClient>();
			break;

		case NPCType.NPC_NIRVANA_FISING:
			// The same load pattern as the support case, with a path taken from
			// GuildRoomFishing.UIClient.
			UIUtil.LoadUI( GameConstants.UI_ROOT_PATH, GuildRoomFishing.UIClient.kResourcePath, false ).GetComponent<GuildRoomFishing.UIClient>();
			break;

		// GUILD_ROOM いす
		case NPCType.NPC_SITDOWN2:
			UIUtil.LoadUI( GameConstants.UI_ROOT_PATH, Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "whole_screen/guild_room_mining", false ).GetComponent<GuildRoomMining.UIClient>();
			break;

		// GUILD_ROOM いす
		case NPCType.NPC_SITDOWN1:
			UIUtil.LoadUI( GameConstants.UI_ROOT_PATH, Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "whole_screen/guild_room_felling", false ).GetComponent<GuildRoomFelling.UIClient>();
			SceneManager.invalidGamePlay = true;
			yield break;

		// NPC : 占術
		case NPCType.NPC_SITDOWN3:
			// The load result is not kept, and the case ends right away.
			UIUtil.LoadUI( GameConstants.UI_ROOT_PATH, Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "whole_screen/guild_room", false );
			break;

		case NPCType.NPC_BOSS_CHALLENGE: // ボスチャレンジ
			{
				// Play stays disabled while the guardian window owns the screen; its close leads to
				// the restore at the end.
				bool is_finished = false;
				GuildGuardianWindow.Create( delegate( bool res ) { is_finished = true; } );
				SceneManager.invalidGamePlay = true;
				while( !is_finished )
				{
					yield return null;
				}
			}
			break;

		// NPC : コラボガチャ
		case NPCType.NPC_COLLABO_GATCHA:
			{
				// The gacha manager's Unity object bool drives the wait.
				EventCollaboGachaManager gacha = EventCollaboGachaManager.Create();
				while( gacha )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_NIRVANA_EXCHANGE:
			{
				bool is_finished = false;
				// The exchange UI client reports its end only through the callback, which sets the
				// captured flag polled below.
				MyRoom.UIClient c = new MyRoom.UIClient();
				c.Start( delegate() { is_finished = true; } );
				while( !is_finished )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_MYROOM_ENTER:
			{
				bool is_finished = false;
				MyRoomEnter.UIClient c = new MyRoomEnter.UIClient();
				c.Start( delegate() { is_finished = true; } );
				while( !is_finished )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_PROTECTOR://守護神
			{
				SelealKeyResponsePacket resPacket = null;
				// Nothing happens when no URL is configured for value[0]. Otherwise a serial key
				// is requested for eventNo and appended to the URL only on an OK response; on any
				// other outcome the browser opens the bare URL.
				string url = GlobalResources.GLOBAL_RESOURCES.npcUrlData.Find( npcElement.value[ 0 ] );
				if( !string.IsNullOrEmpty( url ) )
				{
					yield return NetManager.inst.ExchangePacket<SelealKeyResponsePacket>( delegate( SelealKeyResponsePacket packet ) { resPacket = packet; }, new SerialKeyRequestPacket( npcElement.eventNo ) );
					if( resPacket != null && resPacket.result == ServerApiResult.GAMEAPIRESULT_OK )
					{
						url = url + resPacket.serialKey;
					}
					CommonUtilBase.SpawnBrowser( url, false );
				}
			}
			break;

		// NPC : ギルドダンジョンルーム
		case NPCType.NPC_REINCARNATION:
			{
				// The reincarnation object is compared with null each frame until it is destroyed.
				GameObject reincarnation = ReincarnationManager.Create();
				while( reincarnation != null )
				{
					yield return null;
				}
			}
			break;

		// NPC : ギルド戦プレイルーム
		case NPCType.NPC_GUILD_WAR_PLAYROOM:
			{
				bool is_finished = false;
				// Like the PvP ranking case, this blocks play and hides the main UI before
				// starting the client.
				SceneManager.invalidGamePlay = true;
				UIManager.MainUIVisible = false;
				WvWRank.UIClient c = new WvWRank.UIClient();
				c.Start( delegate() { is_finished = true; } );
				while( !is_finished )
				{
					yield return null;
				}
			}
			break;

		// NPC : コラボイベントチケット交換
		case NPCType.NPC_COLLABO_TICKET_EXCHANGE:
			{
				bool is_finished = false;
				// Only play is blocked here; the main UI stays visible. value[0] selects the
				// exchange.
				SceneManager.invalidGamePlay = true;
				ItemExchange.UIClient c = new ItemExchange.UIClient();
				c.Start( delegate() { is_finished = true; }, npcElement.value[ 0 ] );
				while( !is_finished )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_MODEL_ROOM:
			{
				bool is_finished = false;
				SceneManager.invalidGamePlay = true;
				ModelRoom.UIClient c = new ModelRoom.UIClient();
				// The model room receives the current channel's field number instead of a value
				// from the NPC element.
				c.Start( delegate() { is_finished = true; }, NetManager.inst.channelFieldNo );
				while( !is_finished )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_ENHANCE_MATERIAL_SALE_MENU:   //注獣精巧士
			// The avatar warehouse routine is yielded directly, so the talk ends when that routine
			// ends.
			yield return AvatarWareHouse.AvatarWarehouseManager.Exec();
			break;

		case NPCType.NPC_LEAGUE:
			{
				LeagueMenuWindow league = LeagueMenuWindow.Create();
				while( league != null )
				{
					yield return null;
				}
			}
			break;

		// NPC : アプリ化
		case NPCType.NPC_HOMEPEGE_EVENT:
			{
				string url1 = GlobalResources.GLOBAL_RESOURCES.npcUrlData.Find( npcElement.value[ 0 ] );
				if( !string.IsNullOrEmpty( url1 ) )
				{
					// This wait polls IsOpenWebView rather than an object's lifetime, and it is
					// skipped entirely when no URL is configured.
					WebViewShopWindow webView = WebViewShopWindow.LoginWebShop( url1, -500f );
					while( webView.IsOpenWebView )
					{
						yield return null;
					}
				}
			}
			break;

		case NPCType.NPC_GEAR_RESOURCE_SWITCH:   //ギアリソース変換
			// Like the warehouse case above, the recycle routine is awaited as a nested coroutine.
			yield return RecyclePoint.RecyclePointExec.Exec();
			break;

		// NPC : wiki
		case NPCType.NPC_WIKI:
			// The wiki type does nothing and goes straight to the code after the switch.
			break;

		case NPCType.NPC_INSTALLATION_WEAPON:
			// Play is re-enabled before boarding. The boarding coroutine then runs on the tapped
			// controller and is awaited.
			SceneManager.invalidGamePlay = false;
			yield return fieldPlayerController.StartCoroutine( InstallationWeapon.InstallationWeaponExec.BoardingExec( fieldPlayerController.siegeObjectID ) );
			break;

		case NPCType.NPC_GOLD_WAREHOUSE:
			{
				bool isFinish = false;
				// Like the warehouse case, completion relies on the controller raising OnClose.
				GoldWarehouse.Control.GoldWarehouseTaskSelectController controller = GoldWarehouse.Control.GoldWarehouseTaskSelectController.Create();
				controller.OnClose += delegate() { isFinish = true; };
				while( !isFinish )
				{
					yield return null;
				}
			}
			break;

		// NPC : IDコード入力
		case NPCType.NPC_IDCODE_INPUT:
			// The serial code input task is awaited directly.
			yield return CommonUtil.SerialCodeInputTask();
			break;

		case NPCType.NPC_RESCUE_BOARD:
			{
				RescueBoard.Ctrl.RescueBoardController rescueObj = RescueBoard.Ctrl.RescueBoardController.Create( delegate() { } );
				// The empty callback means that only the controller reference comparing to null
				// ends the wait.
				yield return new WaitUntil( delegate() { return rescueObj == null; } );
			}
			break;

		case NPCType.NPC_DEFENSE_ACCEPTANCE:
			{
				DefenseAcceptanceMode tmp = DefenseAcceptanceMode.Create( npcElement );
				// These controllers report completion through IsFinish instead of destruction, and
				// WaitUntil polls it once per frame.
				yield return new WaitUntil( delegate() { return tmp.IsFinish(); } );
			}
			break;

		//NPC 交換所
		case NPCType.NPC_TRADEPOST:
			{
				// The campaign control lives on a new GameObject and gets the NPC element through
				// Init before the wait starts.
				CampaignApplyControl campaign = new GameObject( "CampaignApplyControl" ).AddComponent<CampaignApplyControl>();
				campaign.Init( npcElement );
				yield return new WaitUntil( delegate() { return campaign.IsFinish(); } );
			}
			break;

		case NPCType.NPC_SYVODEX:
			{
				SyvoDexUIManager syvoDex = new GameObject( "SyvoDexUIManager" ).AddComponent<SyvoDexUIManager>();
				yield return new WaitUntil( delegate() { return syvoDex.IsFinish(); } );
			}
			break;

		//NPC ユニットキャンペーン
		case NPCType.NPC_UNITCAMPAIGN:
			{
				UnitCampaignControl cont = UnitCampaignControl.Create( npcElement );
				yield return new WaitUntil( delegate() { return cont.IsFinish(); } );
			}
			break;

		// NPC : 第3職業転職
		case NPCType.NPC_THIRD_JOB_CHANGE:
			{
				// The NPC number is set on the third job menu, and the wait then watches its
				// GameObject.
				ThirdJobChangeMenuManager menu = ThirdJobChangeMenuManager.Create();
				menu.NPCNo = npcElement.npcNo;
				GameObject menuObject = menu.gameObject;
				while( menuObject )
				{
					yield return null;
				}
			}
			break;

		case NPCType.NPC_PRESETPVP:
			// The whole NPC element is passed to the preset PvP routine, which is awaited.
			yield return PresetPvP.PvPPresetManager.Exec( npcElement );
			break;

		// NPC : 斡旋売って.
		case NPCType.NPC_MASTER:
			{
				BuybackShopController buybackShopManager = BuybackShopController.Create();
				// The buyback shop reports its end through IsFinish.
				yield return new WaitUntil( delegate() { return buybackShopManager.IsFinish(); } );
			}
			break;

		case NPCType.NPC_EVENT_WINDOW:
			{
				// This prefab is loaded with Resources.Load rather than UIUtil.GetPrefab, then
				// instantiated and watched until destroyed.
				GameObject eventObject = GameObject.Instantiate( Resources.Load<GameObject>( Module.Constants.WINDOW_RESOURCE_PATH_PREFIX + "li24_a/prefab/li24_a_001" ) );
				while( eventObject )
				{
					yield return null;
				}
			}
			break;

		// NPC : 送る.
		case NPCType.NPC_POST:
			// The post NPC opens nothing. It only reserves an achievement quest progress check
			// with 0.0f and ends.
			SceneManager.questProgressManager.ReservationAchieveQuestProgressCheck( 0.0f );
			break;

		// NPC : ギルド倉庫 (its panels close it through GuildGarageManager.AllDelete).
		case NPCType.NPC_GUILD_GARAGE:
			{
				// Adding the GuildGarageManager component at construction starts the garage, and
				// the loop waits until its object is destroyed.
				GameObject garage = new GameObject( "GuildGarageManager", typeof( GuildGarageManager ) );
				while( garage )
				{
					yield return null;
				}
			}
			break;

		default:
			{
				// そのまま通常メッセージ表示.
				NpcTextData npcTextData = GlobalResources.GLOBAL_RESOURCES.npcTextData;
				string str;
				// The text type decides the source. CountUp text uses talkCount, Level and OccurTable
				// texts use the player's level and reincarnation count, and any other type falls
				// back to message1.
				switch( npcElement.textType )
				{
				case NpcTextType.CountUp:
					str = npcTextData.GetCountText( npcElement.npcNo, talkCount );
					break;
				case NpcTextType.Level:
					str = npcTextData.GetText( npcElement.npcNo, PlayerController.inst.playerStatus.level, PlayerController.inst.playerStatus.reincarnationCount );
					break;
				case NpcTextType.OccurTable:
					str = npcTextData.GetRandomText( npcElement.npcNo, PlayerController.inst.playerStatus.level, PlayerController.inst.playerStatus.reincarnationCount );
					break;
				default:
					str = npcElement.message1;
					break;
				}
				string npcName = npcElement.name;

				// Only a non-empty main text opens the first window, and that window must close
				// before any page text appears.
				if( str != string.Empty )
				{
					UGUI.PagedMessageWindow msgWin = UGUI.PagedMessageWindow.Create( null, 0f );
					msgWin.SetMessageInfo( str, npcName );
					while( msgWin != null )
					{
						yield return null;
					}
				}

				// Pages 0 and 1 are shown one after another, and an empty page is skipped.
				// GetPageText must return a non-null string because its Length is read.
				for( int page = 0; page < 2; page++ )
				{
					string pageText = npcTextData.GetPageText( npcElement.npcNo, page );
					if( pageText.Length <= 0 )
					{
						continue;
					}
					UGUI.PagedMessageWindow pageWin = UGUI.PagedMessageWindow.Create( null, 0f );
					pageWin.SetMessageInfo( pageText, npcName );
					while( pageWin )
					{
						yield return null;
					}
				}

				// After all text windows have closed, a default quest progress check is reserved
				// with 0.0f.
				SceneManager.questProgressManager.ReservationQuestProgressCheck( 0.0f, QuestProgressManager.RESERVE_TYPE.DEFAULT );
			}
			break;
		}

		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
	}
}
