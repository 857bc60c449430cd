/*
 * A Unity window for exchanging items. Clicking a category on the left filters the injected item
 * list, and that list fills the lineup on the right. Clicking a lineup bar opens a chain of modal
 * windows: a status preview, an optional count picker and a yes/no confirmation, after which the
 * injected exchange manager runs the exchange as a coroutine. While a child window is open, this
 * window's GameObject is deactivated, and the child's callback reactivates it. The focus component
 * is rebuilt whenever the lineup changes, so navigation covers the current bars.
 */
using System.Collections.Generic;
using UnityEngine;

//----------------------------------
// アイテム交換用ウィンドウ
//----------------------------------
namespace ItemExchange
{
	public class ItemExchangeWindow : UiPanelControl
	{
		/// <summary>
		/// Prefab path under GameConstants.UI_ROOT_PATH, instantiated by Create.
		/// </summary>
		private static readonly string UI_PATH = "Window/itemchangewindow/ItemChangeWindow";

		/// <summary> 左上タイトルラベル  </summary>
		[SerializeField] private UILabel m_left_title_label;
		/// <summary> アイテムカテゴリーリスト </summary>
		[SerializeField] private BarListManager m_category_list;
		/// <summary> ショップボタン </summary>
		[SerializeField] private UITextButton m_shop_button;
		/// <summary> 閉じるボタン </summary>
		[SerializeField] private UITextButton m_close_button;
		/// <summary> ヘルプ本 </summary>
		[SerializeField] private GameObject m_helpBookButton;
		/// <summary> 右上タイトルラベル  </summary>
		[SerializeField] private UILabel m_right_title_label;
		/// <summary> 品揃え文面ラベル </summary>
		[SerializeField] private UILabel m_lineup_label;
		/// <summary> アイテムいれものリスト </summary>
		[SerializeField] private BarListManager m_lineup_list;
		/// <summary> ページ送り用コントローラー </summary>
		[SerializeField] private BarPageControl m_page_control;

		//交換用マネージャー
		private IItemExchangeManager exchangeManager;
		//ステータス保存用フォーカスコンポーネント
		private UIFocusableComponent focusComp = null;
		//アイテム所持リスト
		private IItemListAcquisition itemListAcquisition;
		//ヘルプ本
		private HelpBookElement helpBookElement = null;

		/// <summary>
		/// Itemexchangewindow制御用オブジェクトの生成
		/// </summary>
		/// <returns>生成したインスタンス</returns>
		public static ItemExchangeWindow Create()
		{
			// Instantiates the prefab and returns its component; the item list source and exchange
			// manager still have to be supplied through the setters before categories are set or
			// bars are clicked.
			return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, UI_PATH).GetComponent<ItemExchangeWindow>();
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// Both bar lists route clicks back into this window, so category selection and lineup
			// selection are handled by ClickCategoryBar and ClickLineupBar below.
			m_category_list.SetBarClickAction (ClickCategoryBar);
			m_lineup_list.SetBarClickAction (ClickLineupBar);
			m_shop_button.SetPanelControl (this);
			m_helpBookButton.GetComponent<UITextButton> ().SetPanelControl (this);
			m_close_button.SetPanelControl (this);
			// The close button gets a command component with no action yet; SetCloseButtonCommand
			// later fetches this same component and fills in the action.
			m_close_button.gameObject.AddComponent<ActionCommandComponent> ();
			m_shop_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickShopButton;
			m_helpBookButton.AddComponent<ActionCommandComponent> ().action = ClickHelpBookButton;

			m_shop_button.label_text = StringTable.GetStringTable (StringTable.TableData.COMMON_SHOP);
			m_close_button.label_text = StringTable.GetStringTable (StringTable.TableData.COMMON_CLOSE);
			m_lineup_label.text = StringTable.GetStringTable (StringTable.TableData.ITEM_EXCHANGE_LINEUP_LABEL);
			//ショップオブジェクト非表示設定
			m_shop_button.gameObject.SetActive (TorrelixSetting.Instance.GetDataOnPlatform ().IgnoreACShop == false);
		}

		/// <summary>
		/// インスタンスにアイテムリスト取得オブジェクトを設定
		/// </summary>
		/// <param name="item_list_Acquisition">アイテム所持情報保持用オブジェクト</param>
		public void SetItemListAcquisition(IItemListAcquisition item_list_acquisition){
			// Required before SetCategories, because ClickCategoryBar calls FilteringCategory and
			// reads items on this object without a null check.
			itemListAcquisition = item_list_acquisition;
		}

		/// <summary>
		/// インスタンスにアイテム交換処理用オブジェクト設定
		/// </summary>
		/// <param name="exchange_manager">アイテム交換を処理するオブジェクト</param>
		public void SetItemExchangeManager(IItemExchangeManager exchange_manager){
			// Required before any exchange is confirmed, because ExchangeItem calls
			// ExchangeItemTask on it without a null check.
			exchangeManager = exchange_manager;
		}

