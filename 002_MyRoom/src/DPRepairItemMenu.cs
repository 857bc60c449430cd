/*
 * Shows a panel where the player picks a recovery item and uses it, while showing the current
 * point value and the recovery countdown. Awake creates the point controller, fills in the fixed
 * texts, puts the panel in the no-item state and sets up focus. Start then fetches points and
 * inventory behind a connection dialog, and every frame TimeUpdate refreshes the labels and
 * resyncs now and then. Tapping the item bar hides this panel while a selection menu runs, and
 * SetItem applies the chosen bag. The repair button runs UseItem, which reports through the back
 * action and destroys the panel, so SetBackAction must be called before the back button or a
 * repair is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class DPRepairItemMenu : UiPanelControl
{
	// 同期間隔(秒)
	private const float SYNC_TIME = 15f;

	[SerializeField] private UILabel	m_TitleLabel;
	[SerializeField] private UILabel	m_WarningLabel;
	[SerializeField] private UILabel	m_MessageLabel;
	[SerializeField] private UILabel	m_DPLabel;
	[SerializeField] private UILabel	m_RepairTimeLabel;
	[SerializeField] private UILabel	m_BackButtonLabel;
	[SerializeField] private UILabel	m_RepairButtonLabel;
	[SerializeField] private UISprite	m_RepairButtonBack;
	[SerializeField] private UISprite	m_IconSprite;
	[SerializeField] private UISprite	m_IconFrameSprite;
	[SerializeField] private UILabel	m_ItemCountLabel;
	[SerializeField] private UILabel	m_ItemNameLabel;
	[SerializeField] private UILabel	m_TapMessageLabel;

	//外部コンポーネント
	private DPControler			m_DPCtrl;			//デリパルポイント管理クライアント

	//ボタン制御
	private bool				m_IsBackKey			= true;		//ボタンバックイベントフラグ

	//データ
	private int					m_ItemNo			= 0;		//回復アイテム情報
	private string				m_RepairItemName	= null;		//回復アイテム名
	/// <summary>
	/// Starts at 0, so the first frame with a positive repair time resyncs at once; after that it
	/// counts down from SYNC_TIME, giving one UpdateDP about every 15 seconds while recovery is
	/// pending.
	/// </summary>
	private float				m_SyncTimeInterval;				// 同期時間
	private System.Action<bool>	m_BackAction;					// 戻るボタン押下時の動作

	//フォーカス制御
	private UIFocusableComponent m_FocusCom;			//フォーカスコンポーネント

	//アイテム情報
	private InventoryListResponsePacket.Bag m_bag;

	/// <summary>
	/// SetText and SetItem write to the serialized labels, so they run here after base.Awake. An
	/// empty Bag has itemUniqueNo 0, which greys the repair button and turns its collider off until
	/// an item is chosen.
	/// </summary>
	protected override void Awake()
	{
		// このページが呼び出せるようになる
		base.Awake();

		// デリパル管理制御クラスクラスのインスタンス生成
		m_DPCtrl			= new DPControler();

		// テキスト設定
		SetText();

		// アイテム設定
		SetItem(new InventoryListResponsePacket.Bag());

		// フォーカス設定
		SetFocus();
	}

	/// <summary>
	/// Start runs after Awake as a coroutine, so the inventory fetch begins only after the point
	/// fetch has finished, and the dialog covers both.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		// 共有接続ダイアログを表示
		CommonUtilBase.CreateConnectDialog();

		// DP更新
		yield return m_DPCtrl.UpdateDP();

		// インベントリ更新
		yield return m_DPCtrl.UpdateItem();

		// 共有接続ダイアログ削除
		CommonUtilBase.DeleteConnectDialog();
	}

	private void Update()
	{
		// 時間の更新
		TimeUpdate();
	}

	//
	// 子の選択・タッチイベント.
	//
	// @param[in]	component	コンポーネント.
	//
	public override void OnChildClick(GameObject component)
	{
		//名前でボタンを識別
		string btn_name = component.name;

		// 回復ボタン押下時
		if(btn_name == "RepairButton")
		{
			// Buttons are told apart only by GameObject name, so renaming a scene object stops its
			// click from being handled; other names are ignored.
			ClickOKButton();
		}
		// 戻るボタン押下時
		else if(btn_name == "BackButton")
		{
			ClickBackButton();
		}
		// 回復アイテム選択ボタン押下時
		else if(btn_name == "ItemBar")
		{
			ClickBar();
		}
	}

	//
	// ハードウェアバックボタン押下時通知関数.
	//
	public override void OnBackKey()
	{
		// m_IsBackKey starts true and is cleared while UseItem runs, so the hardware
		// back key is ignored during item use.
		if(m_IsBackKey)
		{
			ClickBackButton();
		}
	}

	//
	// 選択アイテム情報設定
	//
	// @param[in]	item	設定アイテム情報
	//
	public void SetItem(InventoryListResponsePacket.Bag Item)
	{
		// アイテム情報が存在する場合
		if(Item.itemUniqueNo != 0)
		{
			// 世界共通データ取得
			GlobalResources	global_res		= GlobalResources.GLOBAL_RESOURCES;
			// アイテムデータ取得
			ItemData		item_data		= global_res.itemData;
			// アイテム情報格納
			ItemElement		item_element	= item_data.find(Item.itemNo);
		
			// 画像読み込み
			AtlasResources.inst.SetItemSpriteAtlas(this.m_IconSprite, item_element.iconPath);

			//アイテム情報設定
			m_ItemNameLabel.text = item_element.jpName;

			//アイテム数の設定
			m_ItemCountLabel.text = "";

			//回復ボタン情報設定
			m_RepairButtonLabel.color = Color.white;
			m_RepairButtonBack.color = Color.white;

			//アイテム情報更新
			m_IconSprite.enabled			= true;
			m_IconFrameSprite.enabled		= true;
			// The tap prompt is shown only while no item is selected, and it takes the place of
			// the icon and frame.
			m_TapMessageLabel.enabled		= false;

			//回復ボタン情報更新
			m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled	= true;

			//アイテム情報設定
			m_ItemNo	= Item.itemNo;
			// The bag is kept so that UseItem can read its locked flag.
			m_bag = Item;
		}
		//存在しない場合
		else
		{
			//アイテム名更新
			m_ItemNameLabel.text = string.Empty;

			//アイテム数更新
			m_ItemCountLabel.text = string.Empty;

			//アイテム画像更新
			m_IconSprite.enabled		= false;
			m_IconFrameSprite.enabled	= false;
			//タップメッセージ更新
			m_TapMessageLabel.enabled	= true;
			
			//回復ボタン情報設定
			m_RepairButtonLabel.color = Color.gray;
			// Grey is used with the disabled collider to show that the repair button can't be
			// pressed.
			m_RepairButtonBack.color = Color.gray;
			//回復ボタン更新
			m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;

			//アイテム情報設定
			m_ItemNo = 0;//アイテム番号
			// m_ItemNo of 0 is what makes UseItem return at once.
			m_bag = Item;
		}
	}

	//
	// 警告メッセージ設定
	//
	// @param[in]	message	メッセージ文字
	//
	public void SetWarningMessage(string wmessage)
	{
		// 警告メッセージを変更
		m_WarningLabel.text		= wmessage;
	}

	//
	// タイトル設定
	//
	// @param[in]	title	タイトル文字
	//
	public void SetTitle(string title)
	{
		// タイトルを変更
		m_TitleLabel.text		= title;
	}

	//
	// 戻るボタンのアクション設定
	//
	// @param[in]	callback	アクション
	//
	public void SetBackAction(System.Action<bool> backAction)
	{
		// アクション設定
		m_BackAction = backAction;
	}

	//
	// 時間の更新
	//
	private void TimeUpdate()
	{
		// デリパル情報の更新
		m_DPLabel.text = m_DPCtrl.GetDPString();

		// 回復時間情報の更新
		m_RepairTimeLabel.text = m_DPCtrl.GetRepairTimeString();

		// 回復カウントが残っている場合
		if(m_DPCtrl.RepairTime.TotalMilliseconds > 0)
		{
			// 更新
			m_SyncTimeInterval -= Time.deltaTime;

			// 回復カウントが0以下 or 更新間隔が0以下の場合
			if(m_DPCtrl.RepairTime.TotalMilliseconds <= 0 || m_SyncTimeInterval <= 0)
			{
				// 更新間隔を初期化
				m_SyncTimeInterval = SYNC_TIME;

				// デリパルポイント更新
				StartCoroutine(m_DPCtrl.UpdateDP());
			}
		}
	}

	//
	// テキスト設定
	//
	private void SetText()
	{
		// タイトル文字設定
		m_TitleLabel.text			= StringTable.GetStringTable(StringTable.TableData.REPAIR_ITEM_CHOICE);

		// 回復ボタン文字設定
		m_RepairButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.REPAIR_EXEC);

		// 戻るボタン文字設定
		m_BackButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.BACK);

		// タップメッセージ設定
		m_TapMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.TAP_MESSAGE);

		// グローバルリソース取得
		GlobalResources	global_res	= GlobalResources.GLOBAL_RESOURCES;
		ItemData		item_data	= global_res.itemData;

		// メッセージ文設定
		ItemElement element = null;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// Each entry's first value is read as an item number in the item table.
		List<ConstElement>	element_list	= GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
		sb.Append("\"");
		// For example, entries naming items X and Y give the text "X、Y" in quotes; with no entries
		// the text is just two quotes.
		if(element_list != null)
		{
			for(int index = 0; index < element_list.Count; ++index)
			{
				// Skipped entries add nothing, and the separator goes only after a name already appended.
				if(element_list[index].value[0] == null) continue;
				element = item_data.find(int.Parse(element_list[index].value[0]));
				// The opening quote takes index 0, so a length above 1 means a name is already
				// there.
				if(sb.Length > 1) sb.Append("、");
				sb.Append(element.jpName);
			}
		}
		sb.Append("\"");
		m_MessageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.REPAIR_ITEM_MESSAGE), sb.ToString());
		// Takes the name of the last item appended by the loop.
		m_RepairItemName = element.jpName;
	}

	// 回復ボタン押下時
	private void ClickOKButton()
	{
		// Passing the coroutine to StartCoroutine lets the confirm and result dialogs be awaited
		// frame by frame.
		StartCoroutine(UseItem());
	}

	// 戻るボタン押下時
	private void ClickBackButton()
	{
		// false tells the caller no item was used; UseItem passes true.
		m_BackAction(false);

		// 自身を破棄
		Destroy(gameObject);
	}

	//
	// アイテムバーが押下時
	//
	private void ClickBar()
	{
		//操作しているパネルを操作不能にする
		gameObject.SetActive(false);

		// This panel is hidden first so only the selection menu reacts to input; both callbacks
		// below show it again.
		DPRepairItemSelectMenu repair_select_menu = CommonApiBase.CreateUi("ListPanel", "DPRepairItemSelectMenu").GetComponent<DPRepairItemSelectMenu>();

		// The selection menu lists the controller's recovery item list.
		repair_select_menu.Init(m_DPCtrl.RepairItemList);// 回復アイテム情報登録

		//戻るボタンアクションセット
		repair_select_menu.SetBackAction(() => {
			//操作しているパネルを操作可能にする
			gameObject.SetActive(true);
		});

		//選択時アクションセット
		repair_select_menu.SetSelectAction((InventoryListResponsePacket.Bag item) => {
			//アクティブ更新
			SetItem(item);

			//操作しているパネルを操作可能にする
			gameObject.SetActive(true);
		});
	}

	//
	// アイテムを使用する
	//
	// @return IEnumerator
	//
	private System.Collections.IEnumerator UseItem()
	{
		// 対象アイテムがない場合は何もしない
		if(m_ItemNo == 0)
		{
			yield break;
		}

		// 戻るキーを無効にする
		m_IsBackKey = false;

		// アイテムを使用するかどうか
		bool itemUse = true;

		// アイテムに施錠がしてある場合は確認する
		if(m_bag.locked)
		{
			// Yes/Noのダイアログ表示を作成
			YesNoExec yesno = YesNoExec.Create((res) =>
			{
				// itemUse starts true and only this callback changes it, so if the dialog closes
				// without calling back, the item is still used.
				itemUse = res;
			}, StringTable.GetStringTable(StringTable.TableData.DUNGEON_RECONFIRM_QUESTION), StringTable.GetStringTable(StringTable.TableData.DUNGEON_RECONFIRM_TITLE));

			// ダイアログが閉じられるのを待つ
			while(yesno)
			{
				// A destroyed Unity object converts to false, so this waits one frame at a time
				// until the dialog is gone.
				yield return null;
			}
		}

		// 使用しない場合は終了
		if(!itemUse)
		{
			// The menu stays open, so the back key works again.
			m_IsBackKey = true;
			// Ends without calling the back action, so the panel stays open for another choice.
			yield break;
		}

		// 共有接続ダイアログを表示
		CommonUtilBase.CreateConnectDialog();

		// パワー回復アイテム
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
		// result is filled in by the callback. Item number m_ItemNo and a count of 1 are sent.
		yield return CommonApi.HealAdventurePoint((arg1) => { result = arg1; }, m_ItemNo, 1, true);

		// 共有接続ダイアログ削除
		CommonUtilBase.DeleteConnectDialog();

		// 結果に応じたダイアログ文字を設定
		string title;
		string message;
		// Only the missing item stack result gets the error texts; any other result value shows
		// the success texts.
		if(result == ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK)
		{
			title	= StringTable.GetStringTable(StringTable.TableData.REPAIR_ITEM_ERROR_TITLE);
			message	= StringTable.GetStringTable(StringTable.TableData.REPAIR_ITEM_ERROR);
		}
		else
		{
			title	= StringTable.GetStringTable(StringTable.TableData.REPAIR_ITEM_SUCCESS_TITLE);
			message	= StringTable.GetStringTable(StringTable.TableData.REPAIR_ITEM_SUCCESS);
		}

		// 結果のダイアログをだす
		OkWindowExec okWindow = OkWindowExec.Create((res) => { }, title, message);

		// ダイアログが閉じられるのを待つ
		while(okWindow)
		{
			// The panel closes only once the result window has been dismissed.
			yield return null;
		}

		// 戻るキーを有効にする
		m_IsBackKey = true;

		// 前に戻る
		m_BackAction(true);
		// The back action runs before the panel is destroyed, so the caller can refresh while this
		// panel still exists.
		Destroy(gameObject);
	}

	//
	// フォーカス制御
	//
	private void SetFocus()
	{
		// フォーカスオブジェクト設定
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,
			gameObject);

		// 戻るボタンの実行
		m_FocusCom.onCancelKeyAction = () => m_FocusCom.SelectObject(
			m_BackButtonLabel.transform.parent.gameObject, false);
	}

	//
	// フォーカスオブジェクト情報取得
	//
	// @return フォーカスオブジェクトリスト
	//
	private List<GameObject> GetFocusObjList()
	{
		// リスト格納用
		List<GameObject> list = new List<GameObject>();

		// ボタンを登録
		list.Add(transform.Find("ItemInfoPanel,TopDialog,Labels,ItemBar").gameObject);
		// Focus order is item bar, repair button, then back button. The buttons are the parents of
		// their labels, the same objects whose colliders SetItem toggles.
		list.Add(m_RepairButtonLabel.transform.parent.gameObject);
		list.Add(m_BackButtonLabel.transform.parent.gameObject);

		return list;
	}
}
