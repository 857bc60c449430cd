/*
 * Shows the player's accepted quests as a scrollable list of bars, with a detail window, a button
 * that starts or stops progress tracking, and a report button that offers a warp to the quest
 * giver. Awake sets the labels and loads the bar prefab. Start runs the Init coroutine, which
 * fetches inventory, equipment, the clear list and the accepted quests one after another, then
 * builds the bars and focus list and selects the first bar. Bar clicks go through SelectExec, and
 * the progress button runs PushProgressButton. m_isInit and m_isYesNoSelect block input while
 * loading or while a request is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.UI.QuestMenu;

/// <summary>
/// 受注クエスト一覧画面
/// </summary>
public class QuestAcceptListWindow : UiPanelControl
{
    /// <summary>
    /// 詳細ウィンドウ
    /// </summary>
    [SerializeField]
    private AcceptQuestDetailMenu m_qdDetailWindow = null;

    /// <summary>
    /// タイトルを表示するラベル
    /// </summary>
    [SerializeField]
    private UILabel m_titleLabel = null;

    /// <summary>
    /// 進行状態を表示するラベル
    /// </summary>
    [SerializeField]
    private UILabel m_progressLabel = null;

    /// <summary>
    /// 進行開始ボタン
    /// </summary>
    [SerializeField]
    private UISprite m_progressBack = null;

    /// <summary>
    /// 進行開始ボタンのコライダー
    /// </summary>
    [SerializeField]
    private BoxCollider m_progressCol = null;

    /// <summary>
    /// ドラッグ出来るパネル
    /// </summary>
    [SerializeField]
    private UIDraggablePanel m_questAcceptPanel = null;

    /// <summary>
    /// バーを自動で横に並べていくグリッド
    /// </summary>
    [SerializeField]
    private UIGrid m_grid = null;

    /// <summary>
    /// 生成したバーリスト
    /// </summary>
    private List<QuestBar> m_barList = null;

    /// <summary>
    /// 選択しているバー
    /// </summary>
    private QuestBar m_selectBar = null;

    /// <summary>
    /// 選択しているクエストの報告NPC情報
    /// </summary>
    private NPCElement m_selectQuestAcceptNPCinfo = null;

    /// <summary>
    /// クエスト受注リスト
    /// </summary>
    private QuestAcceptInfo[] m_questAcceptArray = null;

    /// <summary>
    /// ボタンの色(無効)
    /// </summary>
    private readonly UnityEngine.Color32 OFF_BUTTON_COLOR = new UnityEngine.Color32(121, 121, 121, 255);

    /// <summary>
    /// 進行状態パネル表示設定のキー
    /// </summary>
    private const string QUEST_PROGRESS_PANEL_KEY = "QUEST_PROGRESS_PANEL";

    /// <summary>
    /// バーのプレハブ
    /// </summary>
    private GameObject m_barPrefab = null;

    /// <summary>
    /// インベントリ 所持品データ
    /// </summary>
    private InventoryListResponsePacket.Bag[] m_bag = null;

    /// <summary>
    /// 装備中リストリスポンス
    /// </summary>
    private EquipListResponsePacket m_equip = null;

    /// <summary>
    /// クリア達成リスト
    /// </summary>
    private int[] m_achieve = null;

    /// <summary>
    /// 今Yes,No選択中かどうか
    /// </summary>
    private bool m_isYesNoSelect = false;

    /// <summary>
    /// 初期化されたかどうか
    /// </summary>
    private bool m_isInit = false;

    /// <summary>
    /// UIFocusableComponent
    /// </summary>
    private UIFocusableComponent m_focusCom = null;

    /// <summary>
    /// バー選択時のコールバック
    /// </summary>
    private System.Action<QuestBar> onSelectQuestCallback;

    protected override void Awake()
    {
        // The main UI is hidden as soon as the window is created, before the base class set-up
        // runs.
        UIManager.MainUIVisible = false;

        base.Awake();

        // リスト初期化
        m_barList = new List<QuestBar>();
        // One delegate is stored and handed to every bar in CreateBar, so each bar click ends up
        // in SelectExec.
        onSelectQuestCallback = SelectExec;

        // 進行開始 の文字
        m_progressLabel.text = StringTable.GetStringTable(StringTable.TableData.quest_manager2);

        // タイトル変更
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.quest_manager1)
                            + "「" + QuestUtil.GetOrderCategoryName(QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER) + "」";
        
        // バーのプレハブデータ読み込み
        m_barPrefab = Resources.Load("PreUIPrefab/supportUI/QuestElemBase") as GameObject;
    }

    private void Start()
    {
        // Bars are built asynchronously, so m_barList is still empty right after Start returns and
        // m_isInit stays false until Init finishes.
        StartCoroutine(Init());
    }

    /// <summary>
    /// 破棄時の処理
    /// </summary>
    private void OnDestroy()
    {
        // 一度クエストを選択したときだけ書き込む
        if (m_selectBar != null)
        {
            // Clears the "new" mark only for the bar that was last selected; m_selectBar is null
            // when the list was empty, so nothing is written then.
            QuestUtil.DeleteNewAcceptQuest(m_selectBar.QuestElement.quest_id);
        }

        // メニューアイコン更新
        MenuIconExec.AddIcon(MenuIconDatas.IconKind.QuestAccept);
    }

    /// <summary>
    /// バーの生成
    /// </summary>
    private IEnumerator Init()
    {
        ///サーバから引っ張って持ってくる
        // インベントリAPI
        CommonUtilBase.CreateConnectDialog();
        // Each request is awaited in turn, so m_bag, m_equip and m_achieve are filled before
        // CreateBar computes each bar's progress from them.
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket _obj) =>
        {
            m_bag = _obj.inBag;
        });

        // 装備中リスト取得
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket obj) => { m_equip = obj; }, new EquipListRequestPacket());

        // クリア達成リスト取得
        yield return CommonApi.AchieveGetClearListStart((int[] dst) => { m_achieve = dst; });

        // 受注クエストリスト取得
        yield return CommonApi.QuestAcceptListStart((QuestAcceptListResponse arg) =>
        {
            // The server's order is kept; the bar list follows this array, minus any quests that
            // are not found in the quest data.
            m_questAcceptArray = arg.infoS;
        });

        // BARの生成
        CreateBar();

        // フォーカスを出来るようにする
        SetFocus();

        // 進行状態ボタンの表示切替
        m_progressLabel.transform.parent.gameObject.SetActive(PlayerPrefs.GetInt(QUEST_PROGRESS_PANEL_KEY) != 0 && GameSystem.inst.mainUISetting.questProgressPanelEnable);

        // 進行中かどうかをチェック、状態によって文字を変更
        if (m_barList.Count > 0 && SceneManager.questProgressManager.progressQuestId == m_barList[0].QuestElement.quest_id)
        {
            // The first bar is checked because it is the one selected by default below; if it is
            // the tracked quest, the button shows the in-progress text in green.
            m_progressLabel.text = StringTable.GetStringTable(StringTable.TableData.quest_manager3);
            m_progressLabel.color = UnityEngine.Color.green;
        }
        else
        {
            m_progressLabel.color = UnityEngine.Color.white;
            m_progressLabel.text = StringTable.GetStringTable(StringTable.TableData.quest_manager2);
        }

        // The connect dialog stays up through bar creation and focus setup and is removed only
        // once the list is built.
        CommonUtilBase.DeleteConnectDialog();

        if (m_barList.Count > 0)
        {
            // 情報を window に流し込む
            m_selectQuestAcceptNPCinfo = QuestUtil.CheckEnableReportmapChange(m_barList[0].QuestElement.accept_npc);
            // The report option is enabled only when an accept NPC was found and progress is at
            // least 100, e.g. 100 gives true, while 99 or a null NPC gives false.
            m_qdDetailWindow.SetQuestInfo(m_barList[0], ref m_bag, ref m_equip, (m_selectQuestAcceptNPCinfo != null && QuestUtil.GetQuestProgress(m_barList[0].QuestElement, m_barList[0].QuestAcceptInfo, m_bag, m_equip, m_achieve) >= 100));

            // 最初のバーだけ色を変える
            m_barList[0].ChangeColor(true);

            // 最初のバーを一時変数に挿入
            m_selectBar = m_barList[0];
        }
        else
        {
            // バーが 1 本も無いときは空のバーを表示
            GameObject emptyBar = CommonApiBase.CreatePreUI(m_barPrefab, m_grid.transform);
            QuestBar emptyQuestBar = emptyBar.GetComponent<QuestBar>();
            // The empty bar gets a null callback and is never added to m_barList, so it cannot be
            // selected and is left out of the focus list.
            emptyQuestBar.Initialize(QuestListMenuItem.CreateForEmpty(QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER), null);

            m_grid.Reposition();
            m_questAcceptPanel.ResetPosition();

            // With no selection, OnDestroy and the first check in SelectExec skip clearing any
            // "new" mark.
            m_selectBar = null;

            // 進行状態ボタンを非表示
            m_progressLabel.transform.parent.gameObject.SetActive(false);
        }

        // Set only after everything above, so OnChildClick and ReportButtonAction ignore clicks
        // made during loading.
        m_isInit = true;

        // The report handler is attached last; ReportButtonAction swaps it for a no-op while its
        // dialog is open and restores this same handler on No.
        m_qdDetailWindow.reportButtonClickAction = new Action(ReportButtonAction);
    }

    /// <summary>
    /// 選択したときのバーの色変更
    /// </summary>
    /// <param name="_selectBar"></param>
    private void SelectExec(QuestBar _selectBar)
    {
        // Yes, Noダイアログが表示されていたら操作させない
        if (m_isYesNoSelect)
        {
            // m_isYesNoSelect is also true while the progress request from PushProgressButton is
            // pending, so selection is blocked then too.
            return;
        }
        
        // 一度クエストを選択したときだけ書き込む
        if (m_selectBar != null)
        {
            // The previously selected bar loses its "new" mark here, and the line below also
            // clears IsNew on that previous bar, not on the one just clicked.
            QuestUtil.DeleteNewAcceptQuest(m_selectBar.QuestElement.quest_id);
        }

        // 選択したアイコンの色を変える処理
        m_selectBar.IsNew = false;
        foreach (var bar in m_barList)
        {
            // Only the clicked bar is drawn as selected; every other bar in the list is reset.
            bar.ChangeColor(bar == _selectBar);
        }

        // 選択されたバーを一時変数に入れておく
        m_selectBar = _selectBar;

        // "進行状態" 実装
        // ギルド救援・ワールドボス・ワールド討伐は進行開始不可
        if (_selectBar.QuestElement.isGuerrillaRaidQuest || _selectBar.QuestElement.isWorldBossQuest || _selectBar.QuestElement.isWorldQuest)
        {
            m_progressCol.enabled = false;
            // Label and button background share the greyed constant, and the collider is switched
            // off so the button cannot be pressed.
            m_progressBack.color = m_progressLabel.color = OFF_BUTTON_COLOR;
            m_progressLabel.text = StringTable.GetStringTable(StringTable.TableData.quest_manager2);
        }
        else
        {
            // 進行ボタンを触れるようにする
            m_progressCol.enabled = true;
            // White is the default; the branch below turns the label green when this quest is the
            // tracked one.
            m_progressBack.color = m_progressLabel.color = UnityEngine.Color.white;

            if (SceneManager.questProgressManager.progressQuestId == m_selectBar.QuestElement.quest_id)
            {
                m_progressLabel.text = StringTable.GetStringTable(StringTable.TableData.quest_manager3);
                m_progressLabel.color = UnityEngine.Color.green;
            }
            else
            {
                m_progressLabel.text = StringTable.GetStringTable(StringTable.TableData.quest_manager2);
            }
        }

        // 情報を window に流し込む
        m_selectQuestAcceptNPCinfo = QuestUtil.CheckEnableReportmapChange(_selectBar.QuestElement.accept_npc);
        // Same rule as in Init: the detail window enables reporting only with an accept NPC and
        // progress of 100 or more.
        m_qdDetailWindow.SetQuestInfo(_selectBar, ref m_bag, ref m_equip, (m_selectQuestAcceptNPCinfo != null && QuestUtil.GetQuestProgress(_selectBar.QuestElement, _selectBar.QuestAcceptInfo, m_bag, m_equip, m_achieve) >= 100));
    }

    /// <summary>
    /// 子ボタンが押された時に呼ばれる
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // ロード中
        if (!m_isInit)
        {
            return;
        }

        // Only the child named "pushProgressButton" is handled here; bar clicks reach SelectExec
        // through the bar callback instead.
        string name = component.name;

        // Yes,Noダイアログが表示されていたら操作させない
        if (m_isYesNoSelect)
        {
            return;
        }

        // 進行状態ボタンが押されたらだけクエストの進行をさせるように実装
        if (name == "pushProgressButton")
        {
            StartCoroutine(PushProgressButton());
        }
    }

    /// <summary>
    /// 進行開始ボタンのサーバー処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator PushProgressButton()
    {
        // 操作が許可されていなければ何もしない
        if (!m_qdDetailWindow.isControlPermit)
        {
            // isControlPermit is cleared by isControlEnable while a tracking request runs, so
            // repeated presses do nothing until it finishes.
            yield break;
        }

        // ギルド救援・ワールドボス・ワールド討伐は進行開始不可
        if (m_selectBar.QuestElement.isGuerrillaRaidQuest || m_selectBar.QuestElement.isWorldBossQuest || m_selectBar.QuestElement.isWorldQuest)
        {
            // Matches the disabled collider set in SelectExec, so these quest types are refused
            // even if the handler runs.
            yield break;
        }

        // Pressing the button on the tracked quest stops tracking at once with no server wait; any
        // other quest is sent to the progress manager to become tracked.
        if (SceneManager.questProgressManager.progressQuestId == m_selectBar.QuestElement.quest_id)
        {
            // 進行中なら進行を解除
            SceneManager.questProgressManager.SuspendQuest(-1);
            m_progressLabel.text = StringTable.GetStringTable(StringTable.TableData.quest_manager2);
            m_progressLabel.color = UnityEngine.Color.white;
        }
        else
        {
            // 通信中は操作させない
            isControlEnable(false);

            // The label turns green only when the callback reports success; on failure it keeps
            // its previous text and color.
            yield return SceneManager.questProgressManager.SetQuestData((bool res) =>
            {
                // リクエスト成功 わかりやすく色変更
                if (res)
                {
                    m_progressLabel.text = StringTable.GetStringTable(StringTable.TableData.quest_manager3);
                    m_progressLabel.color = UnityEngine.Color.green;
                }
            }, m_selectBar.QuestElement, m_selectBar.QuestAcceptInfo, m_bag, m_equip, null);

            // Controls are re-enabled after the request finishes, whether it succeeded or not.
            isControlEnable(true);
        }
    }

    /// <summary>
    /// Yes, Noダイアログが表示されたら操作できないように実装
    /// </summary>
    /// <param name="_enable"></param>
    private void isControlEnable(bool _enable)
    {
        // One flag drives both this window's input block and the detail window's permission, so
        // they are always set together.
        m_isYesNoSelect = !_enable;
        m_qdDetailWindow.isControlPermit = _enable;
    }

    /// <summary>
    /// 報告ボタンが押された時の処理
    /// </summary>
    private void ReportButtonAction()
    {
        // WARP用のクエスト情報を持ってくる
        NPCElement acceptNPCInfo;

        // Yes, No Window を呼ぶ用
        // Yes が選択されたら、依頼主の場所へ移動
        YesNoExec yesno;

        // ロード中
        if (!m_isInit)
        {
            return;
        }

        // Yes,Noダイアログが表示されていたら操作させない
        if (m_isYesNoSelect)
        {
            return;
        }

        // 必要な変数の初期化
        acceptNPCInfo = GlobalResources.GLOBAL_RESOURCES.npcData.find(m_selectBar.QuestElement.accept_npc);

        // nullならYes　選択できない
        if (null == acceptNPCInfo)
        {
            // Without NPC data for the accept NPC there is nowhere to warp, so no dialog is shown.
            return;
        }

        // ダイアログ表示中は報告ボタンを無効にする
        m_qdDetailWindow.reportButtonClickAction = () => { };

        // この画面を非表示にする
        this.gameObject.SetActive(false);

        // 詳細ウィンドウを非表示にする
        m_qdDetailWindow.gameObject.SetActive(false);

        // Both this window and the detail window are already hidden; Yes hands off to the map
        // change, while No shows both again and reattaches the report handler.
        yesno = YesNoExec.Create((bool isYes) =>
        {
            if (isYes)
            {
                QuestUtil.QuestReportMapChange(acceptNPCInfo);
            }
            else
            {
                // 画面を元に戻す
                this.gameObject.SetActive(true);
                m_qdDetailWindow.gameObject.SetActive(true);

                m_qdDetailWindow.reportButtonClickAction = new Action(ReportButtonAction);
            }
        },

        StringTable.GetStringTable(StringTable.TableData.quest_manager13),
        StringTable.GetStringTable(StringTable.TableData.YES_NO_MAPWARP_DIALOG3)
        );

        // Replaces the dialog's default button texts with the warp label and the common No label.
        yesno.SetButtonText(
            StringTable.GetStringTable(StringTable.TableData.YES_NO_MAPWARP_BUTTON),
            StringTable.GetStringTable(StringTable.TableData.common_no)
        );
    }

    /// <summary>
    /// フォーカスを出来るようにする
    /// </summary>
    private void SetFocus()
    {
        // The array is built once here, so bars created later would not be focusable without
        // rebuilding it.
        List<GameObject> focusObjList = GetFocusObjList();

        // フォーカスを出来るようにする
        m_focusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// フォーカスできる要素リストを取得する
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // フォーカスを出来るようにするリスト
        List<GameObject> focusObjList = new List<GameObject>();

        // バーをリストの中に入れていく
        for (int i = 0; i < m_barList.Count; i++)
        {
            // Bars come first so focus order follows the list order, followed by the detail
            // window's elements and then the progress button.
            focusObjList.Add(m_barList[i].gameObject);
        }

        // 詳細ウィンドウのフォーカス可能要素を取得
        focusObjList.AddRange(m_qdDetailWindow.GetFocusObjList());

        // 進行状態ボタン
        focusObjList.Add(m_progressLabel.transform.parent.gameObject);

        return focusObjList;
    }

    /// <summary>
    /// クエスト一覧バーを生成する
    /// 受注リストからクエスト情報を探し、
    /// バーに設定する
    /// </summary>
    private void CreateBar()
    {
        // If the prefab failed to load no bars are made, and Init falls through to the empty-list
        // branch.
        if (m_barPrefab == null)
        {
            return;
        }

        // Indices in m_questAcceptArray and m_barList can differ, because entries whose quest data
        // is missing are skipped.
        for (int i = 0; i < m_questAcceptArray.Length; i++)
        {
            // バーのデータを持ってくる(引数に依る)
            QuestElement qEle = GlobalResources.GLOBAL_RESOURCES.questData.find(m_questAcceptArray[i].quest_id);
            if (qEle == null)
            {
                continue;
            }

            // バーを生成
            GameObject bar = CommonApiBase.CreatePreUI(m_barPrefab, m_grid.transform);

            // バー生成
            if (bar != null)
            {
                // バー情報を取得
                QuestBar questBar = bar.GetComponent<QuestBar>();

                // 進行度取得
                int progress = QuestUtil.GetQuestProgress(qEle, m_questAcceptArray[i], m_bag, m_equip, m_achieve);

                // バーの初期化
                questBar.Initialize(QuestListMenuItem.CreateForNormalQuest(
                    QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER, qEle, RoutineCampaignUtil.FindActiveCampaign(qEle), m_questAcceptArray[i], progress
                ), onSelectQuestCallback);

                //クエストのバーが新規かどうかの判定
                questBar.IsNew = QuestUtil.ContainsNewAcceptQuest(questBar.QuestElement.quest_id);

                // ドラッグできるコンポーネント付加
                // ドラッグ出来るパネルを指定しないとスクロールバーで移動しない可能性あり
                UIDragPanelContents dragPanelContents = bar.AddComponent<UIDragPanelContents>();
                // Without this link, dragging on a bar would not scroll the list panel.
                dragPanelContents.draggablePanel = m_questAcceptPanel;

                // リストに加える
                m_barList.Add(questBar);
            }
        }

        // グリッドに登録
        m_grid.Reposition();

        // ドラッグスクロールパネルを初期化
        m_questAcceptPanel.ResetPosition();
    }
}
