/*
 * Shows the player's own street-stall listings as a scrolling list of bars and routes clicks on
 * them. Init works out the slot count from config constants and course lookups, then
 * GetNowAuctionList fetches the player's listings and builds one bar per slot, filling in item
 * details for slots that hold a listing. A click on a bar opens the course shop, opens selling or
 * withdraws a sold-out listing through AlreadySell, which reruns Init to rebuild the list. Any
 * other listed bar opens cancellation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallSellCheckWindow : UiPanelControl
{
	private const string FILL_SLOT_ICON = "Jewel_yellow"; //穴が空いている屑石
	private const string EMPTY_SLOT_ICON = "Jewel_space"; //穴が空いていない屑石

	private const int BAR_NUM = 3;
	/// <summary>
	/// Number of bars GetNowAuctionList creates; Init rebuilds it from 3 plus config additions on
	/// every run.
	/// </summary>
	private int m_BarNum;
	private bool m_IsGetCourseInfo;

	[SerializeField]
	private GameObject m_BackButton; // もどるボタン

	private List<StStallBuyItemBar> m_BarList; // バーリスト
	private List<AuctionDisplayInfo> m_MyAuctionItemAry; // 自分の出品情報

	[SerializeField]
	private UILabel m_TitleLabel; //タイトルのラベル

	[SerializeField]
	private UILabel m_BackButtonLabel; //もどるボタンのラベル

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel; // スクロールの制御

	private int m_AuctionDisplayInterval; //リロードする間隔（Sec)

	private UIFocusableComponent m_FocusCom;

	private readonly string WAKU_WHITE = "Common02_Frame_white_01";
	private readonly string WAKU_BLUE = "Common02_Frame_Blue_01";

	protected override void Awake()
	{
		base.Awake();

		// リロード間隔
		ConstElement reloadInterval = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_DISPLAY_INTERVAL);
		// When the constant is missing the interval stays at its default of 0; int.Parse throws if
		// the stored text is not an integer.
		if (reloadInterval != null)
		{
			m_AuctionDisplayInterval = int.Parse(reloadInterval.value[0]);
		}

		// Both lists must exist before SetFocus, which walks m_BarList.
		m_BarList = new List<StStallBuyItemBar>();
		m_MyAuctionItemAry = new List<AuctionDisplayInfo>();

		// m_BarList was just created empty, so at this point the focus list holds only the back
		// button.
		SetFocus();
	}

	// テキスト反映
	private void SetText()
	{
		var instance = StreetStallManager.inst;

		m_TitleLabel.text = instance.m_TextDict[7];
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_1747);
		// Level-limited players get a different back label, matching ClickBackButton, which then
		// closes everything instead of returning to the first screen.
		if (instance.IsLevelLimit)
		{
			m_BackButtonLabel.text = instance.m_TextDict[133];
		}
	}

	private void Start()
	{
		SetText();

		CommonApiBase.AddDeleteUIObject(gameObject);
	}

	// 初期化
	public IEnumerator Init()
	{
		// reset
		m_BarNum = 3;
		ConstElement add300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_300);
        ConstElement add500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_500);
		ConstElement add700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_700);
		ConstElement addAll = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_ALL);

		// The 300 addition applies to everyone, whatever courses they hold.
		if (add300 != null)
		{
			m_BarNum += int.Parse(add300.value[0]);
		}

		// ガチャの抽選でコースによって品数加算 リリースは「AND」条件
		var courseType = 0;
		// Each course test below is separate, so several additions can stack: with add300 = 2 and
		// a matching 500 course worth 3, the count is 3 + 2 + 3 = 8.
		yield return MyPageCourseInfo.GetEnableCourseType_1Day((int ret) => { courseType = ret; }, AccountInfo.inst.user_course_types);
		if (MyPageCourseInfo.IsCourseType_Normal500_(courseType))
		{
			if (add500 != null)
			{
				m_BarNum += int.Parse(add500.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCourseType_Normal700_(courseType))
		{
			if (add700 != null)
			{
				m_BarNum += int.Parse(add700.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCouseType_All_(courseType))
		{
			if (addAll != null)
			{
				m_BarNum += int.Parse(addAll.value[0]);
			}
		}

		// 350コースをもっている場合は加算 リリースは「AND」条件
        yield return GameSystem.inst.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo((bool obj) => { }, GameSystem.inst));
		// A 350 course adds the 300 value a second time: with add300 = 2 the count becomes 3 + 2 +
		// 2 = 7.
		if (MyPageCourseInfo.IsCourseType_Normal350_(courseType))
		{
			m_BarNum += int.Parse(add300.value[0]);
		}

		//　プレミアムチケットを持っているかによって 枠を増やす
		yield return StartCoroutine(StreetStallManager.inst.LoadPremiumTicketCount());

		//　より大きい枠数を利用する。
		yield return CommonApi.GuildStyleUseCheckStart((int _result, int _style_no, float _effect_value1, float _effect_value2) =>
		{
			//ギルドスタイルを装備しているか。
			StreetStallManager.inst.IsUsingGuildStyleMerchant = (_result == (int)ServerApiResult.GAMEAPIRESULT_OK);
			StreetStallManager.inst.UseGuildStyleEffect1 = _effect_value1;
			StreetStallManager.inst.UseGuildStyleEffect2 = _effect_value2;
		}, 2);

		if (!this.m_IsGetCourseInfo)
		{
			this.m_IsGetCourseInfo = true;
		}

		// greate UI
		yield return StartCoroutine(GetNowAuctionList());
	}

	// 自分の出品中品物一覧取得
	public IEnumerator GetNowAuctionList()
	{
		// Cleared before the request, so the list holds only this call's results.
		m_MyAuctionItemAry.Clear();

		yield return CommonApi.AuctionDisplayListByOwnStart((AuctionDisplayInfo[] obj) =>
		{
			for (int cnt = 0; cnt < obj.Length; ++cnt)
			{
				m_MyAuctionItemAry.Add(obj[cnt]);
				// The check runs after the add, so the loop keeps at most 21 listings (indexes 0
				// to 20).
				if (cnt >= 20)
				{
					break;
				}
			}
		});

		// 一覧リストの作成
		// リスト初期化
		m_BarList.Clear();
		// Old bars are destroyed and the list emptied before rebuilding, so no stale bar stays
		// reachable.
		m_ScrollBarPanel.AllBarDestroy();

		Action<StStallBuyItemBar, int> createBar = (StStallBuyItemBar bar, int idx) =>
		{
			// 名前
			bar.name = "ListTable" + idx; // 上から何番目か
			bar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_10);

			// 取引できないアイテムの場合は頭のアイコンのみ
			if (StreetStallManager.inst.IsLevelLimit)
			{
				bar.NameLabel.text = StreetStallManager.inst.m_TextDict[8];
				bar.IconSprite.spriteName = "Common00_Mystery";
				bar.IconWaku.spriteName = WAKU_WHITE; //枠を非表示

				bar.KeySprite.enabled = false;
				bar.CommonParts.Reset();
				bar.ElementIcon.enabled = false;

				bar.ParamLabel.text = string.Empty;

				bar.ItemCountLabel.text = string.Empty;
				bar.PriceLabelText = string.Empty;

				bar.IconSprite.atlas = AtlasResources.inst.item_atlas1;
                bar.IconWaku.atlas = AtlasResources.inst.item_atlas1;
            }
			else if (idx < m_MyAuctionItemAry.Count)
			{
				// The listed item's unique values are looked up by its kind: weapons and clothing
				// each fill the name, slot icons and element icon when the lookup answers, so the
				// bar text can change after creation.
				AuctionDisplayInfo listed = m_MyAuctionItemAry[idx];
				InventoryListResponsePacket.Bag listedBag = new InventoryListResponsePacket.Bag();
				listedBag.itemNo = listed.item_no;
				listedBag.itemUniqueNo = listed.item_uid;
				listedBag.uneven_reduce = listed.uneven_type;
				ItemElement listedElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(listed.item_no);
				if (listedElement != null && listedElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				{
					this.StartCoroutine(CommonUtil.GetWeaponUniqueInfoInAuction(listedBag, (long)listed.display_no, (CommonUtilBase.WeaponUniqueInfos arg1) =>
					{
						bar.NameLabel.text = arg1.name;

						bar.CommonParts.SetSlotIcon(arg1);

						// 属性アイコンの設定
						if (arg1.elementType != ElementType.None)
						{
							bar.ElementIcon.enabled = true;
							bar.ElementIcon.spriteName = arg1.ElementIconPath;
						}
						else
						{
							bar.ElementIcon.enabled = false;
						}
					
					}));
				}
				else if (listedElement != null && listedElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
				{
					this.StartCoroutine(CommonUtil.GetClothUniqueInfoInAuction(listedBag, (long)listed.display_no, (CommonUtilBase.ClothUniqueInfos arg1) =>
					{
						bar.NameLabel.text = arg1.name;

						bar.CommonParts.SetSlotIcon(arg1);

						// 属性アイコンの設定
						if (arg1.elementType != ElementType.None)
						{
							bar.ElementIcon.enabled = true;
							bar.ElementIcon.spriteName = arg1.ElementIconPath;
						}
						else
						{
							bar.ElementIcon.enabled = false;
						}

					}));
				}
				else if (listedElement != null)
				{
					// any other listing is named by its item
					bar.NameLabel.text = listedElement.jpName;
				}
			}

			// 表示バーのid　下からのカウント
			bar.BarID = idx;
		};

		// m_BarList is replaced when the bars are made, so AlreadySell reads the bar name from the
		// list built by the latest refresh.
		m_ScrollBarPanel.CreateAndSetBar<StStallBuyItemBar>(createBar, (list) =>
		{
			m_BarList = list;
		}, m_BarNum, "StStallBuyItemBar", this);
	}

	/// <summary>
	/// オブジェクトがクリックされた場合イベントをする
	/// </summary>
	/// <param name="component">クリックされたオブジェクト</param>
	public override void OnChildClick(GameObject component)
	{
		// Parts are matched by GameObject name; createBar names bars "ListTable" plus their index.
		string strPartsName = component.name;

		if (strPartsName == "button_EXIT")
		{
			this.ClickBackButton();
		}
		// a bar, named by its place from the top when made
		else if (strPartsName.StartsWith("ListTable"))
		{
			this.ClickItemBar(component);
		}
	}

	/// <summary>
	/// 戻るボタン、キーを
	/// </summary>
	public override void OnBackKey()
	{
		if (ConnectingDialogBase.IsExist) return;
		// ダイアログが表示中は戻るボタンを押させない
		ClickBackButton();
	}

	private void ClickItemBar(GameObject component)
	{
		var bar = component.GetComponent<StStallBuyItemBar>();

		var idx = bar.BarID;
		// An index past the listings means the slot is empty.
		if (idx >= this.m_MyAuctionItemAry.Count)
		{
			if (StreetStallManager.inst.IsLevelLimit) return;

			// A slot at or beyond the bar count leads to the course page, unless the shop is
			// turned off for this platform or globally.
			if (m_BarNum <= idx)
			{
				// 枠が足りない場合はコース購入画面へ
				if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop) return;
				if (AcShopManager.ignore_ac_shop) return;

				// The window is moved 5000 units along x while the course page is open and put
				// back in the callback; a successful purchase then leaves through ClickBackButton.
				Vector3 savePos = transform.position;
				transform.position = new Vector3(savePos.x + 5000f, savePos.y, savePos.z);
				CommonUtilBase.StartCoroutine(ACShopWindowManager.OpenCoursePageWithBilling((bool res) =>
				{
					transform.position = savePos;
					if (res)
					{
						ClickBackButton();
					}
				}));
				return;
			}

			// 空き枠は出品へ
			if (!GameConstants.CheckAccountTradeBlockLang(StringTable.languageType))
			{
				StreetStallManager.inst.ChangeSellTypeSelect();
			}
			else
			{
				gameObject.SetActive(false);
				OkWindowExec.Create((bool res) =>
				{
					gameObject.SetActive(true);
				}, StringTable.GetStringTable(StringTable.TableData.TABLE_5), StringTable.GetStringTable(StringTable.TableData.TABLE_7));
			}
			return;
		}
		var data = m_MyAuctionItemAry[idx];
		// A count of zero means every unit sold, so the listing is withdrawn as a sale; otherwise
		// it goes to the cancel screen.
		if (data.current_item_count == 0)
		{
			CommonUtilBase.StartCoroutine(AlreadySell(m_MyAuctionItemAry[idx], idx));
			return;
		}

		StreetStallManager.inst.ChangeSellCancel(m_MyAuctionItemAry[idx]);

		return;
	}

	/// <summary>
	/// 売切処理
	/// </summary>
	private IEnumerator AlreadySell(AuctionDisplayInfo in_AuctionItem, int idx)
	{
		var instance = StreetStallManager.inst;
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;

		// アイテム情報取得
		int playerNo = 0;

		// If no bid comes back, playerNo stays 0 and the profile is still requested with 0.
		yield return CommonApi.AuctionBidListByDisplayNo((AuctionBidInfo? buyer) =>
		{
			if(buyer.HasValue)
			{
				playerNo = buyer.Value.buyer_no;
			}
		}, in_AuctionItem.display_no);

		// キャラクター情報
		GetCharacterProfileRespons.CharacterProfileInfo charaInfo = default(GetCharacterProfileRespons.CharacterProfileInfo);
		yield return CommonApi.GetCharacterProfileStart((profile) =>
		{
			charaInfo = profile;
		}, playerNo);

		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find( in_AuctionItem.item_no );

		CommonUtilBase.CreateConnectDialog();

		// 取引終了ゴミ箱へ
		result = ServerApiResult.GAMEAPIRESULT_OK;
		// Result is reset to OK just before the call, so only the withdrawal callback decides
		// which branch follows.
		yield return CommonApi.AuctionWithdrawalStart((obj, _playerNo) => { result = obj; }, in_AuctionItem.display_no, false);

		CommonUtilBase.DeleteConnectDialog();

		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// 売却完了画面
			GameObject completeObj = CommonApiBase.CreateUi("", "");
			gameObject.SetActive(false);

			// The name comes from the bar rather than the item data, so it shows the name the
			// unique-info lookup put on that bar.
			completeObj.GetComponent<StStallSellCompleteWindow>().SetText(instance.m_TextDict[11], charaInfo.character_name, in_AuctionItem.unitprice, m_BarList[idx].NameLabel.text, in_AuctionItem.first_item_count, item.iconPath, item, 0, in_AuctionItem.premium_buyer_flg);

			// Waits a frame at a time until the completion window deactivates itself, then
			// destroys it and reruns Init so the list and slot count are rebuilt.
			while (completeObj.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.DestroyImmediate(completeObj);

			gameObject.SetActive(true);
			StartCoroutine(Init());
		}
		else
		{
			// エラー表示
			GameObject okObj = CommonApiBase.CreateUi("", "");
			OKWindow okWindow = okObj.AddComponent<OKWindow>();
			okWindow.SetText(StringTable.GetStringTable(StringTable.TableData.TABLE_1766), StringTable.GetStringTable(StringTable.TableData.TABLE_1767));

			// The loop also ends if the dialog object is destroyed, and the null check keeps
			// DestroyImmediate off a destroyed object.
			while (okObj != null && okObj.activeSelf)
			{
				yield return null;
			}
			if (okObj != null)
			{
				UnityEngine.Object.DestroyImmediate(okObj);
			}
		}
	}

	// 枠からでる
	private void ClickBackButton()
	{
		// Same split as the back label in SetText: level-limited players close the whole stall.
		if (StreetStallManager.inst.IsLevelLimit)
		{
			StreetStallManager.inst.AllClose();
		}
		else
		{
			StreetStallManager.inst.ChangeFirstSelect();
		}
	}

	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		// 階層の最上位にのみつける
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	// フォーカスオブジェリスト取得
	private List<GameObject> GetFocusObjList()
	{
		// 順番重要
		List<GameObject> objList = new List<GameObject>();
		// Bars are added in list order with the back button last; this order is the order focus
		// moves through.
		foreach(var bar in m_BarList)
		{
			objList.Add(bar.gameObject);
		}
		objList.Add(m_BackButton);

		return objList;
	}

}
