/*
 * Runs the WvW character-copy preparation as a step-by-step window: four preparation steps, then a
 * confirm step that copies the character to the WvW server and logs in there. Create builds the
 * window from its prefab and may preload team settings from existing copy data. Start loads money
 * data, shows the crystal count and picks how the back key behaves. Each change of State sets
 * labels, colours, focusable parts and the click handler for that step. Clicking confirm on the
 * last step runs a fixed chain of server calls. The money and crystal managers are shared with a
 * crystal change window, and the crystal count chosen there is sent with the copy request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WvW {
	//-----------------------------------------------------------------------------
	/// <summary>
	/// WvW 専用 Prepare Window
	/// </summary>
	//-----------------------------------------------------------------------------
	public class PrepareWindow2 : WvWPrepareWindow {
		/// <summary>
		/// Label for the fourth step; it is recoloured here alongside the three step labels the
		/// base class provides.
		/// </summary>
		[SerializeField] private UILabel m_prepare04_label = null;	// Prepare 4 New Characters Label

		/// <summary>
		/// Panel showing the crystal count; it is visible only in Prepare04.
		/// </summary>
		[SerializeField] private GameObject m_crystal_display = null;		// Crystal Display
		[SerializeField] private UILabel m_crystal_name_label = null;		// Crystal Name Label
		/// <summary>
		/// Holds the crystal count padded to three digits; it is refreshed in Start and whenever
		/// the crystal change window closes.
		/// </summary>
		[SerializeField] private UILabel m_crystal_value_label = null;		// Crystal Value Label

		/// <summary>
		/// Loaded in Start and passed to the crystal change window opened from Prepare04.
		/// </summary>
		private MoneyManager m_money_manager = null;		// Money 処理
		/// <summary>
		/// Its crystal value is shown in this window, edited through the crystal change window and
		/// sent with the copy request.
		/// </summary>
		private CrystalManager m_crystal_manager = null;	// Crystal 処理

		/// <summary>
		/// Handler that OnBackKey calls; Start replaces it according to the planner mode.
		/// </summary>
		private System.Action onBackKeyEvent = null;

		//-----------------------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		/// <returns>生成したウインドウ</returns>
		//-----------------------------------------------------------------------------
		public static PrepareWindow2 Create() {
			// With no copy data, IsSettingChange keeps its default, so JoinWvWServer asks no
			// setting-change question.
			return Create( null );
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="copy_chara_info">コピーキャラクター情報</param>
		/// <returns>生成したウインドウ</returns>
		//-----------------------------------------------------------------------------
		public static PrepareWindow2 Create( WvwSimpleCopyCharacterInfo? copy_chara_info ) {
			PrepareWindow2 window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "Prefab/WvW/CharacterCopy/14_WorldOver_Prepare/WvWPrepareWindow2" ).GetComponent<PrepareWindow2>();
			// Copy data is present when an existing copied character is being re-set; its team
			// number becomes GroupKind and its remaining change count is kept.
			if( copy_chara_info != null ) {
				window.IsSettingChange = true;
				window.GroupKind = (eGroupKind)copy_chara_info.Value.team_no;
				window.GroupChangeableCount = copy_chara_info.Value.count_of_team_no_changeable;
			}

			return window;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// ウインドウ初期化
		/// </summary>
		//-----------------------------------------------------------------------------
		protected override void Awake()
		{
			base.Awake();

			// A no-op handler until Start assigns the real one, so a back key press before then
			// does nothing instead of invoking a null delegate.
			onBackKeyEvent = delegate () { };

			m_money_manager = new MoneyManager();
			m_crystal_manager = new CrystalManager();

			m_prepare04_label.text = "4. " + StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare4NewCharacterLabel );
			m_crystal_name_label.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareIchorAmount );
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// ウインドウスタート
		/// </summary>
		//-----------------------------------------------------------------------------
		override protected IEnumerator Start()
		{
			yield return base.Start();

			// Money data must finish loading before the window becomes usable, because the crystal
			// change window reads it.
			yield return m_money_manager.UpdateStart( delegate () { } );

			// The format pads to at least three digits, so a count of 7 shows as "007"; 1234 shows
			// as "1234".
			m_crystal_value_label.text = string.Format( "{0:000}", m_crystal_manager.crystal );

			// In ASF mode the steps are skipped and the window opens straight on the confirm step;
			// back then just closes it.
			if( PlannerSetting.instance.isWvWASFMode ) {
				State = eState.PrepareConfirm;

				onBackKeyEvent = delegate ()
				{
					// Back presses are ignored while clicks are disabled, as when a step is busy.
					if( IsClickDisable == true ) {
						return;
					}

					Delete();
				};
			}
			else {
				onBackKeyEvent = delegate ()
				{
					if( IsClickDisable == true ) {
						return;
					}

					// On the first step, back closes the window instead of stepping below it.
					if( State == eState.Prepare01 ) {
						Delete();
						return;
					}

					// Decrementing the enum moves to the value one below, so stepping back depends
					// on the steps being declared in order in eState.
					State--;
				};
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// ステート変更時の初期化
		/// </summary>
		//-----------------------------------------------------------------------------
		override protected void StateChangeInit() {
			// For each step, the current step label turns green, earlier ones white and later ones
			// gray; it also sets the texts, the click handler and the focusable parts for that
			// step.
			switch( State ) {
			case eState.Prepare01:
				Prepare01Label.color = Color.green;
				Prepare02Label.color = Color.gray;
				Prepare03Label.color = Color.gray;

				m_prepare04_label.color = Color.gray;

				PrepareConfirmLabel.color = Color.gray;
				PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmInfoLabel );

				RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare1Title );

				ConfirmButtonLabel.transform.parent.gameObject.SetActive( true );
				ConfirmButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare1ConfirmButton );

				MsgLabel.gameObject.SetActive( false );

				PullDownListButtonActive = false;
				OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Ok );
				DescPanel.DescText = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare1DescText );

				StateClickFunc = StateClick_Prepare01;

				// The crystal panel is hidden on every step except Prepare04.
				m_crystal_display.SetActive( false );

				{
					// The focus list holds the description panel's objects and the visible
					// buttons, in order: confirm, OK, close.
					var part_list = new List<GameObject>();
					part_list.AddRange( DescPanel.GetFocusObjList());
					part_list.Add( ConfirmButtonLabel.transform.parent.gameObject);
					part_list.Add( OKButtonLabel.transform.parent.gameObject);
					part_list.Add( CloseButtonLabel.transform.parent.gameObject);

					FocusCom.SetParts( part_list, true );
				}
				break;

			case eState.Prepare02:
				Prepare01Label.color = Color.white;
				Prepare02Label.color = Color.green;
				Prepare03Label.color = Color.gray;

				m_prepare04_label.color = Color.gray;

				PrepareConfirmLabel.color = Color.gray;
				PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmInfoLabel );

				RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare2Title );

				ConfirmButtonLabel.transform.parent.gameObject.SetActive( true );
				ConfirmButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare2Title );

				MsgLabel.gameObject.SetActive( false );

				PullDownListButtonActive = false;
				OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Ok );
				DescPanel.DescText = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare2DescText );

				StateClickFunc = StateClick_Prepare02;

				m_crystal_display.SetActive( false );

				{
					var part_list = new List<GameObject>();
					part_list.AddRange( DescPanel.GetFocusObjList());
					part_list.Add( ConfirmButtonLabel.transform.parent.gameObject);
					part_list.Add( OKButtonLabel.transform.parent.gameObject);
					part_list.Add( CloseButtonLabel.transform.parent.gameObject);

					FocusCom.SetParts( part_list, true );
				}
				break;

			case eState.Prepare03:
				Prepare01Label.color = Color.white;
				Prepare02Label.color = Color.white;
				Prepare03Label.color = Color.green;

				m_prepare04_label.color = Color.gray;

				PrepareConfirmLabel.color = Color.gray;
				PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmInfoLabel );

				RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare3Title );

				// Step 3 has no confirm button and shows the message label instead, so the confirm
				// button is also left out of this step's focus list.
				ConfirmButtonLabel.transform.parent.gameObject.SetActive( false );
				MsgLabel.gameObject.SetActive( true );

				PullDownListButtonActive = false;
				OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Ok );

				DescPanel.DescText = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare3DescText1 ) + "\n" + StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare3DescText2 );

				StateClickFunc = StateClick_Prepare03;

				m_crystal_display.SetActive( false );

				{
					var part_list = new List<GameObject>();
					part_list.AddRange( DescPanel.GetFocusObjList());
					part_list.Add( OKButtonLabel.transform.parent.gameObject);
					part_list.Add( CloseButtonLabel.transform.parent.gameObject);

					FocusCom.SetParts( part_list, true );
				}
				break;

			case eState.Prepare04:
				Prepare01Label.color = Color.white;
				Prepare02Label.color = Color.white;
				Prepare03Label.color = Color.white;

				m_prepare04_label.color = Color.green;

				PrepareConfirmLabel.color = Color.gray;
				PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmInfoLabel );

				StateClickFunc = StateClick_Prepare04;

				// Only this step shows the crystal count, since its ChangeTeamButton opens the
				// crystal change window.
				m_crystal_display.SetActive( true );

				RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare4NewCharacterLabel );

				ConfirmButtonLabel.transform.parent.gameObject.SetActive( true );
				ConfirmButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare4NewCharacterLabel );

				MsgLabel.gameObject.SetActive( false );

				PullDownListButtonActive = false;
				OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Ok );
				DescPanel.DescText = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepare4DescText );

				{
					var part_list = new List<GameObject>();
					part_list.AddRange( DescPanel.GetFocusObjList());
					part_list.Add( ConfirmButtonLabel.transform.parent.gameObject);
					part_list.Add( OKButtonLabel.transform.parent.gameObject);
					part_list.Add( CloseButtonLabel.transform.parent.gameObject);

					FocusCom.SetParts( part_list, true );
				}
				break;

			case eState.PrepareConfirm:
				Prepare01Label.color = Color.white;
				Prepare02Label.color = Color.white;
				Prepare03Label.color = Color.white;

				m_prepare04_label.color = Color.white;

				PrepareConfirmLabel.color = Color.green;
				// On the confirm step the confirm label shows the confirm title instead of the
				// info text used on every other step.
				PrepareConfirmLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmTitle );

				StateClickFunc = StateClick_PrepareConfirm;

				m_crystal_display.SetActive( false );

				RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmTitle );

				// As in step 3, the confirm button is hidden and left out of the focus list.
				ConfirmButtonLabel.transform.parent.gameObject.SetActive( false );
				MsgLabel.gameObject.SetActive( true );

				// The color tag opens red and is not closed, so both message lines render red.
				MsgLabel.text = "<color=#ff0000ff>" + StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmMsg1Label ) + "\n" + StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmMsg2Label );

				PullDownListButtonActive = false;

				// The OK button is relabelled for this step.
				OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmOkButton );
				DescPanel.DescText = StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyPrepareConfirmDescText );

				{
					var part_list = new List<GameObject>();
					part_list.AddRange( DescPanel.GetFocusObjList());
					part_list.Add( OKButtonLabel.transform.parent.gameObject);
					part_list.Add( CloseButtonLabel.transform.parent.gameObject);

					FocusCom.SetParts( part_list, true );
				}
				break;
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Prepare 4 Click
		/// </summary>
		/// <param name="component">ボタン Component</param>
		/// <returns>IEnumerator</returns>
		//-----------------------------------------------------------------------------
		private IEnumerator StateClick_Prepare04( GameObject component ) {
			// The clicked button is identified by its GameObject name.
			var check_str = component.name;
			if( check_str == null ) yield break;

			// Confirm advances to the next state, the confirm step.
			if( check_str == "ConfirmButton" )
			{
				State++;
			}
			else if( check_str == "ChangeTeamButton" )
			{
				// Opens the crystal change window on the same managers, so changes made there show
				// up in this window and in the later copy request.
				var window = CrystalChangeWindow.Create();
				window.SetMoney( m_money_manager );
				window.SetCrystalManager( m_crystal_manager );

				// When the change window goes back, this window reappears with a refreshed crystal
				// count and the change window is destroyed.
				window.SetBackButtonCommand( delegate () {
					gameObject.SetActive( true );

					m_crystal_value_label.text = string.Format( "{0:000}", m_crystal_manager.crystal );

					if( window != null ) {
						Destroy( window.gameObject );
					}
				});

				// This window is hidden while the change window is open; clicks are re-enabled so
				// it takes input again when shown.
				gameObject.SetActive( false );
				IsClickDisable = false;
			}

			yield break;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// State PrepareConfirm Click
		/// </summary>
		/// <param name="component">ボタン Component</param>
		/// <returns>IEnumerator</returns>
		//-----------------------------------------------------------------------------
		override protected IEnumerator StateClick_PrepareConfirm( GameObject component ) {
			var check_str = component.name;
			if( check_str == null ) yield break;

			{	// ▼はい（キャラクター作製）

				// Only ConfirmButton starts the copy; any other button name does nothing here.
				if( check_str == "ConfirmButton" ) {
					yield return JoinWvWServer();
				}
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// キャラクターコピーサーバーに接続
		/// </summary>
		/// <returns>IEnumerator</returns>
		//-----------------------------------------------------------------------------
		private IEnumerator JoinWvWServer() {
			// Starts true so that, outside setting-change and ASF mode, the copy goes ahead
			// without any dialog.
			var is_yes = true;

			if( IsSettingChange ) {
				// When re-setting an existing copy, a single yes/no dialog asks whether to change
				// the settings.
				yield return CommonApiBase.YesNoDialogTask( delegate ( bool obj ) {
					is_yes = obj;
				},
					StringTable.GetStringTable( StringTable.TableData.WvwCharaCopySettingChangeTitle ),
					StringTable.GetStringTable( StringTable.TableData.WvwCharaCopySettingChangeMessage ),
					StringTable.GetStringTable( StringTable.TableData.WvwCharaCopySettingChangeYesButton ),
					StringTable.GetStringTable( StringTable.TableData.Cancel ),
					true, null );
			}
			else if( PlannerSetting.instance.isWvWASFMode ) {
				yield return CommonApiBase.YesNoDialogTask( delegate ( bool res ) {
					is_yes = res;
				},
					StringTable.GetStringTable( StringTable.TableData.WvwAsfConfirmTitle ),
					StringTable.GetStringTable( StringTable.TableData.WvwAsfConfirmMessage1 ),
					StringTable.GetStringTable( StringTable.TableData.Ok ),
					StringTable.GetStringTable( StringTable.TableData.Cancel ),
					true, null );

				// In ASF mode the second confirmation appears only if the first was accepted;
				// declining either one cancels.
				if( is_yes ) {
					yield return CommonApiBase.YesNoDialogTask( delegate ( bool res ) {
						is_yes = res;
					},
						StringTable.GetStringTable( StringTable.TableData.WvwAsfConfirmTitle ),
						StringTable.GetStringTable( StringTable.TableData.WvwAsfConfirmMessage2 ),
						StringTable.GetStringTable( StringTable.TableData.Ok ),
						StringTable.GetStringTable( StringTable.TableData.Cancel ),
						true, null );
				}
			}

			// Declining any dialog closes the window without contacting the server.
			if( !is_yes ) {
				Delete();
				yield break;
			}

			// The connect dialog stays up through the server calls below; each error path and the
			// success path removes it.
			CommonUtilBase.CreateConnectDialog();

			// One entry per carried item, holding its unique number, item number and count; an
			// empty carry list gives an empty array.
			var item_info_list = new MinimumItemInfo[ CarryItemList.Count ];
			for( int i = 0; i < CarryItemList.Count; i++ ) {
				item_info_list[ i ].item_uid = CarryItemList[ i ].itemUniqueNo;
				item_info_list[ i ].item_no = CarryItemList[ i ].itemNo;
				item_info_list[ i ].item_amount = CarryItemList[ i ].itemCount;
			}

			// One result variable serves all the calls below; each callback overwrites it before
			// the check that follows.
			var return_ironment = ServerApiResult.GAMEAPIRESULT_OK;
			// First of the server calls in order: copy2, then copy, info set, info get; each must
			// succeed before the next is sent.
			yield return CommonApi.WorldOverCharacterCopy2Start( delegate ( ServerApiResult res ) {
				return_ironment = res;
			} );

			// On failure an error window is shown and the connect dialog is removed when it
			// closes; this window stays open and the chain stops.
			if( return_ironment != ServerApiResult.GAMEAPIRESULT_OK ) {
				OkWindowExec.Create( delegate ( bool res ) {
					CommonUtilBase.DeleteConnectDialog();
				},
					StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyErrorTitle ),
					StringTable.GetStringTable( StringTable.TableData.ServerConnectError ) );
				yield break;
			}

			// Sends the item list and the current crystal count from the shared crystal manager.
			yield return CommonApi.WorldOverCharacterCopyStart( delegate ( ServerApiResult res ) {
				return_ironment = res;
			}, item_info_list, m_crystal_manager.crystal );

			if( return_ironment != ServerApiResult.GAMEAPIRESULT_OK ) {
				OkWindowExec.Create( delegate ( bool res ) {
					CommonUtilBase.DeleteConnectDialog();
				},
					StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyErrorTitle ),
					StringTable.GetStringTable( StringTable.TableData.ServerConnectError ) );
				yield break;
			}

			// Both extra arguments are passed as null.
			yield return CommonApi.WorldOverCharacterInfoSetStart( delegate ( ServerApiResult res ) {
				return_ironment = res;
			}, null, null );

			if( return_ironment != ServerApiResult.GAMEAPIRESULT_OK ) {
				OkWindowExec.Create( delegate ( bool res ) {
					CommonUtilBase.DeleteConnectDialog();
				},
					StringTable.GetStringTable( StringTable.TableData.WvwCharaCopyErrorTitle ),
					StringTable.GetStringTable( StringTable.TableData.ServerConnectError ) );
				yield break;
			}

			// The result of this call is not checked for errors; the shortcut copy runs only when
			// it succeeds and returns character info.
			yield return CommonApi.WorldOverCharacterInfoGetStart( delegate ( ServerApiResult res, WvwSimpleCopyCharacterInfo? info ) {
				if (res == ServerApiResult.GAMEAPIRESULT_OK)
                {
					if (info != null)
					{
						ShortCutCopy(info.Value.player_no);
					}
				}
			} );

			// Once the copy finishes, the current auth session is ended before the WvW login
			// starts.
			CommonUtilBase.DeleteConnectDialog();
			NetManager.inst.EndAuth();

			NetManager.inst.LoginWvsWStart( 0 );

			Delete();
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// バックキー処理
		/// </summary>
		//-----------------------------------------------------------------------------
		public override void OnBackKey() {
			// Calls whichever handler Start installed, or the no-op set in Awake.
			onBackKeyEvent();
		}
	}
}
