/*
 * Drives a crystal-case menu that lists items from the bag or the warehouse, shows the chosen one
 * with its description, and sends a crystallize request for it. Awake sets the label texts and
 * builds one reused ItemBarBase display. It also sets up a ScrollBarList whose click and scroll
 * callbacks go to ClickBar and UpdateScrollBar. InitInfo is the entry coroutine that fills and
 * draws the list. All bar drawing indexes into the shared itemInfo list, which CrystalCaseManager
 * fills for the current category, sort and bag/warehouse choice, so each refill is followed by a
 * bar rebuild, a redraw from barList.topIndex and a ClickBar. m_backEventSkip blocks the back key
 * while a load or request is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Button clicks arrive through OnChildClick, because Awake gives the close, OK and bag/garage
/// button parents a UiComponentControl whose panelControll is this panel.
/// </summary>
public class CrystalCaseItemSelectMenu : UiPanelControl
{
    //=====================================================================================
    //  定数
    //=====================================================================================

	// バーのプレハブのリソースパス
	private const string BarResourcePath = "ui/CrystalCase/CrystalItemBar";

    //=====================================================================================
    //  外部参照
    //=====================================================================================

	[SerializeField]
	private UILabel m_leftTitleLabel = null;
	[SerializeField]
	private UILabel m_rightTitleLabel = null;
	[SerializeField]
	private UILabel m_closeButtonLabel = null;
	[SerializeField]
	private UILabel m_okButtonLabel = null;
    [SerializeField]
    private BoxCollider m_boxcolOKButton = null;
    [SerializeField]
    private UISprite m_spriteOKButton = null;
    [SerializeField]
    private UILabel m_amountLabel = null;
	[SerializeField]
	private UILabel m_bagOrGarageButtonLabel = null;
	[SerializeField]
	private UILabel m_bagOrGarageNameLabel = null;
	[SerializeField]
	private UILabel m_categoryNameLabel = null;
	[SerializeField]
	private UILabel m_sortNameLabel = null;
    [SerializeField]
    private GameObject m_itemBarBaseCreatePoint = null;
	
	// NOTE : 選択した素材表示枠
	private ItemBarBase m_itemBarBaseObject = null;

	// 説明テキストボード
	[SerializeField]
	private ItemDescPanel m_itemDescPanel = null;

	// 部位選択ボード
	[SerializeField]
	private PullDownListButton m_PullDownListButton = null;
	/// <summary>
	/// Category passed to CreateBagCostItemFilterList; Awake starts it at All and
	/// ChangeViewCategory changes it.
	/// </summary>
	private CrystalCaseManager.PullDownCategory m_NowCategory;
	// 並び順選択ボード
	[SerializeField]
	private PullDownListButton m_PullDownSortListButton = null;
	/// <summary>
	/// Sort order passed to the same filter call; Awake starts it at OLDER, and ChangeViewSort sets
	/// it to NONE when the picked text matches no SortNameDic entry.
	/// </summary>
	private CrystalCaseManager.PullDownSort m_NowSort;

	[SerializeField]
	private ScrollBarPanelInfo scrollBarPanel = null;

	//====================================================================================
	//  private プロパティ
	//====================================================================================

	// 素材一覧のリスト
	private ScrollBarList<CrystalItemBar> barList;
	// 素材エラーのバー
	private CrystalItemBar notExistItemBar;

	//現在の表示情報
	private List<CrystalCaseManager.CostItemInfo> itemInfo;
	// バックキー
	private bool m_backEventSkip = false;

	// 素材ボタンで選択中の素材のデータ
	private CrystalCaseManager.CrystalCaseItemInfo m_selectItemInfo = null;

	// 選択中のバーのインデックス
	private float m_selectIndex = 0;

	/// <summary>
	/// Position of the selected bar in barList, found by FindIndex in ClickBar; InitInfo clamps it
	/// to listCount - 1 before reselecting, so 5 with only 3 bars becomes 2.
	/// </summary>
	private int m_selectBarIndex = 0;

	// 現在のView開始位置
	private int currentViewIndex = 0;

	// バッグか倉庫→ TRUE ならバッグ
	private bool isBag = true;

	// 選択中の武器のユニーク番号
	private long m_selectUniqueNo = -1;

	// 生成位置のTransform保持用
	private Vector3 basePosition;

	// Buttonの選択管理コンポーネント
	private UIFocusableComponent m_focusCom;

	//=====================================================================================
	//  外部参照
	//=====================================================================================

	public static CrystalCaseItemSelectMenu Create()
	{
		// NPCUI を生成
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CrystalCase/CrystalCaseItemSelectMenu").GetComponent<CrystalCaseItemSelectMenu>();
	}

	//=====================================================================================
	//  内部メソッド
	//=====================================================================================
	//---------------------------------------------------------------------------------
	//  initialize / terminate / update
	//---------------------------------------------------------------------------------

    // 初期化
	protected override void Awake()
	{
        base.Awake();
		
		//タイトル
		m_leftTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.CRYSTAL_SELECTCRYSTALITEM);
		m_rightTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.CRYSTALCASEITEMSELECTMENU_TITLE_UI);
		
		//ボタンのテキスト
		m_closeButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.MENU_GENERAL_CLOSE);
		// The OK button shares its string entry with the right title, and OnClickTask recognises
		// the OK button by comparing its GameObject name with that same entry.
		m_okButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.CRYSTALCASEITEMSELECTMENU_TITLE_UI);
		
		//バッグか倉庫
		m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYTALLIZE_2RDMENU_TEXT12);

		//カテゴリー変更用の情報
		m_categoryNameLabel.text = StringTable.GetStringTable(StringTable.TableData.AC_DLCSHOP_PART);
		//現在のカテゴリ情報
		m_NowCategory = CrystalCaseManager.PullDownCategory.All;

		//バッグか倉庫用の情報
		m_bagOrGarageNameLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYTALLIZE_2RDMENU_TEXT13);

		//並び順変更用の情報
		m_sortNameLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYTALLIZE_2RDMENU_TEXT14);
		//現在の並び順情報
		m_NowSort = CrystalCaseManager.PullDownSort.OLDER;

		//毎回再生成が大変なため、一つを再利用する
		m_itemBarBaseObject = ItemBarBase.Create();
        //親をUICreatePointのTransformに
        m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
		
		//スケール初期化
		m_itemBarBaseObject.transform.localScale = new Vector3(1f, 1f, 1f);
		
		//ポジションもUICreatePointのポジションに近づける
		m_itemBarBaseObject.transform.localPosition = Vector3.zero;

        // The scroll list object is created once here; later loads only rebuild its bars through
        // CreateAndSetBar or replace them with CreateNoneItemBar.
        barList = new ScrollBarList<CrystalItemBar>();
        barList.Initialize(scrollBarPanel);
        //クリック時のアクションを登録しておく
        barList.BarClickFunc = ClickBar;

		//スクロールバーアクション登録
		scrollBarPanel.BarScrollFunc = UpdateScrollBar;

		//ウィンドウの閉じるボタン用のもの
		m_closeButtonLabel.gameObject.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// OnClickTask tells these buttons apart by GameObject name, so each parent's name has to
		// equal the string table entry checked there.
		m_okButtonLabel.gameObject.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_bagOrGarageButtonLabel.gameObject.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		//ここにあるのはおかしいけど、とりあえず
		basePosition = transform.position;
	}

	/// <summary>
	/// Fills both pulldowns only when IsUseNewFilterSort is set; otherwise they stay uninitialised,
	/// and GetFocusObjList also leaves the category pulldown out.
	/// </summary>
	private void Start()
	{
        //フィルターを使う前提があれば
        if (CrystalCaseManager.inst.IsUseNewFilterSort == true)
        {
            //ここでフィルター全セット
            var catNameList = new List<string>();
            // The category list follows the dictionary's value order; ChangeViewCategory maps a
            // picked text back to its key by comparing these values.
            foreach (var catName in CrystalCaseManager.inst.CatNameDic.Values)
            {
                catNameList.Add(catName);
            }

            //セット情報
            m_PullDownListButton.Init(catNameList, ChangeViewCategory);

            //セット情報
            var sortList = new List<string>();
            // Same for sort names; ChangeViewSort finds the key again by matching the text.
            foreach (var sortName in CrystalCaseManager.inst.SortNameDic.Values)
            {
                sortList.Add(sortName);
            }

            //セット情報
            m_PullDownSortListButton.Init(sortList, ChangeViewSort);

			//基本はALL
			m_PullDownListButton.SelectBar( StringTable.GetStringTable( StringTable.TableData.CRYTALLIZE_2RDMENU_TEXT1 ) );

			//同じバーを見れるように
			m_PullDownListButton.PermitSameSelect = true;
		}
	}
	
	//---------------------------------------------------------------------------------
	//  event
	//---------------------------------------------------------------------------------

	/// <summary>
	/// アイテム情報更新
	/// </summary>
	public IEnumerator InitInfo(bool isReInit)
	{
		//再初期化でない場合は選択状態を初期化
		if (isReInit == false)
		{
			// A fresh open resets the scroll position, the selected bar and the source to the bag;
			// a re-init keeps them so the list reopens where it was.
			m_selectIndex = 0;

			//選択バーのインデックスを初期化
			m_selectBarIndex = 0;
			isBag = true;

			//バッグと倉庫切り替え用の文言
			m_bagOrGarageButtonLabel.text =
				StringTable.GetStringTable(StringTable.TableData.CRYTALLIZE_2RDMENU_TEXT12);
		}

		// Full when the crystal item count reaches capacity. With 50 of 50, "over50/50" is
		// appended to the label, the OK button is greyed and the scroll redraws disable every bar.
		bool overGauge = CrystalCaseManager.inst.CrystalItemList.Length >= CrystalCaseManager.inst.CrystalItemListCapacity;

		//所持数と将来上限
		string header = overGauge ? "over" : string.Empty;
		m_amountLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYSTALLIZE_2RDMENU_TEXT7);
		m_amountLabel.text = m_amountLabel.text + string.Format(
			"{0}{1}/{2}",
			header,
			CrystalCaseManager.inst.CrystalItemList.Length,
			CrystalCaseManager.inst.CrystalItemListCapacity);

		//アイテムリストとインフォの更新
		yield return ItemInfoUpdate();

		//アイテムがない場合は
		if (itemInfo.Count <= 0)
		{
			// An empty result replaces all bars with the single no-item bar, which also disables
			// the OK button.
			CreateNoneItemBar();
		}
		else
		{
			// One bar per itemInfo entry; the per-bar callback is empty because the bar content is
			// filled later by UpdateScrollBarSync.
			barList.CreateAndSetBar((_bar, _index) =>
			{
			}, itemInfo.Count, "ItemBarBase");

			//決定ボタンの状態
			enableDecideButton(!overGauge);
		}

		// クリック中無効
		m_backEventSkip = true;

		//ロード中
		barList.RepositionBarCount(Mathf.Max(m_selectIndex,0));

		// Refetches itemInfo and requests weapon or cloth details for the visible range before the
		// bars are drawn.
		yield return LoadUniqueInfo();

		//表示情報のみ更新
		yield return UpdateScrollBarSync(barList.topIndex);

		//選択中のバーのインデックスが範囲外の場合
		if (m_selectBarIndex >= barList.listCount)
		{
			//最後のバーに
			m_selectBarIndex = barList.listCount - 1;
		}

		//選択UI
		ClickBar(barList.list[m_selectBarIndex].gameObject);
		
		// Re-enables the back key once the previous selection has been restored.
		m_backEventSkip = false;

        //位置を補正する
        UIExtension.SetLocalPosY(transform, basePosition.y);
	}

	/// <summary>
	/// アイテム情報更新
	/// </summary>
	/// <returns></returns>
	private IEnumerator ItemInfoUpdate()
	{
        //フィルターによって処理を変える
        yield return CrystalCaseManager.inst.CreateBagCostItemFilterList((info) =>
        {
            // itemInfo is replaced by the list the manager returns for the current category, sort
            // and isBag; every bar index below points into this field.
            itemInfo = info;
        }, m_NowCategory, m_NowSort, isBag);
	}

	/// <summary>
	/// Rebuild used after a filter, sort or bag/warehouse change. Unlike InitInfo, it redraws with
	/// UpdateScrollBar before LoadUniqueInfo and always selects the first bar.
	/// </summary>
	private IEnumerator ReLoadItemList()
	{
		//新しいヤツを再生成
		yield return ItemInfoUpdate();

		if (itemInfo.Count > 0)
		{
			barList.CreateAndSetBar((_bar, _index) =>
			{
			}, itemInfo.Count, "ItemBarBase");

			//アイテムの有無チェック
			bool overGauge = CrystalCaseManager.inst.CrystalItemList.Length >= CrystalCaseManager.inst.CrystalItemListCapacity;

			//決定ボタンの状態
			enableDecideButton(!overGauge);
		}
		else
		{
			CreateNoneItemBar();
		}

		//表示情報のみ更新
		UpdateScrollBar(barList.topIndex);
		
		// @uniqueの更新
		yield return LoadUniqueInfo();

		// While notExistItemBar is set, ClickBar takes its empty branch whatever bar is passed.
		ClickBar(barList.list[0].gameObject);
	}
	
	/// <summary>
	/// アイテム一覧の更新
	/// </summary>
	private IEnumerator LoadUniqueInfo()
    {
		//通信中
		CommonUtilBase.CreateConnectDialog();

		// クリック中無効
		m_backEventSkip = true;

		//一旦クリアする
		if (itemInfo != null)
		{
			// Shows the connect dialog and blocks the back key, empties the current list and
			// fetches it again, then asks for unique info of the entries in view.
			itemInfo.Clear();
		}

		yield return ItemInfoUpdate();

        //CreateTimeとか他の情報を所持していないので、ここからUniqueInfoを取得していく
        //現在の表示分
        int index = barList.topIndex;
        // Walks from barList.topIndex while index is below ViewMax, stopping early at the end of
        // itemInfo; with topIndex 0 and ViewMax 8, entries 0 to 7 are checked.
        while (index < barList.ViewMax)
        {
            //インデックス外なら終了
            if (itemInfo.Count <= index)
                break;

            // Null entries are empty slots and are passed over.
            if (itemInfo[index] != null)
            {
                var bag = itemInfo[index].Bag.Value;

                //ユニーク情報がまだ無ければ取得
                if (bag.itemNo != 0 && itemInfo[index].WeaponInfo == null && itemInfo[index].ClothInfo == null)
                {
                    // Requested only when the entry has a nonzero item number and neither
                    // WeaponInfo nor ClothInfo is known yet; a false enable leaves the entry
                    // untouched.
                    CrystalCaseManager.inst.GetItemUniqueInfoNotServer( (enable,wepPacket,clothPacket) =>
					{
						if (enable == false)
						{
							return;
						}
						
						itemInfo[index].WeaponInfo = wepPacket;
						itemInfo[index].ClothInfo  = clothPacket;
					}, bag, null);
                }
            }

            ++index;
        }

		m_backEventSkip = false;

		//通信完了
		CommonUtilBase.DeleteConnectDialog();

		//Focus初期化
		SetFocus();
		// Focus is rebuilt after each load because GetFocusObjList includes the current bars;
		// UpdateFocus then links bar navigation to the OK button.
		UpdateFocus();
    }
	
	/// <summary>
	/// エラーの通知バーを生成
	/// </summary>
	private void CreateNoneItemBar()
	{
		//まだ生成していなければ
		if (notExistItemBar == null)
		{
			//既存のバーを破棄
			barList.AllBarDestroy();

			//アイテムなしの場合の特別なバーを生成
			notExistItemBar = barList.CreateAddBar(BarResourcePath);
			// Built only while notExistItemBar is null. Once it is set, both scroll redraws return
			// at once and ClickBar shows the empty state.
			notExistItemBar.NoItemModeAndSetText(StringTable.GetStringTable(StringTable.TableData.CRYTALLIZE_2RDMENU_TEXT6));
			// Scroll is reset so the single bar sits at the top.
			barList.ScrollReset();
		}

		//決定ボタンの状態
		enableDecideButton(false);
	}
	
	/// <summary>
	/// スクロールバー更新時のメソッド
	/// </summary>
	/// <param name="startIndex"></param>
	private void UpdateScrollBar(int startIndex)
	{
        //アイテムがない場合はスキップ
        if (notExistItemBar != null)
            return;

		//現在のView開始位置を記憶
		currentViewIndex = startIndex;

		//現在の武器の表示数
		bool overGauge = CrystalCaseManager.inst.CrystalItemList.Length >= CrystalCaseManager.inst.CrystalItemListCapacity;
				
		// Pairs bars in order with itemInfo from startIndex until bars or entries run out: with
		// startIndex 12 and 8 bars, entries 12 to 19 are drawn.
		foreach (CrystalItemBar bar in barList.list)
		{
            //インデックス外なら生成しない
            if (itemInfo.Count <= startIndex)
                break;

			//者数ならスキップ
            if (itemInfo[startIndex] == null)
            {
                // A null entry marks the bar unselectable with the empty-slot text and still uses
                // up one bar.
                bar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.COMMON_EQUIPMENT_EMPTY));

                ++startIndex;
                continue;
            }

			var bag = itemInfo[startIndex].Bag.Value;
			// An entry with item number 0 advances the index but leaves this bar as it was.
			if (bag.itemNo == 0)
			{
				startIndex++;
				continue;
			}
				
            bar.SetItem(bag);

			//ユニーク情報が無ければ取得する
			if (itemInfo[startIndex].WeaponInfo == null && itemInfo[startIndex].ClothInfo == null)
			{
				// Copies of the index and the bar let the callback write to the entry it asked
				// for, even though startIndex keeps advancing.
				int index = startIndex;
				CrystalItemBar tempBar = bar;
				CrystalCaseManager.inst.GetItemUniqueInfoNotServer( (enable,wepPacket,clothPacket) =>
				{
					if (enable == false)
					{
						return;
					}

					itemInfo[index].WeaponInfo = wepPacket;
					itemInfo[index].ClothInfo  = clothPacket;

					//表示範囲内のバーのみ反映
					if (currentViewIndex <= index && index < currentViewIndex + barList.ViewMax)
					{
						// Applied only inside the current view window, currentViewIndex to
						// currentViewIndex + ViewMax - 1. With 10 and 8, index 17 is shown and 18
						// is not, since the view may have scrolled before the result came back.
						SetUniqueInfo( tempBar, index );
					}
				}, itemInfo[index].Bag.Value, null);
			}
			
			//情報を上から登録していく
			bar.CostItemInfo = itemInfo[startIndex];
			
			//ユニークNoの情報書き換え
			SetUniqueInfo( bar, startIndex );
				
			//ゲージが満タン気味な場合は
			if (overGauge)
			{
					//入らない際も名前も出さない
					bar.DisableSelect(string.Empty);
			}
				
			startIndex++;
        }
    }
	
	/// <summary>
	/// スクロールバーの非同期処理
	/// </summary>
	/// <param name="startIndex"></param>
	/// <returns></returns>
	private IEnumerator UpdateScrollBarSync(int startIndex)
	{
        //アイテムがない場合はスキップ
        if (notExistItemBar != null)
            yield break;

		//現在の武器の表示数
		bool overGauge = CrystalCaseManager.inst.CrystalItemList.Length >= CrystalCaseManager.inst.CrystalItemListCapacity;

		//通信中
		CommonUtilBase.CreateConnectDialog();
				
		// Same drawing pass as UpdateScrollBar wrapped in the connect dialog. It does not store
		// currentViewIndex, and its callback writes to the bar without checking the view window.
		foreach (CrystalItemBar bar in barList.list)
		{
            //インデックス外なら生成しない
            if (itemInfo.Count <= startIndex)
                break;

			//者数ならスキップ
            if (itemInfo[startIndex] == null)
            {
                bar.DisableSelect(StringTable.GetStringTable(StringTable.TableData.COMMON_EQUIPMENT_EMPTY));

                ++startIndex;
                continue;
            }

			var bag = itemInfo[startIndex].Bag.Value;
			if (bag.itemNo == 0)
			{
				startIndex++;
				continue;
			}

            bar.SetItem(bag);

			//ユニーク情報が無ければ取得する
			if (itemInfo[startIndex].WeaponInfo == null && itemInfo[startIndex].ClothInfo == null)
			{
				int index = startIndex;
				CrystalItemBar tempBar = bar;
				CrystalCaseManager.inst.GetItemUniqueInfoNotServer( (enable,wepPacket,clothPacket) =>
				{
					if (enable == false)
					{
						return;
					}

					itemInfo[index].WeaponInfo = wepPacket;
					itemInfo[index].ClothInfo  = clothPacket;
					SetUniqueInfo( tempBar, index );
				}, itemInfo[index].Bag.Value, null);
			}
			
			//情報を上から登録していく
			bar.CostItemInfo = itemInfo[startIndex];
			
			//ユニークNoの情報書き換え
			SetUniqueInfo( bar, startIndex );
				
			//ゲージが満タン気味な場合は
			if (overGauge)
			{
					//入らない際も名前も出さない
					bar.DisableSelect(string.Empty);
			}
				
			startIndex++;
        }

		//通信完了
		CommonUtilBase.DeleteConnectDialog();
    }
	
	/// <summary>
	/// 生成ユニット情報セット用部分
	/// </summary>
	private void SetUniqueInfo( CrystalItemBar bar, int infoIndex )
	{
			//武器情報
            if (itemInfo[infoIndex].WeaponInfo != null)
            {
				//ユニーク情報
                bar.SetWeaponUniqueInfo(itemInfo[infoIndex].Bag.Value, itemInfo[infoIndex].WeaponInfo);

				//色の変更
				if (itemInfo[infoIndex].WeaponInfo.inUniqueNo == m_selectUniqueNo)
				{
					// Weapon info is checked before cloth info. The bar is highlighted when its
					// unique number equals m_selectUniqueNo, so redrawn bars keep the selection
					// colour after scrolling; entries with neither kind of info keep their colour.
					bar.ChangeSelectColor();
				}
				else
				{
					bar.ChangeNormalColor();
				}
            }
 			//非武器情報
			else if (itemInfo[infoIndex].ClothInfo != null)
            {
				//ユニーク情報
                bar.SetClothUniqueInfo(itemInfo[infoIndex].Bag.Value, itemInfo[infoIndex].ClothInfo);
				
				//色の変更
				if (itemInfo[infoIndex].ClothInfo.inUniqueNo == m_selectUniqueNo)
				{
					bar.ChangeSelectColor();
				}
				else
				{
					bar.ChangeNormalColor();
				}
            }
	}

	//タッチイベント管理関数
	public override void OnChildClick( GameObject component )
	{
		// Each click runs OnClickTask as a coroutine, which matches the clicked object's name
		// against the close, bag/garage and OK string entries.
		StartCoroutine( OnClickTask( component ) );
	}
	
	//タッチイベント個別処理
	private IEnumerator OnClickTask( GameObject component )
	{
		//文字列変換
		string name = component.name;

		//終了
		if (name == StringTable.GetStringTable(StringTable.TableData.MENU_GENERAL_CLOSE))
		{
			WindowClose();
		}
		//切り替え
		else if(name == StringTable.GetStringTable(StringTable.TableData.CRYTALLIZE_2RDMENU_TEXT12))
		{
			// Toggles the source, updates the button text and copies the manager's bag or
			// warehouse list into itemInfo; ReLoadItemList then replaces that copy through
			// ItemInfoUpdate using the new isBag.
			StartCoroutine(SwitchBagOrGrage());
		}
        else if (name == StringTable.GetStringTable(StringTable.TableData.CRYSTALCASEITEMSELECTMENU_TITLE_UI))
        {
            //OKボタンのタッチの場合の処理
            StartCoroutine(ClickOK());
        }

		yield break;
	}
	
    //素材部分クリック時
    private void ClickBar(GameObject selectBar)
    {
        //アイテムがない場合
        if (notExistItemBar != null || selectBar == null )
        {
            // Empty branch for the no-item state or a null object: it clears the description and
            // the display bar and resets both selection indices to 0.
            m_itemDescPanel.DescText = string.Empty;
            m_itemBarBaseObject.NoItemMode();
            m_itemBarBaseObject.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_EQUIPMENT_NONE);
            m_selectItemInfo = null;
            m_selectIndex = 0;
            m_selectBarIndex = 0;
            return;
        }

        //ユニーク情報保持用
        CrystalCaseManager.CrystalCaseItemInfo selectItemInfo = null;

        //クリック時の要素
        CrystalItemBar bar = selectBar.GetComponent<CrystalItemBar>();
        if (bar != null)
        {
            // A bar without a CrystalItemBar component leaves selectItemInfo null, and the method
            // then returns without changing focus or selection.
            selectItemInfo = bar.CostItemInfo.CrystalCaseItemInfo;
        }

        //focus
        if (selectItemInfo != null)
        {
            m_focusCom.selectedObject = selectBar;
        }

        if (selectItemInfo == null)
        {
            return;
        }

        // 素材表示部分に選択した物を表示する
        // ノーマル
        m_itemBarBaseObject.NormalMode();
        m_itemBarBaseObject.SetItem(selectItemInfo.Bag.Value);

        //武器情報
        if (selectItemInfo.WeaponInfo != null)
        {
            m_itemBarBaseObject.SetWeaponUniqueInfo(selectItemInfo.Bag.Value, selectItemInfo.WeaponInfo);
            // m_selectUniqueNo drives the highlight in SetUniqueInfo and UpdateSelectColor; if the
            // item has neither info, the previous number is kept.
            m_selectUniqueNo = selectItemInfo.WeaponInfo.inUniqueNo;
        }
        //非武器情報
        else if (selectItemInfo.ClothInfo != null)
        {
            m_itemBarBaseObject.SetClothUniqueInfo(selectItemInfo.Bag.Value, selectItemInfo.ClothInfo);
            m_selectUniqueNo = selectItemInfo.ClothInfo.inUniqueNo;
        }

        var tempItem = selectItemInfo;

        var itemInfo = CrystalCaseManager.inst.ChrStatPacket;
        var itemStat = CrystalCaseManager.inst.ItemStatusListPacket;

        // The local itemInfo above shadows the field only within this method. The description is
        // built from the full item and the manager's character and item status packets.
        ItemDescription.ItemDescInfo info = ItemDescription.CreateDescription(tempItem.ToFullItem(), itemInfo, itemStat, true);
        m_itemDescPanel.DescText = info.desc + StringTable.GetStringTable(StringTable.TableData.COMMON_AC_ITEM_OVERFLOW);

        m_selectItemInfo = selectItemInfo;
        // Both indices are kept so a re-init can restore the view. m_selectIndex is the scroll
        // value divided by the bar size (for example 300 / 100 = 3) and is later passed to
        // RepositionBarCount.
        m_selectBarIndex = barList.FindIndex(bar);

        //視線移動
        m_selectIndex = scrollBarPanel.ScrollBar.scrollValue / barList.barSizeOnScroll;

		//選択状態の変更
		UpdateSelectColor( barList.topIndex );
    }

	/// <summary>
	/// 選択状態の色変更
	/// </summary>
	private void UpdateSelectColor( int startIndex )
	{
		// Recolours bars against entries from startIndex in the same pairing as UpdateScrollBar;
		// null entries are skipped.
		foreach (CrystalItemBar bar in barList.list)
		{
			//インデックス外なら終了
			if (itemInfo.Count <= startIndex)
				break;

			//空ならスキップ
			if (itemInfo[startIndex] == null)
			{
				++startIndex;
				continue;
			}

			//武器情報
			if (itemInfo[startIndex].WeaponInfo != null)
			{
				//色の変更
				if (itemInfo[startIndex].WeaponInfo.inUniqueNo == m_selectUniqueNo)
				{
					bar.ChangeSelectColor();
				}
				else
				{
					bar.ChangeNormalColor();
				}
			}
			//非武器情報
			else
			if (itemInfo[startIndex].ClothInfo != null)
			{
				//色の変更
				if (itemInfo[startIndex].ClothInfo.inUniqueNo == m_selectUniqueNo)
				{
					bar.ChangeSelectColor();
				}
				else
				{
					bar.ChangeNormalColor();
				}
			}

			++startIndex;
		}
	}

    /// <summary>
    /// 「OK」ボタンを選択したとき
    /// </summary>
    private IEnumerator ClickOK()
    {
        // Starts as a failure, so a request whose callback never sets the result ends in the
        // generic error message.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;

        // With nothing selected, a default Bag is sent, carrying that type's default itemUniqueNo.
        InventoryListResponsePacket.Bag selectItem = default(InventoryListResponsePacket.Bag);
        if (m_selectItemInfo != null)
        {
            selectItem = m_selectItemInfo.Bag.Value;
        }

		//戻る前
		m_backEventSkip = true;
		
		//クリスタライズ処理に入ります
		CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
		
		//通信中
		CommonUtilBase.CreateConnectDialog();

        // クリスタライズ開始リクエスト
        yield return CommonApi.CrystalCaseCrystallizeStart(
                         (arg1) =>
                         {
                             result = arg1;
                         },
			                selectItem.itemUniqueNo,
			                1,//全部クリスタル化する
			                isBag ? InventoryType.BAG : InventoryType.GARAGE,
			                0);

		//通信完了
		CommonUtilBase.DeleteConnectDialog();
		
        // The OK title is reused for every result dialog; only the message changes with the result
        // code.
        string okTitle = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASEITEMSELECTMENU_TITLE_UI);
        string okMessage = StringTable.GetStringTable(StringTable.TableData.CRYSTALCASEITEMSELECTMENU_SUCCESS_UI);

		//正常完了
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
			// Children are re-enabled before the whole object is deactivated, so the panel comes
			// back intact when shown again.
			UGUI.InformTextWindow.ShowText(okMessage, true);

			//select再開
			CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);

			//画面を隠しておく
			gameObject.SetActive(false);
			// Moved to local y 1000 while hidden; InitInfo later puts it back at basePosition.y,
			// and the back key stays blocked until that reload ends.
			UIExtension.SetLocalPosY(transform, 1000f);

			// Reports the consumed stack to quest progress as a negative item count.
			SceneManager.questProgressManager.SetTargetItemInfo(m_selectItemInfo.Bag.Value.itemNo, -m_selectItemInfo.Bag.Value.itemCount);

			//汎用アイテムの残数を取得
			CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());

			// Hands control to the manager's ReInitNpcCrystallizeItemSelect state.
			CrystalCaseManager.inst.ChangeState(CrystalCaseManager.State.ReInitNpcCrystallizeItemSelect);

			yield break;
        }
        //ギャラリー容量オーバー
        else if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
        {
          //ギャラリー容量がいっぱいです
			okMessage = StringTable.GetStringTable(StringTable.TableData.CRYSTAL_FULLCAPACITY);
        }
        //素材不足
        else if (result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT)
        {
          //素材が不足しています
			okMessage = StringTable.GetStringTable(StringTable.TableData.CRYTALLIZE_4RDMENU_TEXT11);
        }
        //それ以外
        else
        {
            //不明なエラー
			okMessage = StringTable.SystemUI1;
        }
		
		//通常のウィンドウ
		OkWindowExec.Create((_ret)=>
        {
			//バックキーで消せるように戻す
			m_backEventSkip = false;

			//select再開
			CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
		}, okTitle, okMessage);
	}

	/// <summary>
	/// 決定ボタンの状態変更
	/// </summary>
	private void enableDecideButton( bool _enable )
	{
		//使用できる場合は
		if (_enable)
		{
			//テキストカラー
			m_okButtonLabel.color = Color.white;

			//ボタンも
			m_spriteOKButton.color = Color.white;
		}
		//利用不可
		else
		{
			// Together with the collider switched off below, a disabled OK button is both greyed
			// and unclickable.
			m_okButtonLabel.color = Color.gray;
			//ボタンも
			m_spriteOKButton.color = Color.gray;
		}

        m_boxcolOKButton.enabled = _enable;
    }
	
	/// <summary>
	/// バッグと倉庫のアイテム情報更新
	/// </summary>
	private IEnumerator SwitchBagOrGrage()
	{
		//こいつの切り替え
		isBag = !isBag;
		
		//バッグか倉庫のテキスト切り替え
		if (isBag)
		{
			//バッグに切り替わってます的な
			m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYTALLIZE_2RDMENU_TEXT12);
		}
		else
		{
			//倉庫に切り替わってます的な
			m_bagOrGarageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CRYTALLIZE_2RDMENU_TEXT12_2);
		}

		//一覧の元データ切り替え
		itemInfo = new List<CrystalCaseManager.CostItemInfo>(isBag ? CrystalCaseManager.inst.BagCostItemList : CrystalCaseManager.inst.WareHouseCostItemList);

		//情報の再取得
		yield return ReLoadItemList();
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	private void WindowClose()
	{
		// Closing is done through a manager state change; OnBackKey reaches this only while
		// m_backEventSkip is false.
		CrystalCaseManager.inst.ChangeState( CrystalCaseManager.State.NpcMain );

	}

	/// <summary>
	/// 戻るキー押下時の動作
	/// </summary>
	public override void OnBackKey()
	{
		// 戻るキー無効時
		if (m_backEventSkip == true)
			return;
		
		//ウィンドウを閉じる
		WindowClose();
	}

    /// <summary>
    /// 【Focus制御用】
    /// フォーカス対象となるオブジェクトのリストを返します。
    /// (フォーカスの移動順は、リストの順序に従います。)
    /// </summary>
    /// <returns></returns>
    public UnityEngine.GameObject[] GetFocusObjList()
    {
        // Focus order: bag/garage button, category pulldown (only with the new filter), bars,
        // close, description panel, OK. The sort pulldown is not included.
        List<GameObject> returnValue = new List<GameObject>();

        returnValue.Add(m_bagOrGarageButtonLabel.transform.parent.gameObject);

        if(CrystalCaseManager.inst.IsUseNewFilterSort == true){
			returnValue.AddRange( m_PullDownListButton.GetFocusObjList() );
        }

		//素材一覧
		returnValue.AddRange( barList.GetFocusList() );

		returnValue.Add(m_closeButtonLabel.transform.parent.gameObject);

		returnValue.AddRange( m_itemDescPanel.GetFocusObjList() );

		returnValue.Add(m_okButtonLabel.transform.parent.gameObject);

        return returnValue.ToArray();
    }

	//Focus初期化
	private void SetFocus()
	{
		//まず一番上のボタンを選択したものにする
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.BUTTON, gameObject );

		//KeyDown時の動作
		m_focusCom.onSubmitKeyAction = (obj)=>
		{
			// Pressing submit on an item bar moves focus to the OK button.
			if (obj != null)
			{
				//アイテムバーか否か
				if (obj.GetComponent<ItemBarBase>() != null)
				{
					//共通して非表示にしておく
					m_focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
				}
			}
		};

		//バーのフォーカス移動を登録
		barList.SetFocusMoveAction(m_focusCom);
	}

	/// <summary>
	/// 選択中バーの調整
	/// </summary>
	private void UpdateFocus()
	{
		//フォーカスを更新
		m_focusCom.ResetItemLinkElem();
		
		//要素移動
		barList.SetFocusLink(m_focusCom, m_okButtonLabel.transform.parent.gameObject, m_okButtonLabel.transform.parent.gameObject );
	}

	/// <summary>
	/// プルダウン用のイベント
	/// </summary>
	/// <param name="str"></param>
	private void ChangeViewCategory(string str)
	{
		//列挙された配列を元にカテゴリ情報を決める
		var category = CrystalCaseManager.PullDownCategory.All;
		// Linear search of CatNameDic by display text; an unmatched text leaves the category at
		// All.
		foreach (var categoryInfo in CrystalCaseManager.inst.CatNameDic.GetEnumerable())
		{
			if (categoryInfo.Value == str)
			{
				category = categoryInfo.Key;
				break;
			}
		}

		//現在のカテゴリを記憶して、その上でカテゴリ一覧を更新する
		m_NowCategory = category;

		//カテゴリは取得用
		bool visiblyCategory = m_NowCategory == CrystalCaseManager.PullDownCategory.All;

		//しない場合は
		m_PullDownSortListButton.gameObject.SetActive( visiblyCategory );
		// The sort pulldown and its label are shown only for the All category.
		m_sortNameLabel.gameObject.SetActive( visiblyCategory );

		//リロード
		StartCoroutine(ReLoadItemList());
	}

	/// <summary>
	/// 並び順プルダウン用のイベント
	/// </summary>
	/// <param name="str"></param>
	private void ChangeViewSort(string str)
	{
		//列挙された配列を元に並び順情報を決める
		var sort = CrystalCaseManager.PullDownSort.NONE;
		// An unmatched text gives NONE rather than keeping the previous sort.
		foreach (var sortInfo in CrystalCaseManager.inst.SortNameDic.GetEnumerable())
		{
			if (sortInfo.Value == str)
			{
				sort = sortInfo.Key;
				break;
			}
		}

		//現在の並び順の記憶と一覧更新
		m_NowSort = sort;

		//リロード
		StartCoroutine(ReLoadItemList());
	}
}
