/*
 * Shows the rewards of one challenge dungeon floor and sends the player to the judge, open, close
 * or help flows. Create instantiates the prefab and stores the result callback and floor number.
 * Awake sets the labels, reads the judge item number, builds keyboard focus and resolves the help
 * entry. Start then fetches the inventory to find that judge item and runs Init, which loads the
 * floor's box info, sets the judge button state and builds the bars. Child windows hide this one
 * and later either show it again or destroy it and report OK through m_Result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// チャレンジダンジョン 報酬受け取りウィンドウ
/// </summary>
public class ChallengeDungeonRewardWindow : UiPanelControl
{
    //==============================================
    // シリアライズ
    //==============================================
    /// <summary>
	/// 左部分のタイトルラベル
	/// </summary>
	[SerializeField]
    UILabel m_LeftTitleLabel;
    /// <summary>
    /// 右部分のタイトルラベル
    /// </summary>
    [SerializeField]
    UILabel m_RightTitleLabel;
    /// <summary>
    /// 鑑定するボタンのラベル
    /// </summary>
    [SerializeField]
    UILabel m_JudgeButtonLabel;
    /// <summary>
    /// 報酬を受け取るボタンのラベル
    /// </summary>
    [SerializeField]
    UILabel m_OpenButtonLabel;
    /// <summary>
    /// 閉じるボタンのラベル
    /// </summary>
    [SerializeField]
    UILabel m_CloseButtonLabel;
    /// <summary>
    /// 鑑定するボタンのオブジェクト
    /// </summary>
    [SerializeField]
    GameObject m_JudgeButtonObj;
    /// <summary>
    /// 鑑定するボタンの背景のスプライト
    /// </summary>
    [SerializeField]
    UISlicedSprite m_JudgeButtonBack;
    /// <summary>
    /// 報酬一覧の親オブジェクト
    /// </summary>
    [SerializeField]
    UIGrid m_RewardBarGrid;
    [SerializeField]
    UIDraggablePanel m_RewardDraggablePanel;
    /// <summary>
    /// Hidden by SetHelpBookElement whenever no usable help book entry resolves.
    /// </summary>
    [SerializeField]
    GameObject m_helpBookButton;

    //==============================================
    // プライベート
    //============================================== 
    readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, 255);
    /// <summary> 報酬一覧 </summary>
    List<GameObject> m_RewardBarList;
    /// <summary> 報酬バー</summary>
    GameObject m_RewardBarPrefab;
    /// <summary> 鑑定対象の星晶（とも言ってない時は0が入る） </summary>
    int m_JudgeItemNo;
    /// <summary> ボーナスアイテムのユニークNo </summary>
    long m_JudgeItemUID;
    /// <summary> ボーナスアイテムを所持しているかどうか </summary>
    bool m_IsJudgeItemPossession;
    /// <summary> 表示する報酬のフロアNo </summary>
    int m_ToFloorNo;
    /// <summary>
    /// 報酬の情報
    /// </summary>
    ChallengeItemListResponse.BoxInfo m_RewardBoxInfo;
    /// <summary>
    /// Stays null when no help entry resolves, so OnClickHelpBook does nothing.
    /// </summary>
    HelpBookElement m_helpBookElement;
    /// <summary> 結果コールバック </summary>
    System.Action<GameConstants.WindowResult> m_Result;
    /// <summary>
    /// Built in Awake from the four fixed buttons and given the same list again after each bar
    /// rebuild.
    /// </summary>
    UIFocusableComponent m_FocusCom;

    //==============================================
    // メソッド
    //==============================================
    /// <summary>
    /// ダンジョン報酬ウィンドウ生成処理
    /// </summary>
    public static ChallengeDungeonRewardWindow Create(System.Action<GameConstants.WindowResult> in_result, int in_floor_no)
    {
        // Awake has already run inside CreateUi, so the fields set below are not visible to it.
        // Start runs later and does read m_ToFloorNo.
        ChallengeDungeonRewardWindow dungeonReward = CommonApi.CreateUi
            (GameConstants.UI_ROOT_PATH, "UI/ChallengeDungeon/ChallengeDungeonRewardWindow")
            .GetComponent<ChallengeDungeonRewardWindow>();

        dungeonReward.m_Result = in_result;
        dungeonReward.m_ToFloorNo = in_floor_no;

        return dungeonReward;
    }

    /// <summary>
    /// ラベル系の初期化や星晶は存在するか等のチェック処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // The close button reuses the generic OK string rather than a dungeon-specific message.
        m_LeftTitleLabel.text = (StringTable
                .GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_REWARD_LABEL1_MSG));
        m_RightTitleLabel.text = (StringTable
                .GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_REWARD_LABEL2_MSG));
		m_JudgeButtonLabel.text = (StringTable
				.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_REWARD_LABEL3_MSG));
		m_OpenButtonLabel.text = (StringTable
				.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_REWARD_LABEL4_MSG));
		m_CloseButtonLabel.text = (StringTable
				.GetStringTable(StringTable.TableData.OK));

		m_RewardBarList = new List<GameObject>();
        // Loaded once and instantiated for each reward bar, including on every rebuild.
        m_RewardBarPrefab = Resources.Load("UI/ChallengeDungeon/ChallengeDungeonRewardItemBar") as GameObject;

        // If this constant is missing, m_JudgeItemNo stays 0, and the inventory scan in Start
        // compares bag items against 0. int.Parse below throws if the first value is not numeric.
        var m_JudgeItemDatum = GlobalResources.GLOBAL_RESOURCES.constData
            .Find(GameConstants.REWARD_JUDGE_ITEM_NO);

        if (m_JudgeItemDatum != null)
        {
            m_JudgeItemNo = int.Parse(m_JudgeItemDatum.value[0]);
        }

        // Runs before any bars exist; the focus list holds only the fixed buttons.
        SetFocus();

        SetHelpBookElement();
    }

    void SetHelpBookElement()
    {
        // The help button is hidden in three cases: there is no invite entry, the entry is
        // disabled, or its help_book_id finds no help book.
        var contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData
            .Find(UiWindowNameEnum.ChallengeDungeonRewardWindow);
        
        if (contentInviteElement.HasValue)
        {
            var contentInivteData = contentInviteElement.Value;
    
            if (contentInivteData.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData
                    .find(contentInivteData.help_book_id);
            }
            else
            {
                m_helpBookButton.SetActive(false);
            }

            // Covers an enabled entry whose help book id does not resolve.
            if (m_helpBookElement == null) m_helpBookButton.SetActive(false);
        }
        else
        {
            m_helpBookButton.SetActive(false);
        }
    }

    /// <summary>
    /// 実行時処
    /// </summary>
	IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.GetInventoryItemListStart
			((InventoryListResponsePacket obj) =>
			 {
				 // The first bag item whose number matches is used. If none matches, the
				 // possession flag stays false and the UID stays 0, and both are passed as-is to
				 // the judge window.
				 foreach (var data in obj.inBag)
				 {
					 if (data.itemNo == m_JudgeItemNo)
					 {
						 m_JudgeItemUID = data.itemUniqueNo;
						 
						 m_IsJudgeItemPossession = true;
						 
						 break;
					 }
				 }
			 });

        yield return Init();
    }

    /// <summary>
    /// Also rerun after the judge window returns OK_2, so it must be able to rebuild everything
    /// from scratch.
    /// </summary>
    IEnumerator Init()
    {
		CommonUtilBase.CreateConnectDialog();

		// Clears bars from an earlier run so a rerun does not stack duplicates in the grid.
		DeleteBar();

        yield return CommonApi.ChallengeItemListStart((ChallengeItemListResponse arg1) =>
        {
            // Only the first box returned for m_ToFloorNo is used.
            m_RewardBoxInfo = arg1.infoS[0];
        }, m_ToFloorNo);

        // Both branches set the collider, text and colours explicitly because a rerun may change
        // the state in either direction. A judged box greys the button and disables taps; an
        // unjudged one restores white and the default label.
        if (m_RewardBoxInfo.is_readied)
        {
            m_JudgeButtonLabel.text = StringTable.GetStringTable(StringTable
                   .TableData.CHALLENGE_DUNGEON_REWARD_JUDGED_MSG);

            m_JudgeButtonObj.GetComponent<Collider>().enabled = false;

            m_JudgeButtonLabel.color = OFF_BUTTON_COLOR;

            m_JudgeButtonBack.color = OFF_BUTTON_COLOR;
        }
        else
        {
            m_JudgeButtonObj.GetComponent<Collider>().enabled = true;

            m_JudgeButtonLabel.text = StringTable.GetStringTable(StringTable
                   .TableData.CHALLENGE_DUNGEON_REWARD_LABEL3_MSG);

            m_JudgeButtonLabel.color = Color.white;

            m_JudgeButtonBack.color = Color.white;
        }

        CreateRewardBar(m_RewardBoxInfo.is_readied);

        CommonUtilBase.DeleteConnectDialog();

        yield return null;
    }

    /// <summary>
    /// 報酬バー作成処理
    /// </summary>
    void CreateRewardBar(bool in_isJudged)
    {
        // Entries with a non-positive item_no or item_amount are skipped; for example, an amount
        // of 0 produces no bar.
        var itemS = m_RewardBoxInfo.itemS;

        for (int i = 0; i < itemS.Length; i++)
        {
            CatalogItemInfo catalogItemInfo = itemS[i];

            if (catalogItemInfo.item_no <= 0 || catalogItemInfo.item_amount <= 0)
            {
                continue;
            }

            var obj = CommonApi.CreatePreUI(m_RewardBarPrefab, m_RewardBarGrid.transform);

            // 作られているか
            if (obj != null)
            {
                var RewardBarScript = obj.GetComponent<ChallengeDungeonRewardItemBar>();

                var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(catalogItemInfo.item_no);

                var jpName = Module.gxm<string>(3940931331u);

                var iconPath = itemElem.iconPath;

                var frameName = Module.gxo<string>(1186936187u);

                // Pets and jewelry use the alternate frame whether or not the box is judged.
                if (itemElem.isPet
                    || itemElem.itemKind == (int)ItemElementBase.NewItemKind.JEWELRY)
                {
                    frameName = Module.gxm<string>(1342029821u);
                }

                // Judged boxes show the item's real name, a separator string and the amount, with
                // the item's own icon. Unjudged boxes keep the default name and swap in a category
                // icon. The checks run in the order pet, weapon, armor, other, so an item flagged
                // as both pet and weapon gets the pet icon.
                if (in_isJudged)
                {
                    jpName = itemElem.jpName + Module.gxp<string>(2473470744u) + catalogItemInfo.item_amount;
                }
                else if (itemElem.isPet == true)
                {
                    iconPath = Module.gxn<string>(578133879u);
                }
                else if (itemElem.isWeapon == true)
                {
                    iconPath = Module.gxo<string>(844320585u);
                }
                else if (itemElem.isArmor == true)
                {
                    iconPath = Module.gxp<string>(1336936373u);
                }
                else
                {
                    iconPath = Module.gxo<string>(2833454007u);
                }

                RewardBarScript.SetData(jpName, iconPath, frameName);

                m_RewardBarList.Add(obj);
            }
        }

        // Run once after all bars are added so the grid lays them out together.
        m_RewardBarGrid.Reposition();

        // The focus list comes from GetFocusObjList, so the reward bars themselves never join
        // keyboard focus.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    void DeleteBar()
    {
        if (m_RewardBarList != null)
        {
            for (int i = 0; i < m_RewardBarList.Count; i++)
            {
                // DestroyImmediate removes the bars at once, rather than at the end of the frame
                // as Destroy would, so they are gone before Init adds and repositions new bars.
                DestroyImmediate(m_RewardBarList[i]);
            }

            m_RewardBarList.Clear();
        }
    }

    /// <summary>
    /// 子オブジェクトタップ時の処理
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        // The tapped child's name is compared with four looked-up names. A name that matches none
        // of them does nothing.
        var active_name = component.name;
        
        if (active_name == Module.gxn<string>(1075753391u))
        {
            // The window is only hidden, so its state survives while the judge window is open.
            gameObject.SetActive(false);

            var judgeItemDatum = GlobalResources.GLOBAL_RESOURCES.itemData
                .find(m_JudgeItemNo);

            // OK_2 shows the window again and reruns Init to pick up the new judged state. Close
            // only shows it again. Any other result destroys this window and reports OK.
            ChallengeDungeonJudgeWindow.Create(res =>
            {
                if (res == GameConstants.WindowResult.OK_2)
                {
                    gameObject.SetActive(true);
                    
                    StartCoroutine(Init());
                }
                else if (res == GameConstants.WindowResult.Close)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    Destroy(gameObject);
                    
                    m_Result.Invoke(GameConstants.WindowResult.OK);
                }
            }, m_IsJudgeItemPossession, judgeItemDatum, m_JudgeItemUID, m_ToFloorNo);
        }
        else if (active_name == Module.gxm<string>(4074251426u))
        {
            gameObject.SetActive(false);

            // Close returns to this window; any other result ends it and reports OK.
            ChallengeDungeonRewardOpenWindow.Create((res) =>
            {
                if (res == GameConstants.WindowResult.Close)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    Destroy(gameObject);
                    
                    m_Result.Invoke(GameConstants.WindowResult.OK);
                }
            }, m_ToFloorNo);
        }
        else if (active_name == Module.gxm<string>(3162795202u))
        {
            Destroy(gameObject);

            m_Result.Invoke(GameConstants.WindowResult.OK);
        }
        else if (active_name == Module.gxp<string>(422951569u))
        {
            OnClickHelpBook();
        }

        yield break;
    }

    /// <summary>
    /// 端末のバックキーを押下したときの処理
    /// </summary>
    public override void OnBackKey()
    {
		// The back key is ignored while an overlay panel exists, so the overlay handles it first.
		if (OverlayUiPanelControl.isExist == false)
		{
			m_Result.Invoke(GameConstants.WindowResult.OK);

            Destroy(gameObject);
		}
	}

    void OnClickHelpBook()
    {
        // While help content is shown, the window stays hidden. The help callback shows it again
        // whatever result comes back.
        if (m_helpBookElement != null)
        {
            gameObject.SetActive(false);

            var helpBookExec = HelpContentExec.Create((res) =>
            {
                gameObject.SetActive(true);
            }, m_helpBookElement);
        }
    }

    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.NORMAL,
            gameObject);
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        
        list.Add(m_JudgeButtonObj);

        // The open and close entries are the parents of their labels, i.e. the button objects that
        // receive focus.
        list.Add(m_OpenButtonLabel.transform.parent.gameObject);

        list.Add(m_CloseButtonLabel.transform.parent.gameObject);

        // The fourth entry is located by a child path under this window rather than through a
        // serialized field.
        list.Add(transform.Find(Module.gxn<string>(2862535561u)).gameObject);

        return list;
    }
}
