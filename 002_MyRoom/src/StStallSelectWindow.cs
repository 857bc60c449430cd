/*
 * Street stall menu panel that turns child button clicks into buy, sell-return, trade, close and
 * help book actions. Awake clears the processing flag, decides whether the help book button stays
 * visible and registers focus. Start fills the labels from the manager's text table, waits for the
 * money refresh, then registers the panel for bulk deletion. The sell path fetches the player's
 * own listings, switches the manager to the return view, then withdraws each expired listing one
 * at a time, waiting for each result window to be hidden before moving to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallSelectWindow : UiPanelControl
{
	// ************************************* inpector

	[SerializeField]
	private GameObject	m_SellButton;

	[SerializeField]
	private GameObject	m_BuyButton;

	[SerializeField]
	private GameObject 	m_TradeButton;

	[SerializeField]
	private GameObject	m_CloseButton;
	
	[SerializeField]
	private GameObject	m_helpBookButton;
	
	[SerializeField]
	private UILabel		m_TitleLabel;

	[SerializeField]
	private UILabel		m_BuyLabel;

	[SerializeField]
	private UILabel		m_SellLabel;

	[SerializeField]
	private UILabel		m_TradeLabel;

	[SerializeField]
	private UILabel		m_CloseLabel;

	// ************************************** variable
	private HelpBookElement m_helpBookElement;
	/// <summary>
	/// While true, OnChildClick leaves the clicked name null so no branch runs; it stays true for
	/// the whole ClickSell coroutine, including every awaited return window.
	/// </summary>
	private bool		m_isProcessing;		// 通信中判定

	// ************************************* function

	protected override void Awake()
	{
		base.Awake();

		m_isProcessing = false;
		
		// Must run before any help book click, since ClickHelpBook depends on the element this
		// stores.
		SetHelpBookElement();

		// Focus covers the four main buttons from GetFocusObjList.
		SetFocus();
	}

	// テキスト差し替え
	private void SetText()
	{
		// 街角スタンドマネージャを取得
		StreetStallManager manager = StreetStallManager.inst;
		
		// タイトルを文言テーブルから代入
		m_TitleLabel.text = manager.m_TextDict[0];

		// 購入を文言テーブルから代入
		m_BuyLabel.text = manager.m_TextDict[2];

		// 返却を文言テーブルから代入
		m_SellLabel.text = manager.m_TextDict[1];

		// 閉じるを文言テーブルから代入
		m_CloseLabel.text = manager.m_TextDict[134];

		// トレードを文言テーブルから代入
		m_TradeLabel.text = StringTable.GetStringTable( StringTable.TableData.TRADE_WINDOW_HEADER );
	}
	
	/// <summary>
	/// Hides the help book button in three cases: no invite entry for this window, an entry that is
	/// disabled, or a help book id not found in the help book data; otherwise the element is kept
	/// for ClickHelpBook.
	/// </summary>
	void SetHelpBookElement()
	{
		UiWindowNameEnum uiName = UiWindowNameEnum.StStallSelectWindow;
		var contentAry = GlobalResources.GLOBAL_RESOURCES.contentInviteData;
		var contentElement = contentAry.Find( uiName );
		if ( contentElement == null )
		{
			m_helpBookButton.SetActive( false );
			return;
		}
		if ( !contentElement.Value.isEnable )
		{
			m_helpBookButton.SetActive( false );
			return;
		}
		m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find( contentElement.Value.help_book_id );
		if ( m_helpBookElement == null )
		{
			m_helpBookButton.SetActive( false );
		}
	}
	
	// 開始処理
	private IEnumerator Start() 
	{
		// テキスト差し替え
		SetText();

		// 所持金を取得して表示
		yield return StartCoroutine( StreetStallManager.inst.UpdateHaveMoney() );

		// 一括削除対象のUIとして登録
		CommonApiBase.AddDeleteUIObject( this.gameObject );
	}

	// 有効になったら
	private void OnEnable()
	{
		// 所持金を取得して表示
		StartCoroutine( StreetStallManager.inst.UpdateHaveMoney() );
	}

	// 子要素のクリックイベント
	override public void OnChildClick(GameObject component)
	{
		// ゲームオブジェクト名を取得する
		string gameObjectName = null;
		// A null name matches none of the comparisons below, so clicks during processing are
		// dropped.
		if( !m_isProcessing )
		{
			gameObjectName = component.name;
		}

		if(gameObjectName == "Bt_Sell")
		{
			// 返却ボタンクリック時処理
			CommonUtilBase.StartCoroutine( ClickSell() );
		}
		else if(gameObjectName == "Bt_Buy")
		{
			// 取引が制限された言語の場合はメッセージを表示
			if( GameConstants.CheckAccountTradeBlockLang( StringTable.languageType ) )
			{
				// The panel is hidden while the block message shows; the callback reactivates it
				// whatever result it gets.
				this.gameObject.SetActive( false );

				OkWindowExec.Create( ( bool res ) => {

					this.gameObject.SetActive( true );
				}, StringTable.GetStringTable( StringTable.TableData.TRADE_BLOCK_TITLE ), StringTable.GetStringTable( StringTable.TableData.TRADE_BLOCK_MESSAGE ) );
			}
			else
			{
				// 購入ボタンクリック時処理
				ClickBuy();
			}
		}
		else if(gameObjectName == "Bt_Close")
		{
			// 閉じるボタンクリック時処理
			ClickClose();
		}
		else if(gameObjectName == "Bt_Trade")
		{
			// Same hide-and-restore pattern as the blocked-buy message, here around the trade
			// menu.
			this.gameObject.SetActive( false );
			
			TradeMenuWindow.Create( ( bool res ) => {

				this.gameObject.SetActive( true );
			});
		}
		else if (gameObjectName == "Bt_HelpBook")
		{
			// ヘルプブックボタンクリック時処理
			ClickHelpBook();
		}
	}
	
	// 戻るキーが押下されたら
	public override void OnBackKey()
	{
		// 閉じるボタンクリック時処理
		ClickClose();
	}

	// 購入ボタンをクリックすると呼ばれる
	private void ClickBuy()
	{
		// Set and cleared in the same frame, since ChangeBuySearchSelect is called synchronously.
		m_isProcessing = true;
		
		// 購入用に代入
		StreetStallManager.inst.ChangeBuySearchSelect();	

		m_isProcessing = false;
	}

	// 返却ボタンをクリックすると呼ばれる
	private IEnumerator ClickSell()
	{
		// Filled by the list API callback with a copy of the returned array.
		List<AuctionDisplayInfo> myItemAry = null;
		
		m_isProcessing = true;

		// 接続ダイアログを生成
		CommonUtilBase.CreateConnectDialog();

		// 自分が出品したアイテムの一覧取得
		yield return CommonApi.AuctionDisplayListByOwnStart( ( AuctionDisplayInfo[] obj ) => {
			
			// リスト作成
			myItemAry = new List<AuctionDisplayInfo>();

			// 代入
			for( int cnt = 0; cnt < obj.Length; cnt++ )
			{
				myItemAry.Add( obj[ cnt ] );
			}
		});

		// 接続ダイアログを削除
		CommonUtilBase.DeleteConnectDialog();

		// 返却アイテムの選択にし、リストを切り替え
		StreetStallManager.inst.ChangeSellCheckItem();	

		// Only listings with a nonzero remaining count and rest_hour of 0 or less are withdrawn;
		// for example count 3 with rest_hour 0 is returned, count 3 with rest_hour 5 is skipped.
		for( int i = 0; i < myItemAry.Count; i++ )
		{
			var in_Item = myItemAry[ i ];

			// 残数が無ければ次へ
			if( in_Item.current_item_count == 0 )
			{
				continue;
			}

			// 出品期間が残っていれば次へ
			if( in_Item.rest_hour > 0 )
			{
				continue;
			}

			// 期限切れアイテムの返却
			yield return CommonUtilBase.StartCoroutine( ItemReturn( in_Item ) );
		}

		// Cleared only after every expired listing has been processed.
		m_isProcessing = false;
	}

	// ヘルプブックボタンをクリックすると呼ばれる
	private void ClickHelpBook()
	{
		// Null when SetHelpBookElement found no usable help book.
		if (m_helpBookElement == null) return;
		
		this.gameObject.SetActive( false );
		
		HelpContentExec context = HelpContentExec.Create((bool res) => {
			this.gameObject.SetActive(true);
		}, m_helpBookElement);
	}
	
	// 返却処理
	private IEnumerator ItemReturn( AuctionDisplayInfo in_Item )
	{
		// アイテム情報取得
		ItemElement item_info = GlobalResources.GLOBAL_RESOURCES.itemData.find( in_Item.item_no );

		// 街角スタンドのマネージャーを取得
		StreetStallManager manager = StreetStallManager.inst;

		// Base display name, which may get a plus suffix below.
		string itemName = item_info.jpName;

		// Starts as FAIL, so if the callback never sets it, neither branch below runs and nothing
		// is shown.
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		// 出品を取り下げるAPI
		yield return CommonApi.AuctionWithdrawalStart( ( ServerApiResult arg1, int arg2 ) => 
		{
			result = arg1;

		}, in_Item.display_no, false );

		// API成功時
		if( result == ServerApiResult.GAMEAPIRESULT_OK )
		{
			// 返却アイテムを生成
			GameObject returnObject = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "UI/StreetStall/StStallReturnItemWindow" );

			// 強化値を持つアイテムか判定
			if( item_info.itemKind == 2 || ( item_info.itemKind == 3 && item_info.itemsubKind != 4 ) )
			{
				// Enhancement suffix applies to kind 2, or kind 3 other than subkind 4, only when
				// build_count is nonzero; build_count 5 gives the name, the PLUS string, then 5.
				if( in_Item.build_count != 0 )
				{
					// 強化アイテムの名称
					itemName = string.Concat( itemName, StringTable.GetStringTable( StringTable.TableData.PLUS ), in_Item.build_count);
				}
			}

			// テキスト表示
			returnObject.GetComponent<StStallReturnItemWindow>().SetText( manager.m_TextDict[3], manager.m_TextDict[4], itemName, in_Item.first_item_count, item_info.iconPath, item_info, 0 );
			// Premium flag from the listing is passed so the window can show the ticket text.
			returnObject.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);

			// ウィンドウが閉じられるまで
			while( returnObject.activeSelf )
			{
				// Polls once per frame until the window deactivates itself, which holds the sell
				// loop until the player closes it.
				yield return null;
			}

			// 返却ウィンドウ削除
			Object.DestroyImmediate( returnObject );

			// Kind 1 items also refresh their shortcut after the window is gone.
			if( item_info.itemKind == 1 )
			{
				// ショートカットを更新
				yield return ShortCutManager.m_inst.ItemShortCutUpdate( item_info.itemNo );
			}
		}
		else if( result != ServerApiResult.GAMEAPIRESULT_FAIL )
		{
			// 出品を取り下げるAPI
			yield return CommonApi.AuctionWithdrawalStart( ( ServerApiResult arg1, int arg2 ) => 
			{
				// Second withdrawal call with the last argument true, reached only when the first
				// call returned something other than OK or FAIL; its result replaces the first.
				result = arg1;

			}, in_Item.display_no, true );

			// API成功時
			if( result == ServerApiResult.GAMEAPIRESULT_OK )
			{
				// 強化値を持つアイテムか判定
				if( item_info.itemKind == 2 || ( item_info.itemKind == 3 && item_info.itemsubKind != 4 ) )
				{
					if( in_Item.build_count != 0 )
					{
						// 強化アイテムの名称
						itemName = string.Concat( itemName, StringTable.GetStringTable( StringTable.TableData.PLUS ), in_Item.build_count);
					}
				}

				// 返却ペットを生成
				GameObject returnObject = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "UI/StreetStall/StStallReturnPetWindow" );

				// タイトル
				string title = manager.m_TextDict[3];

				// メッセージ
				string msg = manager.m_TextDict[4] + StringTable.GetStringTable( StringTable.TableData.ENTER ) + manager.m_TextDict[5] + StringTable.GetStringTable( StringTable.TableData.PET_STATE );

				// テキストをセット
				returnObject.GetComponent<StStallReturnItemWindow>().SetText( title , msg, itemName, in_Item.first_item_count, item_info.iconPath, item_info, 0);
				// The pet window reuses the item window component; its message joins text entries
				// 4 and 5 with the ENTER and PET_STATE strings.
				returnObject.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);

				// ウィンドウが閉じられるまで
				while( returnObject.activeSelf )
				{
					yield return null;
				}

				// 返却ウィンドウ削除
				Object.DestroyImmediate( returnObject );
			}
			else
			{
				// 警告ウィンドウ生成
				GameObject OkObject = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "OKWindow" );
				// The OKWindow component is added to the created object here, then shows text
				// entries 3 and 6 as the failure notice.
				OKWindow wind = OkObject.AddComponent<OKWindow>( );
				wind.SetText( manager.m_TextDict[3], manager.m_TextDict[6] );

				// ウィンドウが閉じられるまで
				while( OkObject.activeSelf )
				{
					// Same per-frame wait as the return windows before the warning is destroyed.
					yield return null;
				}

				// 警告ウィンドウ削除
				Object.DestroyImmediate( OkObject );
			}
		}
	}

	// 閉じるボタンを押下された時に呼ばれる
	private void ClickClose()
	{
		// 全てのUIを閉じる
		StreetStallManager.inst.AllClose();
	}

	// フォーカスセット
	private void SetFocus()
	{
		// フォーカスをセット
		UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
	}

	// フォーカスUI取得
	private List<GameObject> GetFocusObjList()
	{
		// The order here sets the focus order; the help book button is not included.
		List<GameObject> ui_list = new List<GameObject>();
		
		// フォーカスUI取得
		ui_list.Add( m_SellButton );
		ui_list.Add( m_BuyButton );
		ui_list.Add( m_TradeButton );
		ui_list.Add( m_CloseButton );

		return ui_list;
	}
}
