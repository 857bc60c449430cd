/*
 * Shows a paged list of ten bars for evolution dungeons in one of two modes: rooms that are
 * recruiting, or dungeons the player can try. Init first fetches the server time, then the
 * recruiting rooms, then the bag items and the try list, and then opens recruit mode. The page
 * control and the scroll panel call back into UpdateBar and ClickBar. m_DispBarKind decides which
 * of the manager's lists both of those read. Each frame, Update copies the count and recovery text
 * from the manager and refreshes the DP repair button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionDungeonMainMenu : UiPanelControl
{
	// バーのMAX表示数
	private const int BAR_MAX = 10;

    /// <summary>選ばれたやつ</summary>
    private static readonly Color32 SELECT_COLOR = new Color32(0x54, 0xFF, 0x00, 0x80);
    /// <summary>選ばれていないやつ</summary>
    private static readonly Color32 NON_SELECT_COLOR = new Color32(0xFF, 0xFF, 0xFF, 0xFF);

	[SerializeField] private BarPageControl m_BarPageCtrl = null;

	[SerializeField]
	private UILabel m_TryCountLabel; // 挑戦回数
	[SerializeField]
	private UILabel m_TryRepairLabel; // 挑戦回数の時間回復

	[SerializeField] private UISprite m_TrySprite;
	[SerializeField] private UISprite m_RecruitSprite;

	[SerializeField] private BoxCollider m_TryButtonCol;
	[SerializeField] private BoxCollider m_RecruitingButtonCol;

	/// <summary>
	/// Gates OnBackKey. GetEvoDungeonInfo sets it to false while the server fetches run and back to
	/// true when they finish.
	/// </summary>
	private bool m_isBackKey;

	private DISP_BAR_KIND m_DispBarKind = DISP_BAR_KIND.RECRUIT;
	/// <summary>
	/// Starts at 100. Awake replaces it with the DP_MAX constant when that value exists, and
	/// isRepairButton compares the manager's TryNum against it.
	/// </summary>
	private int TRY_MAX = 100;

    // --- ScrollBarPanel関連
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;

    // --- Text関連
    [SerializeField]
    private UILabel m_RecruitButtonLabel;
    [SerializeField]
    private UILabel m_TryButtonLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private UILabel m_DPRepairButtonLabel; // DP回復
    [SerializeField]
    private UISprite m_DPRepairButtonSprite;
    [SerializeField]
    private UnityEngine.Collider m_DPRepairButtonCollider;

	/// <summary>ボタンクラス</summary>
	private List<EvolutionDungeonMenuBar> m_BarList;

	/// <summary>
	/// Index 0 holds the recruit title and index 1 holds the try title. SetText fills both, and
	/// ClickRecruit or ClickTry copies one into the right-hand title label.
	/// </summary>
	private string[] RIGHT_TITLE_STR = { "", "" };

    /// <summary>フォーカス</summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>DISP_BAR_KIND</summary>
    private enum DISP_BAR_KIND
    {
    	/// <summary>募集バー</summary>
		RECRUIT,
		/// <summary>挑戦バー</summary>
		TRY,
    }

	/// <summary>
	/// 初期化
	/// </summary>
    protected override void Awake()
    {
        base.Awake();

		SetText();

		m_isBackKey = true;     //道場ではバックキーを有効にしておく

		// 選択されたやつの色を変える
		m_TrySprite.color = NON_SELECT_COLOR;
		m_RecruitSprite.color = SELECT_COLOR;

		// Must exist before SetFocus runs, because GetFocusObjList iterates it. Its empty Count
		// also makes the first UpdateBar call CreateBar.
		m_BarList = new List<EvolutionDungeonMenuBar>();

		m_DispBarKind = DISP_BAR_KIND.RECRUIT;
		// The page control passes the newly shown page number, and UpdateBar refills the ten bars
		// for it.
		m_BarPageCtrl.UpdateFunc = (int nowPage) =>
		{
			UpdateBar(nowPage);
		};

        m_ScrollBarPanel.BarClickFunc = (GameObject obj) =>
        {
			ClickBar(obj);
        };

		// GetIntValueTry returns a nullable int, so a missing constant falls back to 100.
		var val = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.DP_MAX);
		TRY_MAX = val ?? 100;

        // No bars exist yet at this point, so the first focus list holds only the buttons and the
        // page controls. Init sets the parts again once the bars are built.
        SetFocus();
    }

	/// <summary>
	/// アップデート
	/// </summary>
    private void Update()
    {
		string bottomText = string.Empty;
		string topText = string.Empty;

		bottomText = string.Empty;

		// The manager writes both strings through ref: the bottom one goes to the try-count label
		// and the top one to the recovery-time label.
		EvolutionDungeonMenuManager.Instance.TimeUpdate(ref bottomText, ref topText);

		m_TryCountLabel.text = bottomText;
        
		m_TryRepairLabel.text = topText;

        // Runs every frame so the repair button greys out as soon as TryNum reaches TRY_MAX.
        isRepairButton();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator Init()
    {
		// Must finish before ClickRecruit, because the page count and the bar contents come from
		// RecruitInfoList.
		yield return GetEvoDungeonInfo();

		ClickRecruit();

		// 挑戦回数更新
		isRepairButton();
        // ClickRecruit has just built the bars through UpdateBar and CreateBar, so the focus parts
        // are rebuilt to include them.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

	/// <summary>
	/// テキスト設定
	/// </summary>
	void SetText()
	{
		RIGHT_TITLE_STR[0] = StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_RECRUIT);
		RIGHT_TITLE_STR[1] = StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_TRY_TITLE);

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_TITLE);
		m_RightTitleLabel.text = RIGHT_TITLE_STR[0];

		m_RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_RECRUIT);
		m_TryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_TRY);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_CLOSE);
		m_DPRepairButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_DP_REPAIR);
	}

	/// <summary>
	/// When TryNum is at or above TRY_MAX, greys the label and sprite and disables the collider.
	/// Below it, the button is restored only if the collider is currently off, so the colours are
	/// not reset every frame.
	/// </summary>
	public void isRepairButton()
	{
		if(EvolutionDungeonMenuManager.Instance.TryNum >= TRY_MAX)
		{
			m_DPRepairButtonLabel.color = Color.gray;
			m_DPRepairButtonSprite.color = Color.gray;
			m_DPRepairButtonCollider.enabled = false;

			return;
		}

		if(!m_DPRepairButtonCollider.enabled)
		{
			m_DPRepairButtonLabel.color = Color.white;
			m_DPRepairButtonSprite.color = Color.white;
			m_DPRepairButtonLabel.transform.parent.GetComponent<UnityEngine.Collider>().enabled = true;
		}
	}

    /// <summary>
    /// Dispatches on the clicked object's name, so these strings must match the scene object names
    /// exactly. Any other name does nothing.
    /// </summary>
    public override void OnChildClick( GameObject component )
    {
		if(component.name != null)
		{
			if(component.name == "RecruitButton")
			{
				// 募集ボタン
				ClickRecruit();
			}
			else if(component.name == "TryButton")
			{
				// 挑戦ボタン
				ClickTry();
			}
			else if(component.name == "ButtonClose")
			{
				// 閉じる
				ClickClose();
			}
			else if(component.name == "RepairButton")
			{
                // DP回復
                StartCoroutine(DPRepairButton());
			}
		}
    }

	/// <summary>
	/// If the player owns a repair item, opens the manager's repair window with this panel's
	/// object. Otherwise it hides the panel and shows an OK window; when that closes, the AC shop
	/// purchase dialog opens unless a platform setting or AcShopManager turns the shop off.
	/// </summary>
	private IEnumerator DPRepairButton()
	{
		//回復できる道具を持っているか
		if(EvolutionDungeonMenuManager.Instance.IsHaveRepairItem())
		{
			EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow( null, gameObject,false );
		}
		//回復できる道具を持っていないのでショップ誘導
		else
		{
			gameObject.SetActive(false);

			yield return OkWindowExec.Create((bool _flag) =>
				{
					if (!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop)
					{
						if (!AcShopManager.ignore_ac_shop)
						{
							AcShopItemBuyMenu.Create((bool _res, InventoryListResponsePacket.Bag _bag) =>
							{
								// A successful purchase moves to the DP repair use window with the
								// bought bag. A cancelled or failed purchase shows this panel
								// again.
								if (_res)
								{
									EvolutionDungeonMenuManager.Instance.ChangeDPRepairUseWindow(_bag);
								}
								else
								{
                                    gameObject.SetActive(true);     // 消したウインドウを再表示させる
								}
							}, TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair,
							StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_DP_REPAIR));
						}
					}
				}, StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_DP_REPAIR)
				, StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_NO_REPAIR_ITEM)); 
		}
	}

	public override void OnBackKey()
	{
		if(m_isBackKey)
		{
			ClickClose();
		}
    }

	/** クリック：バー */
	private void ClickBar( GameObject component )
	{
		// In recruit mode the dungeon is looked up by the room's mission_no in the global dungeon
		// data; in try mode the bar already holds it. A null result ignores the click.
		EvolutionDungeonElement dungeonInfo = null;

		if(m_DispBarKind == DISP_BAR_KIND.RECRUIT)
		{
			PvpRoomInfo RoomInfo = component.GetComponent<EvolutionDungeonMenuBar>().RoomInfo;

			dungeonInfo = GlobalResources.GLOBAL_RESOURCES.evoDungeonData.find(RoomInfo.mission_no);
		}
		else
		{
			dungeonInfo = component.GetComponent<EvolutionDungeonMenuBar>().DungeonInfo;
		}

		if(dungeonInfo == null)
		{
			return;
		}

		// ペットボックスが空だと入れない
		if(dungeonInfo.pet_box_check && EvolutionDungeonMenuManager.Instance.isPetBoxEmpty)
		{
			// The panel is hidden while the OK window is up, and the window's callback shows it
			// again.
			gameObject.SetActive(false);

			OkWindowExec.Create((bool res) =>
			{
				gameObject.SetActive(true);     // 消したウインドウを再表示させる
			}, StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_PET_BOX_EMPTY_TITLE)
			, StringTable.GetStringTable(StringTable.TableData.EVO_DUNGEON_MENU_PET_BOX_EMPTY));
			return;
		}

		if(m_DispBarKind == DISP_BAR_KIND.RECRUIT)
		{
			PvpRoomInfo RoomInfo = component.GetComponent<EvolutionDungeonMenuBar>().RoomInfo;

			// A room whose room_uid is 0 opens nothing.
			if(RoomInfo.room_uid != 0)
			{
				EvolutionDungeonMenuManager.Instance.ChangeRecruitWindow(RoomInfo);
			}
		}
		else
		{
			EvolutionDungeonMenuManager.Instance.ChangeDetailWindow(dungeonInfo);
		}
	}

    /** クリック：募集ボタン */
    private void ClickRecruit()
    {
		// Highlights the active tab and disables its collider so it cannot be clicked again. The
		// other tab's collider is enabled.
		m_TrySprite.color = NON_SELECT_COLOR;
        m_RecruitSprite.color = SELECT_COLOR;

		m_TryButtonCol.enabled = true;
		m_RecruitingButtonCol.enabled = false;

		m_DispBarKind = DISP_BAR_KIND.RECRUIT;
		m_RightTitleLabel.text = RIGHT_TITLE_STR[0];

		DispRecrutingList();
    }

    /** クリック：挑戦ボタン */
    private void ClickTry()
    {
        m_TrySprite.color = SELECT_COLOR;
        m_RecruitSprite.color = NON_SELECT_COLOR;

		m_RecruitingButtonCol.enabled = true;
		m_TryButtonCol.enabled = false;

		m_DispBarKind = DISP_BAR_KIND.TRY;
		m_RightTitleLabel.text = RIGHT_TITLE_STR[1];
		DispTryBarList();
    }

    /** クリック：閉じるボタン */
    private void ClickClose()
    {
		EvolutionDungeonMenuManager.Instance.BackDungeonSelect();
    }

    /** 一覧更新：募集バー */
    private void DispRecrutingList()
    {
		// １ページ目に設定
		m_BarPageCtrl.NowPage = 1;

		// With 25 rooms this gives 25/10+1 = 3. With 20 it gives 3, then the remainder check
		// lowers it to 2. With 0 it gives 1, and the pageCount != 1 guard keeps it at 1 so the
		// "none" bar has a page.
		int pageCount = EvolutionDungeonMenuManager.Instance.RecruitInfoList.Count / BAR_MAX + 1;

		if(pageCount != 1 && EvolutionDungeonMenuManager.Instance.RecruitInfoList.Count % BAR_MAX == 0)
		{
			pageCount--;
		}

		m_BarPageCtrl.MaxPage = pageCount;

		UpdateBar(m_BarPageCtrl.NowPage);
    }

	private void DispTryBarList()
	{
		//バーの表示でも力技 - 挑戦

		//１ページ目に設定
		m_BarPageCtrl.NowPage = 1;

		// Same arithmetic but without the != 1 guard. For example, 0 entries gives 0/10+1 = 1,
		// then 0 % 10 == 0 lowers it to 0.
		int pageCount = EvolutionDungeonMenuManager.Instance.TryDungeonInfoList.Count / BAR_MAX + 1;

		if(EvolutionDungeonMenuManager.Instance.TryDungeonInfoList.Count % BAR_MAX == 0)
		{
			pageCount--;
		}

		m_BarPageCtrl.MaxPage = pageCount;

		UpdateBar(m_BarPageCtrl.NowPage);
	}

	/// <summary>
	/// バー更新
	/// 表示ページの情報にバーを更新する
	/// </summary>
	/// <param name="nowPage">現在の表示ページ</param>
	private void UpdateBar(int nowPage)
	{
		// Bars are created lazily, once, on the first refresh.
		if(m_BarList.Count == 0)
		{
			CreateBar();
		}

		// Index of the first list entry on this page. For example, page 3 starts at (3-1)*10 = 20.
		int addIndex = (nowPage - 1) * BAR_MAX;

		int maxCount = 0;

		if(m_DispBarKind == DISP_BAR_KIND.RECRUIT)
		{
			maxCount = EvolutionDungeonMenuManager.Instance.RecruitInfoList.Count;
		}
		else
		{
			maxCount = EvolutionDungeonMenuManager.Instance.TryDungeonInfoList.Count;
		}

		int i;

		// Fills bars until either the page or the list ends. With 25 entries on page 3, bars 0 to
		// 4 get entries 20 to 24, and the next loop hides bars 5 to 9.
		for(i = 0;(i < BAR_MAX) && ((i+addIndex) < maxCount); i++)
		{
			m_BarList[i].gameObject.SetActive(true);
			
			if(m_DispBarKind == DISP_BAR_KIND.RECRUIT)
			{
				m_BarList[i].RoomInfo = EvolutionDungeonMenuManager.Instance.RecruitInfoList[addIndex + i]; // ボタンにクエスト情報を設定
			}
			else
			{
				m_BarList[i].DungeonInfo = EvolutionDungeonMenuManager.Instance.TryDungeonInfoList[addIndex + i]; // ボタンにクエスト情報を設定
				// Try bars also refresh their remaining time from the manager's current time.
				m_BarList[i].UpdateRemainingTime(EvolutionDungeonMenuManager.Instance.NowTime);
			}
		}

		// 表示しないやつを非表示状態にする
		for(; i < BAR_MAX; i++)
		{
			m_BarList[i].gameObject.SetActive(false);
		}

		// An empty recruit list still shows bar 0, switched to its "none" state. An empty try list
		// shows no bars.
		if(m_DispBarKind == DISP_BAR_KIND.RECRUIT && maxCount == 0)
		{
			// 見つからなかった。もしくは０個だった
			m_BarList[0].gameObject.SetActive(true);
			m_BarList[0].SetNoneBar();
		}

		// ScrollBarをリセットしておく
		m_ScrollBarPanel.ScrollReset();

		// The set of active bars may have changed, so the focus parts and then the links are
		// rebuilt.
		m_FocusCom.SetParts(GetFocusObjList(), false);

		UpdateFocusLink();
	}


	/// <summary>
	/// 募集リスト
	/// </summary>
	private IEnumerator GetRecrutingList()
	{
        // 募集リストをクリア
        EvolutionDungeonMenuManager.Instance.RecruitInfoList.Clear();

		// Only rooms with waitTime_sec above zero are kept in RecruitInfoList.
		yield return CommonApi.EvolutionDungeonListRoomStart((long arg1, PvpRoomInfo[] arg2) =>
		{
			foreach (PvpRoomInfo room_info in arg2)
			{
				if (room_info.waitTime_sec > 0)
				{
					EvolutionDungeonMenuManager.Instance.RecruitInfoList.Add (room_info);
				}
			}
			return;
		}, 2);
	}

	/// <summary>
	/// 挑戦リスト
	/// </summary>
	private IEnumerator GetTryDungeonList()
	{
		// The list is cleared, then the manager rebuilds it after the bag items have been
		// refreshed.
		EvolutionDungeonMenuManager.Instance.TryDungeonInfoList.Clear();

		yield return EvolutionDungeonMenuManager.Instance.UpdateBagItem();

		EvolutionDungeonMenuManager.Instance.UpdateTryDungeonList();

		yield break;
	}

	/// <summary>
	/// EvoDungeonInfo
	/// </summary>
	private IEnumerator GetEvoDungeonInfo()
	{
		// The connect dialog and the disabled back key cover the whole sequence of fetches below.
		CommonUtilBase.CreateConnectDialog();
		m_isBackKey = false;

		yield return EvolutionDungeonMenuManager.Instance.GetNowTime();

		// 募集中リストを取得してから
		yield return GetRecrutingList();

		// If the manager is gone after the room fetch, the coroutine ends before the try list
		// fetch and before the back key and dialog are restored.
		if(EvolutionDungeonMenuManager.Instance == null)
		{
			yield break;
		}

		yield return StartCoroutine(GetTryDungeonList());
		m_isBackKey = true;
		CommonUtilBase.DeleteConnectDialog();
	}

    /// <summary>
    /// バーの作成
    /// </summary>
	private void CreateBar()
	{
		// Builds BAR_MAX bars from the named prefab. The first callback runs for each bar, and the
		// second hands back the full list, which replaces m_BarList.
		m_ScrollBarPanel.CreateAndSetBar<EvolutionDungeonMenuBar>((EvolutionDungeonMenuBar obj, int idx) =>
		{
			// ScrollBar内の子要素Zを-1するためにここで処理する（理由は、BarChildPanelのAwake参照）
			obj.transform.SetLocalPosZ(-1.0f);
		},
		(List<EvolutionDungeonMenuBar> list) =>
		{
			m_BarList = list;
		},
		BAR_MAX,
		"EvolutionDungeonMenuBar");

	}

    /// <summary>
    /// フォーカス設定
    /// </summary>
	private void SetFocus()
    {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), // フォーカスを受け取る部品（親→子の順にしてください。逆順だと反応しないです）
		                                                      UIFocusableComponent.OperationMode.NORMAL,
		                                                      this.gameObject);
    }

    /// <summary>
    /// フォーカスオブジェクトリスト取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        // Order is the DP repair, recruit, try and close buttons (the parents of their labels),
        // then every bar, then the page control's objects.
        List<GameObject> result = new List<GameObject>();

        result.Add(m_DPRepairButtonLabel.transform.parent.gameObject); // DP
		result.Add(m_RecruitButtonLabel.transform.parent.gameObject);
		result.Add(m_TryButtonLabel.transform.parent.gameObject);
		result.Add(m_CloseButtonLabel.transform.parent.gameObject);

        foreach( var e in m_BarList )
        {
            result.Add(e.gameObject);
        }

        result.AddRange( m_BarPageCtrl.GetFocusObjList() );

        return result;
    }

    /// <summary>
    /// フォーカスリンクを更新する
    /// </summary>
    private void UpdateFocusLink()
    {
		// Reused in turn for each button in the left column, not only the close button.
		GameObject goCloseButton = null;

		m_FocusCom.RemoveOwnerNullLinkElement();

		// 先頭のバー
		GameObject goFirstBar = null;
		if(0 < m_BarList.Count)
		{
			goFirstBar = m_BarList[0].gameObject;
		}

		goCloseButton = this.m_DPRepairButtonLabel.transform.parent.gameObject;
		m_FocusCom.enableDisabledColMove = true;
		// Pressing right from the DP repair, recruit or try button moves to the first bar. That
		// target is null when no bars exist.
		m_FocusCom.UpdateItemLinkElem( goCloseButton, UIFocusableComponent.PadInputDir.RIGHT, goFirstBar );

		goCloseButton = m_RecruitButtonLabel.transform.parent.gameObject;
		m_FocusCom.UpdateItemLinkElem( goCloseButton, UIFocusableComponent.PadInputDir.RIGHT, goFirstBar );

		goCloseButton = this.m_TryButtonLabel.transform.parent.gameObject;
		m_FocusCom.UpdateItemLinkElem( goCloseButton, UIFocusableComponent.PadInputDir.RIGHT, goFirstBar );

		// バーのリンク情報更新
		GameObject goLeftObject = null;

        foreach( var e in m_BarList )
        {
            GameObject curObject = e.gameObject;

			// Pressing left from any bar moves to the recruit button.
			m_FocusCom.UpdateItemLinkElem( curObject, UIFocusableComponent.PadInputDir.LEFT, m_RecruitButtonLabel.transform.parent.gameObject );

			// After the loop this holds the last active bar, so pressing up from the page arrows
			// and page input lands on the lowest visible bar. It stays null if no bar is active.
			if(curObject.activeSelf)
			{
				goLeftObject = curObject;
			}
		}


		m_FocusCom.UpdateItemLinkElem(m_BarPageCtrl.LeftArrowObject, UIFocusableComponent.PadInputDir.UP, goLeftObject);

		m_FocusCom.UpdateItemLinkElem(m_BarPageCtrl.PageInputObject, UIFocusableComponent.PadInputDir.UP, goLeftObject);

		m_FocusCom.UpdateItemLinkElem(m_BarPageCtrl.RightArrowObject, UIFocusableComponent.PadInputDir.UP, goLeftObject);
    }
}
