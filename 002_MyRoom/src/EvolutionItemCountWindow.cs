/*
 * Lets the player pick how many units of one inventory bag entry to act on, then sends either an
 * inventory dump request or a move from the garage with that count. Awake sets the fixed labels,
 * focus, item icon and rank icon; Create then calls Init, which sets the title, OK label and
 * horizontal position by Type and calls SetInfo. SetInfo needs the icon and focus component made
 * in Awake, and it starts with the count at the full stack. m_NowCount is kept between 1 and
 * m_Bag.itemCount by NumberChange (taps, and held presses through Update and CountPress) and by
 * CountCheck (typed text). OK runs ItemDestroy or ItemDrawer, whose result dialogs report YES
 * through m_Result and destroy the panel; cancel and back report otherClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionItemCountWindow : UiPanelControl
{
	// ------------------------------------------------------------- serialize variables

	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_OkButtonLabel;
	[SerializeField] private UILabel m_CancelButtonLabel;
	[SerializeField] private UILabel m_NumberTextLabel;

	[SerializeField] private UILabel m_ItemNameLabel;
	[SerializeField] private UILabel m_ItemDetailLabel;
	[SerializeField] private UILabel m_ItemEffectLabel;
	[SerializeField] private UISprite m_ElementIcon;
	[SerializeField] private UIGrid  m_RankRoot;
	[SerializeField] private UILabel m_SlashLabel;

	/// <summary>
	/// Its text is rewritten from m_NowCount after every change, and CountCheck parses it back
	/// after typing.
	/// </summary>
	[SerializeField] private InputCheck m_CountInput;
	/// <summary>
	/// The up and down buttons are hidden with SetActiveRecursively at the bounds, and NumberChange
	/// and CountCheck test activeInHierarchy before toggling them.
	/// </summary>
	[SerializeField] private GameObject m_UpButton;
	[SerializeField] private GameObject m_DownButton;
	/// <summary>
	/// Its localScale.y serves as the visible height of the description area, and its collider is
	/// switched on only when the description is taller than that.
	/// </summary>
	[SerializeField]                          private GameObject m_BarWindow;
	[SerializeField]                          private Transform m_itemIconRoot;

	// ------------------------------------------------------------- private variables

	// 数値増減のカウント用変数
	private float m_CountTime;
	/// <summary>
	/// Time the button has been held since the press; once it reaches COUNT_INTERVAL_CHANGE_TIME
	/// the repeat interval switches to the fast one.
	/// </summary>
	private float m_SpeadUpTime;
	/// <summary>
	/// Current repeat interval while a button is held, reset to the normal interval on every press
	/// or click.
	/// </summary>
	private float m_IntervalTime;
	// 数値増減ボタンが押されているか
	private bool m_PressFlag;
	// 増減どちらが押されているか
	private bool m_UpDownFlag;

	// 現在個数格納用
	private int m_NowCount;

	// フォーカスコンポーネント
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// The entry being acted on: itemCount is the upper bound of the count, and itemUniqueNo
	/// identifies it in both server requests.
	/// </summary>
	private InventoryListResponsePacket.Bag m_Bag;

	/// <summary>
	/// Master item record for m_Bag.itemNo, looked up again in Init, SetInfo and ItemDrawer.
	/// </summary>
	private ItemElement element;

	/// <summary>
	/// Called with YES when a server result dialog is closed, or with otherClose on cancel or back,
	/// each time right before the panel is destroyed.
	/// </summary>
	private System.Action<GameConstants.WindowResult> m_Result;

	protected ItemBarCommonParts CommonParts;
	private ItemIcon m_itemIcon;

	// ------------------------------------------------------------- constant variables

	private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
	/// <summary>
	/// With these values a held button steps about four times a second for the first 1.5 seconds,
	/// then about twenty times a second, frame rate permitting.
	/// </summary>
	private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;
	private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;

	// ------------------------------------------------------------- properties

	// 表示中のダイアログ
	private GameObject dialog { get; set; }

	// ------------------------------------------------------------- public methods

	/// <summary>
	/// ウィンドウ作成
	/// </summary>
	/// <param name="res"></param>
	/// <param name="in_bag"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public static EvolutionItemCountWindow Create(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag, Type type)
	{
		// 作成
		EvolutionItemCountWindow item = CommonApiBase.CreateUi("EvolutionItemCount", "CMN_EvolutionItemCountWindow").GetComponent<EvolutionItemCountWindow>();
		// コールバックワードを受け取る
		item.Init(res, in_bag, type);
		// 返却
		return item;
	}

	// ------------------------------------------------------------- private methods
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="res"></param>
	/// <param name="in_bag"></param>
	private void Init(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag, Type type)
	{
		// コールバックワードを受け取る
		m_Result = res;

		// バックアップ
		m_Bag = in_bag;

		// The stored type also decides which coroutine the OK button runs in OnClickTask.
		m_WindowType = type;
		if(m_WindowType == Type.Destroy)
		{
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Comfirmation);
			m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ShinkaBtn);

			//位置補正
			var adjustPos = this.transform.localPosition;
			// Places the panel 265 units right of the UI root's left edge; Drawer mirrors it 265
			// left of the right edge. Example: UIRootWidth 1280 gives x = -640 + 265 = -375 here
			// and 375 for Drawer.
			this.transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + 265, adjustPos.y, adjustPos.z);
		}
		else
		{
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ShinkagataTitle);

			// Looked up here because the OK label depends on isPet; SetInfo repeats the lookup for
			// its own input.
			element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);

			if(element.isPet)
			{
				m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PetUseBtn);
			}
			else
			{
				m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UseBtn);
			}

			//位置補正
			var adjustPos = transform.localPosition;
			transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265, adjustPos.y, adjustPos.z);
		}

		// 表示に反映
		SetInfo( m_Bag );
	}

	/// <summary>
	/// アウェイク
	/// </summary>
	protected override void Awake()
	{
		// ベースのアウェイク
		base.Awake();

		m_NumberTextLabel.text = StringTable.GetStringTable( StringTable.TableData.Number );
		
		// フォーカスセット
		SetFocus();
		
		// The icon has to exist before SetInfo, which Init calls right after creation, fills it
		// in.
		m_itemIcon = ItemIcon.Create(m_itemIconRoot);
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CancelBtn);
	}

	/// <summary>
	/// 情報をセット
	/// </summary>
	/// <param name="in_Bag"></param>
	public void SetInfo( InventoryListResponsePacket.Bag in_Bag )
	{
		// コネクト
		CommonUtilBase.CreateConnectDialog();

		m_Bag = in_Bag;
		element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
		m_itemIcon.SetItemInfo(element);
		// The description is fetched by a coroutine, so the labels below are filled later, when
		// the callback runs, and only then is the connect dialog opened above removed. The count
		// and button setup after this call runs first.
		StartCoroutine(ItemDescription.SetDescription(m_Bag, 0
			, (dec) =>
			  {
				  // Pets show the master description plus a fixed note instead of the fetched
				  // text.
				  if (!element.isPet)
				  {
					  m_ItemDetailLabel.text = dec.desc;
				  }
				  else
				  {
					  m_ItemDetailLabel.text = element.jpDescription + "\n(ペット図鑑登録で「ペイント実」などに変身させられます)";
				  }
				  
				  CommonParts.SetDescription(dec);
				  m_ItemNameLabel.text = dec.name;
				  m_ItemEffectLabel.text = dec.param;
				  // An empty icon name hides the element icon so no earlier sprite stays visible.
				  if (dec.attIconName == string.Empty)
				  {
					  m_ElementIcon.enabled = false;
				  }
				  else
				  {
					  m_ElementIcon.enabled = true;
					  m_ElementIcon.spriteName = dec.attIconName;
				  }
  
  				// Rendered label height, relative size times scale, compared with the bar window
  				// height less a 10-unit margin. Example: label 300 and window 280 gives 300 > 270,
  				// so the collider turns on.
  				var ancLen = m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y;
  				var labelLen = m_BarWindow.transform.localScale.y;
  				// 説明文の方が表示幅を超えていたらコライダーを有効化して縦スクロールさせる
  				if (ancLen > labelLen - 10)
  				{
  					m_BarWindow.GetComponent<Collider>().enabled = true;
  				}
  				else
  				{
  					m_BarWindow.GetComponent<Collider>().enabled = false;
  				}

				// コネクト解除
				CommonUtilBase.DeleteConnectDialog();
			}, false, false, false));

		// 数値初期化
		m_NowCount = m_Bag.itemCount;

		// 数値表示
		m_CountInput.text = m_NowCount.ToString();

		// 最大個数なのでプラスボタンは非表示
		CommonUtilBase.SetActiveRecursively(m_UpButton, false);

		// 持っている個数が0または1の場合はマイナスボタンも非表示
		if (m_NowCount <= 1)
		{
			// With 0 or 1 in the stack there is nothing to step down to, so both buttons stay
			// hidden.
			CommonUtilBase.SetActiveRecursively(m_DownButton, false);
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(m_DownButton, true);
		}

		// 時間初期化
		m_CountTime = 0f;

		// スピード緩和時間初期化
		m_SpeadUpTime = 0f;

		// フォーカスセット
		m_FocusCom.SetParts( GetFocusObjList(), true );
	}

	/// <summary>
	/// アイテム使用コルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator ItemDestroy()
	{
		// 決定ウィンドウを呼び出し
		dialog = CommonApiBase.CreateUi("YesNo", "CMN_YesNoWindow");
		// The YesNoWindow component is added at run time to the created object and made modal
		// before its text is set.
		YesNoWindow yWindow = dialog.AddComponent<YesNoWindow>();
		yWindow.SetModal();
		// The item name and the current count are joined into a single format argument.
		yWindow.SetText(StringTable.GetStringTable(StringTable.TableData.Comfirmation),
			string.Format(StringTable.GetStringTable(StringTable.TableData.Shinka) + "\n" + StringTable.GetStringTable(StringTable.TableData.ShinkaConfirm), element.jpName + "を" + m_NowCount));
		yWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK), StringTable.GetStringTable(StringTable.TableData.BACK));

		// 決定ウィンドウが閉じるまで待つ
		while (dialog && dialog.activeSelf)
		{
			// Polls once per frame until the dialog is deactivated or destroyed; OnBackKey
			// destroying it also ends this wait.
			yield return null;
		}

		// The answer is read before DestroyImmediate removes the window.
		bool result = yWindow.m_result;
		DestroyImmediate(dialog);

		// "いいえ"が押された場合は抜ける
		if (!result)
		{
			yield break;
		}

		// コネクト
		CommonUtilBase.CreateConnectDialog();
		// Stays null until the exchange callback assigns it.
		InventoryDumpResponsePacket resPacket = null;

		// ネットワーク接続
		yield return NetManager.inst.ExchangePacket<InventoryDumpResponsePacket>(obj => resPacket = obj, new InventoryDumpRequestPacket(m_Bag.itemUniqueNo, (short)m_NowCount));

		// ショートカット更新
		if (element.itemKind == 1)
		{
			// Shortcuts are refreshed by item number for kind 1 items and by unique number for
			// equipment; other items skip this step.
			yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_Bag.itemNo);
		}
		else if (element.isEquipItem)
		{
			yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_Bag.itemUniqueNo);
		}

		// コネクト終了
		CommonUtilBase.DeleteConnectDialog();
		// The panel is only hidden here, so it still exists when a result dialog's callback
		// destroys it.
		CommonUtilBase.SetActiveRecursively(gameObject, false);

		var res = resPacket.inResult;

		// リザルトの確認
		switch (res)
		{
			// Each listed result opens an OK dialog whose callback reports YES and destroys the
			// panel, whatever the outcome was.
			case InventoryDumpResponsePacket.Result.NG_EQUIP:
				dialog =
					OkWindowExec.Create(
						new System.Action<bool>(
							(res1) =>
							{
								m_Result((GameConstants.WindowResult.YES));
								Destroy(gameObject);
							}), StringTable.GetStringTable(StringTable.TableData.Comfirmation),
						string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_USE_LIMIT_OVER), "「" + element.jpName + "」" + m_NowCount + "個")).gameObject;
				break;
			case InventoryDumpResponsePacket.Result.OK:
				dialog =
					OkWindowExec.Create(
						new System.Action<bool>(
							(res1) =>
							{
								m_Result((GameConstants.WindowResult.YES));
								Destroy(gameObject);
							}), StringTable.GetStringTable(StringTable.TableData.Comfirmation),
						StringTable.GetStringTable(StringTable.TableData.ITEM_USE_SUCCESS)).gameObject;
				break;
			case InventoryDumpResponsePacket.Result.NG_NON:
				dialog =
					OkWindowExec.Create(
						new System.Action<bool>(
							(res1) =>
							{
								m_Result((GameConstants.WindowResult.YES));
								Destroy(gameObject);
							}), StringTable.GetStringTable(StringTable.TableData.Comfirmation),
						StringTable.GetStringTable(StringTable.TableData.ITEM_USE_NOT_FOUND)).gameObject;
				break;
			case InventoryDumpResponsePacket.Result.NG:
				dialog =
					OkWindowExec.Create(
						new System.Action<bool>(
							(res1) =>
							{
								m_Result((GameConstants.WindowResult.YES));
								Destroy(gameObject);
							}), StringTable.GetStringTable(StringTable.TableData.Comfirmation),
						StringTable.GetStringTable(StringTable.TableData.ITEM_USE_COUNT_ERROR)).gameObject;
				break;
		}
	}

	private Type m_WindowType = Type.Destroy;
	/// <summary>
	/// アイテム引き出しコルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator ItemDrawer()
	{
		// コネクト作成
		CommonUtilBase.CreateConnectDialog();

		// Starts as a failure value, so it reads as failed unless the callback overwrites it.
		ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_FAIL;

		// Requests a move of m_NowCount units of this unique item with InventoryType.SubBag; the
		// callback stores the server result.
		yield return CommonApi.MoveFromGarageStart(
			obj => s_res = obj,
			InventoryType.SubBag, m_Bag.itemUniqueNo, m_NowCount);

		// コネクト終了
		CommonUtilBase.DeleteConnectDialog();
		// Refreshed because the messages below use its name and isPet.
		element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);

		// 通信チェック
		switch (s_res)
		{
			// 成功
			case ServerApiResult.GAMEAPIRESULT_OK:
				string message = string.Format(StringTable.GetStringTable(StringTable.TableData.WITHDRAW_ITEM_MESSAGE), element.jpName, m_NowCount);
				// The pet message takes only the name, with no count.
				if (element.isPet)
				{
					message = string.Format(StringTable.GetStringTable(StringTable.TableData.WITHDRAW_PET_MESSAGE), element.jpName);
				}
				dialog = OkWindowExec.Create(new System.Action<bool>(
						(res) =>
						{
							m_Result((GameConstants.WindowResult.YES));
							Destroy(gameObject);
						}), StringTable.GetStringTable(StringTable.TableData.WITHDRAW_ITEM)
					, message).gameObject;
				break;

			// ペット図鑑不足
			case ServerApiResult.GAMEAPIRESULT_TOO_MANY_PET_AMOUNT:
			// Both results show the same count-over message.
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
				dialog = OkWindowExec.Create(new System.Action<bool>(
						(res) =>
						{
							m_Result((GameConstants.WindowResult.YES));
							Destroy(gameObject);
						}), StringTable.GetStringTable(StringTable.TableData.WITHDRAW_ITEM)
					, StringTable.GetStringTable(StringTable.TableData.SHINKAREQUEST_COUNT_OVER)).gameObject;
				break;

			// 保持限界
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_TOO_MANY:
			// Both results show the same limit message.
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER:
				dialog = OkWindowExec.Create(new System.Action<bool>(
						(res) =>
						{
							m_Result((GameConstants.WindowResult.YES));
							Destroy(gameObject);
						}), StringTable.GetStringTable(StringTable.TableData.WITHDRAW_ITEM)
					, StringTable.GetStringTable(StringTable.TableData.EVOLUTION_ITEM_LIMIT)).gameObject;
				break;
		}
	}

	/// <summary>
	/// 数値変更
	/// </summary>
	public void NumberChange( bool in_UpDownFlag )
	{
		// プラスの場合
		if ( in_UpDownFlag )
		{
			// マイナスボタンを表示
			if ( ! m_DownButton.activeInHierarchy )
			{
				// A step up always leaves room to step down, so the down button is shown first.
				CommonUtilBase.SetActiveRecursively( m_DownButton, true );
			}

			// 最終値だったら
			if ( m_NowCount >= m_Bag.itemCount )
			{
				// At or above the stack size nothing changes, which also stops held-press repeats
				// once the up button is hidden. Example: itemCount 5 and count 4 steps to 5, then
				// the up button hides.
				if ( m_UpButton.activeInHierarchy )
				{
					CommonUtilBase.SetActiveRecursively( m_UpButton, false );
				}
				return;
			}

			//増やす処理
			m_NowCount++;
			m_CountInput.text = m_NowCount.ToString();

			// 最終値になったらプラスボタン非表示
			if ( m_NowCount == m_Bag.itemCount )
			{
				CommonUtilBase.SetActiveRecursively( m_UpButton, false );
			}
		}
		// マイナスの場合
		else
		{
			// プラスボタンを表示
			if ( ! m_UpButton.activeInHierarchy )
			{
				// A step down always leaves room to step up, so the up button is shown first.
				CommonUtilBase.SetActiveRecursively( m_UpButton, true );
			}

			// 1だったら
			if ( m_NowCount <= 1 )
			{
				// At 1 or below nothing changes, which also stops held-press repeats once the down
				// button is hidden.
				if ( m_DownButton.activeInHierarchy )
				{
					CommonUtilBase.SetActiveRecursively( m_DownButton, false );
				}
				return;
			}

			//減らす処理
			m_NowCount--;
			m_CountInput.text = m_NowCount.ToString();

			// 1になったらマイナスボタン非表示
			if ( m_NowCount == 1 )
			{
				CommonUtilBase.SetActiveRecursively( m_DownButton, false );
			}
		}
	}

	/// <summary>
	/// カウントチェック
	/// </summary>
	public void CountCheck()
	{
		// チェック後表示取得用
		int count;

		// 正常な数値確認
		if ( ! int.TryParse( m_CountInput.text, out count ) )
		{
			// Text that is empty, not a number or outside the int range resets the count to 1.
			m_NowCount = 1;
			m_CountInput.text = m_NowCount.ToString();

			// マイナスボタン非表示、プラスボタン表示
			if ( m_DownButton.activeInHierarchy )
			{
				CommonUtilBase.SetActiveRecursively( m_DownButton, false );
			}
			if ( ! m_UpButton.activeInHierarchy )
			{
				CommonUtilBase.SetActiveRecursively( m_UpButton, true );
			}
			return;
		}

		// 持っている個数以上の場合
		if ( count >= m_Bag.itemCount )
		{
			// Clamps to the stack size. Example: typing 99 with 5 in the stack gives 5, hides up
			// and shows down because 5 > 1.
			count = m_Bag.itemCount;

			if ( m_UpButton.activeInHierarchy )
			{
				CommonUtilBase.SetActiveRecursively( m_UpButton, false );
			}
			if ( ! m_DownButton.activeInHierarchy && count > 1 )
			{
				CommonUtilBase.SetActiveRecursively( m_DownButton, true );
			}
		}

		// 1以下の場合
		if ( count <= 1 )
		{
			// Clamps to 1, so typed 0 or negatives become 1. With a stack of 1, both clamps apply
			// and both buttons end hidden.
			count = 1;

			if ( m_DownButton.activeInHierarchy )
			{
				CommonUtilBase.SetActiveRecursively( m_DownButton, false );
			}
			if ( ! m_UpButton.activeInHierarchy && count < m_Bag.itemCount )
			{
				CommonUtilBase.SetActiveRecursively( m_UpButton, true );
			}
		}
		// OKだったら
		else if ( count < m_Bag.itemCount )
		{
			// A count strictly between 1 and the stack size can move either way, so both buttons
			// are shown.
			if ( ! m_UpButton.activeInHierarchy )
			{
				CommonUtilBase.SetActiveRecursively( m_UpButton, true );
			}
			if ( ! m_DownButton.activeInHierarchy )
			{
				CommonUtilBase.SetActiveRecursively( m_DownButton, true );
			}
		}

		// 現在数値反映
		m_NowCount = count;

		// 無駄0削除反映
		m_CountInput.text = m_NowCount.ToString();
	}

	/// <summary>
	/// クリック通知
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Runs as a coroutine so the OK path can wait for the dialog and the server exchange.
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// クリック後処理
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	private IEnumerator OnClickTask(GameObject component)
	{
		// 各ボタンチェック
		switch (component.name)
		{
			// OKボタン
			case Constants.ButtonName.OkButton:
				// 区分による処理
				if (m_WindowType == Type.Destroy)
				{
					// Destroy sends the dump request; any other type moves the item instead.
					yield return ItemDestroy();
				}
				else
				{
					yield return ItemDrawer();
				}
				break;

			// キャンセルボタン
			case Constants.ButtonName.CancelButton:
				// Cancelling sends no request.
				m_Result((GameConstants.WindowResult.otherClose));
				Destroy(gameObject);
				break;

			// UPボタンの処理
			case Constants.ButtonName.LeftButton:
				// A click steps once right away; the flag and timers are reset so Update does not
				// also repeat.
				m_PressFlag = false;
				m_UpDownFlag = true;

				m_CountTime = 0f;
				m_SpeadUpTime = 0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;

				// 数値変更
				NumberChange( m_UpDownFlag );
				break;

			// DOWNボタンの処理
			case Constants.ButtonName.RightButton:
				m_PressFlag = false;
				m_UpDownFlag = false;

				m_CountTime = 0f;
				m_SpeadUpTime = 0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;

				// 数値変更
				NumberChange( m_UpDownFlag );
				break;
		}
	}

	/// <summary>
	/// 戻るボタンが押された
	/// </summary>
	public override void OnBackKey()
	{
		// ダイアログが表示されている場合は最前を消すだけ
		if (dialog)
		{
			// Only the topmost dialog closes; the panel stays open.
			Destroy(dialog);
			return;
		}

		// コールバック呼び出し
		m_Result((GameConstants.WindowResult.otherClose));
		Destroy(gameObject);
	}

	/// <summary>
	/// 毎FLAME処理
	/// </summary>
	private void Update()
	{
		// ボタンが押されている場合
		if ( m_PressFlag )
		{
			// The stored direction is used, so holding keeps stepping the way it started.
			CountPress( m_UpDownFlag );
		}
	}

	/// <summary>
	/// 子供のボタンが押された
	/// </summary>
	/// <param name="component"></param>
	/// <param name="isPressed"></param>
	public override void OnChildPress(GameObject component, bool isPressed)
	{
		OnPressTask( component, isPressed );
	}

	/// <summary>
	/// ボタン分岐タスク
	/// </summary>
	/// <param name="component"></param>
	private void OnPressTask(GameObject component, bool isPressed)
	{
		// 各ボタンチェック
		switch ( component.name )
		{
			// UPボタンの処理
			case Constants.ButtonName.LeftButton :

				// 押したら
				if ( isPressed )
				{
					// Pressing restarts the repeat at the normal interval; the first repeat comes
					// after 0.25 s of holding.
					m_PressFlag = true;
					m_UpDownFlag = true;

					// スピード緩和タイム初期化
					m_SpeadUpTime = 0f;
					m_CountTime = 0f;

					// 通常のインターバルをセット
					m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
				}
				// 離したら
				else
				{
					m_PressFlag = false;
				}

				break;
			// DOWNボタンの処理
			case Constants.ButtonName.RightButton :
				// 押したら
				if ( isPressed )
				{
					m_PressFlag = true;
					m_UpDownFlag = false;

					// スピード緩和タイム初期化
					m_SpeadUpTime = 0f;
					m_CountTime = 0f;

					// 通常のインターバルをセット
					m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
				}
				// 離したら
				else
				{
					m_PressFlag = false;
				}

				break;
		}
	}

	/// <summary>
	/// カウンタ用処理
	/// </summary>
	/// <param name="in_UpDownFlag"></param>
	private void CountPress( bool in_UpDownFlag )
	{
		// カウント時間確認
		m_CountTime = m_CountTime + Time.deltaTime;

		// スピードアップ用時間確認
		m_SpeadUpTime = m_SpeadUpTime + Time.deltaTime;

		// インターバルタイムを超えていたら
		if ( m_CountTime >= m_IntervalTime )
		{
			// カウントベースタイムリセット
			m_CountTime = 0;

			// The timer is set to 0, not reduced by the interval, so time past the interval is
			// dropped. Example: 0.1 s frames reach 0.3 on the third frame, step once and start
			// again from 0.
			NumberChange( in_UpDownFlag );
		}

		// 早送り判定
		if ( m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME )
		{
			// The fast interval stays until the next press or click resets it.
			m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
		}
	}

	/// <summary>
	/// ダイアログのフォーカス設定
	/// </summary>
	private void SetFocus()
	{
		// Focus moves horizontally in list order: up, down, input, OK, cancel.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject );
	}

	/// <summary>
	/// 各ボタンオブジェクトのリストを返す
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		var components = new List<GameObject>();

		// The buttons are found as children by the same names OnClickTask and OnPressTask switch
		// on.
		components.Add( transform.Find( Constants.ButtonName.LeftButton ).gameObject );
		components.Add( transform.Find( Constants.ButtonName.RightButton ).gameObject );

		// 入力フォーム
		components.Add( m_CountInput.gameObject );

		// OKボタン
		components.Add( m_OkButtonLabel.transform.parent.gameObject );
		// キャンセルボタン
		components.Add( m_CancelButtonLabel.transform.parent.gameObject );

		return components;
	}

	/// <summary>
	/// Destroy sends a dump request; Drawer moves the item out of the garage.
	/// </summary>
	public enum Type
	{
		Destroy,
		Drawer
	}
}
