/*
 * Drives the league top menu. Awake fills the labels, wires every button to this panel, prepares a
 * full-screen touch blocker and builds the focus links. Start runs Init, which calls the league
 * init API and then UpdateLeagueStatus to fill in stamina, rank, rankings and the match record.
 * Clicks pass through OnChildClick into ClickTask, which maps the button name to a sub-task such
 * as entry, shop purchase, ranking, reward or inspection. The flags m_isInit, m_isProcessing and
 * m_isBackKey, together with the blocker collider, keep only one task running at a time and decide
 * when the back key may close the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アリーナ トップ画面クラス
/// </summary>
public class LeagueMenuWindow : UiPanelControl {

    // 1ページ最大バー数
    private readonly int PAGE_MAX_BAR = 10;

    // リーグステータスAPI コール間隔（秒数）
    private readonly float LEAGUE_STATUS_GET_INTERVAL = 30.0f;

    /// <summary>
    /// Labels
    /// </summary>

    [SerializeField]
    private UILabel m_nameLabel;

    /// <summary>
    /// Filled by UpdateLeagueStatus with the formatted rank point; Awake clears it so nothing stale
    /// shows before the first response arrives.
    /// </summary>
    [SerializeField]
    private UILabel m_rankPointLabel;

    /// <summary>
    /// Shows current stamina against m_staminaMax once the league status has been fetched.
    /// </summary>
    [SerializeField]
    private UILabel m_staminaInfoLabel;

    [SerializeField]
    private UILabel m_staminaRecoverButtonLabel;

    /// <summary>
    /// Heading for the total ranking; its value label is the matching ...RankLabel field, which
    /// stays empty until status arrives.
    /// </summary>
    [SerializeField]
    private UILabel m_toralRankingLabel;

    [SerializeField]
    private UILabel m_toralRankingRankLabel;

    [SerializeField]
    private UILabel m_featureRankingLabel;

    [SerializeField]
    private UILabel m_featureRankingRankLabel;

    /// <summary>
    /// Receives the multi-line match record string built in UpdateLeagueStatus.
    /// </summary>
    [SerializeField]
    private UILabel m_resultInfoLabel;

    [SerializeField]
    private UILabel m_rankingButtonLabel;

    [SerializeField]
    private UILabel m_rankMatchButtonLabel;

    [SerializeField]
    private UILabel m_rankMatchButtonUseLabel;

    [SerializeField]
    private UILabel m_practiceButtonLabel;

    [SerializeField]
    private UILabel m_ruleDescButtonLabel;

    [SerializeField]
    private UILabel m_inspectionButtonLabel;

    [SerializeField]
    private UILabel m_rewardButtonLabel;

    [SerializeField]
    private UILabel m_closeButtonLabel;


    /// <summary>
    /// Buttons
    /// </summary>

    [SerializeField]
    private GameObject m_staminaRecoverButton;

    /// <summary>
    /// ClickTask dispatches on each button GameObject's name, so these objects must keep the names
    /// listed in categoryName2id or their clicks are silently ignored.
    /// </summary>
    [SerializeField]
    private GameObject m_rankingButton;

    [SerializeField]
    private GameObject m_rankMatchButton;

    [SerializeField]
    private GameObject m_practiceMatchButton;

    [SerializeField]
    private GameObject m_ruleDescButton;

    /// <summary>
    /// Optional: may be unassigned in the prefab, and Awake destroys it and sets it to null when
    /// the inspector UI is disabled; layout, focus links and Awake all check for null.
    /// </summary>
    [SerializeField]
    private GameObject m_inspectionButton;

    [SerializeField]
    private GameObject m_rewardButton;

    [SerializeField]
    private GameObject m_closeButton;

    /// <summary>
    /// Hidden by SetHelpBookElement when no enabled help entry exists for this window.
    /// </summary>
    [SerializeField]
    private GameObject m_helpBookButton;


    /// <summary>
    /// Sprites
    /// </summary>

    [SerializeField]
    private UISprite m_leagueRankIconSprite;

    /// <summary>
    /// This sprite and the icon below are greyed together with the stamina recover button when
    /// stamina is already at its maximum.
    /// </summary>
    [SerializeField]
    private UISprite m_staminaRecoverButtonSprite;

    [SerializeField]
    private UISprite m_staminaRecoverIconSprite;

    /// <summary>
    /// Greyed together with the rank match button when stamina is zero or less.
    /// </summary>
    [SerializeField]
    private UISprite m_rankMatchButtonSprite;

    [SerializeField]
    private UISprite m_rankMatchIconSprite;

    /// <summary>
    /// Full-screen collider that swallows touches while a request or sub-window is active; enabled
    /// and disabled in step with m_isProcessing and Init.
    /// </summary>
    [SerializeField]
    private BoxCollider m_ScreenCollider = null; //! 操作ブロック用

    // 初期化フラグ
    private bool m_isInit = false;

    // バックキーフラグ
    private bool m_isBackKey = false;

    // 処理中か
    private bool m_isProcessing = false;
    
    // 最大スタミナ
    private int m_staminaMax;

    // リーグステータス更新を行うかどうか
    private bool m_leagueStatusGetUpdate = false;

    // エントリー再試行フラグ
    private bool m_retryEntry = false;

    // PVデータ
    private LeagueStatusGetResponse m_pvStatusResponse = null;

    // GVデータ
    private LeagueGvStatusGetResponse m_gvStatusResponse = null;

    // ヘルプコンテンツ情報
    private HelpBookElement m_helpBookElement;

    //! foucus 対象
    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Shared by every instance and built lazily on the first click; the int values are the case
    /// labels used in ClickTask's switch.
    /// </summary>
    static Dictionary<string, int> categoryName2id = null;

    /// <summary>
    /// Search categories for entry, keyed by int value.
    /// </summary>
    private enum ENTRY_SEARCH_CATEGORY : int {
        FREE_DEATH_MATCH = 0,		//! フリー対戦
        TEAM_DEATH_MATCH = 1,		//! チーム対戦
    };

    /// <summary>
    /// インストラクション作成
    /// </summary>
    /// <returns></returns>
    public static LeagueMenuWindow Create() {
        // Instantiates the window prefab under the UI root and returns its LeagueMenuWindow
        // component; Awake runs during instantiation and Start on the next frame.
        var leagueMenuWindow =
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AC/Menu/CityMenu/LeagueMenu/Prefab/Window/LeagueMenuWindow").GetComponent<LeagueMenuWindow>();
        return leagueMenuWindow;
    }

    /// <summary>
    /// Awake処理
    /// </summary>
    protected override void Awake() {
        // The base Awake runs first, before any label or button here is touched.
        base.Awake();

        // 文言初期化

        m_rankMatchButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4958);
        m_practiceButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4959);
        m_ruleDescButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2097);
        // The inspection label and button may be missing from the prefab, so each use is guarded.
        if (m_inspectionButtonLabel != null) m_inspectionButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2075); // ポイント検査.
        m_rewardButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4930);
        m_closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);

        m_staminaRecoverButtonLabel.text =
            StringTable.GetStringTable((StringTable.TableData)4931);
        // Each clickable object gets a UiComponentControl whose panelControll points back to this
        // window, which ties the button to this panel.
        m_staminaRecoverButton.AddComponent<UiComponentControl>().panelControll = this;

        m_rankingButton.AddComponent<UiComponentControl>().panelControll = this;
        m_toralRankingLabel.text = 
            StringTable.GetStringTable((StringTable.TableData)4956);
        m_toralRankingRankLabel.text = string.Empty;
        m_featureRankingLabel.text =
            StringTable.GetStringTable((StringTable.TableData)4957);
        m_featureRankingRankLabel.text = string.Empty;
        m_resultInfoLabel.text = string.Empty;

        m_rankMatchButton.AddComponent<UiComponentControl>().panelControll = this;
        m_practiceMatchButton.AddComponent<UiComponentControl>().panelControll = this;
        m_ruleDescButton.AddComponent<UiComponentControl>().panelControll = this;
        if (m_inspectionButton != null) m_inspectionButton.AddComponent<UiComponentControl>().panelControll = this;
        m_rewardButton.AddComponent<UiComponentControl>().panelControll = this;
        m_rankingButtonLabel.text =
            StringTable.GetStringTable((StringTable.TableData)2334);
        m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;

        m_nameLabel.text = string.Empty;
        m_rankPointLabel.text = string.Empty;
        m_staminaInfoLabel.text = string.Empty;

        m_closeButton.AddComponent<UiComponentControl>().panelControll = this;

        // 変数初期化
        m_isProcessing = false;
        // Allows the back key during the gap before Start; Init clears it again at once while
        // loading.
        m_isBackKey = true;
        // Cached once; UpdateLeagueStatus uses it as the stamina default and as the limit for
        // enabling the recover button.
        m_staminaMax = LeagueUtil.GetStaminaMax();
        m_isInit = false;

        //! 画面タップ回避実装.常に最上面で画面を覆う必要がある.より奥に表示レイヤーを置くと,通信でも,show hide でもタッチリセットが発生して動かなくなる.
        m_ScreenCollider.enabled = false;
        // Removing its UiComponentControl keeps the blocker from being wired like a button, so it
        // only absorbs touches.
        Destroy( m_ScreenCollider.gameObject.GetComponent< UiComponentControl >() );
        // The blocker is moved to z = -10 and sized to the screen in pixels so it covers every
        // button; the reward and inspection windows use the same -10 z offset.
        m_ScreenCollider.center = new Vector3( m_ScreenCollider.center.x,
                                               m_ScreenCollider.center.y,
                                               -10.0f );
        m_ScreenCollider.size = new Vector3( Screen.width*1.0f , Screen.height*1.0f , 1.0f );

        // With the shop disabled on this platform the recover button is removed; every later use
        // of m_staminaRecoverButton checks for null.
        if( TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop ) {
            if (m_staminaRecoverButton != null) {
                GameObject.Destroy( m_staminaRecoverButton );
            }
        }

        if (!LeagueUtil.IsEnableInspectorUI())
        {
            // The field is nulled explicitly as well as destroyed, so Init's layout change and
            // SetFocus's link table see the button as absent right away, within this same Awake.
            Destroy(m_inspectionButton);
            m_inspectionButton = null;
        }
        
        // Must run before SetFocus so the help button's visibility is settled first.
        SetHelpBookElement();

        // Foucs対象をセット
        SetFocus();

    }

    // ヘルプブック要素セット
    private void SetHelpBookElement()
    {
        // Looks up this window's entry in the content table; the result is nullable, and a missing
        // entry means there is no help for this screen.
        ContentInviteElement? contentInviteElement =
            GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.LeagueMenuWindow);

        // A missing entry or one with isEnable false hides the help button and leaves
        // m_helpBookElement null, which makes OnClickHelpBook do nothing.
        if (contentInviteElement == null || !contentInviteElement.HasValue)
        {
            m_helpBookButton.SetActive(false);
            return;
        }

        ContentInviteElement curInfo = contentInviteElement.Value;
        if (!curInfo.isEnable)
        {
            m_helpBookButton.SetActive(false);
            return;
        }

        // Resolves the element only once; later calls keep the cached value.
        if (m_helpBookElement != null) return;

        m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(curInfo.help_book_id);
    }

    /// <summary>
    /// Start処理
    /// </summary>
    private void Start() {
        // Init runs as a coroutine because it waits on server calls across several frames.
        StartCoroutine(Init());
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update() {
        // One-shot flag set by ItemUseTask after a successful item use; it is cleared before the
        // refresh starts so a single request triggers a single refresh.
        if (m_leagueStatusGetUpdate) {
            m_leagueStatusGetUpdate = false;
            StartCoroutine(UpdateLeagueStatus());
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator Init() {
        // While loading, the blocker is on, the back key is off and m_isInit is false, so
        // OnChildClick ignores every click until the status is shown.
        m_ScreenCollider.enabled = true;
        m_isBackKey = false;
        m_isInit = false;

        // The rank icon stays hidden until LeagueUtil.SetRankSprite has set the correct sprite.
        m_leagueRankIconSprite.enabled = false;    // ロード中は非表示

        // Without an inspection button the close and reward buttons are moved to x = 200 and x =
        // -200 so the bottom row stays balanced.
        if (m_inspectionButton == null)
        {
            //! 検査ボタンが無い場合は配置場所が異なるため,右寄せ配置する.
            m_closeButton.transform.localPosition = new Vector3(200.0f, 0.0f, 0.0f);
            m_rewardButton.transform.localPosition = new Vector3(-200.0f, 0.0f, 0.0f);
        }

        // Starts as None; if the callback never runs, the check below treats it as a failure.
        ServerApiResult result = ServerApiResult.None;
        CommonUtilBase.CreateConnectDialog();

        System.Action<LeagueDataInitResponse> leagueDataInitResponseAction = (res) => {
            result = res.result;
        };

        yield return CommonApi.LeagueDataInitStart(leagueDataInitResponseAction);

        // On any non-OK result the connect dialog is removed and an OK dialog appears whose
        // callback destroys this window, so the menu never opens half-initialised; the blocker
        // stays on until then.
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            CommonUtilBase.DeleteConnectDialog();

            m_isBackKey = false;
            OkWindowExec.Create(
                delegate (bool _ret) { CloseWindow(); },
                StringTable.GetStringTable((StringTable.TableData)4928),
                StringTable.GetStringTable((StringTable.TableData)4933));
            yield break;
        }

        // Runs on CommonUtilBase's runner and is awaited, so the connect dialog stays up until
        // labels and buttons are filled.
        yield return CommonUtilBase.StartCoroutine(UpdateLeagueStatus());

        CommonUtilBase.DeleteConnectDialog();

        m_leagueRankIconSprite.enabled = true;    // ロード画像取るためOffにしてたので戻す

        // Only here do clicks and the back key become active and the blocker drop.
        m_isInit = true;
        m_isBackKey = true;
        m_ScreenCollider.enabled = false;
    }

    /// <summary>
    /// リーグステータス更新処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateLeagueStatus() {

        // ステータス設定
        int stamina = m_staminaMax;
        // These locals act as fallbacks when the status callback does not run: full stamina, rank
        // 1, rank point 0 and -1 for both ranking positions, which the label code below turns into
        // fallback text.
        System.TimeSpan staminaRecoverTime = new System.TimeSpan();
        int rankPoint = 0;
        int rank = 1;
        int totalRankingRank = -1;
        int fetureRankingRank = -1;
        // Besides the locals, the whole response is kept in m_pvStatusResponse, which the reward
        // window and the ticket-count check in StaminaRecoverClickTask read later.
        System.Action<LeagueStatusGetResponse> leagueStatusGetResponseAction = (res) => {
            m_pvStatusResponse = res;
            stamina = res.stamina;
            staminaRecoverTime = res.staminaRecoverTime;
            rankPoint = res.rank_point;
            rank = res.rank;
            totalRankingRank = res.total_ranking_rank;
            fetureRankingRank = res.feture_ranking_rank;
        };

        // The two requests run one after the other: status first, then the match record.
        yield return CommonApi.LeagueStatusGetStart(leagueStatusGetResponseAction);

        // リーグマッチ結果取得
        // A request that gets no answer leaves an empty record, shown as no matches played.
        LeagueResultGetResponse resultRes = new LeagueResultGetResponse();

        yield return CommonApi.LeagueResultGetStart(
            delegate (LeagueResultGetResponse response) { resultRes = response; });

        // The display name comes from the local field player, not from the league response.
        m_nameLabel.text = PlayerController.inst.fieldPlayer.playerName;

        // スタミナ回復ボタン制御
        m_staminaInfoLabel.text = 
            string.Format(StringTable.GetStringTable((StringTable.TableData)4961),
            (stamina > 0) ? stamina.ToString() : "【0】", m_staminaMax);

        if (m_staminaRecoverButton != null)
        {
            // The recover button is usable only while stamina is below its maximum; otherwise it is
            // greyed out and its collider disabled.
            if (stamina < m_staminaMax)
            {
                m_staminaRecoverButtonLabel.color = Color.white;
                m_staminaRecoverButtonSprite.color = Color.white;
                m_staminaRecoverIconSprite.color = Color.white;
                m_staminaRecoverButton.GetComponent<Collider>().enabled = true;
            }
            else
            {
                m_staminaRecoverButtonLabel.color = Color.gray;
                m_staminaRecoverButtonSprite.color = Color.gray;
                m_staminaRecoverIconSprite.color = Color.gray;
                m_staminaRecoverButton.GetComponent<Collider>().enabled = false;
            }
        }

        // リーグマッチ結果表示
        string resultInfo = string.Empty;

        // The counts are copied into floats so the win rate uses floating division; with 3 wins, 1
        // loss and 0 draws it is 3 / 4 = 0.75, shown as 75%.
        float totalWin = resultRes.rankMatchTotalWin;
        float totalLose = resultRes.rankMatchTotalLose;
        float totalDraw = resultRes.rankMatchTotalDraw;
        float winRate = 0;

        resultInfo += StringTable.GetStringTable((StringTable.TableData)4962);
        resultInfo += "\n";
        resultInfo += "\n" + StringTable.GetStringTable((StringTable.TableData)4963);
        resultInfo += ":\n";
        resultInfo += "\n" + StringTable.GetStringTable((StringTable.TableData)4964);
        resultInfo += string.Format(StringTable.GetStringTable((StringTable.TableData)4965), totalWin, totalLose, totalDraw);
        // A zero total skips the division and leaves the rate at 0, shown as 0%.
        if ((totalWin + totalLose + totalDraw) > 0)
        {
            winRate = totalWin / (totalWin + totalLose + totalDraw);
        }
        resultInfo += "\n" + StringTable.GetStringTable((StringTable.TableData)2132);
        // The cast truncates instead of rounding: 2 wins out of 3 gives 66.66… and displays 66%.
        resultInfo += string.Format("{0}%", (int)(winRate * 100));
        resultInfo += "\n";
        resultInfo += "\n";

        float seasonWin = resultRes.rankMatchSeasonWin;
        float seasonLose = resultRes.rankMatchSeasonLose;
        float seasonDraw = resultRes.rankMatchSeasonDraw;
        // Reset so the season block does not inherit the all-time rate when the season total is
        // zero.
        winRate = 0;

        resultInfo += "\n" + StringTable.GetStringTable((StringTable.TableData)4966);
        resultInfo += ":\n";
        resultInfo += "\n" + StringTable.GetStringTable((StringTable.TableData)4964);
        resultInfo += string.Format(StringTable.GetStringTable((StringTable.TableData)4965), seasonWin, seasonLose, seasonDraw);
        if ((seasonWin + seasonLose + seasonDraw) > 0)
        {
            winRate = seasonWin / (seasonWin + seasonLose + seasonDraw);
        }
        resultInfo += "\n" + StringTable.GetStringTable((StringTable.TableData)2132);
        resultInfo += string.Format("{0}%", (int)(winRate * 100));

        // From the check date onward a line is added showing season matches played against the
        // count the ranking reward requires, for example "12/20".
        if (SceneManager.serverTimeManager.SeverTime >=
            LeagueUtil.GetLeagueRankingRewardNeedCountCheckDate())
        {
            resultInfo = string.Format("{0}\n{1} {2}/{3}",
                resultInfo,
                StringTable.GetStringTable((StringTable.TableData)4978),
                resultRes.rankMatchSeasonTotalPlay,
                LeagueUtil.GetLeagueRankingRewardNeedCount());
        }

        // 設定反映
        m_resultInfoLabel.text = resultInfo;

        m_rankPointLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)4960), rankPoint);
        LeagueUtil.SetRankSprite(m_leagueRankIconSprite, rank);

        // Only positive positions are shown as numbers; both the -1 default and 0 fall back to
        // table text.
        m_toralRankingRankLabel.text =
            (totalRankingRank > 0) ? totalRankingRank.ToString() : StringTable.GetStringTable((StringTable.TableData)2334);
        m_featureRankingRankLabel.text = 
            (fetureRankingRank > 0) ? fetureRankingRank.ToString() : StringTable.GetStringTable((StringTable.TableData)4956);

        // マッチボタン制御
        if (m_rankMatchButton != null)
        {
            // Rank match is disabled when stamina is zero or less; the practice button is not
            // affected.
            if(stamina <= 0)
            {
                m_rankMatchButtonLabel.color = Color.gray;
                m_rankMatchButtonUseLabel.color = Color.gray;
                m_rankMatchIconSprite.color = Color.gray;
                m_rankMatchButtonSprite.color = Color.gray;
                m_rankMatchButton.GetComponent<Collider>().enabled = false;
            }
            else
            {
                m_rankMatchButtonLabel.color = Color.white;
                m_rankMatchButtonUseLabel.color = Color.white;
                m_rankMatchIconSprite.color = Color.white;
                m_rankMatchButtonSprite.color = Color.white;
                m_rankMatchButton.GetComponent<Collider>().enabled = true;
            }
        }
    }

    /// <summary>
    /// クリック管理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component) {
        // Clicks made before Init finishes or while another ClickTask runs are dropped, not
        // queued.
        if (m_isInit) {
            // イベント中で無いとき
            if (!m_isProcessing) {
                // クリック処理
                StartCoroutine(ClickTask(component));
            }
        }
    }

    /// <summary>
    /// クリック処理
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    private IEnumerator ClickTask(GameObject component) {

        // Set first so a second click in the same frame is rejected by OnChildClick.
        m_isProcessing = true;
        m_ScreenCollider.enabled = true;

        string buttonName = component.name;

        if (buttonName != null) {

            // The map is built once for every window; its nine keys match the button object names.
            if (categoryName2id == null) {
                Dictionary<string, int> dict = new Dictionary<string, int>(9);
                dict.Add("CloseButton", 0);
                dict.Add("RankMatchButton", 1);
                dict.Add("PracticeMatchButton", 2);
                dict.Add("RewardButton", 3);
                dict.Add("StaminaRecoverButton", 4);
                dict.Add("RuleDescButton", 5);
                dict.Add("RankingButton", 6);
                dict.Add("InspectionButton", 7);
                dict.Add("HelpBookButton", 8);
                categoryName2id = dict;
            }

            int id;
            // Unknown names skip the switch and fall through to the cleanup below.
            if (categoryName2id.TryGetValue(buttonName, out id)) {

                switch (id) {

                    // 戻るボタン
                    case 0:
                        CloseWindow();
                        break;

                    // ランクマッチボタン
                    case 1:
                        yield return EntryStartTask(LeagueUtil.EntryRule.RankMatch);
                        break;

                    // 練習ボタン
                    case 2:
                        yield return EntryStartTask(LeagueUtil.EntryRule.RankPracticeMatch);
                        break;

                    // 報酬
                    case 3:
                        // Deactivating this GameObject halts coroutines started on it, including
                        // this ClickTask, so the sub-task runs on CommonUtilBase's runner and its
                        // callback restores visibility, the blocker and m_isProcessing.
                        gameObject.SetActive(false);

                        yield return
                            CommonUtilBase.StartCoroutine(RankingRewardTask(() => {
                                gameObject.SetActive(true);
                                m_ScreenCollider.enabled = false;
                                m_isProcessing = false;
                            }));
                        break;

                    // スタミナ回復
                    case 4:
                        // The stamina task may hide this window and leave the restore to the shop
                        // or item-use callbacks, so it is run on CommonUtilBase's runner.
                        yield return CommonUtilBase.StartCoroutine(StaminaRecoverClickTask());
                        break;

                    // ルール説明ボタン
                    case 5:
                        yield return CommonUtilBase.StartCoroutine(RuleDescTask());
                        break;

                    // ランキング
                    case 6:
                        gameObject.SetActive(false);

                        yield return
                            CommonUtilBase.StartCoroutine(RankingTask(() => {
                                gameObject.SetActive(true);
                                m_ScreenCollider.enabled = false;
                                m_isProcessing = false;
                            }));
                        break;

                    // 検査ボタン
                    case 7:
                        // When the inspection window reports true the window stays hidden and the
                        // callback leaves the flags as they are.
                        gameObject.SetActive(false);

                        yield return
                            CommonUtilBase.StartCoroutine(InspectionTask((isInspect) => {
                                if (!isInspect) {
                                    gameObject.SetActive(true);
                                    m_ScreenCollider.enabled = false;
                                    m_isProcessing = false;
                                }
                            }));
                        break;

                    // ヘルプブックボタン
                    case 8:
                        // Synchronous: it hides the window and returns, with restoration left to
                        // the help window's close callback.
                        OnClickHelpBook();
                        break;
                }
            }
        }

        // Cleanup for paths that ended while this coroutine was still running on this object.
        m_ScreenCollider.enabled = false;
        m_isProcessing = false;

        // リトライ処理
        if (m_retryEntry) {
            m_retryEntry = false;
            // m_retryEntry is set by LeagueMatchDialog's callback; it is cleared before the same
            // click is re-sent so the retry happens once, and it passes the gates because
            // m_isProcessing was just cleared.
            OnChildClick(component);
        }
    }

    /// <summary>
    /// バックキー処理
    /// </summary>
    public override void OnBackKey() {
        // m_isBackKey is cleared by every sub-task while its dialog is open, so the back key only
        // closes the menu when nothing else is showing.
        if (m_isBackKey) {
            CloseWindow();
        }
    }

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
    private void CloseWindow() {
        // Destroying the GameObject also stops coroutines started on this component.
        Destroy(gameObject);
    }

    /// <summary>
    /// マッチor練習エントリー開始処理
    /// </summary>
    /// <param name="entryRule">参照するルール</param>
    /// <returns></returns>
    private IEnumerator EntryStartTask(LeagueUtil.EntryRule entryRule) {

        // Blocks the back key for the whole entry flow, including the matching dialog.
        m_isBackKey = false;

        // Starts as None, so a request with no answer takes the error branch and shows the message
        // LeagueUtil maps from None.
        ServerApiResult result = ServerApiResult.None;
        int waitDuration_sec = 0;

        System.Action<LeagueEntryResponse> leagueEntryResponseAction = (res) => {
            result = res.result;
            waitDuration_sec = res.waitDuration_sec;
        };

        // The rule is sent as its int value.
        yield return CommonApi.LeagueEntryStart(leagueEntryResponseAction, (int)entryRule);

        // On success the matching dialog gets the server's waitDuration_sec, and its callback
        // decides whether ClickTask re-sends the click afterwards.
        if (result == ServerApiResult.GAMEAPIRESULT_OK) {
            // マッチング中ダイアログ
            LeagueMatchDialog dialog = LeagueMatchDialog.Create(
                //! リトライフラグ書き換え
                delegate (bool retry) { m_retryEntry = retry; },
                entryRule, waitDuration_sec);

            // Polls until the dialog object is destroyed; Unity's overloaded bool conversion turns
            // false once it is.
            while (true) {
                if (dialog) {
                    yield return null;
                    continue;
                }

                break;
            }
        }
        else {
            // 結果ダイアログ
            OkWindowExec errDlg =
                OkWindowExec.Create(
                    delegate (bool _ret) { return; },
                    StringTable.GetStringTable((StringTable.TableData)4938),
                    LeagueUtil.GetLeagueEntryErrorMessage(result));

            while (true) {
                if (errDlg) {
                    yield return null;
                    continue;
                }

                break;
            }
        }

        m_isBackKey = true;
    }

    /// <summary>
    /// GvGエントリー準備開始処理
    /// </summary>
    /// <returns></returns>
	private IEnumerator GvGEntryReadyStartTask() {

        // Guild entry flow: a readiness check first, then an entry-ready dialog, and only after a
        // confirmed entry the matching dialog.
        m_isBackKey = false;

        // エントリー準備結果取得
        ServerApiResult result = ServerApiResult.None;
        // Kept whole because the ready dialog needs the full readiness packet, not just the
        // result.
        LeagueGvEntryReadyResponse resPacket = new LeagueGvEntryReadyResponse();

        System.Action<LeagueGvEntryReadyResponse> leagueGvEntryReadyResponseAction = (res) => {
            result = res.result;
            resPacket = res;
        };

        yield return CommonApi.LeagueGvEntryReadyStart(leagueGvEntryReadyResponseAction);

        if (result != ServerApiResult.GAMEAPIRESULT_OK) {

            // SystemUI1 is the fallback for any error code not listed below.
            string errorMessage = StringTable.SystemUI1;

            if (result == ServerApiResult.GAMEAPIRESULT_LEAGUE_GV_OUT_OF_DATETIME) {
                errorMessage = StringTable.GetStringTable((StringTable.TableData)4936);
            } else if (result == ServerApiResult.GAMEAPIRESULT_LEAGUE_GV_UPPER_DATETIME) {
                errorMessage = StringTable.GetStringTable((StringTable.TableData)4937);
            } else if (result == ServerApiResult.GAMEAPIRESULT_LEAGUE_GV_BAN_24_HOUR) {
                errorMessage = StringTable.GetStringTable((StringTable.TableData)4944);
            } else if (result == ServerApiResult.GAMEAPIRESULT_LEAGUE_ENTRY_TOO_LOW_LEVEL ||
                        result == ServerApiResult.GAMEAPIRESULT_LEAGUE_ENTRY_TOO_LOW_GUILD_LV) {
                errorMessage = string.Format(
                    StringTable.GetStringTable((StringTable.TableData)4945),
                    LeagueUtil.GetGvNeedLevel(),
                    LeagueUtil.GetGvNeedGuildRank());
            } else if (result == ServerApiResult.GAMEAPIRESULT_LEAGUE_OUT_OF_RANK_POINT) {
                errorMessage = StringTable.GetStringTable((StringTable.TableData)4946);
            }

            OkWindowExec errDlg =
                OkWindowExec.Create(
                    delegate (bool _ret) { return; },
                    StringTable.GetStringTable((StringTable.TableData)4938), errorMessage);

            while (true) {

                if (errDlg) {
                    yield return null;
                    continue;
                }

                break;
            }
        }
        else {
            // エントリー受付画面取得
            bool readyRet = false;
            LeagueEntryResponse entryResPacket = new LeagueEntryResponse();
            // Starts as Invalid; the ready dialog's callback replaces it with the rule the player
            // chose.
            LeagueUtil.EntryRule entryRule = LeagueUtil.EntryRule.Invalid;

            // The callback reports whether entry happened, the entry response and the chosen rule;
            // this task reads them only after the dialog is destroyed.
            LeagueEntryReadyDialog readyDlg = 
                LeagueEntryReadyDialog.Create(
                    delegate (bool ret, LeagueEntryResponse entryRes, LeagueUtil.EntryRule rule) { 
                        readyRet = ret;
                        entryResPacket = entryRes;
                        entryRule = rule;
                    }, resPacket, LeagueUtil.EntryRule.GuildDeathMatch);

            while (true) {
                if (readyDlg) {
                    yield return null;
                    continue;
                }

                break;
            }

            // Matching starts only when the ready dialog reported success, using the wait time
            // from the entry response it returned.
            if (readyRet) {
                // マッチング中ダイアログ
                LeagueMatchDialog matchDlg =
                    LeagueMatchDialog.Create(delegate (bool ret) { return; }, entryRule, entryResPacket.waitDuration_sec);

                while (true) {
                    if (matchDlg) {
                        yield return null;
                        continue;
                    }

                    break;
                }
            }
        }

        m_isBackKey = true;
    }

    /// <summary>
    /// スタミナ回復処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator StaminaRecoverClickTask() {

        // OnBackkeyを無効にする
        m_isBackKey = false;

        // スタミナ回復アイテム情報取得
        ItemElement ie = LeagueUtil.GetStaminaRecoverItemElement();

        // When the shop is disabled the task exits at once after re-enabling the back key; the
        // button is normally removed in this case anyway.
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
        {
            m_isBackKey = true;
            yield break;
        }

        // Purchase is offered only while the league's used-ticket count is below the cap from
        // LeagueUtil; otherwise an info dialog explains that the limit has been reached.
        if (m_pvStatusResponse.ticket_use_count < LeagueUtil.GetUseTicketMax())
        {
            // The window is hidden during purchase, which halts ClickTask, so the buy menu's
            // callback owns restoring state on both outcomes.
            gameObject.SetActive(false);

            // 購入ダイアログ表示
            AcShopItemBuyMenu.Create(
                                     delegate (bool res, InventoryListResponsePacket.Bag bag) {
                                         // A successful purchase leads straight into using the
                                         // bought item; ItemUseTask restores the window when it
                                         // finishes.
                                         if (res) {
                                             // 購入成功
                                             // 使用
                                             CommonUtilBase.StartCoroutine(ItemUseTask(bag));
                                         }
                                         else {
                                             // 処理解除
                                             m_isBackKey = true;
                                             gameObject.SetActive(true);
                                             m_ScreenCollider.enabled = false;
                                             m_isProcessing = false;
                                         }
                                     },
                                     ie.itemNo,
                                     IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair,
                                     StringTable.GetStringTable((StringTable.TableData)4929)
                                    );
        }
        else
        {
            OkWindowExec botherWindowStaminaRecover =
                OkWindowExec.Create(delegate (bool res) { return; },
                StringTable.GetStringTable((StringTable.TableData)4931),
                StringTable.GetStringTable((StringTable.TableData)4977),
                true, false);

            while (true)
            {
                // An explicit null test, which also turns true once Unity destroys the dialog.
                if (botherWindowStaminaRecover == null)
                {
                    break;
                }

                yield return null;
            }

            m_isBackKey = true;
        }
    }

    /// <summary>
    /// アイテム使用 ( リーグ仕様 )
    /// </summary>
    /// <returns></returns>
    private IEnumerator ItemUseTask(InventoryListResponsePacket.Bag bag) {

        // 通信中ダイアログ
        CommonUtilBase.CreateConnectDialog();

        // アイテム使用
        InventoryUseResponsePacket.Result result = InventoryUseResponsePacket.Result.OK;
        System.Action<InventoryUseResponsePacket> action = (obj) => {
            result = obj.inResult;
        };

        // The request targets the purchased bag entry by its unique number.
        yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(
                                                    action,
                                                    new InventoryUseRequestPacket(bag.itemUniqueNo, true));

        CommonUtilBase.DeleteConnectDialog();

        // 結果ダイアログ
        if (result == InventoryUseResponsePacket.Result.OK) {
            // 再度操作可能に
            m_isBackKey = true;
            // Must be active again before the refresh flag matters, since Update does not run on
            // an inactive object.
            gameObject.SetActive(true);
            m_ScreenCollider.enabled = false;

            // リーグメニュー画面に表示されるポイント数再取得
            m_leagueStatusGetUpdate = true;
            m_isProcessing = false;
        }
        else {
            // エラー
            string message = StringTable.GetStringTable((StringTable.TableData)307);
            // Two failure codes get specific messages: stamina already at its cap, and the league
            // item-use limit reached; every other code uses the generic text.
            if (result == InventoryUseResponsePacket.Result.NG_MAX_LEAGUE_STAMINA) {
                message = StringTable.GetStringTable((StringTable.TableData)324);
            }
            else if (result == InventoryUseResponsePacket.Result.NG_MAX_LEAGUE_ITEM_USE) {
                message = StringTable.GetStringTable((StringTable.TableData)4977);
            }

            // The window stays hidden until the error dialog is closed, and its callback restores
            // every flag.
            OkWindowExec.Create(
                                delegate (bool res) {
                                    m_isBackKey = true;
                                    gameObject.SetActive(true);
                                    m_ScreenCollider.enabled = false;
                                    m_isProcessing = false;
                                },
                                StringTable.GetStringTable((StringTable.TableData)296),
                                message,
                                true, false);
        }
    }

    /// <summary>
    /// ルール説明クリック処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator RuleDescTask() {
        m_isBackKey = false;

        string title = StringTable.GetStringTable((StringTable.TableData)4967);

        string text = StringTable.GetStringTable((StringTable.TableData)4968);
        // A scrollable dialog holds the rule text, and its button is relabelled after creation.
        OkWindowExec Dialog =
            OkWindowExec.CreateLabelScrollMenu(delegate (bool ret) { return; }, title, text);

        Dialog.SetButtonLabelText(StringTable.GetStringTable((StringTable.TableData)0));

        // Waits for the dialog to be destroyed before the back key is allowed again.
        while (true) {
            if (!Dialog) {
                break;
            }
            yield return null;
        }

        m_isBackKey = true;
    }

    /// <summary>
    /// ランキング
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    private IEnumerator RankingTask(System.Action dst) {

        m_isBackKey = false;
        bool is_finished = false;

        // The ranking UI reports completion through a callback; this coroutine polls that flag
        // once per frame.
        PvPRanking.UIClient ranking_task = new PvPRanking.UIClient();
        ranking_task.StartLeagueOnly(() => {
            is_finished = true;
        });

        while (is_finished == false) { yield return null; }

        m_isBackKey = true;

        // dst, given by ClickTask, re-shows this window and clears the processing state.
        if (dst != null) { dst(); }
    }

    /// <summary>
    /// ランキング報酬 
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    private IEnumerator RankingRewardTask(System.Action dst) {
        m_isBackKey = false;

        // The reward window is built from the status kept by UpdateLeagueStatus.
        LeagueRewardWindow rewardWindow =
            LeagueRewardWindow.Create(m_pvStatusResponse);
        // Moved by -10 on z, the same offset the blocker uses.
        rewardWindow.transform.localPosition = rewardWindow.transform.localPosition + new Vector3(0.0f, 0.0f, -10.0f);

        while (true) {
            if (rewardWindow) {
                yield return null;
                continue;
            }
            break;
        }

        m_isBackKey = true;

        if (dst != null) { dst(); }
    }

    /// <summary>
    /// 検査
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    private IEnumerator InspectionTask(System.Action<bool> dst) {
        // Holds the flag the inspection window reports on close and passes it on unchanged to dst;
        // ClickTask restores the menu only when it is false.
        bool isInspect = false;
        m_isBackKey = false;

        LeagueInspectionWindow inspectionWindow =
            LeagueInspectionWindow.Create(isCancel => isInspect = isCancel);
        inspectionWindow.transform.localPosition = inspectionWindow.transform.localPosition + new Vector3(0.0f, 0.0f, -10.0f);

        while (true) {
            if (inspectionWindow) {
                yield return null;
                continue;
            }
            break;
        }

        m_isBackKey = true;

        if (dst != null)
        {
            dst(isInspect);
        }
    }

    //! ヘルプボタン
    private void OnClickHelpBook()
    {
        // Nothing happens when SetHelpBookElement found no enabled entry, and the window stays
        // visible.
        if (m_helpBookElement == null) return;

        gameObject.SetActive(false);

        // The help window's close callback re-shows this window.
        HelpContentExec.Create(
            (bool res) => {
                 gameObject.SetActive(true);
             },
            m_helpBookElement);
         
    }

    /// <summary>
    /// Foucus対象をセット
    /// </summary>
    private void SetFocus()
    {
        //ここで、表示順を作りその順序でフォーカス対象をセットする
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);

        // When the inspection button is absent these substitutes keep the links pointing at
        // buttons that exist.
        GameObject inspectionOrReward = (m_inspectionButton != null) ? m_inspectionButton : m_rewardButton;
        GameObject inspectionOrClose = (m_inspectionButton != null) ? m_inspectionButton : m_closeButton;

        //フォーカス対象の移動先を定義
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_staminaRecoverButton, m_closeButton, m_rankMatchButton, m_rankMatchButton, m_rankingButton
        ));

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_rankingButton, m_staminaRecoverButton, inspectionOrReward, m_ruleDescButton, m_ruleDescButton
        ));

        // The inspection button's links are added only when it exists; the reward and close links
        // reach it through inspectionOrClose and inspectionOrReward.
        if (m_inspectionButton != null)
        {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
                m_inspectionButton, m_rankingButton, m_staminaRecoverButton, m_rewardButton, m_closeButton
            ));
        }

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_rankMatchButton, m_staminaRecoverButton, m_practiceMatchButton, m_rankingButton, m_rankingButton
        ));

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_practiceMatchButton, m_rankMatchButton, m_ruleDescButton, m_rankingButton, m_rankingButton
        ));

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_ruleDescButton, m_practiceMatchButton, m_closeButton, m_rankingButton, m_rankingButton
        ));

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_rewardButton, m_rankingButton, m_staminaRecoverButton, m_closeButton, inspectionOrClose
        ));

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            m_closeButton, m_ruleDescButton, m_staminaRecoverButton, inspectionOrReward, m_rewardButton
        ));
    }

    /// <summary>
    /// フォーカス対象リストを取得( 表示順に隣接する物をリストに追加していく)
    /// </summary>
    /// <returns></returns>
    private List< GameObject > GetFocusObjList()
    {
        // Order follows the on-screen layout: recover, ranking, rank match, practice, rules,
        // optional inspection, reward, close.
        List<GameObject> focusObjList = new List<GameObject>();

        focusObjList.Add(m_staminaRecoverButton);
        focusObjList.Add(m_rankingButton);
        focusObjList.Add(m_rankMatchButton);

        focusObjList.Add(m_practiceMatchButton);
        focusObjList.Add(m_ruleDescButton);

        // Left out when the inspection button was destroyed, so the list holds seven or eight
        // entries.
        if(m_inspectionButton != null) focusObjList.Add(m_inspectionButton); 

        focusObjList.Add(m_rewardButton);

        focusObjList.Add(m_closeButton);

        return focusObjList;
    }
}
