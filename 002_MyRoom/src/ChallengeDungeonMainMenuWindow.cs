/*
 * Drives the challenge dungeon main menu. It can show recruiting rooms, the dungeon categories, or
 * the dungeons of one category, and it shows the challenge count and recovery time. Create stores
 * the result callback. Awake builds a fixed pool of ten bars, the category bars and the recruit
 * dictionary, and caches layout positions. Start then runs Init, which loads time, challengeable
 * dungeons, rooms, bag items and guild number before showing the recruit list. ClickRecruit,
 * ClickSelectType and ClickDungeonBar set the shared m_DispBarKind and call ChangeShowList, whose
 * UpdateBar fills the bars for that mode. Picking a bar hides this window behind a recruit or
 * create submenu: OK invokes the callback and destroys this window, and Cancel shows it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------
//    UI管理：チャレンジダンジョンメインメニューウィンドウ
//--------------------------------------------------------------

public class ChallengeDungeonMainMenuWindow : UiPanelControl
{
    #region Private Class

    /// <summary>
    /// 表示切り替えのためのバーのタイプ
    /// </summary>
    private enum DISP_BAR_KIND
    {
        /// <summary>
        /// Default value of m_DispBarKind. In this mode UpdateBar shows the rooms of
        /// m_RecruitInfoDic for m_selectCategory, filtered by the limit level input.
        /// </summary>
        RECRUIT,        //募集一覧
        /// <summary>
        /// Set only by ClickDungeonBar. UpdateBar then pages through the challengeable dungeons of
        /// m_selectCategory, and SetObjectEnable shows the back button only in this mode.
        /// </summary>
        TRY,            //ダンジョン挑戦
        /// <summary>
        /// Set only by ClickSelectType. Each bar stands for a category that has challengeable
        /// dungeons, and picking one moves to TRY.
        /// </summary>
        SELECT_TYPE,    //種類選択
    }

    /// <summary>
    /// チャレンジ募集部屋の詳細情報。
    /// </summary>
    public class ChallengeRoomDeteailInfo
    {
        /// <summary>
        /// A room paired with the level and combat power bounds from its detail response, so the
        /// list can be filtered without asking for details again.
        /// </summary>
        public PvpRoomInfo room;
        public int minLv;
        public int maxLv;
        public int minInspectin;
        public int maxInspection;

        /// <summary>
        /// The detail is taken as a value, since the caller holds it as a nullable struct. The four
        /// bounds are fixed when the entry is built.
        /// </summary>
        public ChallengeRoomDeteailInfo(PvpRoomInfo room, PvpRoomDetailInfo info)
        {
            this.room = room;
            this.minLv = info.limit_lv_min;
            this.maxLv = info.limit_lv_max;
            this.minInspectin = info.combatPowerMin;
            this.maxInspection = info.combatPowerMax;

        }
    }
    #endregion

    #region Meny
    //バー詳細表示メニューのスケール
    private const float DEFAULT_SCALE = 400;          //詳細表示メニューのスケール
    /// <summary>
    /// Shorter scroll bar and frame height for the advent layout, which leaves room for the
    /// pull-down. GetCustomClipRange also uses it as the clip height.
    /// </summary>
    private const float ADVENT_SCALE = 370;           //カテゴリー詳細表示メニューのスケール
    /// <summary>
    /// In the advent layout it is subtracted once from the clip centre and twice from the scroll
    /// bar position.
    /// </summary>
    private const float ADVENT_OFFSET = 15;           //カテゴリー詳細表示メニューの位置オフセット
    /// <summary>
    /// Upward shift applied to grid, scroll bar, frame and page control outside the recruit layout.
    /// Added to DEFAULT_SCALE it gives the 470 height of the type selection layout.
    /// </summary>
    private const float DEFAULT_MOVE = 70;            //メニュー移動値

    //各要素の位置（詳細表示メニューが動いた際に使用）
    //デフォルト位置は保存
    private float cacheGridPosY;                      //詳細グリッドのY位置
    /// <summary>
    /// These Y values are read once in Awake. Every layout method adds its offsets to them rather
    /// than to the current position, so switching views back and forth never accumulates movement.
    /// </summary>
    private float cacheScrollBarPosY;                 //スクロールバーのY位置
    private float cacheBarFramePosY;                  //バー背景のフレームのY位置
    private float cachePageControlPosY;               //ページコントロールのY位置
    #endregion

    #region SerializeField Field

    //バー詳細表示メニュー
    private Vector4 m_PanelCenterPos;               //バー詳細表示場所

    /// <summary>
    /// Awake wires its UpdateFunc to UpdateBar. ChangeShowList and CategolizeAdventList set NowPage
    /// to 1 and MaxPage from the list size.
    /// </summary>
    [SerializeField]
    private BarPageControl m_BarPageCtrl;           //バー選択ページ管理クラス

    //表示テキスト情報
    [SerializeField]
    UILabel m_LeftTitleLabel;                       //左側タイトルのラベル
    [SerializeField]
    UILabel m_RightTitleLabel;                      //右側タイトルのラベル
    [SerializeField]
    UILabel m_DPRepairButtonLabel;                  //回復ボタンラベル
    [SerializeField]
    UILabel m_RecruitingButtonLabel;                //募集ボタンラベル
    [SerializeField]
    UILabel m_CreateButtonLabel;                    //新規作成ボタンラベル
    [SerializeField]
    UILabel m_CloseButtonLabel;                     //閉じるボタンラベル
    [SerializeField]
    UILabel m_updateButtonLabel;                    //更新ボタンラベル
    [SerializeField]
    UILabel m_categoryButtonLabel;                  //カテゴリーボタンラベル
    [SerializeField]
    UILabel m_returnButtonLabel;                    //戻るボタンラベル
    /// <summary>
    /// This label and the recovery label below start empty in SetText and are rewritten by Update
    /// about every DP_TEXT_UPDATE_INTERVAL seconds.
    /// </summary>
    [SerializeField]
    UILabel m_TryCountLabel;                        //挑戦回数ラベル
    [SerializeField]
    UILabel m_TryRepairLabel;                       //挑戦データ回復ラベル

    [SerializeField]
    private UISprite m_DPRepairButtonSprite;        //回復ボタンの背景
    [SerializeField]
    private UISprite m_RecruitingButtonSprite;      //募集ボタンの背景
    [SerializeField]
    private UISprite m_CreateButtonSprite;          //新規作成ボタンの背景

    /// <summary>
    /// isRepairButton reads this collider's enabled flag as the button's current state, so colours
    /// are changed only when the state flips.
    /// </summary>
    [SerializeField]
    private BoxCollider m_DPRepairButtonCol;        //回復ボタンの当たり判定
    [SerializeField]
    private BoxCollider m_RecruitingButtonCol;      //募集ボタンの当たり判定
    [SerializeField]
    private BoxCollider m_CreateButtonCol;          //新規作成ボタンの当たり判定

    //バー表示情報
    [SerializeField]
    private UIScrollBar m_scrollBar;                //スクロールバー
    [SerializeField]
    private UISprite m_barFrame;                    //バー背景
    [SerializeField]
    private UIGrid m_Grid;                          //バー表示用Grid
    [SerializeField]
    private UIPanel m_ScrollPanel;                  //スクロールの当たり判定
    [SerializeField]
    private UIDraggablePanel m_DragPanel;           //バーのためのドラッグパネル

    //カテゴリー選択プルダウン系
    [SerializeField]
    PullDownListButton m_PullDownAdventCategory;    //種類選択
    /// <summary>
    /// UpdateBar reads this in TRY mode to filter the list. ClickSelectType resets it to 0 and the
    /// pull-down sets it through CategolizeAdventList.
    /// </summary>
    int m_AdventCategory;                           //種類のタイプ(カテゴリー部分は0、未完了は1、完了済みは2で振り分けし検索

    //リミットレベル指定
    [SerializeField]
    LimitLvInput m_limitLvInput;

    //更新作業例外フラグ
    bool m_isUpdateExce = false;
    #endregion

    #region Non SerializeField Field

    /// <summary>
    /// Shared mode that UpdateBar, SelectExec, SetObjectEnable, GetCustomClipRange and
    /// ClickUpdateButton read. The Click methods set it before any layout or refresh call.
    /// </summary>
    private DISP_BAR_KIND m_DispBarKind;            //現在表示されているバーのタイプ
    /// <summary>
    /// Replaced in Awake from the constant table, keeping 100 when no value is found.
    /// isRepairButton compares the manager's TryNum against it.
    /// </summary>
    private int TRY_MAX = 100;                      //挑戦上限
    /// <summary>
    /// Both the size of the bar pool and the page size. Ten bar objects are created once and reused
    /// by every view.
    /// </summary>
    private readonly int BAR_MAX = 10;              //バー表示最大数

    //カテゴリー情報
    //選択中カテゴリーの初期はすべてにしておく。
    [SerializeField]
    UIGrid m_categoryGrid;
    [SerializeField]
    TweenScale m_categoryTween;

    /// <summary>
    /// Filled in Awake with the ALL bar first, then one bar for each category value below ALL.
    /// </summary>
    private List<CategoryBar> m_categoryBarList;                    //カテゴリーバーのリスト
    /// <summary>
    /// Key into both dictionaries. It is changed by a category bar in the recruit view and by a
    /// dungeon bar in SELECT_TYPE, and the common pull-down button resets it to ALL.
    /// </summary>
    private ChallengeDungeonElement.Category m_selectCategory = ChallengeDungeonElement.Category.ALL;

    //表示情報
    private List<ChallengeDungeonMenuBar> m_BarList;                //バー一覧リスト
    /// <summary>
    /// Loaded from Resources in Awake and used only by CreateBar.
    /// </summary>
    private GameObject m_BarPrefab;                                 //バープレハブオブジェクト

    //種類毎のチャレンジ部屋募集情報
    //種類別のチャレンジ部屋募集情報付き募集一覧
    private CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeRoomDeteailInfo>> m_RecruitInfoDic;
    //種類別の挑戦ダンジョン情報挑戦可能ダンジョン一覧
    private CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonElement>> m_tryDungeonInfoDic;

    //選択した時のボタンの色
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 128);
    //非選択色
    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);

    /// <summary>
    /// Handed to each bar as the receiver method name. nameof keeps it in step if SelectExec is
    /// renamed.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = nameof(SelectExec);
    /// <summary>
    /// Set as callWhenSelected on every category bar, so their selections arrive in
    /// SelectCategoryBar by name.
    /// </summary>
    private readonly string SELECT_CATEGORY_BAR_FUNC = nameof(SelectCategoryBar);

    /// <summary>
    /// Stays at -1 until the guild callback in Init sets it. Any value of 0 or less greys out
    /// guild-only dungeons in the list.
    /// </summary>
    private int m_MyGuildNo = -1;

    /// <summary>
    /// Invoked just before each Destroy of this window: OK after a submenu succeeds, Cancel from
    /// the close button or the back key.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result;     //終了時のコールバック

    /// <summary>
    /// Created in SetFocus; UpdateBar replaces its parts after every refill because bar visibility
    /// changes.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Update compares Time.unscaledTime against this, so the labels refresh at most every 0.1 s
    /// whatever the time scale.
    /// </summary>
    private float prevDPTextUpdateTime;                             //挑戦データ表示の前回更新時間
    private const float DP_TEXT_UPDATE_INTERVAL = 0.1f;             //挑戦データ表示の更新間隔

    #endregion

    #region Initialize

    /// <summary>
    /// Instantiates the window prefab under the UI root, then stores the callback. Awake runs
    /// during instantiation, before m_Result is set, so nothing in Awake may invoke it.
    /// </summary>
    public static ChallengeDungeonMainMenuWindow Create(System.Action<GameConstants.WindowResult> in_result)
    {
        var menuWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ChllangeDungeon/ChallengeDungeonMainMenuWindow").GetComponent<ChallengeDungeonMainMenuWindow>();
        menuWindow.m_Result = in_result;

        return menuWindow;
    }

    /// <summary>
    /// The order here matters. Bars must exist before SetFocus collects them, and the layout
    /// positions must be cached before any layout method moves those objects.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //挑戦上限の設定
        int? maxTryCnt = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.DP_MAX);
        // A missing constant leaves the cap at 100.
        TRY_MAX = maxTryCnt.HasValue ? (int)maxTryCnt : 100;

        //バープレハブの取得
        m_BarPrefab = Resources.Load(GameConstants.UI_PREFAB_PATH + "ChllangeDungeon/PreUI_ChallengeButton") as GameObject;

        //バーページ変更時にそのページのバーを表示する処理を登録
        m_BarPageCtrl.UpdateFunc = (page) => { UpdateBar(page); };

        // バーのリストを生成しておく
        m_BarList = new List<ChallengeDungeonMenuBar>();

        //バープレハブの生成
        CreateBar();

        //カテゴリー情報用のバー生成
        m_categoryBarList = new List<CategoryBar>();
        // Category bars are built once here; SelectCategoryBar only reads them later.
        CreateCategoryBarList();

        //カテゴリーウィンドウ初期化時は閉じておく
        m_categoryTween.Reset(false);

        //表示辞書作っておく
        m_RecruitInfoDic = new CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeRoomDeteailInfo>>();
        // Creates one empty list for each key from 1 through ALL inclusive. Later code may index
        // any of these categories, and GetRecrutingList only clears the lists instead of
        // recreating them.
        for (int i = 1; i <= (int)ChallengeDungeonElement.Category.ALL; ++i)
        {
            List<ChallengeRoomDeteailInfo> temp = new List<ChallengeRoomDeteailInfo>();
            m_RecruitInfoDic.Add((ChallengeDungeonElement.Category)i, temp);
        }

        // Left empty here. GetTryDungeonList adds a key only for categories that have at least one
        // challengeable dungeon, so a category can be absent from it.
        m_tryDungeonInfoDic = new CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonElement>>();

        // テキストの設定
        SetText();

        //詳細設定の位置を保存
        m_PanelCenterPos = m_ScrollPanel.clipRange;
        // The clip range and these four Y positions are the base values for GetCustomClipRange and
        // every Change*Layout method.
        cacheGridPosY = m_Grid.transform.localPosition.y;
        cacheScrollBarPosY = m_scrollBar.transform.localPosition.y;
        cacheBarFramePosY = m_barFrame.transform.localPosition.y;
        cachePageControlPosY = m_BarPageCtrl.transform.localPosition.y;

        //ボタンの色設定
        m_CreateButtonSprite.color = NON_SELECT_COLOR;
        // The recruit tab starts highlighted, matching the RECRUIT default of m_DispBarKind.
        m_RecruitingButtonSprite.color = SELECT_COLOR;

        // Builds the focus component from the buttons and the whole bar pool, which CreateBar has
        // just filled.
        SetFocus();
    }

    /// <summary>
    /// テキストセット
    /// </summary>
    void SetText()
    {
        // Fills every fixed label from the string table once, before any data arrives.
        m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3709);                                    //挑戦チケット
        m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2928);                                   //募集一覧
        m_DPRepairButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2935);                               //回復ボタン
        m_RecruitingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2928);                             //募集ボタン
        m_CreateButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2930);                                 //新規作成ボタン
        m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);                                     //閉じるボタン
        m_updateButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2002);                                 //更新ボタン
        // Uses the manager's display text for ALL, the initial value of m_selectCategory.
        m_categoryButtonLabel.text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(ChallengeDungeonElement.Category.ALL);   //カテゴリーボタン
        m_returnButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);                                    //戻るボタン

        // Start assigns the same text again before it sets the level bounds.
        m_limitLvInput.LimitLabelText = StringTable.GetStringTable((StringTable.TableData)3737);                            //リミットレベル


        m_TryCountLabel.text = string.Empty;                                                                                //挑戦回数を空っぽにしておく
        m_TryRepairLabel.text = string.Empty;                                                                               //挑戦データ回復をからっぽにしておく

    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the network waits in Init begin only
    /// after Awake has built the bar pool and dictionaries.
    /// </summary>
    IEnumerator Start()
    {
        //推奨レベルの設定
        m_limitLvInput.LimitLabelText = StringTable.GetStringTable((StringTable.TableData)3737);
        // Initial bounds of 1 to 999999. Until the player edits them, a room passes
        // IsLimitInspection when its combat power range lies inside these limits.
        m_limitLvInput.LowLv = 1;
        m_limitLvInput.HighLv = 999999;
        m_limitLvInput.LimitLowLevel = 1;
        m_limitLvInput.LimitHighLevel = 999999;
        // Confirming a new level range calls CallChangeLimitLv, which rebuilds the recruit view.
        m_limitLvInput.UpdateFunc = new System.Action(CallChangeLimitLv);

        //検索ボタンの準備
        CreatePullDownSortBar();
        // The pull-down stays hidden until ChangeCreateAdventLayout shows it for the advent
        // category.
        m_PullDownAdventCategory.gameObject.SetActive(false);

        // チャレンジダンジョン情報取得
        // 同時に全種類の挑戦できるダンジョンの選別
        yield return Init();
    }
    #endregion

    /// <summary>
    /// 表示切り替えのための選択ボタンプルダウン系の作成
    /// </summary>
    public void CreatePullDownSortBar()
    {
        //カテゴリー表示用文字列を回収
        List<string> catNameList = new List<string>();
        //初期文字列
        catNameList.Add(StringTable.GetStringTable((StringTable.TableData)1506));      //カテゴリー表示
        //カテゴリー名
        catNameList.Add(StringTable.GetStringTable((StringTable.TableData)3730));      //未完了
        catNameList.Add(StringTable.GetStringTable((StringTable.TableData)3733));      //挑戦済み

        // The callback gets the picked label text. Its position in catNameList becomes the filter
        // index 0, 1 or 2, and two identical labels would both map to the first match.
        m_PullDownAdventCategory.Init(catNameList, (labelName) =>
        {
            int selectIndex = catNameList.FindIndex((str) => { return str == labelName; });

            // FindIndex returns -1 for an unknown label, and then nothing is refiltered.
            if (selectIndex >= 0)
            {
                CategolizeAdventList(selectIndex);
            }
        });
    }

    /// <summary>
    /// カテゴリごとにアドベント部屋の処理
    /// </summary>
    /// <param name="category"></param>
    void CategolizeAdventList(int category)
    {
        m_AdventCategory = category;        //プルダウンから選んだカテゴリーをいったん保管
        
        /*
            0：カテゴリー表示
            1：未完了
            2：挑戦済み
        */
        m_BarPageCtrl.NowPage = 1;

        //アドベント用データを生成
        List<ChallengeDungeonElement> src = m_tryDungeonInfoDic[m_selectCategory];
        // Works on the dungeon list of m_selectCategory. Index 0 keeps entries whose isGuildOnly
        // is false, 1 keeps them all, and 2 keeps those whose isGuildOnly is true.
        List<ChallengeDungeonElement> categorizeList = new List<ChallengeDungeonElement>();

        //カテゴリー指定なしの場合
        if (category == 0)
        {
            foreach (var s in src)
            {
                //リストに入っているチャレンジダンジョンデータがギルドオンリーの時は表示しない
                if (!s.isGuildOnly)
                {
                    categorizeList.Add(s);
                }
            }
        }
        //未完了の場合
        else if (category == 1)
        {
            //バーチョイス
            categorizeList = src;
        }
        //挑戦済みの場合
        else if (category == 2)
        {
            foreach (var s in src)
            {
                if (s.isGuildOnly)
                {
                    categorizeList.Add(s);
                }
            }
        }

        ///////// ここからバー表示
        for (int i = 0; i < BAR_MAX; i++)
        {
            // Always fills the first BAR_MAX entries. Later page changes go through UpdateBar,
            // which applies the same filter from m_AdventCategory.
            if (i < categorizeList.Count)
            {
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].DungeonInfo = categorizeList[i];
                // Each bar's remaining time is computed from the manager's NowTime, which
                // GetChalleDungeonInfo fetches first.
                m_BarList[i].UpdateRemainingTime(ChallengeDungeonMenuManager.inst.NowTime);

                //ギルド未所属の場合はギルド専用ダンジョンをグレーアウト
                if (categorizeList[i].isGuildOnly && m_MyGuildNo <= 0)
                {
                    // m_MyGuildNo is still -1 if the guild response never came, so guild-only rows
                    // are greyed in that case too.
                    m_BarList[i].GrayOut();
                }
            }
            else
            {
                m_BarList[i].gameObject.SetActive(false);

                //表示するものがない場合
                if (i == 0)
                {
                    // When nothing passes the filter, bar 0 is turned back on to carry the
                    // empty-list message, so the list never looks blank.
                    m_BarList[0].gameObject.SetActive(true);
                    m_BarList[0].SetNoneBar(StringTable.GetStringTable((StringTable.TableData)3734));
                }
            }
        }

        // バー表示数から必要なページ数を計算
        int page = categorizeList.Count / BAR_MAX + 1;
        // Count 25 gives 25/10+1 = 3 pages. Count 20 also gives 3, reduced to 2 because 20 % 10 is
        // 0. Count 0 gives 1 and keeps it, leaving a page for the empty message.
        if (page != 1 && categorizeList.Count % BAR_MAX == 0)
        {
            page--;
        }

        // ページコントロールの設定
        m_BarPageCtrl.MaxPage = page;

        // The grid is repositioned after bars are turned on or off, and the scroll bar goes back
        // to the top.
        m_Grid.Reposition();
        m_scrollBar.scrollValue = 0;
    }

    #region Update
    /// <summary>
    /// チャレンジダンジョン最新データ取得
    /// </summary>
    /// <returns></returns>
    IEnumerator Init()
    {
        //通信
        yield return GetChalleDungeonInfo();

        //ギルド情報取得
        ConnectCounter.GetInstance().PlusCount();
        // ConnectCounter is raised before the guild request and lowered in its callback, which
        // also stores the guild number.
        yield return CommonApi.GetGuildInfoStart((guild_info, member_infos) =>
        {
            ConnectCounter.GetInstance().MinusCount();
            m_MyGuildNo = guild_info.guild_no;
        }, 0, false);

        //募集一覧を表示
        ClickRecruit();
        // Sets the repair button state once now; Update then re-checks it about every 0.1 s.
        isRepairButton();
    }

    /// <summary>
    /// Runs the four requests one after another under a single connect dialog. Time comes first so
    /// bars can show remaining time, and the dungeon list is built before the rooms.
    /// </summary>
    IEnumerator GetChalleDungeonInfo()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return ChallengeDungeonMenuManager.inst.GetNowTime();
        yield return GetTryDungeonList();
        yield return GetRecrutingList();
        yield return ChallengeDungeonMenuManager.inst.GetBagItem();
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// The Time.unscaledTime difference throttles this work to about ten times a second.
    /// </summary>
    void Update()
    {
        if (DP_TEXT_UPDATE_INTERVAL <= Time.unscaledTime - prevDPTextUpdateTime)
        {
            prevDPTextUpdateTime = Time.unscaledTime;

            //挑戦データ
            string remainingTime = string.Empty;
            string nextSecond = string.Empty;
            // The manager fills both strings by ref. The first goes to the count label and the
            // second to the recovery label below.
            ChallengeDungeonMenuManager.inst.TimeUpdate(ref nextSecond, ref remainingTime);
            m_TryRepairLabel.text = remainingTime;                                                                               //挑戦データ回復時間
            m_TryCountLabel.text = nextSecond;                                                                                   //挑戦回数
            isRepairButton();
        }
    }

    /// <summary>
    /// Creates BAR_MAX bars under the grid, all inactive. Every view later reuses these same
    /// objects instead of creating more.
    /// </summary>
    void CreateBar()
    {
        //バープレハブとグリッドを参照して、初期化
        for (int i = 0; i < BAR_MAX; i++)
        {
            ChallengeDungeonMenuBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_Grid.transform).GetComponent<ChallengeDungeonMenuBar>();
            {
                // With NGUI's UIDragPanelContents on each bar, dragging a bar scrolls the
                // draggable panel instead of stopping at the bar.
                bar.gameObject.AddComponent<UIDragPanelContents>();
                // Bars report selection through the SelectExec method name given here.
                bar.SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);
                bar.gameObject.SetActive(false);
                m_BarList.Add(bar);
            }
        }
        m_Grid.Reposition();
    }

    /// <summary>
    /// カテゴリーのバーのリストを作る
    /// </summary>
    void CreateCategoryBarList()
    {
        //カテゴリー全選択用のバー
        GameObject prefab = Resources.Load(GameConstants.UI_ROOT_PATH + "/ChllangeDungeon/PreUI_CategoryButtonNoSelect") as GameObject;
        // The ALL bar is added first so it sits at the top of the grid.
        m_categoryBarList.Add(CreateCategoryBar(ChallengeDungeonElement.Category.ALL, prefab));

        //カテゴリーのバーを生成
        for (int i = 1; i < (int)ChallengeDungeonElement.Category.ALL; i++)
        {
            // Adds bars for category values from 1 up to ALL minus one, in numeric order.
            m_categoryBarList.Add(CreateCategoryBar((ChallengeDungeonElement.Category)i, prefab));
        }

        //リポジショニング
        m_categoryGrid.Reposition();
    }

    /// <summary>
    /// カテゴリーバー生成
    /// </summary>
    /// <param name="category"></param>
    /// <param name="prefab"></param>
    /// <returns></returns>
    private CategoryBar CreateCategoryBar(ChallengeDungeonElement.Category category, GameObject prefab)
    {
        // Creates one category bar under the category grid and resets its local position and
        // scale.
        CategoryBar bar = null;

        //バープレハブとグリッドを参照して、初期化
        bar = CommonApiBase.CreatePreUI(prefab, m_categoryGrid.transform).GetComponent<CategoryBar>();
        {
            bar.eventReceiver = this.gameObject;
            bar.CategoryNo = (int)category;
            bar.CategoryName = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(category);
            bar.transform.localPosition = Vector3.zero;
            bar.transform.localScale = Vector3.one;
        }
        // Selection is sent to this window's SelectCategoryBar by method name through
        // eventReceiver.
        bar.callWhenSelected = SELECT_CATEGORY_BAR_FUNC;

        return bar;
    }

    //募集一覧データ取得
    IEnumerator GetRecrutingList()
    {
        //募集情報リセット
        for (int i = 1; i <= (int)ChallengeDungeonElement.Category.ALL; ++i)
        {
            // Clears each list in place, so the keys from Awake stay and references held elsewhere
            // see the new contents.
            m_RecruitInfoDic[(ChallengeDungeonElement.Category)i].Clear();
        }

        // The same array variable is filled by both listing requests, one after the other.
        PvpRoomInfo[] roomInfos = null;

        //取得済みの部屋
        List<PvpRoomInfo> alwaysRoomInfos = new List<PvpRoomInfo>();

        // 募集中の部屋
        yield return CommonApi.ChallengeListRoomStart((_, result) => roomInfos = result, (PvpRoomSerchOrganizeType)2);
        // First pass. A room is kept only if waitTime_sec and current_join are both above 0 and
        // its detail request returns a value. It is then added to its own category list and, as a
        // second entry, to ALL.
        for (int i = 0; i < roomInfos.Length; ++i)
        {
            var room = roomInfos[i];
            ChallengeDungeonElement element = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(room.mission_no);

            // These checks come before the detail request, so no request is sent for rooms that
            // would be dropped.
            if (0 >= room.waitTime_sec) continue;
            if (room.current_join <= 0) { continue; }

            PvpRoomDetailInfo? detail_info = null;
            // Detail requests run one at a time, so the time to load grows with the number of
            // rooms.
            yield return CommonApi.PvpGetRoomDetailStart(result => detail_info = result, room.room_uid);

            if (!detail_info.HasValue) continue;

            // Records rooms accepted in the first pass so the second pass can skip them by
            // room_uid.
            alwaysRoomInfos.Add(room);
            m_RecruitInfoDic[element.category].Add(new ChallengeRoomDeteailInfo(room, detail_info.Value));
            m_RecruitInfoDic[ChallengeDungeonElement.Category.ALL].Add(new ChallengeRoomDeteailInfo(room, detail_info.Value));
        }

        // 常設募集用の部屋
        yield return CommonApi.ChallengeListRoomStart((_, result) => roomInfos = result, default(PvpRoomSerchOrganizeType));
        // Second pass using the default organize type. The same wait and member checks apply, a
        // room whose comment parses to 1 is dropped, and rooms already taken in the first pass are
        // skipped.
        for (int i = 0; i < roomInfos.Length; ++i)
        {
            var room = roomInfos[i];
            ChallengeDungeonElement element = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(room.mission_no);

            if (0 >= room.waitTime_sec) continue;
            if (room.current_join <= 0) { continue; }

            //ギルド専用部屋は表示しない
            if (int.Parse(room.comment) == 1) continue;

            // キャッシュがある部屋を除く
            if (alwaysRoomInfos.FindIndex(info => info.room_uid == room.room_uid) >= 0)
            {
                // Skipping by room_uid prevents a room listed by both requests from appearing
                // twice.
                continue;
            }

            PvpRoomDetailInfo? detail_info = null;
            yield return CommonApi.PvpGetRoomDetailStart(result => detail_info = result, room.room_uid);

            if (!detail_info.HasValue) continue;

            // Like the first pass, each room goes into its own category list and into ALL.
            m_RecruitInfoDic[element.category].Add(new ChallengeRoomDeteailInfo(room, detail_info.Value));
            m_RecruitInfoDic[ChallengeDungeonElement.Category.ALL].Add(new ChallengeRoomDeteailInfo(room, detail_info.Value));
        }
    }

    //挑戦ダンジョン一覧データ取得
    IEnumerator GetTryDungeonList()
    {
        //ソート作り直し
        m_tryDungeonInfoDic.Clear();

        //ソートを設定
        ChallengeDungeonElement[] src = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.elements;
        // Groups each dungeon that IsTryDungeon accepts by category, keeping the master data
        // order. A category with none gets no key at all.
        for (int i = 0; i<src.Length; ++i)
        {
            var s = src[i];

            if (!ChallengeDungeonMenuManager.inst.IsTryDungeon(s)) continue;

            List<ChallengeDungeonElement> list = new List<ChallengeDungeonElement>();

            // The first dungeon of a category creates the list, and later ones are appended to it.
            if (m_tryDungeonInfoDic.ContainsKey(s.category))
            {
                m_tryDungeonInfoDic[s.category].Add(s);
            }
            else
            {
                list.Add(s);

                //ソートの追加
                m_tryDungeonInfoDic.Add(s.category, list);
            }
        }

        // No waits happen here, so yielding this coroutine finishes at once.
        yield break;
    }

    //募集一覧表示だけのための簡単メニュー管理
    private void SetObjectEnable(bool isDisp)
    {
        //更新ボタン
        m_updateButtonLabel.gameObject.transform.parent.gameObject.SetActive(isDisp);

        //カテゴリーボタン
        m_categoryButtonLabel.gameObject.transform.parent.gameObject.SetActive(isDisp);
        // The update button, category button, category tween and level input appear only in the
        // recruit list. The back button depends on m_DispBarKind, so callers must set the mode
        // first.
        m_categoryTween.gameObject.SetActive(isDisp);

        //制限レベル
        m_limitLvInput.gameObject.SetActive(isDisp);

        //表示場所切り替え
        m_returnButtonLabel.gameObject.transform.parent.gameObject.SetActive(m_DispBarKind == DISP_BAR_KIND.TRY);
    }

    /// <summary>
    /// 募集一覧に切り替えるための更新
    /// </summary>
    private void ClickRecruit()
    {
        // Set before SetObjectEnable and ChangeShowList, because both read the mode.
        m_DispBarKind = DISP_BAR_KIND.RECRUIT;

       //画像切り替え
        m_CreateButtonSprite.color = NON_SELECT_COLOR;
        m_RecruitingButtonSprite.color = SELECT_COLOR;

        //右下一番は新規から作成に戻しておく
        m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2928);                                  //募集一覧ボタン2
        // The active tab's collider is disabled so it cannot be clicked again, and the other tab's
        // collider is enabled.
        m_CreateButtonCol.enabled = true;
        m_RecruitingButtonCol.enabled = false;

        //選択中のカテゴリー名
        m_categoryButtonLabel.text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(m_selectCategory);

        // Passing true shows the recruit-only controls.
        SetObjectEnable(true);                                                                      //メニュー配置をかえる

        ChangeRecruitLayout();                                                                      //レイアウト変化

        // Pages are counted from all rooms of the category. The level filter is applied to each
        // slot later in UpdateBar.
        ChangeShowList(m_RecruitInfoDic[m_selectCategory].Count);                                   //送られてくる部屋数を指定して
    }

    /// <summary>
    /// 種類選択ボタンの切り替え
    /// </summary>
    private void ClickSelectType()
    {
        // Entered from CreateButton or BackButton. It resets the advent filter and shows the
        // category bars.
        m_DispBarKind = DISP_BAR_KIND.SELECT_TYPE;

        //プルダウン出されていたら引っ込める
        m_PullDownAdventCategory.gameObject.SetActive(false);

        //画像切り替え
        m_CreateButtonSprite.color = SELECT_COLOR;
        m_RecruitingButtonSprite.color = NON_SELECT_COLOR;

        m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2930);                                  //新規作成
        // Swaps the disabled collider to the create tab, the reverse of ClickRecruit.
        m_CreateButtonCol.enabled = false;
        m_RecruitingButtonCol.enabled = true;

        SetObjectEnable(false);                                                                     //メニュー配置をかえる

        m_PullDownAdventCategory.ButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3730);               //プルダウン表示変更

        //最初はカテゴリーで初期化しておく
        m_AdventCategory = 0;

        //アドベント一覧になる
        ChangeSelectCategoryLayout();                                                               //レイアウト変化

        // The count here is the number of categories that have dungeons. UpdateBar fills this mode
        // by category value and ignores the page, and fewer than ten categories make one page.
        ChangeShowList(m_tryDungeonInfoDic.Count);                                                  //送られてくる部屋数を指定して
    }

    /// <summary>
    /// 種類選択ボタンから挑戦ダンジョンの切り替え
    /// </summary>
    /// <param name="bar"></param>
    private void ClickDungeonBar(ChallengeDungeonMenuBar bar)
    {
        // Reached only from SelectExec while in SELECT_TYPE, so m_AdventCategory has just been
        // reset to 0 by ClickSelectType.
        m_DispBarKind = DISP_BAR_KIND.TRY;

        // The category carried by the clicked category bar becomes the key UpdateBar and
        // GetCustomClipRange use.
        m_selectCategory = bar.Category;       //元のカテゴリーを更新しておく

        //右側の「どれに挑戦する？」の更新もしておく
        m_RightTitleLabel.text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(m_selectCategory);

        SetObjectEnable(false);                 //メニュー配置をかえる

        // Only the advent category gets the narrower layout with the pull-down.
        if(m_selectCategory == ChallengeDungeonElement.Category.ADVENT)
        {
            ChangeCreateAdventLayout();             //カテゴリーのアドベントに関するレイアウトを変化
        }
        else
        {
            ChangeCreateLayout();                   //レイアウトを新規作成にかえる
        }

        // Pages are counted from the unfiltered list of the category, while UpdateBar applies the
        // m_AdventCategory filter to each page.
        ChangeShowList(m_tryDungeonInfoDic[m_selectCategory].Count);                    //送られてくる部屋数を指定して
    }

    /// <summary>
    /// 件数からページ数を設定して、最初のページのバーを表示する。
    /// </summary>
    /// <param name="listCount"></param>
    private void ChangeShowList(int listCount)
    {
        //ページ１に設定
        m_BarPageCtrl.NowPage = 1;

        // バー表示数から必要なページ数を計算
        int page = listCount / BAR_MAX + 1;
        // listCount 10 gives 2, then 10 % 10 == 0 lowers it to 1. listCount 11 gives 2, and
        // listCount 0 gives 1, keeping a page for the empty message.
        if (page != 1 && listCount % BAR_MAX == 0)
        {
            page--;
        }

        // ページコントロールの設定
        m_BarPageCtrl.MaxPage = page;

        // ページの1つ目のバーを０スタートで表示していくだけ
        UpdateBar(m_BarPageCtrl.NowPage);
    }

    /// <summary>
    /// リミットされているかどうかのチェック
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private bool IsLimitInspection(ChallengeRoomDeteailInfo info)
    {
        //推奨レベル入力値と部屋で設定されているリミットレベルを比較
        if (info.minInspectin >= m_limitLvInput.LowLv &&
            info.maxInspection <= m_limitLvInput.HighLv)
        {
            // Only the combat power bounds are checked, and the whole range must fit. With input
            // 100 to 500, a room of 150 to 400 passes, while 50 to 400 or 150 to 600 fails.
            return true;
        }

        // A room whose range reaches past either limit is hidden from the recruit list.
        return  false;
    }

    /// <summary>
    /// 推奨レベル決定ボタンで行われる処理
    /// 
    /// </summary>
    private void CallChangeLimitLv()
    {
        // Switches to the recruit view from page 1 with the new bounds, whichever mode was showing
        // before.
        ClickRecruit();
    }

    #endregion

    #region Page Contrl

    /// <summary>
    /// ページ毎の静的に記述したバーを作る
    /// </summary>
    /// <param name="nowPage"></param>
    private void UpdateBar(int nowPage)
    {
        //配布されたページ数を参照して、バーに情報を代入して、表示
        int startIndex = (nowPage - 1) * BAR_MAX;

        // Page 1 starts at index 0 and page 2 at index 10; this mode snapshot picks the fill
        // branch below.
        DISP_BAR_KIND barKind = m_DispBarKind;

        //選択中のカテゴリーによって参照する募集詳細情報が違うためリスト内容を差し替える
        List<ChallengeRoomDeteailInfo> select = null;
        // Awake created every key from 1 through ALL, and category bars only use those values, so
        // select is found whenever the recruit branch runs.
        m_RecruitInfoDic.TryGetValue(m_selectCategory, out select);

        //挑戦ダンジョン表示用のリスト
        List<ChallengeDungeonElement> src = new List<ChallengeDungeonElement>();

        // Applies the same three-way filter as CategolizeAdventList. Because m_AdventCategory is 0
        // whenever a non-advent category is entered, those lists hide entries whose isGuildOnly is
        // true.
        if (barKind == DISP_BAR_KIND.TRY)
        {
            //アドベントであった場合
            int selectAdvent = m_AdventCategory;

            //とりあえずソートしやすくするために専用リストに入れ替え
            List<ChallengeDungeonElement> advent = m_tryDungeonInfoDic[m_selectCategory];

            //カテゴリー
            if (selectAdvent == 0)
            {
                //ギルド専用以外のリストに入れ替える
                foreach (var d in advent)
                {
                    if (!d.isGuildOnly)
                    {
                        src.Add(d);
                    }
                }
            }
            else if (selectAdvent == 1)
            {
                //未完了
                //バーチョイス
                src = advent;
            }
            else if (selectAdvent == 2)
            {
                //挑戦済みだけのリストに入れ替える
                foreach (var d in advent)
                {
                    if (d.isGuildOnly)
                    {
                        src.Add(d);
                    }
                }
            }
        }

        // Stops any running spring on the draggable panel so it does not pull the list away from
        // the reset position set below.
        m_DragPanel.DisableSpring();

        // Bar 0 is reset before every fill; it is also the bar that receives an empty-list message
        // below.
        m_BarList[0].BarInfoReset();

        //表示設定に合わせて描画領域を更新
        m_ScrollPanel.clipRange = GetCustomClipRange();
        // The clip range comes from GetCustomClipRange for the current mode and category. The
        // panel's local Y is zeroed so the list starts unscrolled.
        m_ScrollPanel.transform.SetLocalPosY(0);

        if (barKind == DISP_BAR_KIND.SELECT_TYPE)
        {
            //カテゴリー別の表示
            for (int i = 0; i < BAR_MAX; i++)
            {
                // Bar index equals the category value and the page number is not used, so a
                // category missing from the dictionary leaves its slot inactive.
                ChallengeDungeonElement.Category category = (ChallengeDungeonElement.Category)i;

                if (i < (int)ChallengeDungeonElement.Category.ALL && m_tryDungeonInfoDic.ContainsKey(category))
                {
                    //カテゴリーに紐付くキャンペーンがあるかどうかのチェック
                    bool someSomeCategory = m_tryDungeonInfoDic[category].Exists((ele) => { return RoutineCampaignUtil.FindActiveCampaign(ele) != null; });

                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i].SetCategoryBar(category, someSomeCategory);
                }
                else
                {
                    m_BarList[i].gameObject.SetActive(false);
                }
            }
        }
        else if (barKind == DISP_BAR_KIND.TRY)
        {
            //バーと挑戦ダンジョンの紐づけ
            for (int i = 0; i < BAR_MAX; i++)
            {
                // Offsets by page: on page 2, bar i shows src[10 + i] while that index is within
                // the list.
                if ((startIndex + i) < src.Count)
                {
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i].DungeonInfo = src[startIndex + i];
                    m_BarList[i].UpdateRemainingTime(ChallengeDungeonMenuManager.inst.NowTime);

                    //ギルド未所属の場合はギルド専用ダンジョンをグレーアウト
                    if (src[startIndex + i].isGuildOnly && m_MyGuildNo <= 0)
                    {
                        m_BarList[i].GrayOut();
                    }
                }
                else
                {
                    m_BarList[i].gameObject.SetActive(false);

                    //表示するものがない場合
                    if (i == 0)
                    {
                        // An empty filtered list still shows one bar holding the empty-list
                        // message.
                        m_BarList[0].gameObject.SetActive(true);
                        m_BarList[0].SetNoneBar(StringTable.GetStringTable((StringTable.TableData)3734));
                    }
                }
            }
        }
        else
        {
            // Counts the bars shown so the empty message appears when the level filter hides every
            // room on the page.
            int barCnt = 0;

            //募集部屋の表示
            for (int i = 0; i < BAR_MAX; i++)
            {
                //リミットレベルの条件を満たしていないものは表示しない
                if ((startIndex + i) >= select.Count || !IsLimitInspection(select[startIndex + i]))
                {
                    // A room outside the level range leaves its slot inactive; the page still
                    // covers the same ten indices.
                    m_BarList[i].gameObject.SetActive(false);
                    continue;
                }

                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].RoomInfo = select[startIndex + i].room;
                barCnt++;
            }

            // The recruit view uses a different empty message from the dungeon list.
            if (barCnt <= 0)
            {
                m_BarList[0].gameObject.SetActive(true);
                m_BarList[0].SetNoneBar(StringTable.GetStringTable((StringTable.TableData)2931));
            }
        }

        // Repositioning after activation changes closes up the layout, and the scroll bar returns
        // to the top.
        m_Grid.Reposition();
        m_scrollBar.scrollValue = 0;

        // Focus parts are rebuilt because the set of active bars has just changed.
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }
    #endregion

    #region Util Method

    /// <summary>
    /// DXP回復状態判定。
    /// </summary>
    public void isRepairButton()
    {
        //最大値に到達している場合はボタンは押せない。
        if (ChallengeDungeonMenuManager.inst.TryNum >= TRY_MAX)
        {
            // The collider's enabled flag records the state, so the grey colours and disabling
            // happen only on the transition. Repeated calls from Update change nothing while the
            // state holds.
            if (m_DPRepairButtonCol.enabled)
            {
                m_DPRepairButtonLabel.color = Color.gray;
                m_DPRepairButtonSprite.color = Color.gray;

                //ボタン自体を押せなくする。
                m_DPRepairButtonCol.enabled = false;
            }
        }
        else
        {
            // Below the cap the button is turned back to white and clickable, again only when it
            // was disabled.
            if (!m_DPRepairButtonCol.enabled)
            {
                m_DPRepairButtonLabel.color = Color.white;
                m_DPRepairButtonSprite.color = Color.white;
                m_DPRepairButtonCol.enabled = true;
            }
        }
    }

    /// <summary>
    /// 選択時の処理として、選ばれたボタンによって詳細設定かダンジョンの作成メニューに変わる
    /// </summary>
    /// <param name="bar"></param>
    private void SelectExec(ChallengeDungeonMenuBar bar)
    {
        // Handles bar clicks reported by name. In SELECT_TYPE it moves to the dungeon list; in the
        // other modes it resolves a dungeon and opens the matching submenu.
        var barKind = m_DispBarKind;

        ChallengeDungeonElement ele = null;

        // Category bars carry no dungeon, so the method returns right after switching the view.
        if (barKind == DISP_BAR_KIND.SELECT_TYPE)
        {
            //種類選択中は挑戦ダンジョン一覧へ切り替え
            ClickDungeonBar(bar);
            return;
        }
        else if (barKind == DISP_BAR_KIND.TRY)
        {
            ele = bar.DungeonInfo;
        }
        else
        {
            // In the recruit view the dungeon is looked up from the room's mission number, and a
            // failed lookup leaves ele null.
            var data  = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(bar.RoomInfo.mission_no);
            ele = data;
        }

        // Without a dungeon element, no submenu is opened.
        if (ele == null) { return; }

        //ペットボックスの確認が必要な場合
        if (ele.pet_box_check && !ChallengeDungeonMenuManager.inst.isPetBoxEmpty)
        {
            // Hides this window behind the notice. The callback shows it again whatever the
            // result, and no submenu is opened.
            this.gameObject.SetActive(false);

            OkWindowExec.Create(res =>
            {
                this.gameObject.SetActive(true);
            }, StringTable.GetStringTable((StringTable.TableData)2938), StringTable.GetStringTable((StringTable.TableData)2939));
            return;
        }

        // The recruit view passes the room along; the dungeon list passes the bar's campaign
        // element instead.
        if (m_DispBarKind == DISP_BAR_KIND.RECRUIT)
        {
            ChangeRecruitMenu(ele, bar.RoomInfo);
        }
        else
        {
            ChangeDungeonDetailMenu(ele, bar.campaignElement);
        }
    }

    /// <summary>
    /// 更新ボタンの更新処理
    /// </summary>
    /// <returns></returns>
    IEnumerator ClickUpdateButton()
    {
        // Only the recruit data is fetched again. The view is rebuilt only if the recruit list is
        // showing, otherwise the new data waits for the next switch.
        CommonUtilBase.CreateConnectDialog();

        //情報を新しく入手
        yield return GetRecrutingList();

        CommonUtilBase.DeleteConnectDialog();

        //募集一覧表示中は表示リセット
        if (m_DispBarKind == DISP_BAR_KIND.RECRUIT)
        {
            // Rebuilding through ClickRecruit also returns to page 1.
            ClickRecruit();
        }
    }


    /// <summary>
    /// チャレンジダンジョン部屋募集メニュー作成
    /// </summary>
    /// <returns></returns>
    private void ChangeRecruitMenu(ChallengeDungeonElement ele, PvpRoomInfo room)
    {
        //部屋番号が無い場合は何もしない
        if (room.room_uid == 0)
        {
            // A room_uid of 0 means there is no room to show, so nothing opens.
            return;
        }

        //チャレンジ募集詳細表示
        ChallengeDungeonRecruitMenu.Create((res) =>
        {
            // OK reports success upward, then destroys this window. Cancel shows this window
            // again, having been hidden after Create.
            if (res == GameConstants.WindowResult.OK)         //OKの時は閉じる
            {
                m_Result.Invoke(GameConstants.WindowResult.OK);
                GameObject.Destroy(this.gameObject);
            }
            else if (res == GameConstants.WindowResult.Cancel)   //Cancelで終了したとき
            {
                //キャンセルされた場合は再度表示する。
                this.gameObject.SetActive(true);
            }
        }, room);

        //全ての処理を止める。
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// チャレンジダンジョン詳細作成メニュー作成
    /// </summary>
    /// <returns></returns>
    private void ChangeDungeonDetailMenu(ChallengeDungeonElement ele, RoutineCampaignElement campaignElement)
    {
        // Follows the same OK and Cancel handling as ChangeRecruitMenu, but passes the dungeon and
        // its campaign element.
        ChallengeDungeonCreateMenu.Create((res) =>
        {
            if (res == GameConstants.WindowResult.OK)         //OKの時は閉じる
            {
                m_Result.Invoke(GameConstants.WindowResult.OK);
                GameObject.Destroy(this.gameObject);
            }
            else if (res == GameConstants.WindowResult.Cancel)   //Cancelで終了したとき
            {
                //キャンセルされた場合は再度表示する。
                this.gameObject.SetActive(true);
            }
        }, ele,  campaignElement);

        //全ての処理を止める。
        this.gameObject.SetActive(false);
    }
    #endregion

    #region Category Method

    /// <summary>
    /// カテゴリーボタンをクリックした時の処理
    /// </summary>
    private void ClickCategoryButton()
    {
        // Toggle either opens or closes the category list, depending on its current state.
        m_categoryTween.Toggle();
    }

    /// <summary>
    /// カテゴリーバーを選択した時に呼ばれる
    /// </summary>
    /// <param name="bar"></param>
    public void SelectCategoryBar(CategoryBar bar)
    {
        // The bar's CategoryNo is cast back to the enum that keys the recruit dictionary.
        m_selectCategory = (ChallengeDungeonElement.Category)bar.CategoryNo;
        m_categoryButtonLabel.text = bar.CategoryName;

        // Toggling again closes the list after a choice.
        m_categoryTween.Toggle();

        //バー作り直し
        if (m_RecruitInfoDic.ContainsKey(m_selectCategory))
        {
            // The mode is not changed. The category button is shown only in the recruit view, so
            // this refreshes the rooms of the new category from page 1.
            ChangeShowList(m_RecruitInfoDic[m_selectCategory].Count);
        }
        else
        {
            // A category without a key still goes through ChangeShowList, with zero entries.
            ChangeShowList(0);
        }
    }
    #endregion

    #region Click

    /// <summary>
    /// While a click task is still running, further clicks are ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        //更新中は行動ダメ
        if (m_isUpdateExce) return;

        // Runs the task as a coroutine so clicks that wait, such as the repair window or a
        // refresh, can span frames.
        CommonUtilBase.StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        //連打防止
        m_isUpdateExce = true;

        // Routing depends on the GameObject names in the prefab, so renaming a button there
        // silently cuts off its action.
        string name = component.name;

        if (name != null)
        {
            switch (name)
            {
                // Waits for the repair window to finish before other clicks are accepted again.
                case "DPRepairButton":
                    //挑戦データ回復
                    yield return ChallengeDungeonMenuManager.inst.CreateRepairWindow(this.gameObject, false);
                    break;
                // Returns to the recruit list for every category.
                case "PullDownCommonButton":
                    //募集一覧に切り替える
                    m_PullDownAdventCategory.gameObject.SetActive(false);
                    m_selectCategory = ChallengeDungeonElement.Category.ALL;
                    ClickRecruit();
                    break;
                case "UpdateButton":
                    //更新
                    yield return ClickUpdateButton();
                    break;
                // The Cancel callback runs before Destroy, which takes effect at the end of the
                // frame.
                case "CloseButton":
                    //閉じる
                    m_Result.Invoke(GameConstants.WindowResult.Cancel);
                    GameObject.Destroy(this.gameObject);
                    break;
                case "CategoryButton":
                    //カテゴリー選択ボタンが押された時の処理
                    ClickCategoryButton();
                    break;
                // The create tab and the back button both lead to category selection.
                case "CreateButton":
                case "BackButton":
                    //種類選択へ
                    ClickSelectType();
                    break;
            }
        }

        // Cleared after every branch, including those that waited on a coroutine.
        m_isUpdateExce = false;
    }

    #endregion
    #region Layout Method

    /// <summary>
    /// 募集中の一覧のレイアウト変更
    /// </summary>
    private void ChangeRecruitLayout()
    {
        //各バーの背景を全体に戻す。
        {
            // Scroll bar and frame go back to the 400 height, and all four objects return to their
            // cached Y positions.
            m_scrollBar.foreground.transform.SetLocalScaleY(ChallengeDungeonMainMenuWindow.DEFAULT_SCALE);
            m_scrollBar.background.transform.SetLocalScaleY(ChallengeDungeonMainMenuWindow.DEFAULT_SCALE);

            m_scrollBar.transform.localPosition = new Vector3(m_scrollBar.transform.localPosition.x, cacheScrollBarPosY, m_scrollBar.transform.localPosition.z);
            m_barFrame.transform.localPosition = new Vector3(m_barFrame.transform.localPosition.x, cacheBarFramePosY, m_barFrame.transform.localPosition.z);
            m_barFrame.transform.SetLocalScaleY(ChallengeDungeonMainMenuWindow.DEFAULT_SCALE);
        }

        //グリッドとページコントロールも戻しておく
        m_Grid.transform.localPosition = new Vector3(m_Grid.transform.localPosition.x, cacheGridPosY, m_Grid.transform.localPosition.z);
        m_BarPageCtrl.transform.localPosition = new Vector3(m_BarPageCtrl.transform.localPosition.x, cachePageControlPosY, m_BarPageCtrl.transform.localPosition.z);        

        return;
    }

    /// <summary>
    /// カテゴリ詳細表示への切り替え。
    /// </summary>
    private void ChangeSelectCategoryLayout()
    {
        //各バーの背景を詳細メニュー上段用に戻す。
        {
            // Scroll bar and frame are stretched by DEFAULT_MOVE, and grid and scroll bar are
            // moved up by the same amount.
            float scale = DEFAULT_SCALE + DEFAULT_MOVE;    //70 + 400
            m_scrollBar.foreground.transform.SetLocalScaleY(scale);
            m_scrollBar.background.transform.SetLocalScaleY(scale);

            //位置情報をセット
            m_Grid.transform.localPosition = new Vector3(m_Grid.transform.localPosition.x, cacheGridPosY + DEFAULT_MOVE, m_Grid.transform.localPosition.z);
            m_scrollBar.transform.localPosition = new Vector3(m_scrollBar.transform.localPosition.x, cacheScrollBarPosY + DEFAULT_MOVE, m_scrollBar.transform.localPosition.z);

            m_barFrame.transform.SetLocalScaleY(scale);

            // With the pivot at the bottom, the taller frame grows upward from its cached Y.
            m_barFrame.pivot = UIWidget.Pivot.Bottom;

            m_barFrame.transform.localPosition = new Vector3(m_barFrame.transform.localPosition.x, cacheBarFramePosY, m_barFrame.transform.localPosition.z);
        }

        //ページコントロールも戻しておく
        m_BarPageCtrl.transform.localPosition = new Vector3(m_BarPageCtrl.transform.localPosition.x, cachePageControlPosY, m_BarPageCtrl.transform.localPosition.z);
    }

    /// <summary>
    /// 挑戦ダンジョン一覧へ切り替え時
    /// </summary>
    private void ChangeCreateLayout()
    {
        //各バーの背景を挑戦一覧に合わせてスケールを戻す。
        {
            // Keeps the 400 height but shifts frame, grid and page control up by DEFAULT_MOVE.
            m_scrollBar.foreground.transform.SetLocalScaleY(ChallengeDungeonMainMenuWindow.DEFAULT_SCALE);
            m_scrollBar.background.transform.SetLocalScaleY(ChallengeDungeonMainMenuWindow.DEFAULT_SCALE);
            m_barFrame.transform.localPosition = new Vector3(m_barFrame.transform.localPosition.x, cacheBarFramePosY + DEFAULT_MOVE, m_barFrame.transform.localPosition.z);
            m_barFrame.transform.SetLocalScaleY(ChallengeDungeonMainMenuWindow.DEFAULT_SCALE);
            m_Grid.transform.localPosition = new Vector3(m_Grid.transform.localPosition.x, cacheGridPosY + DEFAULT_MOVE, m_Grid.transform.localPosition.z);
        }

        //ページコントロールも移動
        m_BarPageCtrl.transform.localPosition = new Vector3(m_BarPageCtrl.transform.localPosition.x, cachePageControlPosY + DEFAULT_MOVE, m_BarPageCtrl.transform.localPosition.z);
    }

    private void ChangeCreateAdventLayout()
    {
        //プルダウン出しておく

        m_PullDownAdventCategory.gameObject.SetActive(true);

        //各バーの背景を挑戦一覧に合わせてスケールを戻す。
        {
            // Height 370, and the scroll bar sits at its cached Y + 70 − 15 × 2 = cached Y + 40,
            // below the pull-down.
            float scale = ADVENT_SCALE;    
            m_scrollBar.foreground.transform.SetLocalScaleY(scale);
            m_scrollBar.background.transform.SetLocalScaleY(scale);

            //詳細メニューに変更を加えた場合も若干ずらしておく
            m_scrollBar.transform.localPosition = new Vector3(m_scrollBar.transform.localPosition.x, cacheScrollBarPosY + DEFAULT_MOVE - ADVENT_OFFSET *2, m_scrollBar.transform.localPosition.z);

            m_barFrame.transform.SetLocalScaleY(scale);
            m_barFrame.transform.localPosition = new Vector3(m_barFrame.transform.localPosition.x, cacheBarFramePosY + DEFAULT_MOVE, m_barFrame.transform.localPosition.z);
            m_Grid.transform.localPosition = new Vector3(m_Grid.transform.localPosition.x, cacheGridPosY + DEFAULT_MOVE, m_Grid.transform.localPosition.z);


        }

        //ページコントロールも移動
        m_BarPageCtrl.transform.localPosition = new Vector3(m_BarPageCtrl.transform.localPosition.x, cachePageControlPosY + DEFAULT_MOVE, m_BarPageCtrl.transform.localPosition.z);
    }

    /// <summary>
    /// 描画領域の切り取り設定。
    /// </summary>
    /// <returns></returns>
    private Vector4 GetCustomClipRange()
    {
        // NGUI clip ranges are center x, center y, width and height. Each mode adjusts a copy of
        // the range cached in Awake, so changes never build up.
        Vector4 pos = m_PanelCenterPos;

        //募集一覧はそのまま
        switch (m_DispBarKind)
        {
            // The height grows from 400 to 470 while the centre moves up 35, half the added
            // height.
            case DISP_BAR_KIND.SELECT_TYPE:
                //下端を固定したまま上に広げる
                pos.y += 35;
                pos.w += DEFAULT_MOVE;
                break;
            case DISP_BAR_KIND.TRY:
                // The list window moves up 70. For the advent category the height becomes 370 and
                // the centre drops 15, ending 55 above the cached centre.
                pos.y += DEFAULT_MOVE;

                //アドベントの場合はプルダウン分狭める
                if (m_selectCategory == ChallengeDungeonElement.Category.ADVENT)
                {
                    pos.w = ADVENT_SCALE;
                    pos.y -= ADVENT_OFFSET;
                }
                break;
        }
        return pos;
    }
    #endregion

    /// <summary>
    /// The back key does nothing while an overlay panel exists; otherwise it closes the window with
    /// Cancel.
    /// </summary>
    public override void OnBackKey()
    {
        // オーバーレイＵＩがあった場合は何もしない
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        // メニューを閉じる
        m_Result.Invoke(GameConstants.WindowResult.Cancel);
        GameObject.Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        // Built once in Awake from the current focus list, in the operation mode given here.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), (UIFocusableComponent.OperationMode)1, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        var objs = new List<GameObject>();

        // 表示切り替え時にオブジェクトを消さない仕様(消すとバグる)なので
        // バー以外の consistent なオブジェクトのみサーチ対象とする。
        {
            // The four tab and close buttons stay in the focus list in every view.
            objs.Add(m_DPRepairButtonLabel.transform.parent.gameObject);
            objs.Add(m_RecruitingButtonLabel.transform.parent.gameObject);
            objs.Add(m_CreateButtonLabel.transform.parent.gameObject);
            objs.Add(m_CloseButtonLabel.transform.parent.gameObject);
        }

        // All ten pooled bars are added, whether active or not.
        foreach (var bar in m_BarList)
        {
            objs.Add(bar.gameObject);
        }

        // The page control's own focusable objects come last.
        objs.AddRange(m_BarPageCtrl.GetFocusObjList());

        return objs;
    }

}
