/*
 * Shows a pet menu window with two modes: pets that can be synthesized and pets that can evolve.
 * Create instantiates the window, and Awake builds a fixed pool of bars and wires up the page and
 * click callbacks. Init then sorts the given pets into the two lists and shows the default mode.
 * Bars are refilled from the current mode's list one page at a time. Picking a bar hides this
 * window and opens a synthesis or evolution window. When that window closes, this one is either
 * shown again or reports OK through the stored result callback and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ペット合成・進化メニューウィンドウ
/// </summary>
public class PetSynEvoMenuWindow : UiPanelControl {
    private enum MenuMode {
        Synthesis = 0,  // 合成
        Evolution = 1,  // 進化
    }

    [SerializeField]
    private UILabel m_LeftTitleLabel = null;    // 左のみタイトル
    [SerializeField]
    private UILabel m_RightTitleLabel = null;    // 右のみタイトル
    [SerializeField]
    private UILabel m_SynthesisButtonLabel = null;  // 合成ボタン
    [SerializeField]
    private UILabel m_EvolutionButtonLabel = null;  // 進化ボタン
    [SerializeField]
    private UILabel m_BackButtonLabel = null;   // 戻るボタン
    [SerializeField]
    private UILabel m_TextLabel = null; // 説明文
    [SerializeField]
    private UISprite m_SynthesisButtonBack = null;  // 合成ボタン
    [SerializeField]
    private UISprite m_EvolutionButtonBack = null;  // 進化ボタン

    // スクロールバー
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel = null;
    // ページコントローラ
    [SerializeField]
    private BarPageControl m_BarPageCtrl = null;

    /// <summary>
    /// Fixed pool of MAX_BAR_COUNT bars that is reused for every page and mode.
    /// </summary>
    private List<PetBar> m_PetBarList = null;
    private GameObject   m_BarPrefab  = null;

    /// <summary>
    /// Full pet array kept from Init; synthesis materials are later drawn from it, not from the
    /// filtered lists.
    /// </summary>
    private PetData[] m_PetDatas;
    private List<PetData> m_SynthesisList;  // 合成出来るペットリスト
    private List<PetData> m_EvolutionList;  // 進化出来るペットリスト

    private UIFocusableComponent m_FocusCom = null;

    private System.Action<GameConstants.WindowResult> m_Result = null;

    private MenuMode m_SelectMode; // 現在のモード

    /// <summary>
    /// Serves as both the bar pool size and the page size, so page N shows list entries starting at
    /// (N-1)*10.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;
    private readonly Color32 BUTTON_SELECT_COLOR = new Color32(153, 255, 51, 255);

    /// <summary>
    /// 生成
    /// </summary>
    public static PetSynEvoMenuWindow Create(System.Action<GameConstants.WindowResult> result, PetData[] datas) {
        // ウィンドウ生成
        var gameObj = CommonApiBase.CreateUi("CommonPanel/NormalWindow/PetSynEvoMenu", "PetSynEvoMenuWindow");
        // Init runs after the object has been instantiated and relies on the lists allocated in
        // Awake, so Awake must already have run.
        var window = gameObj.GetComponent<PetSynEvoMenuWindow>();
        window.Init(result, datas);
        return window;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init(System.Action<GameConstants.WindowResult> result, PetData[] datas) {
        m_Result = result;
        m_PetDatas = datas;

        // A pet below its max level goes only to the synthesis list. A pet at or above max level
        // goes to the evolution list only if a next rank exists. For example, lv 30 of max 50 is
        // synthesis, while lv 50 of max 50 with a next rank is evolution. A maxed pet with no next
        // rank appears in neither list.
        foreach (var data in datas) {
            // ペット情報を取得
            var pet = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);
            // Pets with no master data entry are skipped entirely.
            if (pet == null) continue;

            // 主人公以外が連れて歩いているペットは対象外
            if (data.taking_mode != 0 && data.taking_character_no != PlayerController.inst.fieldPlayer.playerNo) continue;

            // 最大レベル未満の場合は合成リストに追加
            if (data.st_lv < pet.max_lv) {
                m_SynthesisList.Add(data);
                continue;
            }

            // 派生先があれば進化リストに追加
            var nextpet = GlobalResources.GLOBAL_RESOURCES.petsData.FindNextRankPet(pet);
            if (nextpet != null) m_EvolutionList.Add(data);
        }

        // 初期化完了のタイミングでモードを構築する
        SetMode(m_SelectMode);
    }

    /// <summary>
    /// 起動時処理
    /// メンバ変数の初期化を行う
    /// </summary>
    protected override void Awake() {
        base.Awake();

        m_PetBarList = new List<PetBar>();
        m_BarPrefab  = (GameObject)Resources.Load(PetBar.BAR_RES_PATH);
        m_SynthesisList = new List<PetData>();
        m_EvolutionList = new List<PetData>();

        m_LeftTitleLabel.text        = StringTable.GetStringTable(StringTable.TableData.ST_PUT_AWAY_SEARCH);   // 引き離し調査
        m_SynthesisButtonLabel.text  = StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS);        // 合成
        m_EvolutionButtonLabel.text  = StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION);         // 進化
        // 戻る
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CM_BACK);

        // バー作成
        CreateBar();
        // ページコントローラに処理を登録
        m_BarPageCtrl.UpdateFunc = (int page) => UpdateBar();

        // バークリック時の登録
        m_ScrollBarPanel.BarClickFunc = (GameObject bar) => ClickBar(bar);

        // フォーカス処理設定
        SetFocus();
    }

    /// <summary>
    /// ペットストレージリストの情報を取得し自身に格納する
    /// </summary>
    private IEnumerator InfoUpdate() {
        // Both lists are emptied before fetching, so they stay empty if the callback never runs.
        m_SynthesisList.Clear();
        m_EvolutionList.Clear();

        // The callback starts m_EvolutionList as a new list and then adds matching entries
        // from the fetched list to it while iterating the fetched list.
        var calltask = PetManageWindow.GetPetList((List<PetData> arg1, PetData? arg2) => {
            m_EvolutionList = new List<PetData>();

            foreach (var data in arg1) {
                // ペット情報を取得
                var pet = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);
                // １つでも派生先があれば進化リストに追加
                var nextpet = GlobalResources.GLOBAL_RESOURCES.petsData.FindNextRankPet(pet);
                if (nextpet != null) {
                    if (data.taking_character_no != PlayerController.inst.fieldPlayer.playerNo) continue; // 主人公以外のペット対象

                    if (data.taking_mode != 0) continue;    // 連れて歩くをしていくないと進化出来ない

                    m_EvolutionList.Add(data);
                    continue;
                }

                // 最大レベルの場合は合成押し
                if (data.st_lv >= pet.max_lv) m_SynthesisList.Add(data);
            }
        });

        // Steps the fetch enumerator by hand and yields each step, so this coroutine waits for the
        // fetch to finish before rebuilding the mode.
        while (calltask.MoveNext()) {
            yield return calltask.Current;
        }

        // Rebuilds the current mode from the refreshed lists, which also resets to page 1.
        SetMode(m_SelectMode);

        yield break;
    }

    /// <summary>
    /// バーを作成する
    /// </summary>
    private void CreateBar() {
        PetBar     bar;
        UIDragPanelContents content;

        // バーを最大数作成
        for (int i = 0; i < MAX_BAR_COUNT; i++) {
            // Each bar is parented under the scroll panel's bar root and registered with the panel
            // so its clicks reach ClickBar.
            bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PetBar>();

            // スクロールパネルに追加
            m_ScrollBarPanel.AddBar(bar.gameObject);

            // ドラッグ可能な親オブジェクトに追加
            content = bar.gameObject.AddComponent<UIDragPanelContents>();
            content.draggablePanel = m_ScrollBarPanel.draggablePanel;

            // Bars start hidden; UpdateBar activates only those that have data for the current
            // page.
            bar.gameObject.SetActive(false);

            m_PetBarList.Add(bar);
        }

        // 初期状態としてバーを再配置する
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// バーを更新する
    /// </summary>
    private void UpdateBar() {
        // The bars show whichever list matches the current mode.
        List<PetData> petDataLis = (m_SelectMode == MenuMode.Synthesis) ? m_SynthesisList : m_EvolutionList;

        // NowPage is 1-based. With NowPage 3, pageOffset is 20 and the bars show indices 20 to 29.
        // If the list holds 25 entries, bars 5 to 9 are hidden.
        int pageOffset = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

        // ペットバーを必要数表示
        for (int i = 0; i < MAX_BAR_COUNT; i++) {
            int index = pageOffset + i;
            if (index >= petDataLis.Count) {
                // 足りないときはバーを非表示
                m_PetBarList[i].gameObject.SetActive(false);
            } else {
                // データが存在する場合はバーを表示して情報更新
                m_PetBarList[i].gameObject.SetActive(true);
                m_PetBarList[i].PetData = petDataLis[index];
            }
        }

        // スクロール情報をリセットする
        m_ScrollBarPanel.ScrollReset();
    }

    /// <summary>
    /// 情報バークリック時
    /// </summary>
    private void ClickBar(GameObject obj) {
        // Clicks that do not come from an object with a PetBar component are ignored.
        if (obj == null) return;

        PetBar bar = obj.GetComponent<PetBar>();

        if (bar == null) return;

        switch (m_SelectMode) {
            case MenuMode.Synthesis:
                // 合成選択画面へ
                SynthesisTask(bar);
                break;

            case MenuMode.Evolution:
                // "進化"ウィンドウを表示
                PetEvolutionWindow.Create((GameConstants.WindowResult res) => {
                    if (res == GameConstants.WindowResult.Cancel) {
                        // 自身を再表示
                        this.gameObject.SetActive(true);
                    } else {
                        m_Result.Invoke(GameConstants.WindowResult.OK);
                        Destroy(this.gameObject);
                    }
                }, bar.PetData, bar.Element);
                // This window is hidden rather than destroyed while the evolution window is open,
                // so a cancel can bring it back unchanged.
                this.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 表示モード設定
    /// </summary>
    private void SetMode(MenuMode mode) {
        m_SelectMode = mode;
        // count stays 0 if the mode matches neither branch, which gives the page controller an
        // empty list.
        int count = 0;

        if (m_SelectMode ==  MenuMode.Synthesis) {
            // 合成ボタンの色変更
            m_SynthesisButtonBack.color = new Color32(153, 255, 51, 255);
            m_EvolutionButtonBack.color = Color.white;
            m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_MATERIAL_SELECT);     // 素材選択
            m_TextLabel.text       = StringTable.GetStringTable(StringTable.TableData.ST_SELECT_BACK);          // もどって様子をみる
            count = m_SynthesisList.Count;
        } else if (m_SelectMode == MenuMode.Evolution) {
            // 進化ボタンの色変更
            m_SynthesisButtonBack.color = Color.white;
            m_EvolutionButtonBack.color = new Color32(153, 255, 51, 255);
            m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_Select_or_pet);        // 進化ペット選択
            m_TextLabel.text       = StringTable.GetStringTable(StringTable.TableData.ST_PET_EVOLUTION);        // ペットはまだ成長していない
            count = m_EvolutionList.Count;
        }

        // バーの最大数変更
        m_BarPageCtrl.CalcMaxPage(count, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;

        UpdateBar();
    }

    /// <summary>
    /// 合成処理呼び出し
    /// </summary>
    private void SynthesisTask(PetBar select_bar) {
        // Declared before Create so the callback lambda can capture it. The lambda runs only after
        // the user acts, by which time state has been assigned.
        PetStatusWindow state = null;

        // 合成を行うペットの状態を表示
        state = PetStatusWindow.Create(action => {
            // 合成する
            if (action == "change") {
                // ペット情報を破棄
                Destroy(state.gameObject);

                // 素材にできるペットを集める
                var materials = new List<PetData>();
                // Any pet in the full array can become a material unless it is locked, being taken
                // along, or is the base pet itself (matched by pet_uid).
                foreach (var pet in m_PetDatas) {
                    // ロックが有効なら合成に使用出来ない
                    if (pet.lock_flg) continue;

                    // 連れて歩いているペットは合成に使用出来ない
                    if (pet.taking_mode != 0) continue;

                    // 合成するペットは除外
                    if (pet.pet_uid == select_bar.PetData.pet_uid) continue;

                    materials.Add(pet);
                }

                // 素材選択
                PetSynthesisMenu menu = null;
                menu = PetSynthesisMenu.Create(result => {
                    // On cancel, only the material menu closes and this window reappears. On
                    // success, OK is reported upward and both windows are destroyed.
                    if (result == GameConstants.WindowResult.Cancel) {
                        Destroy(menu.gameObject);
                        this.gameObject.SetActive(true);
                    } else {
                        m_Result.Invoke(GameConstants.WindowResult.OK);
                        Destroy(menu.gameObject);
                        Destroy(this.gameObject);
                    }
                }, materials, select_bar.PetData);

            } else if (action == "back") { // 戻る
                Destroy(state.gameObject);
                this.gameObject.SetActive(true);
            }
        }, select_bar.PetData, select_bar.Element);

        // 餌やりボタンを非表示
        state.ToFeedButtonObj.SetActive(false);

        // ボタンのラベルを変更
        state.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CM_CANCEL);
        state.OkButtonLabel.text     = StringTable.GetStringTable(StringTable.TableData.PET_SYNTHESIS);
        state.TextLabel.text         = StringTable.GetStringTable(StringTable.TableData.ST_BASE_PET);

        state.SetFocus();

        // Hidden until the status or material window closes and reactivates it, or destroys it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 自身の子オブジェクトをクリックした際に呼ばれる
    /// 無限スクロールバーもここから呼ばれる
    /// </summary>
    public override void OnChildClick(GameObject component) {
        // Click handling is routed through a coroutine; the clicked object is identified by its
        // GameObject name.
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component) {
        // 進化ボタンクリック処理
        if (component.name == "Btn_Evolution") {
            SetMode(MenuMode.Evolution);
            yield break;
        }
        // 合成ボタンクリック処理
        if (component.name == "Btn_Synthesis") {
            SetMode(MenuMode.Synthesis);
            yield break;
        }

        // Any other name, such as a pet bar, ends here; bar clicks are handled by ClickBar through
        // the scroll panel.
        if (component.name != "BackButtonBack") yield break;

        // 戻るボタンクリック処理
        m_Result.Invoke(GameConstants.WindowResult.Cancel);

        // このウィンドウを削除
        Destroy(gameObject);
        yield break;
    }

    /// <summary>
    /// 戻るボタンクリック時に呼ばれる
    /// </summary>
    public override void OnBackKey() {
        // ウィンドウが開いている場合前面のウィンドウのみ終了する
        if (OverlayUiPanelControl.isExist) return;

        // When no overlay window is open, the back key behaves like the back button: it reports
        // Cancel and destroys this window.
        m_Result.Invoke(GameConstants.WindowResult.Cancel);

        // 消去
        Destroy(gameObject);
    }

    /// <summary>
    /// フォーカス処理設定
    /// </summary>
    private void SetFocus() {
        // Focus order follows GetFocusObjList: back button, evolution button, synthesis button,
        // the pooled bars, and then the page controller's objects.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        
        // キャンセル機能
        m_FocusCom.onCancelKeyAction = delegate {
            // The cancel key only moves focus to the back button; it does not close the window.
            m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// フォーカス可能オブジェクトのリストを取得する
    /// </summary>
    private List<GameObject> GetFocusObjList() {
        // フォーカス可能情報リストを返す
        List<GameObject> retList = new List<GameObject>();

        // 戻るボタン
        retList.Add(m_BackButtonLabel.transform.parent.gameObject);

        // モード変更
        retList.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
        // Each button's focusable object is the parent of its label, not the label itself.
        retList.Add(m_SynthesisButtonLabel.transform.parent.gameObject);

        // ペットバー
        foreach (var bar in m_PetBarList) {
            // All pooled bars are added, including the hidden ones.
            retList.Add(bar.gameObject);
        }

        // ページコントローラ
        retList.AddRange(m_BarPageCtrl.GetFocusObjList());

        return retList;
    }
}
