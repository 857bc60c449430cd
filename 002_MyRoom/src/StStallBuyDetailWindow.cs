/*
 * Shows one street stall listing to a buyer and runs its purchase. Init takes an
 * AuctionDisplayInfo, fills the price, key icon and ticket notice, and enables the preview tab by
 * item kind. It then waits for the description coroutine and the seller name lookup before handing
 * focus to the window. Clicks go through OnChildClick. The buy button runs ClickOK, which may ask
 * for a password and then runs BuyItem. BuyItem confirms the purchase, checks premium tickets
 * through TicketCheck, calls the auction buy API and shows a dialog for each result.
 * IsBuyItemTaskExec and m_isUpdatingDesc are the shared flags that stop overlapping work.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バイヤーが落札する画面
/// </summary>
public class StStallBuyDetailWindow : UiPanelControl
{

	#region Serialize
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;					//説明
	[SerializeField]
	private DispItemBarBase m_DispItemBar;					//アイテム情報バー
	[SerializeField]
	private UILabel m_SellerLabel;							//出品者名
	[SerializeField]
	private UILabel m_TotalPriceLabel;						//合計金額
	[SerializeField]
	private UILabel m_HaveMoneyLabel;						//所持金
	[SerializeField]
	private UISlicedSprite m_KeySprite;						//パスワード
	[SerializeField]
	private UILabel m_TitleLabel;							//ウィンドウのタイトル

	[SerializeField]
	private GameObject m_PreviewButton;						//着せ替えボタン
	[SerializeField]
	private UISlicedSprite m_PreviewButtonBack;				//着せ替えボタンbg
	[SerializeField]
	private GameObject m_DetailButton;						//説明ボタン
	[SerializeField]
	private UISlicedSprite m_DetailButtonBack;				//説明ボタンbg

	[SerializeField]
	private GameObject m_BuyButton;							//購入ボタン

	[SerializeField]
	private GameObject m_DetailRoot;						//説明
	[SerializeField]
	private GameObject m_PrevRoot;							//着せ替え

	[SerializeField]
	private AvatarPreview m_PrevControl;					//着せ替えカメラ
	[SerializeField]
	private Camera m_PrevCam;								//着せ替えカメラ
	[SerializeField]
	private UISlicedSprite m_PrevBack;						//着せ替え背景

	[SerializeField]
	private UISlicedSprite m_BuyButtonBack;					//購入ボタンbg

	[SerializeField]
	private UILabel m_NonEquipMsg;                          //装備不可能メッセージ

	[SerializeField]
	private UILabel m_DetailLabel;							//説明用テキストobj
	[SerializeField]
	private UILabel m_PreviewLabel;							//着せ替え用テキストobj
	[SerializeField]
	private UILabel m_BuyButtonLabel;						//購入ボタンテキスト
	[SerializeField]
	private UILabel m_SellerNameLabel;						//出品者名
	[SerializeField]
	private UILabel m_TotalPriceNameLabel;					//合計金額
	[SerializeField]
	private UILabel m_HaveMoneyNameLabel;					//所持金
	[SerializeField]
	private UILabel m_TicketAlertLabel;                     //プレ券不足メッセージ
	#endregion

	#region Field
	/// <summary>
	/// Listing shown now. Init sets it, ItemNone replaces it with an empty instance, and every buy,
	/// description and profile step reads it.
	/// </summary>
	private AuctionDisplayInfo m_DetailItemInfo;
	private const string BLUE_COLOR = "[4CCCFF]";

	/// <summary>
	/// Master item data for the listing, looked up in Init. PrevButtonOnOff and ClickPreview read
	/// it, so Init must set it before calling either of them.
	/// </summary>
	private ItemElement m_ItemInfo;						// 購入する商品
	/// <summary>
	/// Filled by DescSet's callback. BuyItem passes its attribute and slot data to the confirmation
	/// window, so it holds default data until the first callback has run.
	/// </summary>
	private ItemDescription.ItemDescInfo	m_ItemDescInfo;

	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";
	private const string DARK_SPRITE = "windowFrameBlack";

	/// <summary>
	/// A tab background coloured SELECT_COLOR marks the chosen tab. ClickOK compares
	/// m_PreviewButtonBack.color with it to tell whether the preview tab is showing.
	/// </summary>
	private readonly UnityEngine.Color32 NON_SELECT_COLOR = new UnityEngine.Color32(255, 255, 255, 255);	//デフォルト
	private readonly UnityEngine.Color32 SELECT_COLOR = new UnityEngine.Color32(84, 255, 0, 80);				// 選択中

	private float							m_attDeltaTime		= 0.0f;

	private UIFocusableComponent			m_FocusCom;

	private const int CAM_HEIGHT = 160;
	/// <summary>
	/// Initial viewport in normalized screen units. Start replaces it with a rect fitted to
	/// m_PrevBack.
	/// </summary>
	private readonly Rect				m_PrevCameraRect	= new Rect( 0.52f, 0.1375f, 0.3f, 0.65f );
	/// <summary>
	/// True while DescSet's description coroutine is running. OnChildClick drops every click until
	/// the callback clears it.
	/// </summary>
	private bool							m_isUpdatingDesc	= false;
	#endregion
	#region Property

	/// <summary>
	/// True while a purchase or a seller profile is in progress. OnChildClick refuses a second buy
	/// while it is set, and OnDisable clears it so a reopened window is not left locked.
	/// </summary>
	public bool IsBuyItemTaskExec {get;set;}

	/// <summary>
	/// Write-only switch for the preview camera. It does nothing when no AvatarPreview is assigned.
	/// </summary>
	public bool PrevCameraActive
	{
		set
		{
			if (m_PrevControl != null)
			{
				m_PrevControl.CameraActive = value;
			}
		}
	}

	#endregion

	#region Method

	protected override void Awake()
	{
		base.Awake();
		// The focus component is built in Awake. Init later requests focus for it and refreshes
		// its parts once the description is loaded.
		SetFocus();
		m_isUpdatingDesc				= false;

		m_TicketAlertLabel.enabled		= false;
		IsBuyItemTaskExec				= false;

	}

	private void OnDisable()
	{
		IsBuyItemTaskExec = false;
	}

	private void Start()
	{
		SetText();

		// 着せ替え表示用の設定
		m_PrevControl.transform.parent	= m_PrevRoot.transform;
		// After reparenting under m_PrevRoot, the preview is shown and hidden with the preview
		// tab. Root, model and camera are reset before the viewport is fitted below.
		m_PrevControl.ResetRootPos();
		m_PrevControl.ResetModelTransform();
		m_PrevControl.ResetPreviewCamera( m_PrevCameraRect );

		Vector3 _pos					= this.transform.localPosition;
		// Converts the left edge of m_PrevBack from UI units, centred on the root, into a 0..1
		// screen fraction. For example, with root width 1280, window x 0, background x 200 and
		// width 400: x = (0 + 200 - 200 + 640) / 1280 = 0.5, and w = 400 / 1280 = 0.3125.
		float	x						= (_pos.x + m_PrevBack.transform.localPosition.x - m_PrevBack.transform.localScale.x / 2.0f + (float)GameSystemBase.UIRootWidth / 2.0f)
										/ (float)GameSystemBase.UIRootWidth;
		float	w						= m_PrevBack.transform.localScale.x / (float)GameSystemBase.UIRootWidth;

		Vector3	_pos2					= this.transform.localPosition;
		// Same conversion on the vertical axis: bottom edge plus half the root height, divided by
		// the root height.
		float	y						= (_pos2.y + m_PrevBack.transform.localPosition.y - m_PrevBack.transform.localScale.y / 2.0f + (float)GameSystemBase.UIRootHeight / 2.0f)
										/ (float)GameSystemBase.UIRootHeight;
		float	h						= m_PrevBack.transform.localScale.y / (float)GameSystemBase.UIRootHeight;

		m_PrevControl.ResetPreviewCamera(new Rect(x, y, w, h));
	}

	/// <summary>
	/// ウィンドウ初期化
	/// </summary>
	/// <param name="auc_info"></param>
	/// <returns></returns>
	public System.Collections.IEnumerator Init(AuctionDisplayInfo auc_info)
	{
		//情報を受け取り
		m_DetailItemInfo = auc_info;
		// Init can be called again on the same window for another listing, so every element below
		// is reset explicitly rather than relying on its previous state.
		m_ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_DetailItemInfo.item_no);

		//総額計算
		m_TotalPriceLabel.text = CommonUtil.GetTextOfMoneyAmount(m_DetailItemInfo.unitprice, true) + "メル";
		//所持金情報
		m_HaveMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(StreetStallManager.inst.HaveMoney, false) + "メル";

		//装備不可能メッセージ
		m_NonEquipMsg.enabled = false;

		//パスが有れば鍵マーク
		if(m_DetailItemInfo.has_password == true)
		{
			m_KeySprite.enabled = true;
		}
		else
		{
			m_KeySprite.enabled = false;
		}

		//プレ券不足メッセージ
		m_TicketAlertLabel.enabled = auc_info.premium_buyer_flg;

		// ItemNone greys and disables the buy button, so Init re-enables it here.
		m_BuyButtonBack.color = Color.white;
		m_BuyButton.GetComponent<Collider>().enabled = true;
		m_BuyButtonLabel.color = Color.white;

		//リセット処理
		PrevButtonOnOff(false);
		// Resets to the description tab first. The item kind switch and the isAvatar check below
		// may then switch to preview.
		m_PrevRoot.SetActive(false);
		m_DetailButtonBack.spriteName = NON_SELECT_SPRITE;
		m_DetailButtonBack.color = SELECT_COLOR;
		m_DetailButton.GetComponent<Collider>().enabled = true;
		m_DetailRoot.SetActive(true);
		m_SellerLabel.transform.parent.gameObject.SetActive(true);

		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_DetailItemInfo.item_no);

		// Weapons, armor and use items whose sub kind is neither 4 nor 42 get an enabled preview
		// button. Other kinds keep the disabled state set above. PrevButtonOnOff can still disable
		// it when the gender does not match.
		switch(item.itemKind)
		{
		case (int)ItemElementBase.NewItemKind.WEAPON:		//装備
		case (int)ItemElementBase.NewItemKind.ARMOR:
			PrevButtonOnOff(true);
			break;
		case (int)ItemElementBase.NewItemKind.USE:
			// Use items with sub kind 4 or 42 get no preview button; all other use
			// items do.
			if (item.itemsubKind != 4 && item.itemsubKind != 42)
			{
				PrevButtonOnOff(true);
			}
			break;
		}

		//アバター装備はプレビューを表示
		if (item.isAvatar)
		{
			// Avatar items open the preview tab directly through ClickPreview, even when
			// PrevButtonOnOff left the button disabled.
			ClickPreview();
		}

		// The description loads first and the seller name second. Focus is only handed over after
		// both coroutines finish.
		yield return DescSet();

		//出品者名取得
		yield return GetPCInfo();

		UIFocusManager.RequestFocus( m_FocusCom );
		// The parts list is rebuilt because the description panel's focusable objects change once
		// the new text is set.
		m_FocusCom.SetParts( GetFocusObjList(), true );
	}

	private UnityEngine.Coroutine DescSet()
	{
		// Set before the coroutine starts and cleared only at the end of its callback. Clicks stay
		// blocked for the whole load.
		m_isUpdatingDesc = true;

		ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_DetailItemInfo.item_no);

		// Builds an inventory-style Bag from the listing so ItemDescription can describe the item.
		// StreetStallManager's compare item is passed alongside it.
		InventoryListResponsePacket.Bag	bag = new InventoryListResponsePacket.Bag();
		bag.itemNo							= m_DetailItemInfo.item_no;
		bag.itemUniqueNo					= m_DetailItemInfo.item_uid;
		bag.uneven_reduce					= m_DetailItemInfo.uneven_type;

		return StartCoroutine( ItemDescription.SetDescription( bag, StreetStallManager.inst.m_CompareItem, ( ItemDescription.ItemDescInfo arg1 ) =>
		{
			m_ItemDescInfo						= arg1;

			this.m_attDeltaTime					= 0.0f;
			// Shows first_item_count, the count at listing time. BuyItem's confirmation uses
			// current_item_count instead.
			m_DispItemBar.ItemCountLabel.text	= m_DetailItemInfo.first_item_count.ToString();
			AtlasResources.inst.SetItemSpriteAtlas( this.m_DispItemBar.IconSprite, arg1.iconPath);
			m_ItemDescPanel.DescText			= arg1.desc;

			//装備不能メッセージ
			m_NonEquipMsg.enabled				= arg1.isEquip == false;
			m_DispItemBar.SetItemDescInfo(arg1, ele);
			m_isUpdatingDesc					= false;
		}, true ) );
	}

	/// <summary>
	/// 出品者名を取得
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator GetPCInfo()
	{
		//相手のキャラ名取得
		yield return CommonApi.GetCharacterProfileStart(
			(GetCharacterProfileRespons.CharacterProfileInfo obj) =>
			{
				// The seller label is filled only when the profile callback runs. Until then it
				// keeps whatever text it had before.
				m_SellerLabel.text	= obj.character_name;
			}
		, m_DetailItemInfo.owner_no);
	}

	/// <summary>
	/// 出品した人のプロフィール画面表示
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator CreateSellerProfile()
	{
		//出品者がいないときはスキップ
		if (m_DetailItemInfo.owner_no > 0)
		{
			IsBuyItemTaskExec = true;
			// The buy window is hidden while the profile is open. The result callback clears the
			// busy flag and shows the window again.
			StreetStallManager.inst.BuyWindowVisible(false);

			//プロフィール画面を作成
			yield return CommonUtilBase.StartCoroutine(FriendProfileExec.Create(
				(FriendManager.Result res) =>
				{
					//リソース後時処理
					IsBuyItemTaskExec = false;
					StreetStallManager.inst.BuyWindowVisible(true);
				},
				(FriendProfileExec prof) =>
				{
				},
			m_DetailItemInfo.owner_no));
		}
	}


	/// <summary>
	/// 文字情報を表示
	/// </summary>
	private void SetText()
	{
		// Runs once from Start. Labels come from StreetStallManager text keys and dictionary
		// entries, and from StringTable.
		StreetStallManager mana = StreetStallManager.inst;
		m_DetailLabel.text = mana.GetText(StreetStallManager.TEXT_KEY.BID_DETAIL);
		m_PreviewLabel.text = mana.GetText(StreetStallManager.TEXT_KEY.BID_PREVIEW);
		m_SellerNameLabel.text = mana.m_TextDict[114];
		m_TotalPriceNameLabel.text = mana.m_TextDict[115];
		m_TitleLabel.text = mana.m_TextDict[113];
		m_BuyButtonLabel.text = mana.m_TextDict[116];
		m_NonEquipMsg.text = mana.GetText(StreetStallManager.TEXT_KEY.BID_NONEQ);

		m_HaveMoneyNameLabel.text = StringTable.GetStringTable(StringTable.TableData.HAVE_MONEY);
		m_TicketAlertLabel.text = StringTable.GetStringTable(StringTable.TableData.PRE_TICKET_ALERT_MSG);
	}

	public override void OnChildClick( GameObject component )
	{
		// Every click is ignored while the description loads or while StreetStallManager is
		// running a search update.
		if( m_isUpdatingDesc == true ){
			return;
		}

		string	objName		= component.name;
		

		if(StreetStallManager.inst.IsUpdateSearchTask)
		{
			return;
		}

		if(objName  == "DetailButton")
		{
			ClickDetail();
		}
		
		//着替えボタン
		if(objName == "PrevButton")
		{
			ClickPreview();
		}

		//購入ボタン
		if(objName == "BuyButton" && IsBuyItemTaskExec == false)
		{
			StartCoroutine(ClickOK());
		}

		//出品者名
		if (objName == "SellerButton")
		{
			CommonUtilBase.StartCoroutine(CreateSellerProfile());
		}

	}

	/// <summary>
	/// 購入ボタンクリック
	/// </summary>
	private System.Collections.IEnumerator ClickOK()
	{
		//パスがかかっていた場合
		string passWord = null;

		// The busy flag is set and the back key is turned off before any dialog opens. They are
		// restored on cancel here or at the end of BuyItem.
		IsBuyItemTaskExec = true;
		StreetStallManager.inst.ChangeBuyBackKeyFlag(false);

		//着せ替え表示中はモデルを隠す
		if (m_PrevControl.PreviewModel != null && m_PreviewButtonBack.color == SELECT_COLOR)
		{
			// The model is hidden only when the preview tab is chosen, as shown by its
			// SELECT_COLOR background.
			m_PrevControl.PreviewModel.gameObject.SetActive(false);
		}

		if (true == m_DetailItemInfo.has_password)
		{
			// Creates the password window and waits until it deactivates itself. The answer and
			// the OK state are then read from it.
			GameObject obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/UI/Panel/StallBuyPassInputWindow");
			StStallPassInputWindow win = obj.GetComponent<StStallPassInputWindow>();
			win.SetModal();

			while (win.gameObject.activeSelf)
			{
				yield return null;
			}

			passWord = win.AnswerPass;
			bool passIsOk = win.IsOK;
			// Both values are copied out before the window is destroyed immediately, because the
			// component cannot be read afterwards.
			Object.DestroyImmediate(win.gameObject);

			//中止が押された時
			if(passIsOk == false)
			{
				// On cancel, the busy flag and back key are restored. If a preview model exists,
				// it is reactivated and the preview restarts, whichever tab is chosen.
				IsBuyItemTaskExec = false;
				StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
				if(m_PrevControl.PreviewModel != null)
				{
					m_PrevControl.PreviewModel.gameObject.SetActive(true);
					m_PrevControl.PreviewStart(m_ItemInfo);
				}
				yield break;
			}
		}

		IsBuyItemTaskExec = true;
		// passWord stays null when the listing has no password.
		yield return BuyItem(m_DetailItemInfo, passWord);

		IsBuyItemTaskExec = false;
		// After BuyItem, the preview model is restored only if the preview tab is still chosen.
		if(m_PrevControl.PreviewModel != null && m_PreviewButtonBack.color == SELECT_COLOR)
		{
			m_PrevControl.PreviewModel.gameObject.SetActive(true);
			m_PrevControl.PreviewStart(m_ItemInfo);
		}
	}

	/// <summary>
	/// 購入処理
	/// </summary>
	/// <param name="in_Item"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator BuyItem(AuctionDisplayInfo in_Item, string pass)
	{
		StreetStallManager mana = StreetStallManager.inst;

		//購入確認ウィンドウ
		StStallBuyConfirmWindow confirm = StStallBuyConfirmWindow.Create();

		bool isConf = false;

		// The confirmation window reuses the texts and sprites already shown on the item bar, so
		// it matches the window's current display.
		confirm.Init((bool arg1) => { isConf = arg1; },
			m_DispItemBar.NameLabel.text,
			m_TotalPriceLabel.text,
			m_DispItemBar.ParamLabel.text,
			m_DetailItemInfo.current_item_count.ToString(),
			m_DispItemBar.IconSprite.spriteName,
			m_DispItemBar.IconWaku.spriteName,
			m_DispItemBar.CommonParts.ItemRank,
			m_DispItemBar.CommonParts.TotalSlot,
			m_ItemDescInfo.attribute,
			m_DetailItemInfo);
		confirm.DispBar.CommonParts.SetSlotIcon(m_ItemDescInfo);

		// A destroyed Unity object compares as false, so this loop waits until the confirmation
		// window has destroyed itself.
		while (confirm)
		{
			yield return null;
		}

		//キャンセル
		if (!isConf)
		{
			// Cancelling the confirmation restores the back key and ends without a server call.
			StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
			yield break;
		}

		//プレミアムチケットの所持数チェック
		if (m_DetailItemInfo.premium_buyer_flg)
		{
			// Only listings flagged premium_buyer_flg need a ticket. TicketCheck reports false
			// when there are no tickets or the user declines, and the purchase stops.
			bool isTicketCheck = false;
			yield return TicketCheck((bool ticketRes) => { isTicketCheck = ticketRes; });

			if (!isTicketCheck)
			{
				StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
				yield break;
			}
		}

		//購入
		ServerApiResult result = ServerApiResult.None;
		CommonUtilBase.CreateConnectDialog();
		if (m_DetailItemInfo.premium_buyer_flg)
		{
			// A ticket uid of 0 is sent when StreetStallManager holds no PremiumTicketUID.
			long ticketUid = 0;
			if (StreetStallManager.inst.PremiumTicketUID.HasValue)
			{
				ticketUid = StreetStallManager.inst.PremiumTicketUID.Value;
			}
			// The connect dialog stays up across the API call. result keeps the value None if the
			// callback never sets it, and None falls to the default case.
			yield return CommonApi.AuctionBuyStart((ServerApiResult obj) => { result = obj; },
				in_Item.display_no, in_Item.current_item_count, false, pass, ticketUid);
		}
		else
		{
			yield return CommonApi.AuctionBuyStart((ServerApiResult obj) => { result = obj; },
				in_Item.display_no, in_Item.current_item_count, false, pass);
		}
		CommonUtilBase.DeleteConnectDialog();

		string strLabel = string.Empty;
		GameObject okWindowObj;
		OKWindow okWindow;

		switch (result)
		{
		case ServerApiResult.GAMEAPIRESULT_OK:
			{
				ItemElement buyItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_Item.item_no);
				strLabel = buyItem.jpName;
				if (buyItem.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				{
					// Weapons with a non-zero build_count get a generation suffix. For example,
					// build_count 3 gives the name plus 【第3世代】.
					if (in_Item.build_count != 0)
					{
						strLabel = strLabel + "【第" + in_Item.build_count + "世代】";
					}
				}

				// For use items with sub kind 4 the success text uses the displayed bar name
				// and the first listed count, plus an extra line from text 125. The quest target
				// and shortcut updates below are skipped for them.
				if (buyItem.itemKind == (int)ItemElementBase.NewItemKind.USE && buyItem.itemsubKind == 4)
				{
					strLabel = m_DispItemBar.NameLabel.text;

					//成功メッセージ
					okWindowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
					okWindow = okWindowObj.AddComponent<OKWindow>();
					// This message uses first_item_count and appends text 125. The other branch
					// uses current_item_count with no extra line.
					okWindow.SetText(mana.m_TextDict[120], string.Format(mana.m_TextDict[121], strLabel, in_Item.first_item_count) + mana.m_TextDict[125]);
					while (okWindowObj.activeSelf)
					{
						yield return null;
					}
					Object.DestroyImmediate(okWindowObj);

					StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
					StreetStallManager.inst.ChangeFirstSelect();
				}
				else
				{
					// Only this branch updates the quest progress target. It does so with the
					// count actually bought.
					SceneManager.questProgressManager.SetTargetItemInfo(in_Item.item_no, in_Item.current_item_count);

					//成功メッセージ
					okWindowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
					okWindow = okWindowObj.AddComponent<OKWindow>();
					okWindow.SetText(mana.m_TextDict[120], string.Format(mana.m_TextDict[121], strLabel, in_Item.current_item_count));
					while (okWindowObj.activeSelf)
					{
						yield return null;
					}
					Object.DestroyImmediate(okWindowObj);

					// After a use item is bought, the shortcut for that item number is updated
					// before the back key is restored.
					if (m_ItemInfo.itemKind == (int)ItemElementBase.NewItemKind.USE)
					{
						yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_ItemInfo.itemNo);
					}

					StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
					StreetStallManager.inst.ChangeFirstSelect();
				}
			}
			break;

		//所持金が足りない
		case ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY:
			okWindowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			okWindow = okWindowObj.AddComponent<OKWindow>();
			okWindow.SetText(mana.GetText(StreetStallManager.TEXT_KEY.BPI_DIALOG_TITLE),
							 mana.GetText(StreetStallManager.TEXT_KEY.BPI_DIALOG_MSG));
			// This is the only result dialog here that is set modal. Like NG1, OUT_OF_STOCK and
			// PREMIUM_TICKET_NA, this case leaves the back key flag as ClickOK set it.
			okWindow.SetModal();
			while (okWindowObj.activeSelf)
			{
				yield return null;
			}
			Object.DestroyImmediate(okWindowObj);
			break;

		// NG1 and OUT_OF_STOCK show a message but leave the back key flag unchanged; a listing that
		// no longer exists also sets it back and reruns the search, and NG3 only sets it back.
		case ServerApiResult.GAMEAPIRESULT_AUCTION_BUY_NG1:
			okWindowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			okWindow = okWindowObj.AddComponent<OKWindow>();
			okWindow.SetText(mana.m_TextDict[122], mana.m_TextDict[123]);
			while (okWindowObj.activeSelf)
			{
				yield return null;
			}
			Object.DestroyImmediate(okWindowObj);
			break;

		case ServerApiResult.GAMEAPIRESULT_AUCTION_DISPLAY_NOT_EXIST:
			okWindowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			okWindow = okWindowObj.AddComponent<OKWindow>();
			okWindow.SetText(mana.m_TextDict[122], mana.m_TextDict[124]);
			while (okWindowObj.activeSelf)
			{
				yield return null;
			}
			Object.DestroyImmediate(okWindowObj);
			StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
			// The listing is gone, so ChangeBuySearch(true) is called after the message. It runs
			// for this result only.
			StreetStallManager.inst.ChangeBuySearch(true);
			break;

		case ServerApiResult.GAMEAPIRESULT_AUCTION_BUY_NG3:
			okWindowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			okWindow = okWindowObj.AddComponent<OKWindow>();
			okWindow.SetText(mana.m_TextDict[122], mana.m_TextDict[124]);
			while (okWindowObj.activeSelf)
			{
				yield return null;
			}
			Object.DestroyImmediate(okWindowObj);
			StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
			break;

		//品切れ
		case ServerApiResult.GAMEAPIRESULT_AUCTION_OUT_OF_STOCK:
			okWindowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			okWindow = okWindowObj.AddComponent<OKWindow>();
			okWindow.SetText(mana.m_TextDict[122], mana.m_TextDict[126]);
			while (okWindowObj.activeSelf)
			{
				yield return null;
			}
			Object.DestroyImmediate(okWindowObj);
			break;

		case ServerApiResult.GAMEAPIRESULT_AUCTION_PREMIUM_TICKET_NA:
			okWindowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			okWindow = okWindowObj.AddComponent<OKWindow>();
			// The message text comes from StringTable rather than m_TextDict. The back key flag is
			// left unchanged.
			okWindow.SetText(mana.m_TextDict[122], StringTable.GetStringTable(StringTable.TableData.DIALOG_MSG_ERR_6006));
			while (okWindowObj.activeSelf)
			{
				yield return null;
			}
			Object.DestroyImmediate(okWindowObj);
			break;

		default:
			// Any other result, including None, shows no message and only restores the back key.
			StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
			break;
		}
	}

	/// <summary>
	/// プレミアムチケットの所持数チェック
	/// 使用する場合はtrueを返す
	/// </summary>
	/// <param name="result"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator TicketCheck(System.Action<bool> result)
	{
		// 所持数を更新
		CommonUtilBase.CreateConnectDialog();
		// The ticket count is reloaded from the server before each check, so the decision uses a
		// fresh count.
		yield return StreetStallManager.inst.LoadPremiumTicketCount();
		CommonUtilBase.DeleteConnectDialog();

		if (StreetStallManager.inst.PremiumTicketCount > 0)
		{
			string ticketName = string.Empty;
			ItemElement ticket = null;

			// The ticket name stays empty when no item number is known or the lookup fails. The
			// prompt is still shown.
			System.Nullable<int> ticketItemNo = StreetStallManager.inst.PremiumTicketItemNo;
			if (ticketItemNo.HasValue)
			{
				ticket = GlobalResources.GLOBAL_RESOURCES.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
				if (ticket != null)
				{
					ticketName = ticket.jpName;
				}
			}

			int ticketCount = StreetStallManager.inst.PremiumTicketCount;

			bool isBuyOK = false;
			// The prompt shows the current count and the count after use. For example, 3 tickets
			// shows 3 and 2.
			YesNoExec useTicket = YesNoExec.Create(
							(bool res) => { isBuyOK = res; },
							StringTable.GetStringTable(StringTable.TableData.STALL_TICKET_USE_TITLE),
							string.Format(StringTable.GetStringTable(StringTable.TableData.STALL_TICKET_CHANGE_CHECK), ticketName, ticketCount, (ticketCount - 1)));
			while (useTicket)
			{
				yield return null;
			}

			if (isBuyOK)
			{
				result(true);
			}
			else
			{
				result(false);
			}
			yield break;
		}

		// プレ券不足時
		if (!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop && !AcShopManager.ignore_ac_shop)
		{
			// With no tickets, the user is offered the shop unless the platform setting or
			// AcShopManager.ignore_ac_shop turns it off. Either way the result is false, so this
			// purchase is not made.
			bool isGoShop = false;
			YesNoExec ticketGoshop = YesNoExec.Create(
							(bool res) => { isGoShop = res; },
							StringTable.GetStringTable(StringTable.TableData.WINDOW_TITLE_INFO),				// お知らせ
							StringTable.GetStringTable(StringTable.TableData.TICKET_NONE_ERROR_MESSAGE));		//プレ券が足りないのでお店に行きますか？
			ticketGoshop.SetButtonText(string.Format( "{0}", StringTable.GetStringTable( StringTable.TableData.PRE_TICKET_GO ) ), StringTable.GetStringTable( StringTable.TableData.PRE_TICKET_NOT_GO ) );

			while (ticketGoshop)
			{
				yield return null;
			}

			if (isGoShop)
			{
				// The item buy menu is moved out while the shop is open and brought back once the
				// shop object is destroyed. The main UI is then hidden again.
				StreetStallManager.inst.ScreenInOutItemBuyMenu(false);
				GameObject obj = AcShopManager.Create((GameConstants.WindowResult res) =>
				{
				},
				AcShopTopWindow.AcShopCategory.ITEM_GACHA_ID,
				TorrelixSetting.Instance.GetDataOnPlatform().ACShopGachaIdAuction).gameObject;

				while (obj != null)
				{
					yield return null;
				}

				StreetStallManager.inst.ScreenInOutItemBuyMenu(true);
				UIManager.MainUIVisible = false;
			}

			result(false);
		}
		else
		{
			// When the shop is turned off, only an informational OK window is shown before
			// reporting false.
			OkWindowExec okWindow = OkWindowExec.Create(
							(bool res) => { },
							StringTable.GetStringTable(StringTable.TableData.WINDOW_TITLE_INFO),
							StringTable.GetStringTable(StringTable.TableData.TICKET_NONE_ERROR_MESSAGE));
			while (okWindow)
			{
				yield return null;
			}

			result(false);
		}
	}

	private void ClickDetail()
	{
		// Chooses the description tab: its background gets SELECT_COLOR and the preview background
		// is reset. ClickOK reads that colour later.
		m_PreviewButtonBack.spriteName = DARK_SPRITE;
		m_PreviewButtonBack.color = NON_SELECT_COLOR;
		m_DetailButtonBack.spriteName = NON_SELECT_SPRITE;
		m_DetailButtonBack.color = SELECT_COLOR;
		m_SellerLabel.transform.parent.gameObject.SetActive(true);
		m_DetailRoot.SetActive(true);
		m_PrevRoot.SetActive(false);
	}

	private void ClickPreview()
	{
		// Chooses the preview tab, hides the description and seller row, and reactivates the model
		// if ClickOK had hidden it before restarting the preview.
		m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
		m_PreviewButtonBack.color = SELECT_COLOR;
		m_DetailButtonBack.spriteName = DARK_SPRITE;
		m_DetailButtonBack.color = NON_SELECT_COLOR;
		m_DetailRoot.SetActive(false);
		m_SellerLabel.transform.parent.gameObject.SetActive(false);
		m_PrevRoot.SetActive(true);
		if (m_PrevControl.PreviewModel != null)
		{
			if (!m_PrevControl.PreviewModel.gameObject.activeSelf)
			{
				m_PrevControl.PreviewModel.gameObject.SetActive(true);
			}
		}
		m_PrevControl.PreviewStart(m_ItemInfo);
	}

	private void PrevButtonOnOff(bool isVisible)
	{
		// Needs NetManager's main player avatar to exist whenever this is called.
		int
		playerSex = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;

		// Gender 0 passes for every player. Otherwise the item's gender minus one must equal the
		// player's sex_no; for example, gender 2 matches sex_no 1.
		if( isVisible && ( m_ItemInfo.gender == 0 || m_ItemInfo.gender - 1 == playerSex ) )
		{
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_PreviewButtonBack.color = Color.white;
			m_PreviewButton.GetComponent<Collider>().enabled = true;
			m_PreviewLabel.color = Color.white;
		}
		else
		{
			m_PreviewButtonBack.spriteName = DARK_SPRITE;
			m_PreviewButtonBack.color = Color.gray;
			m_PreviewButton.GetComponent<Collider>().enabled = false;
			m_PreviewLabel.color = Color.gray;
		}
	}

	public override void OnChildDrag( GameObject _component, Vector2 _delta )
	{
		string	objName	= _component.name;
		if( objName == "Prev_Background" && m_PrevControl != null ){
			Vector3	angle	= m_PrevControl.ModelAngle;
			// Dragging the preview background turns the model around its vertical axis. For
			// example, a drag of 10 to the right lowers the y angle by 10.
			angle.y			+= -_delta.x;
			m_PrevControl.ModelAngle = angle;
		}
	}

	public void ItemNone()
	{
		// Puts the window into an empty state with all three buttons greyed and their colliders
		// off. Init undoes each of these when a listing is shown again.
		m_ItemDescPanel.DescText = "";

		//購入ボタンのinvalid
		m_BuyButtonBack.color = Color.gray;
		m_BuyButton.GetComponent<Collider>().enabled = false;

		//説明ボタンのinvalid
		m_DetailButton.GetComponent<Collider>().enabled = false;

		//着せ替えボタンのinvalid
		m_PreviewButton.GetComponent<Collider>().enabled = false;

		m_DetailButtonBack.color = Color.gray;
		m_PreviewButtonBack.color = Color.gray;
		m_BuyButtonLabel.color = Color.gray;
		m_PreviewButtonBack.spriteName = DARK_SPRITE;

		m_DetailButtonBack.spriteName = NON_SELECT_SPRITE;

		m_PrevRoot.SetActive(false);

		m_SellerLabel.text = "";
		m_TotalPriceLabel.text = "";
		m_HaveMoneyLabel.text = "";

		// The cleared listing is swapped for a fresh instance, so later reads of m_DetailItemInfo
		// do not see the previous listing's data.
		m_DetailItemInfo = new AuctionDisplayInfo();

		m_DispItemBar.ItemNone();

		//装備不可能メッセージ
		m_NonEquipMsg.enabled = false;

		//キーアイコン表示用フラグOFF
		m_KeySprite.enabled = false;
	}

	public void ChangeCheckMarketMode()
	{
		// Check-market mode hides the buy button entirely. ChangeNormalMode shows it again.
		m_BuyButton.SetActive(false);
	}

	public void ChangeNormalMode()
	{
		m_BuyButton.SetActive(true);
	}


	private void OnDestroy()
	{
		// The preview is ended when the window is destroyed.
		m_PrevControl.PreviewEnd();
	}

	private void SetFocus()
	{
		// The cancel key hands focus back to the item selection window through StreetStallManager.
		m_FocusCom		= UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
		m_FocusCom.onCancelKeyAction = ( ) =>
		{
			StreetStallManager.inst.ReqFocusBuyItemSelectWindow();
		};
	}

	private List<GameObject> GetFocusObjList() {
		List<GameObject> focusObjList	= new List<GameObject> ();

		// The focus order is the description panel's objects first, then buy, preview and detail
		// buttons.
		focusObjList.AddRange( m_ItemDescPanel.GetFocusObjList() );
		focusObjList.Add( m_BuyButton );
		focusObjList.Add( m_PreviewButton );
		focusObjList.Add( m_DetailButton );

		return focusObjList;
	}
	#endregion
}
