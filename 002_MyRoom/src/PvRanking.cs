/*
 * Shows a paged player ranking list with popups for choosing which ranking to view, and hands the
 * outcome back to the opener through a callback. Create or CreateForLeague instantiates the panel
 * and stores that callback. Awake fills the popups and builds a fixed pool of row bars. Start
 * switches to the league-only layout when asked, builds keyboard focus and runs InfoUpdate, which
 * fetches and sorts the ranking and fills the bars and the player's own row. Each popup change
 * starts a coroutine that acts only on a real change, rebuilds focus where the layout moves and
 * refetches through InfoUpdate; closing, going back or opening another player's profile finishes
 * through m_Result.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Panel state is shared across coroutines: the popup selections are kept as display text and
/// compared against StringTable entries, while the chosen category, feature id and league type are
/// cached in fields so that handlers can skip work when nothing changed.
/// </summary>
public class PvRanking : UiPanelControl
{
	//------------------------------------------------
	// 本体のUI.
	//------------------------------------------------
	[SerializeField] UILabel TitleLabel;		// タイトル.
	[SerializeField] UILabel LeftTitleLabel;	// メニューのタイトル.

	//------------------------------------------------
	// メニューのUI.
	//------------------------------------------------
	[SerializeField] private PvPopUpList m_CategoryPopup;					// プルダウンメニュー.
	[SerializeField] private PvPopUpList m_FeaturePopup;					// 機能プルダウンメニュー.
	[SerializeField] private GameObject m_FeatureListDisp;					// 機能プルダウンメニュー.
	[SerializeField] private PvPopUpList m_LeagueRankingTypePopup;			// リーグランキングの種類プルダウンメニュー.
	[SerializeField] private GameObject m_LeagueRankingTypeListDisp;		// リーグランキングの種類プルダウンメニュー.
	[SerializeField] private PvPopUpList m_LeagueRankingPopup;				// リーグプルダウンメニュー.
	[SerializeField] private GameObject m_LeagueRankingListDisp;			// リーグプルダウンメニュー.
	/// <summary>
	/// Set once in Awake from LeagueUtil; when false the league popups stay empty and hidden, and
	/// GetFocusObjList leaves out the league type popup.
	/// </summary>
	private bool m_enableLeagueMode;										// リーグモードが有効か.
	/// <summary>
	/// Only CreateForLeague sets this, after the prefab exists, so it is read in Start rather than
	/// Awake; it has an effect only if league mode is also enabled.
	/// </summary>
	private bool m_leagueOnly;												// リーグランキング専用モードか.
	private LeagueUtil.RankingType m_nowLeagueRankingType;					// リーグ現在選択中のランキングタイプ.
	/// <summary>
	/// Holds popup display text, not an id; InfoUpdate compares it with the 1133 and 1135 table
	/// entries to pick the current or previous league ranking call.
	/// </summary>
	private string m_nowLeagueRanking;										// 現在選択中のリーグランキング.

	//------------------------------------------------
	// バーのUI.
	//------------------------------------------------
	[SerializeField] UILabel CloseLabel;                    // 閉じるボタン.
	[SerializeField] UILabel myRankLabel;					// 自分順位.
	[SerializeField] UILabel myNameLabel;					// 自分名前.
	[SerializeField] UILabel myLevelLabel;					// 自分レベル.
	[SerializeField] UILabel myPointLabel;					// 自分ポイント.
	[SerializeField] UILabel m_LevelTitleLabel;				// レベルのタイトル.
	[SerializeField] UISprite myLeagueRankSprite;			// 自分のリーグランク.
	[SerializeField] BarPageControl m_BarPageCtrl;			// ページコントロール.
	[SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;	// バー配置.
	/// <summary>
	/// Both the page size and the bar pool size: UpdateBar fills bars 0 to MAX_BAR_COUNT - 1 per
	/// page, and AddFocusEle reads m_BarList[MAX_BAR_COUNT - 1].
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;				// 表示数.
    /// <summary>
    /// Built once in CreateBar and reused for every page; bars are shown or hidden rather than
    /// created or destroyed.
    /// </summary>
    List<PlayerRankingBar> m_BarList;						// バーリスト.
    GameObject m_BarPrefab;									// バープレハブ.
	/// <summary>
	/// Holds every entry for all pages, already sorted; it is replaced by each fetch in InfoUpdate,
	/// and page changes only re-slice it.
	/// </summary>
	PvpTotalRanking []m_Ranking;							// ランキングデータ.
	/// <summary>
	/// Maps popup display text to job id; if two jobs produced the same text, the popup lists both
	/// but the map keeps the first job's id.
	/// </summary>
	private CompactDictionary<string, int> m_FeatureList;	// 機能検索の機能リスト.

	//------------------------------------------------
	// その他.
	//------------------------------------------------
	// 検索カテゴリ.
	enum SEARCH_CATEGORY
	{
		ALL = 0,		// 全体.
		FEATURE,		// 機能.
        LEAGUE,         // リーグ.
    }
	// 機能リスト.
	private int m_NowFeature = GameConstants.FEATURE_ID_NOVICE;			// 現在の機能（初期値は初心者機能）.
	private PvRanking.SEARCH_CATEGORY m_NowCategory;					// 現在のカテゴリ.
	/// <summary>
	/// While true, any further InfoUpdate call returns at once without fetching; it is cleared only
	/// at the end of a full InfoUpdate run.
	/// </summary>
	private bool m_InfoUpdate = false;									// 情報更新中か.
	private UIFocusableComponent	m_MenuFocusCom = null;				// メニューフォーカス.
	private UIFocusableComponent	m_RankFocusCom = null;				// ランキングフォーカス.
	/// <summary>
	/// Called with false on close or back, and with true when the profile opened from a bar returns
	/// the default result.
	/// </summary>
	private System.Action<bool> m_Result;

    /// <summary>
    /// 作成.
    /// </summary>
    public static PvRanking Create(System.Action<bool> res)
	{
		// The panel component is fetched from the instantiated object so the callback can be
		// stored on it before Start runs.
		GameObject prefab = CommonApiBase.CreateUi("PvRankingPanel", "PvRankingBase");
		PvRanking pr = prefab.GetComponent<PvRanking>();
		pr.m_Result = res;
		return pr;
	}
	public static PvRanking CreateForLeague(System.Action<bool> res)
	{
		GameObject prefab = CommonApiBase.CreateUi("PvLeagueRankingPanel", "PvRankingBase");
		PvRanking pr = prefab.GetComponent<PvRanking>();
		pr.m_Result = res;
		// Flags the league-only layout; Start applies it after Awake has already built the normal
		// popups.
		pr.m_leagueOnly = true;
		return pr;
	}
    /// <summary>
    /// 起動時処理.
    /// </summary>
    protected override void Awake()
	{
		base.Awake();
		//-----------------------------------
		// バーの作成.
		//-----------------------------------
		TitleLabel.text = GetTitleString();                                 // メニューのタイトル.
		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1997);
		CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1127);
		m_BarList = new List<PlayerRankingBar>();
		// The prefab must be loaded before CreateBar, which instantiates it MAX_BAR_COUNT times.
		m_BarPrefab = (GameObject)Resources.Load("PvRankingPanel/PlayerRankingBar");
		// バーの作成.
		CreateBar();
		// ページ更新時に呼ばれるファンクション作成.
		m_BarPageCtrl.UpdateFunc = ( page ) =>
		{
			UpdateBar();
		};

		//------------------------------------------------
		// ポップアップ生成.
		//------------------------------------------------
		// 各カテゴリ.
		m_NowCategory = SEARCH_CATEGORY.ALL;
		// The category popup gets exactly two items, and ChangeCategory maps the selected text
		// back to a category by comparing against the same two entries.
		m_CategoryPopup.items.Clear();
		m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1128));     // 全体.
		m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1129));     // 機能.
		m_CategoryPopup.selection = StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1128);
		// 機能検索.
		m_NowFeature = GameConstants.FEATURE_ID_NOVICE;
		m_FeatureList = new CompactDictionary<string, int>();
		m_FeaturePopup.items.Clear();
		string firstFeature = string.Empty;
		// Only jobs with jobRank 1 or lower are kept. The novice job keeps its raw name, while the
		// others are wrapped in the 1130 format string, so the display text, not the id, becomes
		// the popup item and the m_FeatureList key.
		JobElement[] jobs = GlobalResources.GLOBAL_RESOURCES.jobData.GetFirstJobElements(true);
		for (int i = 0; i < jobs.Length; i++)
		{
			JobElement job = jobs[i];
			// 一次職のみ.
			if (job.jobRank > 1)
			{
				continue;
			}
			string featureName = string.Empty;
			if (job.id == GameConstants.FEATURE_ID_NOVICE)
			{
				featureName = job.name;
			}
			else
			{
				featureName = string.Format(StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1130), job.name);
			}
			m_FeaturePopup.items.Add(featureName);
			if (!m_FeatureList.ContainsKey(featureName))
			{
				m_FeatureList.Add(featureName, job.id);
			}
			// 最初の機能を選択状態にする.
			if (firstFeature == string.Empty)
			{
				firstFeature = featureName;
			}
		}
		m_FeaturePopup.selection = firstFeature;
		// The feature popup stays hidden until the FEATURE category or the Job league type is
		// chosen.
		m_FeatureListDisp.SetActive( false );

		// リーグ.
		m_nowLeagueRankingType = LeagueUtil.RankingType.Total;
		m_LeagueRankingTypePopup.items.Clear();
		m_LeagueRankingTypeListDisp.SetActive( false );
		m_nowLeagueRanking = string.Empty;
		m_LeagueRankingPopup.items.Clear();
		m_LeagueRankingListDisp.SetActive( false );
		// League popups are filled only when league mode is on; the type popup reuses the same two
		// entries as the category popup, and the ranking popup starts on the 1133 entry, matching
		// m_nowLeagueRanking.
		m_enableLeagueMode = LeagueUtil.IsEnableLeagueMode();
		if (m_enableLeagueMode)
		{
			m_nowLeagueRankingType = LeagueUtil.RankingType.Total;
			m_LeagueRankingTypePopup.items.Add(StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1128));     // 全体.
			m_LeagueRankingTypePopup.items.Add(StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1129));     // 機能.
			m_LeagueRankingTypePopup.selection = StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1128);
			m_LeagueRankingPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1133));
			m_LeagueRankingPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1135));
			m_LeagueRankingPopup.selection = StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1133);
			m_nowLeagueRanking = StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1133);
		}
		// The own-rank league sprite stays hidden until InfoUpdate shows league data.
		myLeagueRankSprite.enabled = false;

        // Bar clicks from the scroll panel are routed to ClickBar with the clicked bar's
        // GameObject.
        m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
        {
            ClickBar(bar);
        };
    }
	/// <summary>
	/// Start呼び出し.
	/// </summary>
	private IEnumerator Start()
	{
		//------------------------------------------------
		// リーグランキング専用モードならばリーグ用の表示にする.
		//------------------------------------------------
		if( m_leagueOnly )
		{
			// With league mode disabled, a league-only panel keeps the normal category layout.
			if( m_enableLeagueMode )
			{
				m_CategoryPopup.items.Clear();
				m_CategoryPopup.gameObject.SetActive( false );
				m_NowCategory = SEARCH_CATEGORY.LEAGUE;
				m_LeagueRankingTypeListDisp.SetActive( true );
				m_LeagueRankingListDisp.SetActive( true );
				// Places the feature popup 100 units below the league ranking popup, so it sits
				// under the league popups when the Job type shows it.
				m_FeatureListDisp.transform.localPosition = m_LeagueRankingListDisp.transform.localPosition + new Vector3(0,-100,0);
				m_FeaturePopup.padding = new Vector2( m_FeaturePopup.padding.x, 5 );
			}
		}

		// フォーカス作成.
		SetFocus();
		// 情報更新.
		yield return InfoUpdate();
	}
	/// <summary>
	/// 情報更新.
	/// 上スクロールビューのメンバー情報を更新.
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		// 更新中なら何もしない.
		if( m_InfoUpdate )
			yield break;
		// The connect dialog stays up across every request below, including the own-score request,
		// until DeleteConnectDialog near the end.
		CommonUtilBase.CreateConnectDialog();
		m_InfoUpdate = true;
		TitleLabel.text = GetTitleString();
		// Person is used only for ALL; the league branch ignores rankingCorse and uses type and
		// ranking instead.
		PvpTotalRankingCorse rankingCorse = PvpTotalRankingCorse.Person;		// デフォルトは世界.
		int feature = GameConstants.FEATURE_ID_NOVICE;
		if( m_NowCategory != SEARCH_CATEGORY.ALL )
		{
			rankingCorse = PvpTotalRankingCorse.Feature;
			feature = m_NowFeature;
		}
        LeagueUtil.RankingType type = m_nowLeagueRankingType;
        int ranking = GameConstants.FEATURE_ID_NOVICE;
		bool isLastRanking = false;		// 前回のランキングか.
        //-----------------------------------
        // 情報更新：サーバ通信.
        //-----------------------------------
		if( m_NowCategory == SEARCH_CATEGORY.LEAGUE )
		{
			// The choice is by selection text: the 1135 entry selects the previous ranking, and
			// any other text leaves isLastRanking false and fetches the current one.
			if( m_nowLeagueRanking == StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1133) )
			{
				isLastRanking = false;
			}
			else if( m_nowLeagueRanking == StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1135) )
			{
				isLastRanking = true;
			}
			ranking = m_NowFeature;
			if( !isLastRanking )
			{
				yield return CommonApi.LeagueGetPvRankingStart((dst) => {
					// 取得に成功したら.
					List<PvpTotalRanking> list = new List<PvpTotalRanking>(dst.infoS);
					// League entries are ordered ascending by the server's sort_index; for
					// example, indices 3, 1, 2 become 1, 2, 3.
					list.Sort((obj1, obj2) => obj1.sort_index - obj2.sort_index);
					m_Ranking = list.ToArray();
				}, type, ranking );
			}
			else
			{
				yield return CommonApi.LeagueGetLastPvRankingStart((dst) => {
					// 取得に成功したら.
					List<PvpTotalRanking> list = new List<PvpTotalRanking>(dst.infoS);
					list.Sort((obj1, obj2) => obj1.sort_index - obj2.sort_index);
					m_Ranking = list.ToArray();
				}, type, ranking );
			}
		}
		else
		{
			// The non-league call passes the course, 0 and the feature id; for ALL the feature
			// stays the novice id.
			yield return CommonApi.PvpGetTotalRankingStart((dst) => {    // ランキングのファンクション.
			                                                             // 取得に成功したら.
				List<PvpTotalRanking> list = new List<PvpTotalRanking>(dst);
				// The comparer subtracts in reverse order, giving descending points; for example,
				// 500 and 900 become 900, 500.
				list.Sort((obj1, obj2) => obj2.pvp_point - obj1.pvp_point);
				m_Ranking = list.ToArray();
			}, rankingCorse, 0,feature );                 // 世界のランキング取得.
		}

		// ページ初期化, バー更新.
		m_BarPageCtrl.CalcMaxPage(m_Ranking.Length, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;		// ページが0だとエラーなので.
		UpdateBar();

		//-----------------------------------
		// 自分の情報.
		//-----------------------------------
		int myRank = -1;
		PvpTotalRanking? myInfo = null;
		for ( int i = 0; i < m_Ranking.Length; i++ )
		{
			// Finds the player by comparing character_no with the field player's number; the
			// search stops at the first match.
			if( m_Ranking[i].character_no == PlayerController.inst.fieldPlayer.playerNo )
			{
				myRank = i + 1;
				myInfo = m_Ranking[i];
				break;
			}
		}
		// There are three outcomes: the player is in the list, the player is missing from a
		// previous league ranking (dashes and blanks), or the player is missing otherwise (rank 0
		// and a separate fetch of their own points).
		if( myInfo.HasValue )
		{
			myRankLabel.text = myRank.ToString();
			myNameLabel.text = myInfo.Value.name;
			myLevelLabel.text = myInfo.Value.level.ToString();
            if (m_NowCategory == SEARCH_CATEGORY.LEAGUE)
            {
                myRankLabel.text = myInfo.Value.league_RankingRank.ToString();
                myNameLabel.text = myInfo.Value.name;
                myLevelLabel.text = string.Empty;
                // League points use the 4960 format string and show the rank sprite, while the
                // other categories append the 4963 entry to the point value.
                myPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_4960), myInfo.Value.pvp_point);
                myLeagueRankSprite.enabled = true;
                LeagueUtil.SetRankSprite(myLeagueRankSprite, myInfo.Value.league_rank);
	    		m_LevelTitleLabel.enabled = false;
            }
            else
            {
                myPointLabel.text = myInfo.Value.pvp_point.ToString() + StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_4963);
                m_LevelTitleLabel.enabled = true;
                myLeagueRankSprite.enabled = false;
            }
		}
		else if( isLastRanking )
		{
			myRankLabel.text = "-";
			myNameLabel.text = string.Empty;
			myLevelLabel.text = string.Empty;
			myPointLabel.text = string.Empty;
			m_LevelTitleLabel.enabled = false;
			myLeagueRankSprite.enabled = false;
		}
		else
		{
			// Rank 0 marks an unranked player; the name and level come from the local player
			// rather than from ranking data.
			myRankLabel.text = 0.ToString();
			myNameLabel.text = PlayerController.inst.fieldPlayer.playerName;// 自分の名前.
			myLevelLabel.text = PlayerController.inst.playerStatus.level.ToString();// 自分のレベル.
            if (m_NowCategory != SEARCH_CATEGORY.LEAGUE)
            {
                m_LevelTitleLabel.enabled = true;
                // The coroutine waits for the score request, so the connect dialog and the
                // m_InfoUpdate guard stay active until it finishes.
                yield return CommonApi.GetPvpScoreStart((score) => {
                    // 取得に成功したら.
                    myPointLabel.text = score + StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_4963);
                }); // 自分のスコアを取得.
            }
            else
            {
                m_LevelTitleLabel.enabled = false;
                myLeagueRankSprite.enabled = false;
                // In league mode the sprite is re-enabled only inside the callback, so it stays
                // hidden if no status arrives.
                yield return CommonApi.LeagueStatusGetStart((res)=> {
                    myPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_4960), res.rank_point);
                    myLeagueRankSprite.enabled = true;
                    LeagueUtil.SetRankSprite(myLeagueRankSprite, res.rank);
                });    // リーグ情報.
            }
		}
		CommonUtilBase.DeleteConnectDialog();
        // 更新をやめる.
        m_InfoUpdate = false;
		yield break;
	}

	//================================================
	// バーの生成移動.
	//================================================
	/// <summary>
	/// バーの作成.
	/// </summary>
    private void CreateBar()
    {
        // バーを生成.
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
			// Each bar is parented under BarRoot and starts hidden; UpdateBar activates only the
			// bars that have an entry on the current page.
			PlayerRankingBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent< PlayerRankingBar >();
            bar.gameObject.SetActive(false);
            m_BarList.Add(bar);
			// バーのコンテントコンポーネント受け取り.
            UIDragPanelContents cont = bar.gameObject.AddComponent<UIDragPanelContents>();
            cont.draggablePanel = m_ScrollBarPanel.draggablePanel;
            m_ScrollBarPanel.AddBar(bar.gameObject);		// スクロールなどに入れる.
        }
		// グリッド.
		m_ScrollBarPanel.BarRoot.Reposition();
	}
    /// <summary>
    /// バーの更新.
    /// </summary>
    private void UpdateBar()
    {
		//--------------------------------------------
		// バーに表示する内容を更新.
		// メンバーがいなかったら、バーを非表示にする.
		//--------------------------------------------
		int firstNum = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;	// ページに表示する一番最初の番号.
		// バーに表示する内容を更新.
		for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            // For example, page 3 gives firstNum 20, so bars 0 to 9 show entries 20 to 29, and
            // bars past the end of m_Ranking are hidden.
            int checkM = firstNum + i;
			if( checkM < m_Ranking.Length )
			{
				m_BarList[i].gameObject.SetActive(true);
				// バー.
				m_BarList[i].Rank = ( checkM + 1 );
				m_BarList[i].RankInfo = m_Ranking[checkM];
                if (m_NowCategory == SEARCH_CATEGORY.LEAGUE)
                {
                    m_BarList[i].Rank = m_Ranking[checkM].league_RankingRank;
                }
				// 自分のバーは色を変える.
				m_BarList[i].SetLabelColor(ShortCutManager.m_inst.loginCharaNo == m_Ranking[checkM].character_no);
			}
            else
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }
		// The scroll resets after each refill so a new page starts from the top.
		m_ScrollBarPanel.ScrollReset();	// ドラッグパネル再配置.
	}
    /// <summary>
    /// バークリック.
    /// </summary>
    private void ClickBar(GameObject obj)
    {
        if (obj == null)
            return;
        PlayerRankingBar bar = obj.GetComponent<PlayerRankingBar>();
        if (bar == null)
            return;
		// 自分のページ以外
		if(bar.PlayerNo != ShortCutManager.m_inst.loginCharaNo)
        {
			
			// If the profile returns the default result, the opener is told true and the ranking
			// is destroyed; any other result re-shows the hidden ranking.
			System.Action<FriendManager.Result> res = (FriendManager.Result result) => {       // ファンクション.
				if (result == default(FriendManager.Result))
				{
					// メニューを開く
					m_Result(true);
					// ランキングを閉じる.
					Destroy(gameObject);
				}
				else
				{
					// ランキングを再表示.
					gameObject.SetActive(true);
				}
			};
			
			PvpTotalRanking info = bar.RankInfo;
			FriendProfileExec.Create(res, info.character_no);
			// The panel is hidden, not destroyed, so the callback above can bring it back with its
			// current page and data.
			this.gameObject.SetActive(false);
		}
    }
	/// <summary>
	/// 子のボタンが押された時.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		//------------------------------------------------
		// ラムダ式の関数を呼ぶと引数にボタンの名前が来たので、
		// ボタンの名前で差別化して呼ぶ.
        //------------------------------------------------
        string childName = component.name;
		if (childName != null)
		{
			//--------------------------------------------
			// 閉じるボタン.
			// 左上からシーンを閉じる指令を受け取った時も.
			//--------------------------------------------
			if (childName == "CloseButton")
			{
				// The callback runs before Destroy, so the opener learns of the close while the
				// panel still exists.
				m_Result(false);
                Destroy(this.gameObject);
			}
		}
	}
	/// <summary>
	/// 戻る入力時.
	/// </summary>
	public override void OnBackKey()
	{
		// The back key takes the same path as the close button.
		m_Result(false);
		Destroy(this.gameObject);
	}
	/// <summary>
	/// カテゴリ選択変更時.
	/// </summary>
	private void OnSelectionCategoryChange()
	{
		StartCoroutine(ChangeCategory());
	}
	/// <summary>
	/// カテゴリ選択変更.
	/// </summary>
	private IEnumerator ChangeCategory()
	{
		//------------------------------------------------
		// カテゴリによって変える.
		//------------------------------------------------
		SEARCH_CATEGORY category = SEARCH_CATEGORY.ALL;
		// Text that matches neither entry falls back to ALL.
		if (m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1128))     // 全体.
		{
			category = SEARCH_CATEGORY.ALL;
		}
		else if (m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1129))     // 機能.
		{
			category = SEARCH_CATEGORY.FEATURE;
		}
		// 変わっていなければ何もしない.
		if (m_NowCategory == category)
			yield break;
		m_NowCategory = category;
		// 機能ごとの.
		m_FeatureListDisp.SetActive( m_NowCategory == SEARCH_CATEGORY.FEATURE ? true : false );
		// フォーカス作りなおし.
		AddFocusEle();
		//------------------------------------------------
		// カテゴリによって、上部表示を更新.
		//------------------------------------------------
		yield return InfoUpdate();
		yield break;
	}
	/// <summary>
	/// 機能選択変更時.
	/// </summary>
	private void OnSelectionFeatureChange()
	{
		StartCoroutine(ChangeFeature());
	}
	/// <summary>
	/// 機能選択変更.
	/// </summary>
	private IEnumerator ChangeFeature()
	{
		//------------------------------------------------
		// 機能によって変える.
		//------------------------------------------------
		int feature;
		// Unknown text maps to the novice id; the same m_NowFeature drives both the FEATURE
		// ranking and the Job league ranking.
		var result = m_FeatureList.TryGetValue(m_FeaturePopup.selection, out feature);
		if (! result) {feature = GameConstants.FEATURE_ID_NOVICE;}
		// 変わっていなければ何もしない.
		if (m_NowFeature == feature)
			yield break;
		m_NowFeature = feature;
		//------------------------------------------------
		// カテゴリによって、上部表示を更新.
		//------------------------------------------------
		yield return InfoUpdate();
		yield break;
	}
	/// <summary>
	/// リーグランキング選択変更時.
	/// </summary>
	private void OnSelectionLeagueRankingChange()
	{
		StartCoroutine(ChangeLeagueRanking());
	}
	/// <summary>
	/// リーグランキング選択変更.
	/// </summary>
	private IEnumerator ChangeLeagueRanking()
	{
		// 変わっていなければ何もしない.
		if (m_nowLeagueRanking == m_LeagueRankingPopup.selection)
			yield break;
		//------------------------------------------------
		// リーグによって変える.
		//------------------------------------------------
		m_nowLeagueRanking = m_LeagueRankingPopup.selection;
		//------------------------------------------------
		// リーグによって、上部表示を更新.
		//------------------------------------------------
		yield return InfoUpdate();
		yield break;
	}
	/// <summary>
	/// リーグランキング種類選択変更時.
	/// </summary>
	private void OnSelectionLeagueRankingTypeChange()
	{
		StartCoroutine(ChangeLeagueRankingType());
	}
	/// <summary>
	/// リーグランキング種類選択変更.
	/// </summary>
	private IEnumerator ChangeLeagueRankingType()
	{
		LeagueUtil.RankingType rankingType = LeagueUtil.RankingType.Total;
		// The type popup reuses the category entries: 1128 maps to Total and 1129 to Job, and any
		// other text stays Total.
		if( m_LeagueRankingTypePopup.selection == StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1128) )
		{
			rankingType = LeagueUtil.RankingType.Total;
		}
		else if( m_LeagueRankingTypePopup.selection == StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1129) )
		{
			rankingType = LeagueUtil.RankingType.Job;
		}
		// 変わっていなければ何もしない.
		if( m_nowLeagueRankingType == rankingType )
			yield break;
		m_nowLeagueRankingType = rankingType;
		// The feature popup appears only for the Job type, and AddFocusEle then adds it to the
		// league focus cycle.
		m_FeatureListDisp.SetActive( m_nowLeagueRankingType == LeagueUtil.RankingType.Job ? true : false );
		// フォーカス作りなおし.
		AddFocusEle();
		//------------------------------------------------
		// リーグによって、上部表示を更新.
		//------------------------------------------------
		yield return InfoUpdate();
		yield break;
	}
	/// <summary>
	/// 上部表示するタイトル文字列を取得.
	/// </summary>
	private string GetTitleString()
    {
        // ALL and FEATURE fill the 1131 format, with the 1128 entry or the feature popup text.
        // LEAGUE fills the 1136 format with two popup texts joined together: the feature text for
        // Job, otherwise the type text, followed by the league ranking text.
        switch (m_NowCategory)
        {
            // 全体の場合.
            case SEARCH_CATEGORY.ALL:
				return string.Format
					(
						StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1131),
						StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1128)
					);
            // 機能の場合.
            case SEARCH_CATEGORY.FEATURE:
                return string.Format
                    (
						StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1131),
						m_FeaturePopup.selection
                    );
			// リーグの場合.
			case SEARCH_CATEGORY.LEAGUE:
			{
				string rankingName = "";
				if (m_nowLeagueRankingType == LeagueUtil.RankingType.Job)
				{
					rankingName = m_FeaturePopup.selection + m_LeagueRankingPopup.selection;
				}
				else
				{
					rankingName = m_LeagueRankingTypePopup.selection + m_LeagueRankingPopup.selection;
				}
				return string.Format
					(
						StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1136),
						rankingName
					);
			}
		}
        // Reached only for a category value the switch does not handle, giving the same title as
        // ALL.
        return string.Format
            (
				StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1131),
				StringTable.GetStringTable(StringTable.TableData.READ_PV_RANKING_1128)         // 全体.
            );
    }

	//================================================
	// フォーカス関連.
	//================================================
	/// <summary>
	/// フォーカス作成.
	/// </summary>
	private void SetFocus()
	{
	    // One focus group spans the popups, the close button, all pooled bars and the page
	    // controls; AddFocusEle then sets its direction links.
	    m_MenuFocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
		// Submitting on a popup opens a nested focus group over its child labels; submitting on
		// any other object does nothing here.
		m_MenuFocusCom.onSubmitKeyAction = (GameObject obj) =>
		{
			if (obj == null)
				return;
			// プルダウンメニューのみ.
			PvPopUpList popup = obj.GetComponent<PvPopUpList>();
			if (popup == null)
				return;
			UILabel[] nameLabel_ = popup.mChild.GetComponentsInChildren<UILabel>();
			List<GameObject> labelGameObjects_ = new List<GameObject>();
			for (int i = 0; i < nameLabel_.Length; ++i)
			{
				UILabel tL_ = nameLabel_[i];
				labelGameObjects_.Add(tL_.gameObject);
			}
			// The nested group is rooted at the popup's mChild, so it covers only that popup's
			// item labels.
			UIFocusableComponent pvpPopupCom_ = UIFocusableComponent.CreateAndSetFocus(labelGameObjects_.ToArray(), UIFocusableComponent.OperationMode.NORMAL, popup.mChild);
			pvpPopupCom_.onSubmitKeyAction = (GameObject obj2) =>
			{
				// Submitting a label sends a click to the popup that opened this
				// focus group.
				if (obj != null)
				obj.SendMessage("OnClick");
			};
		};
		AddFocusEle();
	}
	/// <summary>
	/// フォーカスに入れるオブジェクトリスト.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		// The feature and league ranking popups are always listed, even when hidden or empty; only
		// the league type popup depends on m_enableLeagueMode.
		List<GameObject> list = new List<GameObject>();
		list.Add(m_CategoryPopup.gameObject);
		if( m_enableLeagueMode )
		{
			list.Add(m_LeagueRankingTypePopup.gameObject);
		}
		list.Add(m_FeaturePopup.gameObject);
		list.Add(m_LeagueRankingPopup.gameObject);
		list.Add(CloseLabel.transform.parent.gameObject);
		foreach (PlayerRankingBar tU_ in m_BarList)
		{
			list.Add(tU_.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		return list;
	}
	/// <summary>
	/// フォーカスに入れる要素を追加.
	/// </summary>
	public void AddFocusEle()
	{
		// Default left and right movement is disabled so that only the explicit links below steer
		// focus.
		m_MenuFocusCom.disableDefaultLRMove = true;

		//------------------------------------------------
		// 移動が多いので、フォーカスはリセット.
		//------------------------------------------------
		m_MenuFocusCom.ResetItemLinkElem();

		GameObject closeObj = CloseLabel.transform.parent.gameObject;
		GameObject topBar = m_BarList[0].gameObject;
		// Relies on CreateBar having filled the pool to MAX_BAR_COUNT bars.
		GameObject bottomBar = m_BarList[MAX_BAR_COUNT - 1].gameObject;
		GameObject leftObj;		// 項目から左へ移動する先.
		GameObject rightObj;	// 項目から右へ移動する先.

		//------------------------------------------------
		// メニュー
		//------------------------------------------------
		if( m_NowCategory != SEARCH_CATEGORY.LEAGUE )
		{
			leftObj = m_CategoryPopup.gameObject;
			rightObj = m_CategoryPopup.gameObject;
			m_MenuFocusCom.AddItemLinkElem(
					new UIFocusableItemLinkElem( m_CategoryPopup.gameObject, closeObj, m_FeaturePopup.gameObject, topBar, topBar )
				);
			m_MenuFocusCom.AddItemLinkElem(
					new UIFocusableItemLinkElem( m_FeaturePopup.gameObject, m_CategoryPopup.gameObject, closeObj, topBar, topBar )
				);
			m_MenuFocusCom.AddItemLinkElem(
					new UIFocusableItemLinkElem( closeObj, m_FeaturePopup.gameObject, m_CategoryPopup.gameObject, topBar, topBar )
				);
		}
		else
		{
			leftObj = m_LeagueRankingTypePopup.gameObject;
			rightObj = m_LeagueRankingTypePopup.gameObject;
			m_MenuFocusCom.AddItemLinkElem(
					new UIFocusableItemLinkElem( m_LeagueRankingTypePopup.gameObject, closeObj, m_LeagueRankingPopup.gameObject, topBar, topBar )
				);
			// With the Job type the cycle runs type, league ranking, feature, close; with Total it
			// skips the feature popup.
			if( m_nowLeagueRankingType == LeagueUtil.RankingType.Job )
			{
				m_MenuFocusCom.AddItemLinkElem(
						new UIFocusableItemLinkElem( m_LeagueRankingPopup.gameObject, m_LeagueRankingTypePopup.gameObject, m_FeaturePopup.gameObject, topBar, topBar )
					);
				m_MenuFocusCom.AddItemLinkElem(
						new UIFocusableItemLinkElem( m_FeaturePopup.gameObject, m_LeagueRankingPopup.gameObject, closeObj, topBar, topBar )
					);
				m_MenuFocusCom.AddItemLinkElem(
						new UIFocusableItemLinkElem( closeObj, m_FeaturePopup.gameObject, m_LeagueRankingTypePopup.gameObject, topBar, topBar )
					);
			}
			else
			{
				m_MenuFocusCom.AddItemLinkElem(
						new UIFocusableItemLinkElem( m_LeagueRankingPopup.gameObject, m_LeagueRankingTypePopup.gameObject, closeObj, topBar, topBar )
					);
				m_MenuFocusCom.AddItemLinkElem(
						new UIFocusableItemLinkElem( closeObj, m_LeagueRankingPopup.gameObject, m_LeagueRankingTypePopup.gameObject, topBar, topBar )
					);
			}
		}

		//------------------------------------------------
		// 項目の下一番から
		//------------------------------------------------
		m_MenuFocusCom.AddItemLinkElem(
				new UIFocusableItemLinkElem( m_BarPageCtrl.LeftArrowObject, bottomBar, topBar, m_BarPageCtrl.PageInputObject, leftObj )
			);
		//------------------------------------------------
		// 項目の下真ん中から
		//------------------------------------------------
		m_MenuFocusCom.AddItemLinkElem(
				new UIFocusableItemLinkElem( m_BarPageCtrl.PageInputObject, bottomBar, topBar, m_BarPageCtrl.RightArrowObject, m_BarPageCtrl.LeftArrowObject )
			);
		//------------------------------------------------
		// 項目の下右から
		//------------------------------------------------
		m_MenuFocusCom.AddItemLinkElem(
				new UIFocusableItemLinkElem( m_BarPageCtrl.RightArrowObject, bottomBar, topBar, rightObj, m_BarPageCtrl.PageInputObject )
			);
		//------------------------------------------------
		// 項目の上から
		//------------------------------------------------
		for ( int i = 0; i < m_BarList.Count; i++ )
		{
			GameObject up;
			if (i > 0)
			{
				up = m_BarList[i - 1].gameObject;
			}
			else
			{
				up = m_BarPageCtrl.RightArrowObject;
			}
			GameObject down;
			if (i < m_BarList.Count - 1)
			{
				down = m_BarList[i + 1].gameObject;
			}
			else
			{
				down = m_BarPageCtrl.LeftArrowObject;
			}

			m_MenuFocusCom.AddItemLinkElem(
					new UIFocusableItemLinkElem
					(
						m_BarList[i].gameObject, up, down, rightObj, leftObj
					)
				);
		}
	}
}
