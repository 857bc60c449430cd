/*
 * Shows a menu of guild-dedicated raid maps, each with a DP cost, and lets the player dispatch to
 * one of them. Awake sets up state, labels, the help book button and key focus. Start then runs
 * UpdateData, which fetches DP and repair-item data, refreshes the labels, filters the global main
 * tower transport data by shop number and rebuilds the bar rows. Clicking a bar goes to
 * SelectMapTask, which checks DP, shows a confirm dialog and, if the player confirms, starts the
 * transport through ChangeMapTask. Every frame, Update refreshes the DP labels through TimeUpdate
 * and re-syncs with the server from time to time while DP is recovering.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//-----------------------------------
//  ギルド専用襲撃マップ選択メニュー
//-----------------------------------
public class GuildDedicatedMapMenu : UiPanelControl 
{
	//-----------------------------
	//  パブリックⅠ ※ﾌﾟﾚﾌﾞで入力 
	//-----------------------------
	const float SYNC_TIME = 15.0f;					//  待機時間(15秒間だけ機能を放置した時同期をしたい為)

	/// <summary>
	/// Prefab-assigned references. UpdateLabel, SetDPRepairButtonEnabled and SetFocus use several
	/// of them without null checks, and they do so from Awake.
	/// </summary>
	[SerializeField] UILabel m_LeftTitleLabel;		//  左タイトルラベル
	[SerializeField] UILabel m_RightTitleLabel;		//  右タイトルラベル
	[SerializeField] UILabel m_CloseButtonLabel;	//  閉じるボタンラベル
	[SerializeField] UILabel m_DPLabel;				//  ＤＰラベル
	[SerializeField] UILabel m_DPRepairTimeLabel;	//  ＤＰ回復タイムラベル
	[SerializeField] UILabel m_DPRepairButtonLabel;	//  ＤＰ回復ボタンラベル
	[SerializeField] UILabel m_MessageLabel;		//  メッセージラベル
	[SerializeField] UISprite m_DPRepairButtonSprite;//  DP回復ボタンスプライト
	[SerializeField] GameObject m_DPRepairButtonObj;	//	DP回復ボタンオブジェクト
	/// <summary>
	/// Each generated bar gets a UIDragPanelContents that points here, so dragging on a bar scrolls
	/// the list.
	/// </summary>
	[SerializeField] UIDraggablePanel m_DraggablePanel;	//  ドラッグパネル
	[SerializeField] UIGrid m_BarGrid;				//  バーグリッド
	/// <summary>
	/// Instantiated once per filtered transport entry, under m_BarGrid.
	/// </summary>
	[SerializeField] GameObject m_BarPrefab;		//  バープレファブ
	[SerializeField] GameObject m_helpBookButton;	//  指南書ボタン

	/// <summary>
	/// Bars currently shown. CreateBar destroys and rebuilds them, and GetFocusObjList appends them
	/// to the focus targets.
	/// </summary>
	List<GuildDedicatedMapMenuBar> m_BarList;		//  バーリスト
	/// <summary>
	/// Filtered output of GetDungeonListTask, read only by CreateBar.
	/// </summary>
	List<MainTowerTransportElement> m_TransportList;//  メインタワー輸送リスト
	/// <summary>
	/// 0 keeps every transport entry. Any other value keeps only the entries whose shop_no equals
	/// it.
	/// </summary>
	int m_ShopNo;									//  自店 0: 全表示
	bool m_isBackKey;								//  バックキーが有効かのフラグ
	/// <summary>
	/// Countdown in seconds. It starts at 0, so the first frame with a pending recovery syncs at
	/// once.
	/// </summary>
	float m_SyncTimeInterval;						//  同期間隔
	DPControler m_DPCtrl;							//  DPコントローラー

	//-----------------------------
	//  プライベート
	//-----------------------------
	static GuildDedicatedMapMenu m_instance;		//  インスタンス
	/// <summary>
	/// Null means no help book, and OnClickHelpBook then returns without doing anything.
	/// </summary>
	HelpBookElement m_helpBookElement = null;		//  指南書要素
	UIFocusableComponent m_FocusCom;				//  フォーカスコンポーネント

	//-----------------------------
	//  インスタンス生成 ※最初はここ
	//-----------------------------
	protected override void Awake()
	{
		//  スーパー
		base.Awake();
		
		//  初期化
		m_ShopNo = 0;
		m_isBackKey = true;
		m_SyncTimeInterval = 0.0f;
		m_DPCtrl = new DPControler();
		m_BarList = new List<GuildDedicatedMapMenuBar>();
		m_TransportList = new List<MainTowerTransportElement>();
		// Runs before any server data arrives, so the DP strings come from the newly constructed
		// controller.
		UpdateLabel();
		// Overrides whatever the UpdateLabel call above set from IsDPMax, keeping the repair
		// button disabled until UpdateData refreshes it.
		SetDPRepairButtonEnabled(false);
		SetHelpBookElement();
		// Must come after m_BarList is created, because GetFocusObjList iterates it. At this point
		// the list is empty, so focus covers only the repair and close buttons.
		SetFocus();
	}

	//-----------------------------
	//  指南書要素の設定
	//-----------------------------
	void SetHelpBookElement()
	{
		// コンテンツ案内要素を取得
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.GuildDedicatedMapMenu);
		// No content-invite entry for this window, so the help book button is hidden.
		if (contentInviteElement == null)
		{
			m_helpBookButton.SetActive(false);
			return;
		}
		// 表示設定が無効になっている場合はボタンを非表示にする
		ContentInviteElement contentInviteElementValue = (ContentInviteElement)contentInviteElement;
		if (!contentInviteElementValue.isEnable)
		{
			m_helpBookButton.SetActive(false);
			return;
		}
		// 既に指南書要素が設定されている場合は何もしない
		if (null != m_helpBookElement)
		{
			// Keeps an element that was already looked up, so repeat calls do not query
			// helpBookData again.
			return;
		}
		// 指南書要素を取得
		HelpBookData helpBookData = GlobalResources.GLOBAL_RESOURCES.helpBookData;
		// find may return null. OnClickHelpBook and the cancel branch of SelectMapTask both treat
		// null as "no help book".
		m_helpBookElement = helpBookData.find(contentInviteElementValue.help_book_id);
	}
		
	//-----------------------------
	//  スタート
	//-----------------------------
	IEnumerator Start()
	{
		//  スタートwait
		yield return StartCoroutine(UpdateData());
	}
    
	//-----------------------------
	//  子が押された時
	//-----------------------------
	public override void OnChildClick( GameObject component )
	{
		//  完了ボタン
		if (component.name == "CloseButton")
        {
			// The close button bypasses m_isBackKey and always closes.
			CloseTask();
		// DP回復ボタン
		} else if (component.name == "DPRepairButton") {
			// false clears the repair menu's warning text, because the player opened it directly
			// rather than because DP was short.
			StartCoroutine(DPRepairTask(false));
		} 
		// 指南書ボタン
		else if (component.name == "HelpBookButton")
		{
			OnClickHelpBook();
		}
	}

	//-----------------------------
	//  バックキー処理
	//-----------------------------
	public override void OnBackKey()
	{
		//  バックキーOK
		if (m_isBackKey) {
			//  閉じる
			CloseTask();
		}
	}

	//-----------------------------
	//  指南書ボタンを押した時の処理
	//-----------------------------
	void OnClickHelpBook()
	{
		// 指南書を表示
		if (null == m_helpBookElement)
		{
			return;
		}
		// The panel stays hidden while help is shown and is re-shown in the callback, whatever the
		// result.
		this.gameObject.SetActive(false);
		HelpContentExec.Create(
			(bool res) => {
				this.gameObject.SetActive(true);
			},
			m_helpBookElement
		);
	}

	//-----------------------------
	//  更新
	//-----------------------------
	void Update()
	{
		//  時間更新
		TimeUpdate();
	}

	//-----------------------------
	//  インスタンス作成
	//-----------------------------
	public static GuildDedicatedMapMenu Create(
		int shopNo
	) {
		//  生成
		m_instance = CommonApiBase.CreateUi( "UI", "GuildDedicatedMapMenu" ).GetComponent<GuildDedicatedMapMenu>();
		// Assigned after CreateUi, so it overwrites the 0 that Awake set, and Start's UpdateData
		// sees the caller's shop number.
		m_instance.m_ShopNo = shopNo;

		//  インスタンス返却
		return m_instance;
	}
	
	//  選択マップタスク
	public void SelectMapTask( int fieldNo, string fieldName, int costDP, int transID )
	{
		//  DP不足
		if (this.m_DPCtrl.DP < costDP) {
			//  DPを回復させるアイテムを持っているなら回復メニューを表示
			if (m_DPCtrl.IsHaveRepairItem) {
				// Example: with DP 3 and a cost of 5, 3 < 5, so a player holding a repair item
				// gets the repair menu with its warning kept (isMessage true). Otherwise the OK
				// warning below is shown.
				StartCoroutine(DPRepairTask(true));

			//  持っていないなら警告
			} else {
				//  UI非表示
				this.gameObject.SetActive( false );

				OkWindowExec.Create(
					( bool dst ) => {
						//  UIアクティブ
						this.gameObject.SetActive( true );
					},
					StringTable.GetStringTable(StringTable.TableData.WAVE_AREA_DISPATCH_START_CONFIRM_DIALOG_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WAVE_AREA_DISPATCH_DP_SHORTAGE)
				);
			}
			// When DP is short, no confirm dialog opens.
			return;
		}

		//  UI非表示
		CommonUtilBase.SetChildActiveRecursively( this.gameObject, false );

		// Only the children are hidden here, not the panel itself. The cancel branch restores them
		// recursively. remainDP joins the current DP and the recovery time with a full-width
		// less-than sign.
		string caption = StringTable.GetStringTable(StringTable.TableData.WAVE_AREA_DISPATCH_START_CONFIRM_DIALOG_TITLE);			//  キャプション
		string content = string.Format(StringTable.GetStringTable(StringTable.TableData.WAVE_AREA_DISPATCH_START_CONFIRM_DIALOG_CONTENT), fieldName);	//  コンテンツ
		//  残りDP
		string remainDP = m_DPCtrl.GetDPString() + "＜" + m_DPCtrl.GetRepairTimeString();
		//  コスト
		string cost = string.Format(StringTable.GetStringTable(StringTable.TableData.WAVE_AREA_DISPATCH_START_COST), costDP);		//  コスト
		string okbuttonMessage = StringTable.GetStringTable(StringTable.TableData.DIALOG_BUTTON_SORTIE);		//  出撃ボタンメッセージ

		//  マップ派遣開始確認ダイアログ
		GuildDedicatedMapCheckDialog.Create(
			( bool res ) => {
				//  続行
				if (res != false) {
					//  輸送開始タスク
					this.ChangeMapTask( fieldNo, transID );

				//  続行しない
				} else {
					//  UI再表示
					CommonUtilBase.SetChildActiveRecursively( this.gameObject, true );

					//  指南書がなければ指南書ボタン非表示
					if (null == this.m_helpBookElement) {
						// Recursive reactivation also turns the help button back on, so it is
						// hidden again when there is no help book.
						this.m_helpBookButton.SetActive(false);
					}
				}
			},
			caption,
			content,
			remainDP,
			cost,
			okbuttonMessage
		);
	}
	
	//
	//  DP回復タスク
	//
	public IEnumerator DPRepairTask( bool isMessage )
	{
		//  UI非表示
		this.gameObject.SetActive( false );

		//  アイテム持たないならここで警告
		if (!this.m_DPCtrl.IsHaveRepairItem) {
			//  警告
			OkWindowExec.Create(
				( bool dst ) => {
					//  UIアクティブ
					this.gameObject.SetActive( true );
				},
				StringTable.GetStringTable( StringTable.TableData.DP_REPAIR_WARINING_CAPTION ),
				StringTable.GetStringTable( StringTable.TableData.DP_REPAIR_WARINING_1 )
			);
			// Ends without opening the repair menu. The OK callback re-shows the panel.
			yield break;
		}

		//  DP回復アイテム表示ウィンドウ表示
		var dpRepairMenu = CommonApiBase.CreateUi( "UI", "DPRepairItem" ).GetComponent<DPRepairItemMenu>();

		//  メッセージ不要なら警告メッセージを空にする
		if (!isMessage) {
			// Clears the repair menu's warning text.
			dpRepairMenu.SetWarningMessage( string.Empty );
		}

		//  閉じる時のアクション
		dpRepairMenu.SetBackAction(
			( bool isUseItem ) => {
				//  UIアクティブ
				this.gameObject.SetActive( true );

				//  アイテム利用したならデータを更新
				if (isUseItem == true) {
					// Refetches only when an item was used. UpdateData reloads DP and items, then
					// rebuilds the labels, the transport list and the bars, in that order.
					StartCoroutine( UpdateData() );
				}
			}
		);
	}
	
	//
	//  更新データ
	//
	private IEnumerator UpdateData()
	{
		//  通信中ダイアログ表示
		CommonUtilBase.CreateConnectDialog();

		//  DP更新
		yield return StartCoroutine( m_DPCtrl.UpdateDP() );

		//  DPアイテム情報更新(アイテムラベル)
		yield return StartCoroutine( m_DPCtrl.UpdateItem() );

		//  ラベル更新
		UpdateLabel();

		//  通信中ダイアログ削除
		CommonUtilBase.DeleteConnectDialog();
		
		//  ダンジョンリスト取得タスク
		GetDungeonListTask();

		//  バー生成
		CreateBar();

	}

	//  ラベル更新
	void UpdateLabel() {
		//  各ラベル
		m_LeftTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_DEDICATED_MAP_LEFT_TITLE );
		m_RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_DEDICATED_MAP_RIGHT_TITLE );
		m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.WAVE_AREA_CLOSE );
		// Once UpdateData has run, these show server DP instead of the initial values.
		m_DPLabel.text = m_DPCtrl.GetDPString();
		m_DPRepairButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_DEDICATED_MAP_REPAIR_BUTTON );
		m_DPRepairTimeLabel.text = m_DPCtrl.GetRepairTimeString();
		m_MessageLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_DEDICATED_MAP_MESSAGE );

		//  DPが満タンでなければ回復ボタンを有効にする
		bool isDpFillWarning = !this.m_DPCtrl.IsDPMax;
		// Example: if IsDPMax is true, the button is greyed out and its collider disabled; below
		// max, it becomes clickable.
		this.SetDPRepairButtonEnabled( isDpFillWarning );
	}

	//  DP回復ボタンを有効、無効設定
	void SetDPRepairButtonEnabled( bool enable ) {
		//  DP回復ボタンを無効
		if (!enable) {
			this.m_DPRepairButtonLabel.color = Color.gray;														//  ラベル設定
			// The clickable collider sits on the label's parent. Both branches change the label,
			// collider and sprite together, so the look always matches clickability.
			this.m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;			//  ボタン無効

			this.m_DPRepairButtonSprite.color = Color.gray;														//  スプライト設定

		//  DP回復ボタンを有効
		} else {
			this.m_DPRepairButtonLabel.color = Color.white;														//  ラベル設定
			this.m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;				//  ボタン有効

			this.m_DPRepairButtonSprite.color = Color.white;													//  スプライト設定
		}
	}

	//
	//  ダンジョンリスト取得タスク
	//  全部取得して自店舗表示の時はフィルター
	//
	void GetDungeonListTask()
	{
		//  全メインタワー輸送データ
		MainTowerTransportElement[] dataArray = GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData.elements;

		//  リスト初期化
		m_TransportList.Clear();


		//  ループ
		foreach (MainTowerTransportElement item in dataArray) {

			//  全店
			if (m_ShopNo == 0) {
				//  リストに追加
				m_TransportList.Add( item );

			//  自店
			} else {
				//  自店舗と同じならリストに追加
				if (item.shop_no == m_ShopNo) {
					//  リストに追加
					m_TransportList.Add( item );
				}
			}
		}
	}

	//
	//  時間更新処理
	//
	public void TimeUpdate()
	{
		// ＤＰラベルを更新
		m_DPLabel.text = m_DPCtrl.GetDPString();
		//  時間更新
		m_DPRepairTimeLabel.text = m_DPCtrl.GetRepairTimeString();

		//  回復時間情報を取得
		System.TimeSpan repairTime = m_DPCtrl.RepairTime;
		//  回復待ちでなければ何もしない
		if (repairTime.TotalMilliseconds <= 0.0f)
		{
			// With no recovery pending, the labels are still refreshed above, but no sync is
			// started.
			return;
		}

		//  同期実行
		//  ※前回の実行から一定時間経った場合か
		//    回復時間を過ぎた場合のみ
		m_SyncTimeInterval -= Time.deltaTime;
		// Re-read after the countdown. A sync fires when recovery has reached zero or the
		// countdown has expired; with SYNC_TIME 15 at 60 fps, that is about every 900 frames.
		repairTime = m_DPCtrl.RepairTime;
		if (repairTime.TotalMilliseconds <= 0.0f || m_SyncTimeInterval <= 0.0f) {
			//  同期実行
			m_SyncTimeInterval = SYNC_TIME;
			// Not awaited. The labels pick up the new DP values on later frames through the lines
			// above.
			StartCoroutine(m_DPCtrl.UpdateDP());
		}
	}
		

	//
	//  メインタワー輸送タスク
	//
	void ChangeMapTask( int fieldNo, int transID )
	{
		//  輸送開始
		CommonApi.MainTowerTransportStart( (arg1) => {
			//  成功以外
			if (arg1 != ServerApiResult.GAMEAPIRESULT_OK) {
				//  「本部と連絡が取れません」
				OkWindowExec.Create( ( bool res ) => {
					//  閉じる
					CloseTask();
				}, StringTable.GetStringTable( StringTable.TableData.TOWER_MANUAL_TRANSPORT_WARNING ),
				StringTable.GetStringTable( StringTable.TableData.TOWER_MANUAL_TRANSPORT_1 ) );


				// Failure path only: the OK dialog's callback closes the whole menu through
				// CloseTask. On GAMEAPIRESULT_OK the callback does nothing here.
				return;
			}
		}, transID, this );
	}

	//  バー生成
	void CreateBar() {
		//  既存バーを削除
		foreach (var oldBar in m_BarList) {
			// Immediate destruction takes old bars out of the grid before Reposition below lays it
			// out in the same frame.
			DestroyImmediate( oldBar.gameObject );
		}
		// Cleared so GetFocusObjList never returns destroyed bars.
		m_BarList.Clear();

		//  輸送リストをループ
		foreach (var item in m_TransportList) {
			//  バー
			var go = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );
			if (go == null) {
				// A failed instantiation is skipped, so the bar count can be lower than the
				// transport count.
				continue;
			}

			//  バーの設定
			var bar = go.GetComponent<GuildDedicatedMapMenuBar>();
			// Only instances carrying the bar component are configured, made clickable and
			// tracked.
			if (bar != null) {

				//  エリアＩＤ
				bar.FieldNo = item.mapId;
				//  ダンジョン名
				bar.DungeonName = item.name;
				//  コストＤＰ
				bar.CostDP = item.cost_dp;
				//  輸送ＩＤ
				bar.TransID = item.transportId;

				//  ドラッグパネルコンテンツ情報追加
				var contents = go.AddComponent<UIDragPanelContents>();
				// Lets dragging on this bar scroll the list.
				contents.draggablePanel = m_DraggablePanel;

				//  クリックアクション
				bar.SetClickAction(
					( GameObject selectBarObject ) => {
						//  クリック処理
						GuildDedicatedMapMenuBar selectBar = selectBarObject.GetComponent<GuildDedicatedMapMenuBar>();
						// Values come from the clicked bar's own fields, so each bar dispatches
						// the entry it was set up with.
						SelectMapTask( selectBar.FieldNo, selectBar.DungeonName, selectBar.CostDP, selectBar.TransID );
					}
				);

				//  リスト追加
				m_BarList.Add(bar);
			}
		}

		//  グリッド内側でポジション設定
		m_BarGrid.Reposition();

		//  フォーカスコンポーネント更新
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}
		
	//
	//  閉じるタスク
	//
	void CloseTask()
	{
		//  インスタンス削除
		m_instance = null;
		// The static reference is cleared first, then the panel is destroyed at once rather than
		// at the end of the frame.
		DestroyImmediate( this.gameObject );
	}

	//  フォーカス設定
	private void SetFocus() {
		//  フォーカスオブジェクトリストを作成
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);

		//  キャンセル押下時のアクションを設定
		m_FocusCom.onCancelKeyAction = () => {
			//  閉じるボタン選択
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	//  フォーカスターゲットオブジェクトリストを返却
	private List<GameObject> GetFocusObjList() {
		//  オブジェクトリストを作成
		List<GameObject> objectList = new List<GameObject>();

		//  オブジェクト追加
		objectList.Add(m_DPRepairButtonObj);
		// The same object the cancel action selects in SetFocus.
		objectList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		//  バーオブジェクト追加
		foreach (var bar in m_BarList) {
			// Focus order is the repair button, the close button, then the bars in list order,
			// navigated vertically.
			objectList.Add(bar.gameObject);
		}
		
		return objectList;
	}
}
