/*
 * Drives a quest detail popup: it fills its button labels from the string table, shows one button
 * group per order state or quest type, and hosts the guerrilla raid DP recovery screens. Awake
 * deactivates every button group and reads the accept limit and DP limits from global constant
 * data. It also creates the DP recovery and item select menus hidden, and OnDestroy destroys them.
 * Each frame Update refreshes the guerrilla UI and, for time-limited raid quests, counts down to a
 * room member refresh. Inventory, garage, equipment and achievement data are read on each access
 * from QuestOrderCategoryMenu.instance, so that menu must already exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;



public partial class QuestDetailMenu : UiPanelControl
{
    // parents
    [Header("Parents")]
    [SerializeField] private GameObject m_noOrderObjectParent = null;  //!< ボタンの親

    /// <summary>
    /// Each of the six group parents gets a redirect component in Awake, and all six start inactive
    /// through ChangeActiveParent called with six false flags.
    /// </summary>
    [SerializeField] private GameObject m_acceptOrderObjectParent = null;  //!< ボタンの親

    [SerializeField] private GameObject m_clearOrderObjectParent = null;  //!< ボタンの親

    [SerializeField] private GameObject m_MapQuestObjectParent = null;  //!< ボタンの親

    [SerializeField] private GameObject m_WorldQuestObjectParent = null;  //!< ボタンの親

    [SerializeField] private GameObject m_guerrillaQuestObjectParent = null;  //!< ボタンの親

    // no order
    [Header("No order")]
    [SerializeField] private UILabel m_noOrderCancelLabel = null;  //!< 「キャンセル」ラベル

    [SerializeField] private UILabel m_noOrderOKLabel = null;  //!< 「受注」ラベル

    [SerializeField] private GameObject m_noOrderOKBtnObj = null;  //!< 「受注」ボタンオブジェクト

    [SerializeField] private UISlicedSprite m_noOrderOKBtnSprite = null;  //!< 「受注」ボタンスプライト

    // accept order
    [Header("Accept order")]
    [SerializeField] private UILabel m_accOdrCancelLabel = null;  //!< 「キャンセル」ラベル

    [SerializeField] private UILabel m_accOdrFinishLabel = null;  //!< 「間に合って良かった」ラベル

    [SerializeField] private UILabel m_accOdrSuspendLabel = null;  //!< 「後にする」ラベル

    [SerializeField] private UILabel m_accOdrEnterLabel = null;  //!< 「出発する」ボタンラベル

    [SerializeField] private UILabel m_accOdrDeliverLabel = null;  //!< 「配達開始」ラベル

    [SerializeField] private UILabel m_accOdrOpenQuestLabel = null;  //!< 「クエスト受注」ボタンラベル

    [SerializeField] private UILabel m_accOdrViewProgressLabel = null;  //!< 「進捗確認」ボタンラベル

    [SerializeField] private UILabel m_accOdrQuestTransferLabel = null;  //!< 「クエスト移送」ボタンラベル

    [SerializeField] private UILabel m_accOdrQuestReturnLabel = null;  //!< 「クエスト返還」ボタンラベル

    [SerializeField] private UILabel m_accOdrNpcLabel = null;  //!< 「派遣所へ」

    [SerializeField] private GameObject m_finishButtonObj = null;  //!< 「終了」ボタンオブジェクト

    [SerializeField] private UISlicedSprite m_finishButtonSprite = null;  //!< 「終了」ボタンスプライト

    [SerializeField] private GameObject m_enterButtonObj = null;  //!< 「迷宮に入場する」ボタンオブジェクト

    [SerializeField] private UISlicedSprite m_enterButtonSprite = null;  //!< 「迷宮に入場する」ボタンスプライト

    [SerializeField] private GameObject m_accDeliverButtonObj = null;  //!< 「配達開始」ボタンオブジェクト

    [SerializeField] private GameObject m_accOdrSuspendButtonObj = null;  //!< 「後にする」ボタンオブジェクト

    [SerializeField] private GameObject m_accOdrOpenQuestButtonObj = null;  //!< 「クエストを受注する」ボタンオブジェクト

    [SerializeField] private GameObject m_accOdrViewProgressButtonObj = null;  //!< 「進捗確認」ボタンオブジェクト

    [SerializeField] private GameObject m_accOdrQuestTransferButtonObj = null;  //!< 「クエスト移送」ボタンオブジェクト

    [SerializeField] private GameObject m_accOdrQuestReturnButtonObj = null;  //!< 「クエスト返還」ボタンオブジェクト

    [SerializeField] private GameObject m_accOdrNpcLabelObj = null;  //!< 「派遣所へ」

    [SerializeField] private GameObject m_ReportTransferButton = null;  //!< 全集積ボタンオブジェクト

    [SerializeField] private UILabel m_ReportTransferButtonLabel = null;  //!< 移送

    // clear order
    [Header("Clear order")]
    [SerializeField] private UILabel m_clrOdrCancelLabel = null;  //!< 「キャンセル」ラベル

    // map quest
    [Header("Map quest")]
    [SerializeField] private UILabel m_mapQuestJoinLabel = null;  //!< 「参加」ラベル

    [SerializeField] private UILabel m_mapQuestCancelLabel = null;  //!< 「キャンセル」ラベル

    //world quest
    [Header("World quest")]
    [SerializeField] private UILabel m_worldQuestDeliverLabel = null;  //!< 「配達」ラベル

    [SerializeField] private UILabel m_worldQuestCancelLabel = null;  //!< 「キャンセル」ラベル

    [SerializeField] private UILabel m_worldQuestFinishLabel = null;  //!< 「終了」ラベル

    [SerializeField] private GameObject m_wldDeliverButtonObj = null;  //!< 「配達」ボタンオブジェクト

    [SerializeField] private GameObject m_wldFinishButtonObj = null;  //!< 「終了」ボタンオブジェクト

    // guerrilla
    [Header("Guerrilla quest")]
    [SerializeField] private UILabel m_guerrillaQuestDpEnterLabel = null;  //!< 「DP消費/入場」ラベル
    [SerializeField] private UILabel m_guerrillaQuestDpRecoverLabel = null;  //!< 「DP回復」ラベル
    [SerializeField] private UILabel m_guerrillaQuestCancelLabel = null;  //!< 「キャンセル」ラベル
    [SerializeField] private UILabel m_guerrillaQuestFinishLabel = null;  //!< 「終了」ラベル
    [SerializeField] private UILabel m_guerrillaQuestDpInfoLabel = null;  //!< 「DP情報」ラベル

    [SerializeField] private GameObject m_guerrillaEnterButtonObj = null;  //!< 「入場する」ボタンオブジェクト
    [SerializeField] private UISlicedSprite m_guerrillaEnterButtonSprite = null;  //!< 「入場する」ボタンスプライト
    [SerializeField] private GameObject m_guerrillaDpRecoverButtonObj = null;  //!< 「DP回復をする」ボタンオブジェクト
    [SerializeField] private UISlicedSprite m_guerrillaDpRecoverButtonSprite = null;  //!< 「DP回復をする」ボタンスプライト
    [SerializeField] private GameObject m_guerrillaFinishButtonObj = null;  //!< 「終了」ボタンオブジェクト
    [SerializeField] private UISlicedSprite m_guerrillaFinishButtonSprite = null;  //!< 「終了」ボタンスプライト

    // others
    [Header("Other")]
    [SerializeField] private UILabel m_titleLabel = null;              //!< 「クエスト名」ラベル

    [SerializeField] private UIDraggablePanel m_questDetailPanel = null; //!<「クエスト概要」ドラッグパネルコンポーネント
    
    [SerializeField] private UILabel m_questDetailLabel = null;        //!< 「クエスト概要」ラベル

    [SerializeField] private GameObject m_questDetailFrame = null;        //!< 「クエスト概要」フレーム
    [SerializeField] private GameObject m_questDetailScrBarBack = null;  //!< 「クエスト概要」スクロールバー(背景)
    [SerializeField] private GameObject m_questDetailScrBarFore = null;  //!< 「クエスト概要」スクロールバー(前景)

    /// <summary>
    /// Assigned in Awake and reset to null in OnDestroy, so it is null before this panel wakes and
    /// after it is destroyed.
    /// </summary>
    public static QuestDetailMenu instance { get; private set; }
    private QuestBar m_select_bar = null;
    private QuestElement m_questElement = null;
    private QuestUtilInfo.OrderCategory m_category;
    private QuestAcceptInfo? m_acceptQuestInfo = null;
    private PvpRoomInfo? m_roomInfo = null;
    private bool m_backEventSkip;
    /// <summary>
    /// The value 10 lasts only until Awake, which replaces it with the first value of the
    /// QUEST_ACCEPT_MAX constant; int.Parse throws if that text is not an integer.
    /// </summary>
    private int QUEST_ACCEPTMAX = 10;
    /// <summary>
    /// Builds a new List from the Bag array on every read, so adding or removing entries in the
    /// result does not change the array; a null Bag makes the List constructor throw.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> BagItemList => new List<InventoryListResponsePacket.Bag>(Bag);
    /// <summary>
    /// These accessors keep no copy: every access goes through QuestOrderCategoryMenu.instance, so
    /// they throw if that singleton is null and always reflect its current arrays.
    /// </summary>
    private InventoryListResponsePacket.Bag[] Bag => QuestOrderCategoryMenu.instance.Bag;
    private InventoryListResponsePacket.Bag[] Garage => QuestOrderCategoryMenu.instance.Garage;
    private EquipListResponsePacket EqInfo => QuestOrderCategoryMenu.instance.EqInfo;
    private int[] achieve => QuestOrderCategoryMenu.instance.Achieve;
    private RoutineCampaignElement campaignElement { get; set; } = null;
    // 待機時間
    private readonly float SYNC_TIME = 15;
    private readonly float JOIN_SYNC_TIME = 10;
    /// <summary>
    /// White at full alpha for enabled buttons and grey (121 of 255 per colour channel, full alpha)
    /// for disabled ones.
    /// </summary>
    private readonly Color32 ON_BUTTON_COLOR = new Color32(255, 255, 255, 255);
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);
    private readonly Vector3 QuestDetailPos = new Vector3(243.5f, 0.0f, 0.0f);
    private readonly Vector3 MapJoinPos = new Vector3(0.0f, 0.0f, 0.0f);
    // ゲリラのDP再開時間
    private int maxDp;
    /// <summary>
    /// maxDp and regenerationMinutesPerDp are parsed as integers from the DP_MAX and DP_REPAIR_TIME
    /// constants in Awake.
    /// </summary>
    private int regenerationMinutesPerDp;
    private TimeSpan timeToFullDp;
    private float dpStatusFetchedTime;
    private bool isFetchingDpStatus;
    // ゲリラのDP回復画面
    private GameObject m_DpRecoverObj;
    /// <summary>
    /// The recovery menu component is taken from m_DpRecoverObj right after creation; both objects
    /// come from CommonApiBase.CreateUi and are destroyed by hand in OnDestroy.
    /// </summary>
    private QuestTryFailMenu m_DpRecoverMenu;
    private GameObject m_DpRecoverItemSelectObj;
    private EvolutionDungeonItemSelectMenu m_DpRecoverItemSelectMenu;

    // 部屋の人数更新
    private bool m_JoinUpdate;
    /// <summary>
    /// Counted down in seconds by Update while m_JoinUpdate is true; once it reaches zero or below,
    /// the room member refresh coroutine starts.
    /// </summary>
    private float m_JoinUpdateInterval = 0;

    private UIFocusableComponent m_FocusCom;

    private QuestClearInfo[] m_questClearInfo;
    private bool isYesNoSelect;    // はい・いいえ会話を起動したらtrue

    /// <summary>
    /// Set by QuestFinishWindowON before it calls WindowON.
    /// </summary>
    private bool isQuestFinish = false;

    /// <summary>
    /// Holds the tap guide created for the tutorial quest, so DestroyTutorialGuideFinger can remove
    /// it and forget it.
    /// </summary>
    private GameObject tutorialGuideFingerObject = null;

    protected override void Awake()
    {
        // The base Awake runs before any label or child object is touched.
        base.Awake();

        //=========================================================
        // ボタンがスクロールする前にラベルを表示させる対策
        //=========================================================

        AddRedirectComponentToChild(m_noOrderObjectParent);
        AddRedirectComponentToChild(m_acceptOrderObjectParent);
        AddRedirectComponentToChild(m_clearOrderObjectParent);
        AddRedirectComponentToChild(m_MapQuestObjectParent);
        AddRedirectComponentToChild(m_WorldQuestObjectParent);
        AddRedirectComponentToChild(m_guerrillaQuestObjectParent);

        // no order
        m_noOrderCancelLabel.text = StringTable.GetString(StringTable.TableData.BtnCancel);
        m_noOrderOKLabel.text = StringTable.GetString(StringTable.TableData.BtnOrder);

        // accept order
        m_accOdrCancelLabel.text = StringTable.GetString(StringTable.TableData.BtnCancel);
        m_accOdrFinishLabel.text = StringTable.GetString(StringTable.TableData.CommonExec);
        m_accOdrSuspendLabel.text = StringTable.GetString(StringTable.TableData.BtnSuspend);
        m_accOdrEnterLabel.text = StringTable.GetString(StringTable.TableData.BtnEntrance);
        m_accOdrDeliverLabel.text = StringTable.GetString(StringTable.TableData.QuestStartDelivery);
        m_accOdrOpenQuestLabel.text = StringTable.GetString(StringTable.TableData.QuestStartOrder);
        m_accOdrViewProgressLabel.text = StringTable.GetString(StringTable.TableData.BtnClearSearch);
        m_accOdrQuestTransferLabel.text = StringTable.GetString(StringTable.TableData.QuestDeliveryTransfer);
        m_accOdrQuestReturnLabel.text = StringTable.GetString(StringTable.TableData.QuestDeliveryReturn);
        m_accOdrNpcLabel.text = StringTable.GetString(StringTable.TableData.QuestCollectionArea);
        m_ReportTransferButtonLabel.text = StringTable.GetString(StringTable.TableData.CommonExec);

        // clear order
        m_clrOdrCancelLabel.text = StringTable.GetString(StringTable.TableData.BtnCancel);

        // map quest
        m_mapQuestJoinLabel.text = StringTable.GetString(StringTable.TableData.QuestJoinButton);
        m_mapQuestCancelLabel.text = StringTable.GetString(StringTable.TableData.CommonCancel01);

        // world quest
        m_worldQuestDeliverLabel.text = StringTable.GetString(StringTable.TableData.QuestStartDelivery);
        m_worldQuestCancelLabel.text = StringTable.GetString(StringTable.TableData.CommonCancel01);
        m_worldQuestFinishLabel.text = StringTable.GetString(StringTable.TableData.CommonExec);

        // guerrilla
        m_guerrillaQuestDpEnterLabel.text = "";
        m_guerrillaQuestDpRecoverLabel.text = StringTable.GetString(StringTable.TableData.BtnDepRecovery);
        m_guerrillaQuestCancelLabel.text = StringTable.GetString(StringTable.TableData.CommonCancel01);
        m_guerrillaQuestFinishLabel.text = StringTable.GetString(StringTable.TableData.CommonExec);

        //=========================================================
        // pamameter
        //=========================================================
        instance = this;

        //=========================================================
        // アクティブなGOを設定
        //=========================================================
        ChangeActiveParent(false, false, false, false, false, false);

        // Takes the first string of the constant entry; a non-numeric value throws a
        // FormatException and stops the rest of Awake.
        QUEST_ACCEPTMAX = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.QUEST_ACCEPT_MAX).value[0]);

        // The DP recovery menu is created once here and hidden a few lines later, so it exists but
        // is not visible until needed.
        m_DpRecoverObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "QuestClear/QuestTryFailMenu");
        m_DpRecoverMenu = m_DpRecoverObj.GetComponent<QuestTryFailMenu>();

        // ゲリラのDP再開時間
        maxDp = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_MAX).value[0]);
        regenerationMinutesPerDp = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);
        m_DpRecoverObj.SetActive(false);

        // アイテムセレクト
        m_DpRecoverItemSelectObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Evolution/EvolutionDungeonItemSelectMenu");
        m_DpRecoverItemSelectMenu = m_DpRecoverItemSelectObj.GetComponent<EvolutionDungeonItemSelectMenu>();
        m_DpRecoverItemSelectObj.SetActive(false);

        // Focus is set last, after every button label has its text and the generated menus exist.
        SetFocus();
    }

    private void Update()
    {
        // Nothing updates until a quest element is assigned.
        if (m_questElement == null)
        {
            return;
        }

        if (m_questElement.isGuerrillaRaidQuest)
        {
            // Guerrilla raid quests refresh their UI every frame, whether or not a join refresh is
            // pending.
            UpdateGuerrillaUI();
        }

        // Guerrilla UI updates every frame, but the join count refresh below is only for
        // time-limited raid quests.
        if (!m_questElement.isGuerrillaRaidLimitQuest)
        {
            return;
        }

        // m_JoinUpdate arms the countdown; while it is false the interval is not decremented.
        if (!m_JoinUpdate)
        {
            return;
        }

        m_JoinUpdateInterval -= Time.deltaTime;
        if (m_JoinUpdateInterval <= 0f)
        {
            // Clearing the flag before starting the coroutine means only one InfoJoinUpdate starts
            // per arming. For example, with an interval of 10 and frames of 0.016 s it fires after
            // about 625 frames and then waits until the flag is set true again.
            m_JoinUpdate = false;
            this.StartCoroutine(InfoJoinUpdate());
        }
    }

    private void OnDestroy()
    {
        // These menus were created through CreateUi rather than as children of this panel, so they
        // are destroyed explicitly here along with it.
        GameObject.Destroy(m_DpRecoverObj);
        GameObject.Destroy(m_DpRecoverItemSelectObj);
        instance = null;
    }

    private void CreateTutorialGuideFinger(GameObject parent, Vector2 position)
    {
        // The guide appears only when the shown quest is the tutorial quest, so m_questElement
        // must be set before this is called.
        if (m_questElement.quest_id == QuestOrderCategoryMenu.instance.TutorialQuestId)
        {
            // The guide is placed at the given x and y with z fixed at -100 under the given
            // parent.
            tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(new Vector3(position.x, position.y, -100), parent);
        }
    }

    private void DestroyTutorialGuideFinger()
    {
        // Safe to call more than once: the null check and the reset make later calls do nothing.
        if (tutorialGuideFingerObject != null)
        {
            GameObject.Destroy(tutorialGuideFingerObject);
            tutorialGuideFingerObject = null;
        }
    }

    /// <summary>
    /// The bar and clear info are stored before Open starts, so they are available to it. Open gets
    /// the bar's element, category, accept info, room info and campaign element, plus a callback
    /// that unloads unused assets. The coroutine runs on this component, so its GameObject must be
    /// active when InitInfo is called.
    /// </summary>
    public void InitInfo(QuestBar _select_bar, QuestClearInfo[] _questClearInfo)
    {
        m_select_bar = _select_bar;
        m_questClearInfo = _questClearInfo;
        StartCoroutine(Open(_select_bar.QuestElement, _select_bar.OrderCategory, _select_bar.QuestAcceptInfo
            , _select_bar.RoomInfo, _select_bar.campaignElement, () =>
        {
            // リソースの破棄
            Resources.UnloadUnusedAssets();
        }));
    }

    public void WindowOFF()
    {
        // m_backEventSkip is set before the GameObject is deactivated. In Unity, deactivating the
        // GameObject also stops coroutines running on it, including a pending InfoJoinUpdate.
        m_backEventSkip = true;
        gameObject.SetActive(false);
        DestroyTutorialGuideFinger();
    }

    public void QuestFinishWindowON()
    {
        // The flag is set first so that WindowON already sees the finish state when it opens the
        // window.
        isQuestFinish = true;
        WindowON();
    }
}