		/// <summary>
		/// 品揃えタイトルの設定
		/// </summary>
		/// <param name="text">設定するテキスト</param>
		public void SetTitleText(string text)
		{
			m_left_title_label.text = text;
			m_right_title_label.text = text;
		}

		/// <summary>
		/// 左側カテゴリNameの設定
		/// </summary>
		/// <param name="categories">設定データ</param>
		public void SetCategories(CategoryBar.BarMetaData[] categories)
		{
			// The data must be assigned before FirstBarClick, which is called at once; the item
			// list source should already be set, since category clicks go to ClickCategoryBar.
			m_category_list.meta_datas = categories;
			m_category_list.FirstBarClick ();
		}

		/// <summary>
		/// 閉じるボタンにコールバックをセットする
		/// </summary>
		/// <param name="command">セットする命令</param>
		public void SetCloseButtonCommand(System.Action command)
		{
			// Depends on the ActionCommandComponent added in Awake; without it, GetComponent
			// yields null and this assignment throws.
			m_close_button.GetComponent<ActionCommandComponent> ().action = command;
		}

		/// <summary>
		/// 公式ヘルプ本情報の設定
		/// </summary>
		public void SetHelpBookElement()
		{
			// The help book is cached: it is looked up only while helpBookElement is null, so
			// repeated calls don't search again. If the invite entry is missing or disabled, the
			// button is hidden. If it is enabled but the lookup finds nothing, the button stays
			// visible and ClickHelpBookButton does nothing.
			System.Nullable<ContentInviteElement> content_invite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.ItemExchangeWindow);
			//表示可能判定
			if (content_invite.HasValue && content_invite.Value.isEnable)
			{
				//ヘルプ本情報取得
				if (helpBookElement == null)
				{
					helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(content_invite.Value.help_book_id);
				}
			}
			else
			{
				m_helpBookButton.SetActive(false);
			}
		}

		/// <summary>
		/// 初回フレーム処理
		/// </summary>
		private void Start()
		{
			// Builds the first focus set once the window's children exist.
			UpdateFocus ();
		}

		/// <summary>
        /// フォーカス状態更新
        /// </summary>
		private void UpdateFocus(){
			// The previous focus component's object is destroyed first, so repeated calls from
			// ClickCategoryBar don't stack focus controllers on this window.
			if (focusComp != null) {
				//すでに生成済みだったら削除
				Destroy (focusComp.gameObject);
			}
			//現在フォーカスしているオブジェクトを自動的に選択状態にする
			focusComp = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(),UIFocusableComponent.OperationMode.HORIZONTAL,gameObject);
		}

		/// <summary>
		/// 更新対象オブジェクトの取得（常にフォーカスを保持したいオブジェクト群）
		/// </summary>
		/// <returns>フォーカスオブジェクトリスト</returns>
		protected virtual GameObject[] GetFocusObjects(){
			// Focus order is category bars, then shop and close buttons, then lineup bars, then
			// page controls; the shop button is listed even when Awake hid it.
			var objects = new List<GameObject> (m_category_list.GetFocusObjects ());
			objects.AddRange (new GameObject[]{m_shop_button.gameObject,m_close_button.gameObject});
			objects.AddRange (m_lineup_list.GetFocusObjects());
			objects.AddRange (m_page_control.GetFocusObjList().ToArray());

			return objects.ToArray ();
		}

		/// <summary>
		/// 子ボタンクリック時の動作
		/// </summary>
		/// <param name="component">クリックされたオブジェクト</param>
		public override void OnChildClick(GameObject component)
		{
			//コマンド取得
			var command = component.GetComponent<ButtonCommandComponent>();
			// Clicks on objects without a command component are ignored.
			if (command != null)
			{
				command.Execute();
			}
		}

		/// <summary>
		/// バックキーが押された時
		/// </summary>
		public override void OnBackKey()
		{
			//close時のコマンド呼び出し
			OnChildClick(m_close_button.gameObject);
		}

		/// <summary>
		/// インスタンスのオブジェクトを破棄する
		/// </summary>
		public void Delete(){
			// Destroys the whole window, including any focus component object parented to it.
			Destroy (gameObject);
		}

		/// <summary>
		/// ショップボタン押下時の処理
		/// </summary>
		private void ClickShopButton(){
			//AlphabetCoinスクラッチショップ
			var game_object = gameObject;
			// gameObject is copied to a local so the callback can use Unity's destroyed-object
			// check before reactivating; the window is deactivated right after the shop is
			// created.
			AcShopManager.Create(result => 
				{
					if (game_object)
					{
						//再表示
						game_object.SetActive (true);
					}
					// These flags are set whether or not the window still exists.
					SceneManager.invalidGamePlay = true;
					//メニューの更新を促す
					UIManager.MainUIVisible = false;
				} 
				, AcShopTopWindow.AcShopCategory.SALE_ID);
			//非表示(フォーカス防止)
			gameObject.SetActive (false);
		}

		/// <summary>
		/// ヘルプ本ボタン押下時の処理
		/// </summary>
		private void ClickHelpBookButton()
		{
			// With no resolved help book, the click does nothing and the window stays visible.
			if (helpBookElement == null) return;
			//非表示(フォーカス防止)
			gameObject.SetActive(false);
			//ヘルプ本を開く
			HelpContentExec.Create ((bool res) => {
				//表示する
				gameObject.SetActive (true);
			}, helpBookElement);
		}

		/// <summary>
		/// カテゴリーバークリック時の動作
		/// </summary>
		/// <param name="bar">クリックされたBar</param>
		private void ClickCategoryBar(BarBase bar)
		{
			// Assumes category bars carry CategoryBar.BarMetaData; filtering happens before items
			// is read, so the lineup shows only the chosen category.
			var metaData = (CategoryBar.BarMetaData)bar.MetaData;
			//カテゴリでフィルタリング
			itemListAcquisition.FilteringCategory (metaData.category_id);
			//次ページに表示
			m_lineup_list.meta_datas = itemListAcquisition.items;
			// Scrolls back to the top so the new list doesn't keep the old scroll offset.
			m_lineup_list.ScrollReset();

			//フォーカスを更新
			UpdateFocus ();
			//先頭のオブジェクトを選択
			var firstBar = m_lineup_list.GetFirstBar ();
			// An empty category has no first bar, so selection is left to CreateAndSetFocus.
			if (firstBar != null) 
			{
				focusComp.SelectObject(firstBar.gameObject,false);
			}
		}

		/// <summary>
		/// 品揃えバークリック時の動作
		/// </summary>
		/// <param name="bar">クリックされたBar</param>
		private void ClickLineupBar(BarBase bar)
		{
			// Assumes lineup bars carry LineupBar.BarMetaData.
			var metaData = (LineupBar.BarMetaData)bar.MetaData;
			ViewItemStatus (metaData);
		}

		/// <summary>
		/// 詳細ステータスを表示
		/// </summary>
		/// <param name="metaData">クリックされたバーメタデータ</param>
		private void ViewItemStatus(LineupBar.BarMetaData metaData)
		{
			var exchangeWindowObj = gameObject;
			
			// Choosing exchange moves on to SpecifyExchangeCount and leaves this window hidden;
			// closing reactivates it if it still exists. Afterwards the OK button is enabled only
			// if the item is currently exchangeable.
			var statusPreviewWindow = new StatusPreviewWindowDirector().Create (
				                     new StatusPreviewWindowBuilder (
					result => {
						//交換が選ばれたら
						if(result)
						{
							//おすすめの組み合わせを表示する
							SpecifyExchangeCount(metaData);
						}
						else
						{
							//非表示化を解除する
							if(exchangeWindowObj)
							{
								exchangeWindowObj.SetActive(true);
							}
						}
					}, 
					metaData.itemNo, 
					StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_CONFIRM_BUTTON), 
					StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE)
				)
			);
			//非表示化
			gameObject.SetActive (false);
			//交換できるかどうかを再確認する
			statusPreviewWindow.SetOKButtonEnabled (metaData.Exchangeable());
		}

		/// <summary>
		/// おすすめの組み合わせ個数を表示する
		/// </summary>
		/// <param name="meta_data">品揃えバークリック時のメタデータ</param>
		private void SpecifyExchangeCount(LineupBar.BarMetaData metaData)
		{
			//個数とアイテム名
			var maxCount = metaData.costItemPossessionCount / metaData.costItemNeedCount;
			var costItemName = string.Empty;
			var messageText = string.Empty;
			// maxCount is integer division of owned by needed, e.g. 7 owned with 3 needed gives 2;
			// when the result is 0 or 1 there is nothing to choose, so confirmation opens with a
			// count of 1.
			if (maxCount <= 1) 
			{
				//個数を指定しようがないので1個で確認する
				Confirmation (metaData, 1);
				return;
			}
			//コストアイテム情報取得
			var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(metaData.costItemNo);
			// An unknown cost item yields an empty name rather than failing.
			costItemName = item != null ? item.jpName : string.Empty;
			//文言の整備
			messageText = string.Format (
				StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_COUNT_QUESTION)
				,costItemName
				,metaData.costItemNeedCount);
			// The question text is nested inside the explanation template.
			messageText = string.Format (StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_COUNT_EXP)
				,messageText);
			// Declared before assignment so both lambdas can capture it, one to destroy the window
			// and one to update its label.
			CountWindow countWindow = null;
			countWindow = CountWindow.Create(
				(bool result,int count) => 
				{
					// Either answer destroys the count window; cancel goes back to the status
					// preview.
					if (result) {
                        //選択した数値を渡して確認を呼び出す
						Confirmation (metaData,count);
					} else {
						//メタデータの情報で確認ウィンドウを開く
						ViewItemStatus(metaData);
					}
					//個数選択ウィンドウを破棄
					Destroy (countWindow.gameObject);
				}, 
				StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_CONFIRM_TITLE),
				messageText,
				StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_COUNT_DECISION),
				StringTable.GetStringTable(StringTable.TableData.COMMON_QUESTION_CANCEL),
				StringTable.GetStringTable(StringTable.TableData.COMMON_OK),
				1,
				maxCount,
				1);
			//個数を変更した場合
			countWindow.ChangeFunc = (int count) => 
				{
					// Shows the total cost for the chosen count, e.g. 3 needed per exchange at
					// count 2 shows 6.
					messageText = string.Format (
						StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_COUNT_QUESTION)
						,costItemName
						, metaData.costItemNeedCount * count);
					messageText = string.Format (StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_COUNT_EXP)
						,messageText);
					countWindow.MessageLabel = messageText;
				};
		}

		/// <summary>
		/// 交換確認ウィンドウ
		/// </summary>
		/// <param name="metaData">品揃えバークリック時のメタデータ</param>
		/// <param name="exchangeCount">交換個数</param>
		private void Confirmation(LineupBar.BarMetaData metaData,int exchangeCount)
		{
			//アイテム名
			var srcItemName = string.Empty;
			var dstItemName = string.Empty;
			//アイテム情報取得
			var dstItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(metaData.itemNo);
			if (dstItem != null)
			{
				dstItemName = dstItem.jpName;
			}
			var srcItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(metaData.costItemNo);
			if (srcItem != null)
			{
				srcItemName = srcItem.jpName;
			}

			// Arguments are the source name, the per-exchange cost (not multiplied by count), the
			// target name and the count; missing items leave their names empty.
			var message = string.Format (
				StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_CONFIRM_EXPLANATION)
				,srcItemName,metaData.costItemNeedCount,dstItemName,exchangeCount);

			YesNoWindowWithMultiMessage.Create(
				result =>
				{
					// On No, a count of 1 or less returns to the preview, because the count picker
					// was skipped; otherwise the count picker reopens.
					if (result) {
						//アイテム交換リクエスト
						ExchangeItem(metaData,exchangeCount);
					} else {
						//詳細ウィンドウに戻る
						if(exchangeCount <= 1)
						{
							ViewItemStatus(metaData);
						}
						else
						{
							//交換個数選択ウィンドウに戻る
							SpecifyExchangeCount(metaData);
						}
					}
				}, 
				StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_CONFIRM_TITLE),
				message,
				StringTable.GetStringTable(StringTable.TableData.COMMON_YES),
				StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
		}

		/// <summary>
		/// アイテム交換リクエスト
		/// </summary>
		/// <param name="metaData">くりっくされたミタデータ</param>
		/// <param name="exchangeCount">交換個数</param>
		private void ExchangeItem(LineupBar.BarMetaData metaData, int exchangeCount)
		{
			// Captured so the result callback can check whether the window was destroyed
			// meanwhile.
			var exchangeWindowObj = gameObject;

			// The coroutine runs on CommonUtilBase rather than on this window, which is inactive
			// at this point, and Unity can't start coroutines on an inactive object.
			CommonUtilBase.StartCoroutine (
				exchangeManager.ExchangeItemTask (
					(ServerApiResult result,string message) =>
					{
						//交換結果ウィンドウを開く
						var title = string.Empty;
						// Only the title depends on the result; the body message comes from the
						// exchange manager. After the result window is closed, the list is fetched
						// again, then the window is reactivated and the bars are redrawn, but only
						// if the window still exists.
						if (result == ServerApiResult.GAMEAPIRESULT_OK) {
							title = StringTable.GetStringTable (StringTable.TableData.ITEM_EXCHANGE_SUCCESS_TITLE);
						}
						else {
							title = StringTable.GetStringTable (StringTable.TableData.ITEM_EXCHANGE_FAIL_TITLE);
						}
						//メッセージは上位から受け取る
                        OKWindowWithMultiMessage.Create(
							() =>{
								//ウィンドウを閉じたら一覧を再描画
								if(exchangeWindowObj)
								{
									//一覧再取得
									itemListAcquisition.UpdateStart(()=>
									{
										//再表示
										exchangeWindowObj.SetActive(true);
										//再描画
										m_lineup_list.UpdateBar();
									});
								}
							},
							title,
							message);
					}
					,metaData.itemExchangeId
					,exchangeCount
				)
			);
		}
	}
}
