/*
 * Lets the player pick owned furniture to dispose of, shows the total sale GP of the picks, and
 * sells them through an IFurnitureSaleManager after a confirmation. Awake sets up the labels and
 * buttons and builds two commands that share one ListSelecter: a select command for the possession
 * list and a sale command for the sale list. Each command is wrapped in a preview command, and
 * both are given SelectBarCallBack, which pushes the selection to the manager and refreshes the
 * total, the sale button and the focus list. Start builds one category filter page per furniture
 * placement. The sale_manager must be assigned before SetFurnitures or the sale button is used,
 * because only SelectBarCallBack checks it for null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	/// <summary>家具処分ウィンドウ.</summary>
	public class FurnitureSaleWindow : UiPanelControl
	{
		/// <summary><see cref="ResourceLoadParam"/>を生成するのに使用するパス.</summary>
		public static readonly string kResourcePath = GameConstants.UI_PREFAB_PATH + "GrowSystem/FurnitureSaleWindow";

		[SerializeField]
		private UILabel		m_left_title_label = null;							// 左布タイトルラベル
		[SerializeField]
		private UILabel		m_check_box_message_label = null;					// チェックボックスのメッセージラベル
		[SerializeField]
		private UILabel		m_category_label = null;							// カテゴリラベル
		[SerializeField]
		private UILabel		m_back_button_label = null;							// 戻るボタンラベル
		[SerializeField]
		private UILabel		m_right_title_label = null;							// 右布タイトルラベル
		[SerializeField]
		private UILabel		m_total_label = null;								// 合計ラベル
		[SerializeField]
		private UILabel		m_total_value_label = null;							// 合計値ラベル
		[SerializeField]
		private UILabel		m_gp_label = null;									// G.Pラベル
		[SerializeField]
		private UILabel		m_gp_value_label = null;							// G.P値ラベル
		[SerializeField]
		private UILabel		m_message_label = null;								// メッセージラベル
		[SerializeField]
		private UILabel		m_sale_button_label = null;							// 処分ボタンラベル
		[SerializeField]
		private PullDownListButton		m_pull_down = null;						// プルダウンリストボタン
		[SerializeField]
		private PullDownBarList			m_possession_list = null;				// 所持リスト
		[SerializeField]
		private BarListManager			m_sale_list = null;						// 処分リスト
		[SerializeField]
		private BarPageControl			m_bar_page_control = null;				// ページ制御

		/// <summary>
		/// Shared by both commands; SelectBarCallBack reads its select_datas to rebuild the
		/// disposal set.
		/// </summary>
		private ListSelecter<FurnitureBar.BarMetaData>		m_furniture_selecter = null;		// ファニチャー選択管理クラア
		/// <summary>
		/// Select and sale commands act on the lists directly; the two preview commands below wrap
		/// them with a preview string, and OnActivate swaps between the plain and preview forms.
		/// </summary>
		private FurnitureSalePossessionBarCommandSelect		m_select_command = null;			// 所持家具選択コマンド
		private FurnitureSaleBarCommandPreview				m_select_preview_command = null;	// 選択コマンドのプレビュー
		private FurnitureSaleSaleBarCommand					m_sale_command = null;				// 処分コマンド				
		private FurnitureSaleBarCommandPreview				m_sale_preview_command = null;		// 処分コマンドプレビュー
		/// <summary>
		/// Stays null until the first UpdateFocusObject call creates it.
		/// </summary>
		private UIFocusableComponent						m_focus = null;						// フォーカスコンポーネント
		/// <summary>
		/// Null until assigned through sale_manager; SetFurnitures, ClickSaleButton and
		/// ClickConfirmationWindowSaleButton dereference it without a check.
		/// </summary>
		private IFurnitureSaleManager						m_sale_manager = null;				// 家具処分マネージャ

		/// <summary>家具処分マネージャを取得設定.</summary>
		public IFurnitureSaleManager sale_manager
		{
			get{ return m_sale_manager; }
			set{ m_sale_manager = value; }
		}	// sale_manager

		/// <summary>チェックボックスを取得.</summary>
		protected GameObject check_box{ get{ return this.m_check_box_message_label.transform.parent.gameObject; } }

		/// <summary>フィルタボタンのフォーカスオブジェクトを取得.</summary>
		protected GameObject[] filter_button_focus_objects{ get{ return m_pull_down.GetFocusObjList().ToArray(); } }

		/// <summary>所持リストのフォーカスオブジェクトを取得.</summary>
		protected GameObject[] possession_list_focus_objects{ get{ return m_possession_list.GetFocusObjects(); } }

		/// <summary>ページ制御のフォーカスオブジェクトを取得.</summary>
		protected GameObject[] bar_page_control_focus_objects{ get{ return m_bar_page_control.GetFocusObjList().ToArray(); } }
		
		/// <summary>戻るボタンを取得.</summary>
		protected GameObject back_button{ get{ return this.m_back_button_label.transform.parent.gameObject; } }

		/// <summary>処分リストのフォーカスオブジェクトを取得.</summary>
		protected GameObject[] sale_list_focus_objects{ get{ return m_sale_list.GetFocusObjects(); } }

		/// <summary>処分ボタンを取得.</summary>
		protected GameObject sale_button{ get{ return this.m_sale_button_label.transform.parent.gameObject; } }

		/// <summary>総価値値ラベル文字列を設定.</summary>
		protected string total_value_label_text{ set{ this.m_total_value_label.text = value; } }

		/// <summary>Gラベル文字列を設定.</summary>
		protected string gp_label_text{ set{ this.m_gp_label.text = value; } }

		/// <summary>Gp値ラベル文字列を設定.</summary>
		protected string gp_value_label_text{ set{ this.m_gp_value_label.text = value; } }

		/// <summary>家具選択配列を取得.</summary>
		protected ListSelecter<FurnitureBar.BarMetaData>	furniture_selecter{ get{ return m_furniture_selecter; } }

		/// <summary>処分ボタンの色を設定.</summary>
		protected Color sale_button_label_color{ set{ this.m_sale_button_label.color = value; } }

		/// <summary>メッセージラベルがアクティブかどうかを設定.</summary>
		protected bool message_label_active{ set{ this.m_message_label.gameObject.SetActive( value ); } }

		/// <summary>所持家具選択コマンドを取得.</summary>
		protected FurnitureSalePossessionBarCommandSelect	select_command{ get{ return m_select_command; } }

		/// <summary>選択コマンドのプレビューを設定.</summary>
		protected FurnitureSaleBarCommandPreview select_preview_command{ set{ m_select_preview_command = value; } }

		/// <summary>家具を処分するコマンドを取得.</summary>
		protected FurnitureSaleSaleBarCommand sale_command{ get{ return m_sale_command; } }

		/// <summary>家具処分コマンドプレビューを設定.</summary>
		protected FurnitureSaleBarCommandPreview	sale_preview_command{ set{ m_sale_preview_command = value; } }

		/// <summary>所持リスト取得.</summary>
		protected PullDownBarList possession_list{ get{ return m_possession_list; } }

		/// <summary>処分リスト取得.</summary>
		protected BarListManager	sale_list{ get{ return m_sale_list; } }

		/// <summary>初期化.</summary>
		protected override void Awake()
		{
			base.Awake();

			// SetWindowFactory later supplies this component's window_factory, so it must run
			// after Awake.
			back_button.AddComponent<ChangeWindowComponent>().Set(gameObject, 17);
			
			// Pressing sale opens the confirmation window instead of selling immediately.
			sale_button.AddComponent<ActionCommandComponent>().action = ClickSaleButton;

			// 家具選択管理クラスの初期化
			m_furniture_selecter = new ListSelecter<FurnitureBar.BarMetaData>();

			// 所持リストコマンドの作成
			m_select_command = new FurnitureSalePossessionBarCommandSelect( m_furniture_selecter, m_possession_list, m_sale_list, SelectBarCallBack );

			// ラベルの設定
			m_left_title_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_LEFT_TITLE );
			m_check_box_message_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_CHECK_BOX_MESSAGE );
			m_category_label.text = StringTable.GetStringTable( StringTable.TableData.COMMON_CATEGORY );
			m_back_button_label.text = StringTable.GetStringTable( StringTable.TableData.COMMON_BACK );
			m_right_title_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_RIGHT_TITLE );
			m_total_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_TOTAL );
			// The total shows a formatted 0 until SelectBarCallBack computes the real sum.
			m_total_value_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.COMMON_VALUE_FORMAT ), 0 );
			// COMMON_GP is the "{0} GP" of the GP amounts; the caption shows it without an amount
			m_gp_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.COMMON_GP ), string.Empty ).Trim();
			m_message_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_MESSAGE );
			m_sale_button_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_SALE_BUTTON );

			// 処分対象選択管理クラスの選択数を設定
			m_furniture_selecter.max_select_amount = -1;

			// 処分対象リストのコールバックをセット
			m_sale_list.list_chagne_event = UpdateFocusObject;

			// プレビューコマンドの作成
			m_select_preview_command = new FurnitureSaleBarCommandPreview( gameObject, m_select_command, StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_SELECT_PREVIEW ) );

			// 処分コマンドの作成
			m_sale_command = new FurnitureSaleSaleBarCommand( m_furniture_selecter, m_possession_list, m_sale_list, SelectBarCallBack );

			// プレビューコマンドの作成
			m_sale_preview_command = new FurnitureSaleBarCommandPreview( gameObject, m_sale_command, StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_SALE_PREVIEW ) );

			// コンポーネントの制御を取得
			back_button.AddComponent<UiComponentControl>().panelControll = this;
			sale_button.AddComponent<UiComponentControl>().panelControll = this;

			// Both lists start with the preview commands, the same state OnActivate(true) sets.
			m_possession_list.bar_command = m_select_preview_command;
			m_sale_list.bar_command = m_sale_preview_command;

		}	// Awake()

		/// <summary>開始.</summary>
		protected virtual void Start()
		{
			// 家具カテゴリの配置情報を全て取得
			var placements = FurnitureData.placements;

			// ページング情報を作成
			ScrollBarPagePanel.FilterInfo[]	page_infos = new ScrollBarPagePanel.FilterInfo[placements.Length];
			// Builds one FilterInfo per placement, so page i filters by placements[i].
			for( int i = page_infos.Length - 1; i >= 0; i -- ){
				// Copying the placement into a per-iteration object lets each lambda keep its own
				// category; capturing i directly would give every lambda the loop's final value.
				var data = new {placement = placements[ i ]};
				page_infos[ i ] = new ScrollBarPagePanel.FilterInfo(){
					labelText = data.placement.name,
					condition = (obj)=>{
						// The category is cast to byte before being passed to CategoryFilter.
						return FurnitureBar.CategoryFilter( obj, (byte)data.placement.category );
					}
				};
			}	// for()

			// 所持リストのコールバックをセット 
			m_possession_list.list_chagne_event = UpdateFocusObject;

			m_possession_list.PullDownInit( page_infos );

			// With nothing selected yet, this sets the total to 0, hides the message, greys out
			// and disables the sale button, and builds the focus list.
			SelectBarCallBack();

		}	// Start()

		/// <summary>ウィンドウファクトリーを設定.</summary>
		public void SetWindowFactory( IWindowFactory factory )
		{
			// Relies on the ChangeWindowComponent that Awake added to the back button.
			back_button.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}	// SetWindowFactory()

		/// <summary>G.Pを設定.</summary>
		public virtual void SetGP( long value )
		{
			// Uses the same value format as the total label, so the two amounts display alike.
			this.m_gp_value_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.COMMON_VALUE_FORMAT ), value );

		}	// SetGP()
		
		/// <summary>家具をセット.</summary>
		public void SetFurnitures( Furniture[] furnitures )
		{
			// 家具メタ情報を格納
			FurnitureBar.BarMetaData[] meta_datas = new FurnitureBar.BarMetaData[furnitures.Length];

			// Wraps each Furniture in its own BarMetaData in the same order; an empty input leaves
			// both lists and the selection empty.
			for(int i = meta_datas.Length - 1; i >= 0; i --){
				meta_datas[ i ] = new FurnitureBar.BarMetaData(){ 
					furniture = furnitures[ i ],
				};
			}	// for()

			SetFurnitures( meta_datas );
		
		}	// SetFurnitures()

		/// <summary>家具メタ情報をセット.</summary>
		public void SetFurnitures( FurnitureBar.BarMetaData[] meta_datas ){
			// 配列をクリア
			m_furniture_selecter.ClearAll();
			// 処分家具リストクリア
			m_sale_manager.furnitures = new Furniture[ 0 ];
			// 処分家具リスト
			m_sale_list.meta_datas = new FurnitureBar.BarMetaData[ 0 ];
			
			// ファニチャー選択配列に家具情報を設定
			m_furniture_selecter.list_datas = meta_datas;

			// 所有している家具リスト設定
			m_possession_list.meta_datas = meta_datas;
		}

		/// <summary>子供のクリックイベント.</summary>
		public override void OnChildClick( GameObject component )
		{
			// Only children that carry a ButtonCommandComponent react to a click; any other child
			// is ignored.
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){
				command.Execute();
			}
		}	// OnChildClick()

		/// <summary>戻るキーのイベント.</summary>
		public override void OnBackKey()
		{
			// The back key runs the back button's command, the same action
			// ClickResultWindowOKButton triggers through OnChildClick.
			back_button.GetComponent<ButtonCommandComponent>().Execute();
		}	// OnBackKey()

		/// <summary>ウィンドウが表示されたかどうか.</summary>
		private void OnActivate( bool flag )
		{
			// While active, the lists use the preview commands; while inactive, they use the plain
			// select and sale commands.
			if( flag ){
				// 所持リストんのコマンドを設定
				m_possession_list.bar_command = m_select_preview_command;

				// 処分リストんのコマンドを設定
				m_sale_list.bar_command = m_sale_preview_command;
			}else{
				// 所持リストんのコマンドを設定
				m_possession_list.bar_command = m_select_command;

				// 処分リストんのコマンドを設定
				m_sale_list.bar_command = m_sale_command;
			}
		}	// OnActivate()

		/// <summary>家具リスト選択コールバック.</summary>
		protected virtual void SelectBarCallBack(){
			// 処分対象リストを作成
			Furniture[] s = new Furniture[ m_furniture_selecter.select_datas.Length ];

			// 処分対象リストの各家具を取得.
			for( int i = s.Length - 1; i >= 0; i -- ){
				// Copies the selected bars' Furniture, keeping the order of the selection.
				s[ i ] = m_furniture_selecter.select_datas[ i ].furniture;
			}
			// 処分家具を管理クラスにセットする
			if( m_sale_manager != null ){
				// The manager keeps this array, and ClickSaleButton hands it to the confirmation
				// window.
				m_sale_manager.furnitures = s;
			}

			var source = s;
			// GP値を更新
			int amount = 0;
			// Sums sale_gp over the selection and skips entries whose furniture_element is null;
			// for example, elements worth 100 and 250 plus one null element give 350.
			for( int i = 0; i < source.Length; i ++ ){
				var food = source[ i ].furniture_element;
				if( food == null ) continue;
				amount += food.sale_gp;
			}	// for()

			// 総価値値の文字を更新
			SetTotalGPText( amount );

			// 処分ボタンの有効制御
			bool enable = (s.Length > 0);
			// The message and the sale button are active only when at least one piece is selected.
			m_message_label.gameObject.SetActive( enable );

			this.m_sale_button_label.color = enable ? Color.white : Color.gray;
			// Disabling the UIButton, not only greying its label, stops an empty sale from being
			// confirmed.
			sale_button.GetComponent<UIButton>().isEnabled = enable;

			// フォーカスオブジェクトを再作成
			UpdateFocusObject();

		}	// SelectBarCallBack()

		/// <summary>総価値値の文字を更新.</summary>
		protected virtual void SetTotalGPText( int value )
		{
			// Virtual so a subclass can display the total differently.
			this.total_value_label_text = string.Format( StringTable.GetStringTable( StringTable.TableData.COMMON_VALUE_FORMAT ), value );

		}	// SetTotalGPText()

		/// <summary>フォーカスオブジェクトを更新.</summary>
		protected void UpdateFocusObject()
		{
			GameObject[] component_list = GetFocusObjects();

			// The first call creates a vertical focus component and gives it to the possession
			// list; later calls only replace its parts, so the list changes hooked in Awake and
			// Start reuse one component.
			if( m_focus == null ){
				m_focus = UIFocusableComponent.CreateAndSetFocus( component_list, UIFocusableComponent.OperationMode.VERTICAL, gameObject );
				m_possession_list.SetForcusComponent( m_focus );
			}else{
				m_focus.SetParts( new List<GameObject>( component_list ), false );
			}	// if

		}	// UpdateFocusObject()

		/// <summary>フォーカスオブジェクトを取得.</summary>
		protected virtual GameObject[] GetFocusObjects()
		{
			// The focus parts are passed in this order: possession bars, page control, back
			// button, sale bars, sale button, check box, then filter buttons.
			var list = new List<GameObject>( possession_list_focus_objects );
			list.AddRange( bar_page_control_focus_objects );

			list.Add( back_button );
			list.AddRange( sale_list_focus_objects );
			list.Add( sale_button );

			list.Add( check_box );
			list.AddRange( filter_button_focus_objects );
			
			return list.ToArray();
		}	// GetFocusObjects()

		/// <summary>処分ボタンを押した時の処理.</summary>
		protected virtual void ClickSaleButton()
		{
			// The window hides itself while the confirmation is open; OnConfirmationWindowClose
			// decides whether it comes back.
			FurnitureSaleConfirmationWindow.Create( OnConfirmationWindowClose, m_sale_manager.furnitures );
			gameObject.SetActive( false );

		}	// ClickSaleButton()

		/// <summary>確認ウィンドウを閉じた時に呼ばれるコールバック.</summary>
		/// <param name="result">true:処分する　false:処分しない</param>
		protected void OnConfirmationWindowClose( bool result )
		{
			// On true the window stays hidden through the sale, and the result window's OK later
			// presses back; on false it is simply shown again.
			if( result ){
				// 家具処分ボタンを押した
				ClickConfirmationWindowSaleButton();
			}else{
				// 自身を有効
				gameObject.SetActive( true );
			}	// if
		}	// OnConfirmationWindowClose()

		/// <summary>家具処分ボタンを押した時の処理.</summary>
		private void ClickConfirmationWindowSaleButton()
		{
			// 家具処分ボタンを押した
			m_sale_manager.Sell( delegate( ServerApiResult result ){
					// These success strings are the default result text.
					var title = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_RESULT_TITLE );
					var text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_RESULT_MESSAGE );

					// 処分に失敗
					if( result == ServerApiResult.GAMEAPIRESULT_INVAILD_STATE ){
						// Only GAMEAPIRESULT_INVAILD_STATE switches to the failure title and
						// message; any other result keeps the success strings.
						title = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_FAILED_TITLE );
						text  = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_FAILED_MESSAGE );
					}	// if

					// 処分結果をOKウィンドウで表示
					OKWindowWithMultiMessage.Create( ClickResultWindowOKButton, title, text );

				}	);
		}	// ClickConfirmationWindowSaleButton()

		/// <summary>結果ウィンドウのOKボタンを押した時の処理.</summary>
		private void ClickResultWindowOKButton()
		{
			// Going through OnChildClick runs the back button's command, so the window is left
			// exactly as if back were pressed.
			OnChildClick( back_button );
		}	// ClickResultWindowOKButton()

	}	// FurnitureSaleWindow
}	// GuildRoom
