/*
 * Runs a team event's on-screen menu as a single live instance. The CreateNicoEventMenu coroutine
 * fetches the team details, adds this component to a new GameObject, turns the server's remaining
 * spans into clock times and builds the count panel. Update then redraws the countdown every
 * frame, and SetScoreInfo applies later score and time updates. OnDestroy or Delete remove the
 * panel along with this object.
 */
using System;
using System.Collections;
using UnityEngine;
using UGUI;

// @brief  ニコニコイベント メニュー管理クラス
public class NicoEventMenuManager : UiPanelControl
{
    /// <summary>
    /// Row i of the count panel belongs to m_info[i], because the rows are created in this array's
    /// order.
    /// </summary>
    private EventPacketDefine.NicoTeamDetailInfo[] m_info = null;
    private EventPacketDefine.NicoTeamScoreInfo[] m_scoreInfo = null;
    private double gameTimeSec = 0.0d;          // 決着が付くまでにかかる時間
    private DateTime gameFinishTime;            // 試合終了時間
    private DateTime gameStartTime;             // 試合開始時間

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; CreateNicoEventMenu does nothing while it is
    /// non-null.
    /// </summary>
    public static NicoEventMenuManager m_instance = null;

    private NicoEventCountPanel countPanel { get; set; }


    //-----------------------------------------------------------------------
	//! @brief	対屋のポイント確認C/V処理
	//!
	//! @return	C/V
	//-----------------------------------------------------------------------
	public static IEnumerator CreateNicoEventMenu()
	{
		NicoTeamGetTeamDetailResponse nicoTeamRes = null;

		// ニコニコイベントのメニューが無ければ作成
		if (m_instance == null)
		{
			// 取得
			yield return CommonApi.GetNicoTeamDetailList(dst => nicoTeamRes = dst);

			// With no response, no menu object is made and the coroutine simply ends.
			if (nicoTeamRes != null)
			{
				// 対屋イベントメニュー
				var nicoEventMenu = new GameObject("NicoEventMenu");
				
				// コンポーネント追加
				var nicoMenuManager = nicoEventMenu.AddComponent<NicoEventMenuManager>();
				
				// データ設定
				var InfoS = nicoTeamRes.InfoS;
				// A null list leaves m_info null, so CountUICreate builds no team rows.
				if (InfoS != null)
				{
					nicoMenuManager.m_info = InfoS;
				}
				
				// 残り時間(秒)
				nicoMenuManager.gameTimeSec = nicoTeamRes.RestTime.TotalSeconds;
				// 決着時間
				nicoMenuManager.gameFinishTime = DateTime.Now + nicoTeamRes.RestTime;
				
				// UI配置
				nicoMenuManager.gameStartTime = DateTime.Now + nicoTeamRes.RestStartTime;
				// Must come after m_info is set, since the rows are built from it.
				nicoMenuManager.CountUICreate();

				nicoTeamRes = null;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		m_instance = this;

		UIManager.pvpPanelActive = true;
	}

	/// <summary>
	/// Until gameStartTime is reached this shows the seconds left to the start; after that it shows
	/// the seconds left to gameFinishTime, never below zero. A start 90 s away shows 90, and a
	/// finish 30 s in the past shows 0.
	/// </summary>
	public void Update()
	{
		// カウント時間
		TimeSpan restTime;
		int totalSec;		// 総秒数
		int remainSec;      // 秒
		
		// 有効なら
		if (countPanel)
		{
			if (countPanel.timeText)
			{
				// 大会開始までの時間
                TimeSpan startTimeSpan = gameStartTime - DateTime.Now;

                // 総秒数算出
                totalSec = (int)startTimeSpan.TotalSeconds;

				if (totalSec > 0)
				{
					// 秒数オーバーは調整
					totalSec = Math.Max(0, totalSec);

					// テキストに秒数セット
					countPanel.timeText.text = DungeonControllerSuperClass.GetCountTimeMinutesText(totalSec, true);
				}
				else
				{
					// 大会終了時間更新
					restTime = gameFinishTime - DateTime.Now;
					remainSec = (int)restTime.TotalSeconds;

					// 秒数オーバーは調整
					remainSec = Math.Max(0, remainSec);

					// テキストに秒数セット
					countPanel.timeText.text = DungeonControllerSuperClass.GetCountTimeMinutesText(remainSec, true);
				}
			}
		}
	}

	/// <summary>
	/// The count panel's GameObject is destroyed explicitly here, and the single-instance slot is
	/// freed.
	/// </summary>
	private void OnDestroy()
	{
		if (countPanel)
			Destroy(countPanel.gameObject);

        m_instance = null;
    }

    /// <summary>
    /// With no live instance this does nothing.
    /// </summary>
    public static void Delete()
	{
        if (m_instance != null)
        {
            if (m_instance.countPanel)
                Destroy(m_instance.countPanel.gameObject);
            Destroy(m_instance.gameObject);
        }
    }

    //-----------------------------------------------------------------------
    //! @brief	カウントUI生成
    //!
    //-----------------------------------------------------------------------
    public void CountUICreate()
    {
        countPanel = UGUI.UIUtil.CreateUI<NicoEventCountPanel>("NicoEvent/ListPanel/NicoEventCountPanel");
        UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);

        if(m_info != null)
        {
            // チーム数
            countPanel.CreateTeams(m_info.Length);

            // アイコンとチーム名を設定
            NicoEventCountPanel.Team team;

            for (var i = 0; i < m_info.Length; i++)
            {
                // Team is a struct, so this is a copy, but its fields point at the row's real
                // components, so setting their text updates the row.
                team = countPanel.teams[i];

				AtlasResources.inst.SetMainSpriteAtlas(team.icon, m_info[i].ViewIconPath);
				team.nameText.text = m_info[i].Name;
				team.countText.text = m_info[i].Score.ToString();
			}
        }
    }

    //-----------------------------------------------------------------------
    //! @brief	チーム名更新
    //-----------------------------------------------------------------------
    private void UpdateScoreName()
    {
        if (m_info != null)
        {
            // For each row, finds score entries with the same TeamType and writes that score into
            // row i. Teams with no matching entry keep their earlier text.
            for (var i = 0; i < m_info.Length; i++)
            {
                if (m_scoreInfo != null)
                {
                    for (var j = 0; j < m_scoreInfo.Length; j++)
                    {
                        if (countPanel)
                        {
                            if (m_info[i].TeamType == m_scoreInfo[j].TeamType)
                                countPanel.teams[i].countText.text = m_scoreInfo[j].Score.ToString();
                        }
                    }
                }
            }
        }
    }

    //-----------------------------------------------------------------------
    //! @brief	スコア文字列の変更
    //!
    //! @param[in]	restTime	残り時間
    //! @param[in]	info		スコア
    //!	@param[in]	restStartTime イベント開始までの時間	
    //-----------------------------------------------------------------------
    public void SetScoreInfo( TimeSpan restTime , EventPacketDefine.NicoTeamScoreInfo[] info , TimeSpan restStartTime )
    {
        // Both times are re-anchored to the current clock on every call. A null info keeps the
        // last score list, and the texts are refreshed from it at once.
        gameFinishTime = DateTime.Now + restTime;
        if (info != null)
        {
            m_scoreInfo = info;
        }
        gameStartTime = DateTime.Now + restStartTime;

        UpdateScoreName();

    }
	
	//-----------------------------------------------------------------------
	//! @brief	カウントダウンタイムの設定
	//!
	//! @param[in]	startTime	開始時間
	//! @param[in]	endTime		終了時間
	//-----------------------------------------------------------------------
	private static void SetCountTime(float startTime, float endTime)
	{
		m_countStartTime = startTime;
		m_countEndTime = endTime;
	}

	private static float m_countStartTime;	// カウントダウン開始時間
	private static float m_countEndTime;	// カウントダウン終了時間
	
	//-----------------------------------------------------------------------
	//! @brief	チーム情報取得
	//!
	//! @param[in]	teamType	チームのタイプ
	//-----------------------------------------------------------------------
	public EventPacketDefine.NicoTeamDetailInfo? GetTeamInfo(GameConstants.TeamType teamType)
	{
		// Returns the first detail with this team type, or null when there is no list or no match.
		if (m_info == null)
		{
			return null;
		}

		for (int i = 0; i < m_info.Length; ++i)
		{
			if (m_info[i].TeamType == teamType)
			{
				return m_info[i];
			}
		}

		return null;
	}

    /// <summary>
    /// ゲーム開始時の演出生成
    /// </summary>
    public void CreateStartEffect()
    {
        // 演出生成
        var prefab = UIUtil.CreateUI("NicoEvent/EffectPanel/NicoEventEffectGameStart", CanvasManager.Layer.MESSAGE);
        // The effect object removes itself one second after creation.
        Destroy(prefab, 1.0f);
    }

    /// <summary>
    /// ゲーム終了時の演出生成
    /// </summary>
    public void CreateFinishEffect()
    {
        // 演出生成
        var prefab = UIUtil.CreateUI("NicoEvent/EffectPanel/NicoEventEffectGameEnd", CanvasManager.Layer.MESSAGE);
        Destroy(prefab, 1.0f);
    }
}
