/*
 * A Unity panel that shows the leaderboard for one technical battle. It fetches single, multi or
 * guild rankings for the current or the past period, sorts them, finds the player's own rank, and
 * pages through the entries ten at a time, with first place always drawn in a separate top-ranker
 * bar. Create sets the battle, clear info, mode and callback. Awake builds the fixed bar pool and
 * wires the page, click and focus callbacks. Start then runs InfoUpdate, which reads what Create
 * set. m_Cource chooses which ranking array every later step reads, and clicks show member details
 * in a companion team-info panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>テクニカルバトルランキング</summary>
public class TechBattleRanking : UiPanelControl
{
	/// <summary>バー最大数</summary>
	private const int BAR_MAX = 10;

	/// <summary>タイトルラベル</summary>
	[SerializeField]
	private UILabel m_TitleLabel;

	/// <summary>クローズボタンラベル</summary>
	[SerializeField]
	private UILabel m_CloseButtonLabel;

	/// <summary>ランキング報酬ボタンラベル</summary>
	[SerializeField]
	private UILabel m_RankinRewardButtonLabel;

	/// <summary>自分の順位ラベル</summary>
	[SerializeField]
	private UILabel m_BestRankLabel;

	/// <summary>自分のタイムラベル</summary>
	[SerializeField]
	private UILabel m_BestTimeLabel;

	/// <summary>自分のタイム見出しラベル</summary>
	[SerializeField]
	private UILabel m_BestTimeTextLabel;

	/// <summary>トップランカーのバー</summary>
	[SerializeField]
	private TechBattleRankingBar m_TopRankerBar;

	/// <summary>ランキングバー</summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>ページ管理</summary>
	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	/// <summary>バーリスト</summary>
	private List<TechBattleRankingBar> m_BarList;

	/// <summary>バープリファブ</summary>
	private GameObject m_BarPrefab;

	/// <summary>選択したテクニカルバトル</summary>
	private TechnicalBattleElement m_SelectTechnicalEle;

	/// <summary>記録情報</summary>
	private TechnicalBattleClearInfo? m_MyClearInfo;

	/// <summary>コース</summary>
	private TechnicalBattleElement.Course m_Cource;

	/// <summary>タイム/スコア</summary>
	private TechnicalBattleElement.Type m_Type;

	/// <summary>ランキング最大数</summary>
	private int m_RankingMaxCount;

	/// <summary>自分の角色ナンバー</summary>
	private int m_MyCharaNo;

	/// <summary>自分のギルドナンバー</summary>
	private int m_MyGuildNo;

	/// <summary>順位チーム設定</summary>
	private TechBattleRankingTeamInfo m_RankTeamInfoMenu;

	/// <summary>コールバック</summary>
	private Action<GameConstants.WindowResult> m_Result;

	/// <summary>選択したバー</summary>
	private TechBattleRankingBar m_SelectBar;

	/// <summary>ランキングモード</summary>
	private TechBattleRoomCreateMenu.RankingMode m_RankingMode;

	/// <summary>シングルランキング</summary>
	private TechnicalBattleRankingSingle[] m_SingleRankingInfos;

	/// <summary>マルチランキング</summary>
	private TechnicalBattleRankingMulti[] m_MultiRankingInfos;

	/// <summary>ギルドランキング</summary>
	private TechnicalBattleRankingGuild[] m_GuildRankingInfos;

	/// <summary>選択したギルドメンバーリスト</summary>
	private TechnicalBattleGuildMemberListResponsePacket m_SelectGuildMenberList;

	/// <summary>選択したギルド番号</summary>
	private int m_SelectGuildBarNo;

	// フォーカスオブジェクト
	public UIFocusableComponent m_FocusCom;

	/// <summary>表示中の最後のバー番号</summary>
	private int m_ActiveMax = -1;

	/// <summary>
	/// インスタンス生成
	/// </summary>
	/// <param name="result"></param>
	/// <param name="ele"></param>
	/// <param name="info"></param>
	/// <param name="mode"></param>
	public static TechBattleRanking Create(Action<GameConstants.WindowResult> result, TechnicalBattleElement ele, TechnicalBattleClearInfo? info, TechBattleRoomCreateMenu.RankingMode mode)
	{
        // The instance is created first and the fields are assigned afterwards. Awake uses none of
        // these fields, and the coroutine in Start that needs them runs after this method has
        // returned.
        TechBattleRanking rank = CommonApi.CreateUi("prefab/UI/TechBattle_Prefab", "TechBattleRanking").GetComponent<TechBattleRanking>();
		rank.m_MyClearInfo = info;
		rank.m_Result = result;
		rank.m_SelectTechnicalEle = ele;
		// Only x and y are reset to the centre; the prefab's own z depth is kept.
		rank.transform.localPosition = new Vector3(0f, 0f, rank.transform.localPosition.z);
		rank.m_RankingMode = mode;

		return rank;
    }

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
    {
        // Player and guild numbers are cached once here. Later they pick out the player's own bar
        // when it is coloured and auto-selected.
        base.Awake();

		// 自分のキャラクター番号を保持
		m_MyCharaNo = PlayerController.inst.fieldPlayer.playerNo;
		// 自分のギルド番号を保持
		m_MyGuildNo = PlayerController.inst.fieldPlayer.guildNo;

		// The list must exist before CreateBar fills it with the pooled bars.
		m_BarList = new List<TechBattleRankingBar>();

		// クローズボタン
		m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);
		// ランキング報酬
		m_RankinRewardButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4544);
		// 記録
		m_BestTimeTextLabel.text = StringTable.GetStringTable((StringTable.TableData)3805);

		// バープレファブ取得
		m_BarPrefab = (GameObject)Resources.Load("prefab/UI/TechBattle_Prefab/TechBattleRankBar");

		// バー作成
		CreateBar();

		// ページ変更処理
		m_BarPageCtrl.UpdateFunc = (int page) => { 
			
			// 順位チーム設定が開いていたら情報をリセットする
			if (m_RankTeamInfoMenu != null)
			{
				// After a page change the team panel is marked for reset, so UpdateBar can
				// auto-select the player's own bar if it appears on the new page.
				m_RankTeamInfoMenu.IsInfoReset = true;
			}

			// 選択中のバーを解除
			if (m_SelectBar != null)
			{
				// The highlight is cleared because the pooled bar objects are about to be refilled
				// with other entries.
				m_SelectBar.ChangeColor(false);
				m_SelectBar = null;
			}

			// The page number arriving here is 1-based, the same value InfoUpdate sets as NowPage.
			UpdateBar(page);
		};

		// バー選択時のコールバックの設定
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => 
		{ 
			// Guild bars need a server request for the member list, so they run as a coroutine;
			// single and multi bars are handled at once from the data already loaded.
			if(m_Cource == TechnicalBattleElement.Course.Guild)
			{
				// ギルドバー
				StartCoroutine(ClickGuildBar(bar));
			}
			else
			{
				//　個人、小隊情報のバー
				ClickBar(bar);
			}
		};

		// -1 means no guild is selected yet, so the first click on any guild bar is not mistaken
		// for a repeat of the current one.
		m_SelectGuildBarNo = -1;

		// コントローラのフォーカス設定
		SetFocus();
	}

	/// <summary>
	/// 開始時コルーチン
	/// </summary>
	/// <returns></returns>
	IEnumerator Start()
    {
		// Focus is requested only after the rankings have loaded and the bars have been filled, so
		// the first focus lands on populated objects.
		yield return InfoUpdate();

		// コントローラのフォーカスリクエスト
		UIFocusManager.RequestFocus(m_FocusCom);
	}

	/// <summary>
	/// 情報の更新
	/// </summary>
	/// <returns></returns>
	IEnumerator InfoUpdate()
	{
		// 通信画面表示
		CommonUtilBase.CreateConnectDialog();

		// ランキング数のリセット
		m_RankingMaxCount = 0;

		// コースの取得
		m_Cource = (TechnicalBattleElement.Course)m_SelectTechnicalEle.course;

		// テクバト種別の取得
		m_Type = (TechnicalBattleElement.Type)m_SelectTechnicalEle.type;

		// タイトル
		m_TitleLabel.text = TechBattleManager.GetCourseNameText(m_Cource) + StringTable.GetStringTable((StringTable.TableData)3821) + TechBattleManager.GetRuleNameText(m_Type) + StringTable.GetStringTable((StringTable.TableData)3822) + m_SelectTechnicalEle.name;
		// 自分の順位
		m_BestRankLabel.text = "-";

		// Each course fills only its own array. The other two stay null, and UpdateBar and
		// RankingSort read only the array that matches m_Cource.
		if (m_Cource == TechnicalBattleElement.Course.Single)
		{
			if (m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
			{
				// The success callback stores the fetched array. The Length read after the yield
				// relies on it having run before the coroutine resumes.
				yield return CommonApi.TechnicalBattleGetSingleRankingStart(
				   // OK
				   (TechnicalBattleRankingSingle[] arg1) =>
				   {
					   m_SingleRankingInfos = arg1;
				   }
				   , m_SelectTechnicalEle.id
				);
			}
			else
			{
				yield return CommonApi.TechnicalBattleGetLastWeekSingleRankingStart(
				   // OK
				   (TechnicalBattleRankingSingle[] arg1) =>
				   {
					   m_SingleRankingInfos = arg1;
				   }
				   , m_SelectTechnicalEle.id
				);
			}

			// ランキング数を取得
			m_RankingMaxCount = m_SingleRankingInfos.Length;
		}
		else if (m_Cource == TechnicalBattleElement.Course.Multi)
		{
			if (m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
			{
				yield return CommonApi.TechnicalBattleGetMultiRankingStart(
				   // OK
				   (TechnicalBattleRankingMulti[] arg1) =>
				   {
					   m_MultiRankingInfos = arg1;
				   }
				   , m_SelectTechnicalEle.id
				);
			}
			else
			{
				yield return CommonApi.TechnicalBattleGetLastWeekMultiRankingStart(
				   // OK
				   (TechnicalBattleRankingMulti[] arg1) =>
				   {
					   m_MultiRankingInfos = arg1;
				   }
				   , m_SelectTechnicalEle.id
				);
			}

			// ランキング数を取得
			m_RankingMaxCount = m_MultiRankingInfos.Length;
		}
		else if (m_Cource == TechnicalBattleElement.Course.Guild)
		{
			// The guild call has one endpoint for both periods and takes a flag that is true for
			// any mode other than Now.
			yield return CommonApi.TechnicalBattleGetGuildRankingStart(
				   // OK
				   (TechnicalBattleRankingGuild[] arg1) =>
				   {
					   m_GuildRankingInfos = arg1;
				   },
				   m_SelectTechnicalEle.id,
				   m_RankingMode != TechBattleRoomCreateMenu.RankingMode.Now
				);

			// ランキング数を取得
			m_RankingMaxCount = m_GuildRankingInfos.Length;
		}

		// クリアー情報が存在するか
		int clearScore = m_MyClearInfo != null ? m_MyClearInfo.Value.best_score : 0;

		// 自身の順位取得
		int myRank = RankingSort(m_Cource, clearScore);
		// 自身の順位がランキング済みなら
		if (myRank >= 0)
		{
			// 順位更新
			m_BestRankLabel.text = (myRank + 1).ToString();
		}

		// 記録更新
		m_BestTimeLabel.text = TechBattleManager.GetBestScoreText(m_Type, clearScore);

		// ページ最大数計算
		m_BarPageCtrl.CalcMaxPage(m_RankingMaxCount, BAR_MAX);

		// 1ページにセット
		m_BarPageCtrl.NowPage = 1;
		// By this point RankingSort has already replaced the course array with its sorted copy, so
		// bars are drawn in ranked order. The order of calls matters: drawing before sorting would
		// show the server order.
		UpdateBar(m_BarPageCtrl.NowPage);

		// 小隊情報表示作成
		m_RankTeamInfoMenu = TechBattleRankingTeamInfo.Create(this);

		// In Now mode the team panel is centred; in any other mode it is shifted 370 units left on
		// x.
		if(m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
        {
			// オブジェクト初期位置
			m_RankTeamInfoMenu.transform.localPosition = new Vector3(0f, 0f, m_RankTeamInfoMenu.transform.localPosition.z);
		}
		else
        {
			// オブジェクト初期位置
			m_RankTeamInfoMenu.transform.localPosition = new Vector3(-370f, 0f, m_RankTeamInfoMenu.transform.localPosition.z);
		}

		// 通信画面削除
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// バー作成
	/// </summary>
	private void CreateBar()
    {
		TechBattleRankingBar clone;

		// Exactly BAR_MAX bars are created once and reused on every page; only their contents and
		// visibility change.
		for (var i = 0; i < BAR_MAX; ++i)
		{
			// Bars are parented under the scroll panel's root and start hidden until UpdateBar
			// gives them data.
			clone = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<TechBattleRankingBar>();
			m_BarList.Add(clone);
			clone.gameObject.SetActive(false);
			m_ScrollBarPanel.AddBar(clone.gameObject);
		}

		// The grid is laid out once after all ten bars have been added.
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// バーの更新
	/// </summary>
	/// <param name="nowPage"></param>
	private void UpdateBar(int nowPage)
    {
		// 開始インデックス計算
		int startIndex = ((nowPage - 1) * BAR_MAX);

		// m_ActiveMax records the last visible pool slot on this page, leaving out the top-ranker
		// entry. It stays -1 when the page shows no pooled bar, and UpdateLinks falls back to the
		// top bar.
		m_ActiveMax = -1;
		int index = 0;
		for (int i = 0; i < BAR_MAX; ++i)
        {
			// Pool slot i shows ranking index startIndex + i. For example, page 3 gives startIndex
			// 20, so slots 0–9 show indices 20–29 and ranks 21–30.
			index = startIndex + i;

			// ランキング数を超えたバーは非表示
			if (index >= m_RankingMaxCount)
			{
				// Index 0 past the count means the ranking is empty, so the top-ranker bar is put
				// into its empty state instead of showing stale data.
				if (index == 0)
				{
					// ランキングが無い時のトップランカー
					m_TopRankerBar.NotUserMode();
				}
				m_BarList[i].gameObject.SetActive(false);
				continue;
			}

			// Ranks are 1-based, so index 0 is rank 1.
			int rank = index + 1;

			TechnicalBattleRankingSingle? single = null;
			TechnicalBattleRankingMulti? multi = null;
			TechnicalBattleRankingGuild? guild = null;

			// Only the array for the current course is read, and the bounds check leaves the entry
			// null when the array is shorter than m_RankingMaxCount.
			if(m_Cource == TechnicalBattleElement.Course.Single)
            {
				if (m_SingleRankingInfos != null && index < m_SingleRankingInfos.Length)
				{
					single = m_SingleRankingInfos[index];
				}
			}
			else if (m_Cource == TechnicalBattleElement.Course.Multi)
			{
				if (m_MultiRankingInfos != null && index < m_MultiRankingInfos.Length)
				{
					multi = m_MultiRankingInfos[index];
				}
            }
            else if (m_Cource == TechnicalBattleElement.Course.Guild)
            {
				if (m_GuildRankingInfos != null && index < m_GuildRankingInfos.Length)
				{
					guild = m_GuildRankingInfos[index];
				}
			}

			// 1位はトップランカーのバーに表示
			TechBattleRankingBar bar;
			// The first-place entry is always drawn on the separate top-ranker bar, not on pool
			// slot 0.
			if (index == 0)
			{
				bar = m_TopRankerBar;
			}
			else
			{
				bar = m_BarList[i];
			}
			// The pool slot is hidden in every case. For index 0 it stays hidden because the top
			// bar shows that entry; otherwise the slot is shown again below once its data is
			// known.
			m_BarList[i].gameObject.SetActive(false);

			// データが無い場合
			if (single == null && multi == null && guild == null)
			{
				// With no entry to show, the bar is put into its empty state and the rest of the
				// filling is skipped.
				bar.NotUserMode();
				continue;
			}

			bar.gameObject.SetActive(true);

			// For guilds, Index holds the guild number, which ClickGuildBar sends to fetch
			// members. For other courses it holds the array index that ClickBar looks up. A
			// negative Index is treated by the click handlers as having no entry.
			if(guild != null)
            {
				bar.Index = guild.Value.guild_no;
			}
            else
            {
				bar.Index = index;
			}

			// 順位
			bar.RankLabel.text = rank.ToString();

			// ギルドはレベル見出しを非表示
			bar.LevelTextLabel.enabled = guild == null;

			// The top-ranker bar is outside the pool list, so it never counts as the last active
			// pool slot.
			if (index != 0)
			{
				m_ActiveMax = i;
			}

			// A multi entry is named and levelled by its first member; guild entries show the
			// guild name and leave the level empty.
			bar.NameLabel.text = single != null ? single.Value.name : multi != null ? multi.Value.memberS[0].name : guild != null ? guild.Value.guild_name : string.Empty;
			bar.LevelLabel.text = single != null ? single.Value.level.ToString() : multi != null ? multi.Value.memberS[0].level.ToString() : string.Empty;
			int score = 0;
			if(single != null)
            {
				score = single.Value.score;
			}
			else if (multi != null)
			{
				score = multi.Value.score;
			}
			else if (guild != null)
			{
				score = guild != null ? guild.Value.score : 0;
			}
			else
			{
				score = 0;
			}
			// The score is formatted by battle type, which can render it as a time or as a score.
			bar.TimeLabel.text = TechBattleManager.GetBestScoreText((TechnicalBattleElement.Type)m_SelectTechnicalEle.type, score);

			bool isMyBar = false;
			if (single != null)
            {
				// シングル時
				// 自分なら自色に
				if (m_MyCharaNo == single.Value.character_no)
				{
					isMyBar = true;
				}
			}
			else if(multi != null)
            {
				// マルチ時
				// 自分の角色ナンバーがあった
				TechnicalBattleRankingMulti.Info[] memberS = multi.Value.memberS;

				// A multi entry belongs to the player when any member's character number matches,
				// so the whole team's bar is coloured.
				for (int memberIndex = 0; memberIndex < memberS.Length; memberIndex++)
				{
					TechnicalBattleRankingMulti.Info info = memberS[memberIndex];
					if (m_MyCharaNo == info.character_no)
                    {
						isMyBar = true;
						break;
					}
				}
            }
            else if (guild != null)
            {
				// ギルド時のギルドナンバーチェック
				if(m_MyGuildNo == guild.Value.guild_no)
                {
					isMyBar = true;
				}
			}

			// 自分のバーなら自色に、それ以外は通常色に戻す
			if (!bar.IsMyColor)
			{
				// The color is changed only when the bar's own-color state differs from isMyBar.
				// This matters because pooled bars keep their color from the previous page.
				if (isMyBar)
				{
					bar.SetMyColor();
				}
			}
			else if (!isMyBar)
			{
				bar.SetNormalColor();
			}

			// 順位チーム情報がリセットされていれば自分のバーを選択する
			if (isMyBar && m_RankTeamInfoMenu != null && m_RankTeamInfoMenu.IsInfoReset)
			{
				// Auto-selection happens only after a page change set IsInfoReset. Guild selection
				// clears the flag first so the coroutine's panel update doesn't trigger this
				// again.
				if (m_Cource != TechnicalBattleElement.Course.Guild)
				{
					ClickBar(bar.gameObject);
				}
				else
				{
					m_RankTeamInfoMenu.IsInfoReset = false;
					StartCoroutine(ClickGuildBar(bar.gameObject));
				}
			}
		}

		// The scroll position is reset so every page starts at its top.
		m_ScrollBarPanel.ScrollReset();

		// フォーカスリンク更新
		UpdateLinks();
	}

	/// <summary>
	/// バークリック
	/// </summary>
	/// <param name="obj"></param>
	private void ClickBar(GameObject obj)
    {
		TechBattleRankingBar bar = obj.GetComponent<TechBattleRankingBar>();
		// A negative Index is treated as a bar with no ranking entry, and clicking it does
		// nothing.
		if (bar.Index < 0)
		{
			return;
		}

		// Only single and multi courses reach this method, so a non-single course here means
		// multi. Its members go to the team panel, and the old bar's highlight is moved to the
		// clicked one.
		if (m_Cource != TechnicalBattleElement.Course.Single)
		{
			// 小隊情報を表示
			TechnicalBattleRankingMulti multi = m_MultiRankingInfos[bar.Index];
			m_RankTeamInfoMenu.SetMemberInfo(multi.memberS, multi.memberS[0].name);

			if (m_SelectBar != null)
			{
				m_SelectBar.ChangeColor(false);
			}

			bar.ChangeColor(true);
			m_SelectBar = bar;
			return;
		}

		// Single course: Index is the position in the sorted single array, the same order
		// UpdateBar used.
		TechnicalBattleRankingSingle single = m_SingleRankingInfos[bar.Index];
		// Clicking your own entry opens no profile.
		if(single.character_no == PlayerController.inst.fieldPlayer.playerNo)
        {
			return;
		}

		// プロフィール表示中は非表示
		FriendProfileExec.Create((FriendManager.Result res) => {
			// The ranking panel is hidden while the profile is open and shown again when the
			// profile callback fires, whatever the result.
			gameObject.SetActive(true);
		}, single.character_no);

		// The panel is hidden after the profile is created, and stays hidden until that callback
		// runs.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ギルドバークリック
	/// </summary>
	/// <returns></returns>
	IEnumerator ClickGuildBar(GameObject obj)
    {
		TechBattleRankingBar bar = obj.GetComponent<TechBattleRankingBar>();

		// 選択中のギルドなら何もしない
		if (m_SelectGuildBarNo == bar.Index)
		{
			// Re-clicking the guild already shown skips a repeated server request.
			yield break;
		}

		if (bar.Index < 0)
		{
			yield break;
		}

		// The guild is marked as selected before the request, so clicks on the same bar while the
		// request runs are also ignored.
		m_SelectGuildBarNo = bar.Index;

		// 通信画面表示
		CommonUtilBase.CreateConnectDialog();

		// The past-mode flag here is true only for Past, whereas InfoUpdate's guild call uses "not
		// Now".
		yield return CommonApi.TechnicalBattleGuildMenberListStart((TechnicalBattleGuildMemberListResponsePacket res) =>
		{
			m_SelectGuildMenberList = res;
		}, m_SelectTechnicalEle.id, m_SelectGuildBarNo, m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Past);

		// 通信画面削除
		CommonUtilBase.DeleteConnectDialog();

		// Guild members are converted to the multi member shape so the same team panel method can
		// show them, with the bar's name label as the heading.
		List<TechnicalBattleRankingMulti.Info> menberInfo = ConvertMenberInfo(ref m_SelectGuildMenberList.infoS);

		m_RankTeamInfoMenu.SetMemberInfo(menberInfo.ToArray(), bar.NameLabel.text);
	}

	/// <summary>
	/// メンバー情報をマルチ情報に変換
	/// </summary>
	/// <param name="member"></param>
	private List<TechnicalBattleRankingMulti.Info> ConvertMenberInfo(ref TechnicalBattleGuildMemberListResponsePacket.MemberInfo[] member)
	{
		List<TechnicalBattleRankingMulti.Info> infoList = new List<TechnicalBattleRankingMulti.Info>();

		TechnicalBattleRankingMulti.Info info = new TechnicalBattleRankingMulti.Info();

		// Character number, name, level and job are copied for each member in order. An empty
		// member array gives an empty list.
		for (int i = 0; i < member.Length; ++i)
		{
			info = new TechnicalBattleRankingMulti.Info();
			info.character_no = member[i].character_no;
			info.name = member[i].name;
			info.level = member[i].character_level;
			info.job_no = member[i].job_no;

			infoList.Add(info);
		}

		return infoList;
	}

	/// <summary>
	/// 順位の並び替え
	/// </summary>
	/// <returns>自身の順位</returns>
	private int RankingSort(TechnicalBattleElement.Course in_course, int myScore)
	{
		// Every course branch sorts a copy, stores it back into the field that UpdateBar and
		// ClickBar read, and returns the player's 0-based rank. It returns -1 when the player is
		// unranked, not found or has no positive score.
		if (in_course == TechnicalBattleElement.Course.Single)
        {
			// 個人
			if (m_SingleRankingInfos == null)
			{
				return -1;
			}

			// 並び替え
			List<TechnicalBattleRankingSingle> rankingInfos = new List<TechnicalBattleRankingSingle>(m_SingleRankingInfos);
			// クリアタイム
			if (m_Type == TechnicalBattleElement.Type.FreeWay)
            {
				// 昇順
				rankingInfos.Sort(delegate (TechnicalBattleRankingSingle obj1, TechnicalBattleRankingSingle obj2)
				{
					// FreeWay is sorted ascending, so the lowest score ranks first; every other
					// type is sorted descending.
					return obj1.score - obj2.score;
				});
			}
			else
            {
				// 降順
				rankingInfos.Sort(delegate (TechnicalBattleRankingSingle obj1, TechnicalBattleRankingSingle obj2)
				{
					return obj2.score - obj1.score;
				});
			}

			// The sorted order replaces the fetched array, and this is the order the bars and
			// clicks use from here on.
			m_SingleRankingInfos = rankingInfos.ToArray();

			{
				// An empty ranking can hold no rank for the player.
				if (m_SingleRankingInfos.Length <= 0)
				{
					return -1;
				}

				// The last entry is the worst score listed. If the player's score is worse than
				// it, they are not on the board. For example, with FreeWay scores [30, 45, 60] and
				// a score of 70, the result is -1.
				TechnicalBattleRankingSingle lastObj = rankingInfos[rankingInfos.Count - 1];
				if (m_Type == TechnicalBattleElement.Type.FreeWay)
				{
					if (lastObj.score < myScore)
					{
						return -1;
					}
				}
				else
				{
					if (lastObj.score > myScore)
					{
						return -1;
					}
				}
			}

			// 自身の順位検索
			var result = rankingInfos.FindIndex(
				delegate (TechnicalBattleRankingSingle obj)
				{
					// Single entries are matched by character number against the local player.
					if (obj.character_no == PlayerController.inst.fieldPlayer.playerNo)
					{
						return true;
					}
					return false;
				}
			);

			// A player who is not in the list stays unranked, even with a qualifying score.
			if (result == -1)
			{
				return result;
			}

			// A score of 0 (including the case where no clear info was passed) shows the player as
			// unranked even when an entry matches. Otherwise, with sorted [30, 45, 60] and the
			// player at index 1, the result is 1 and the label shows "2".
			if (myScore <= 0)
			{
				return -1;
			}

			return result;
		}

		// The multi branch uses the same rules as the single branch, but an empty list only skips
		// the last-entry check, and FindIndex then returns -1.
		if(in_course == TechnicalBattleElement.Course.Multi)
        {
			// 小隊
			if (m_MultiRankingInfos == null)
			{
				return -1;
			}

			// 並び替え
			List<TechnicalBattleRankingMulti> rankingInfos = new List<TechnicalBattleRankingMulti>(m_MultiRankingInfos);
			// クリアタイム
			if (m_Type == TechnicalBattleElement.Type.FreeWay)
			{
				// 昇順
				rankingInfos.Sort(delegate (TechnicalBattleRankingMulti obj1, TechnicalBattleRankingMulti obj2)
				{
					return obj1.score - obj2.score;
				});

				// The sorted copy is stored back before the early return, so the bars are still
				// drawn in ranked order when the player is unranked.
				m_MultiRankingInfos = rankingInfos.ToArray();

				if(m_MultiRankingInfos.Length > 0)
                {
					// The worst listed score is compared with the player's score, as in the single
					// branch.
					TechnicalBattleRankingMulti lastObj = rankingInfos[rankingInfos.Count - 1];
					if (lastObj.score < myScore)
					{
						return -1;
					}
				}

			}
			else
			{
				// 降順
				rankingInfos.Sort(delegate (TechnicalBattleRankingMulti obj1, TechnicalBattleRankingMulti obj2)
				{
					return obj2.score - obj1.score;
				});

				m_MultiRankingInfos = rankingInfos.ToArray();

				if (m_MultiRankingInfos.Length > 0)
				{
					TechnicalBattleRankingMulti lastObj = rankingInfos[rankingInfos.Count - 1];
					if (lastObj.score > myScore)
					{
						return -1;
					}
				}
			}

			// 自身の順位検索
			var result = rankingInfos.FindIndex(
				delegate (TechnicalBattleRankingMulti obj)
				{
					// A team counts as the player's when any member's character number matches.
					TechnicalBattleRankingMulti.Info[] infoS = obj.memberS;
					for (int i = 0; i < infoS.Length; ++i)
					{
						TechnicalBattleRankingMulti.Info info = infoS[i];
						if (info.character_no == PlayerController.inst.fieldPlayer.playerNo)
						{
							return true;
						}
					}

					return false;
				}
			);

			if (result == -1)
			{
				return result;
			}

			// The player's rank is found by team membership, but the score gate uses the player's
			// own clear score.
			if (myScore <= 0)
			{
				return -1;
			}

			return result;
		}

		// Guild rankings are matched by guild number, not by character number.
		if (in_course == TechnicalBattleElement.Course.Guild)
		{
			// チームコース
			if (m_GuildRankingInfos == null)
			{
				return -1;
			}

			// 並び替え
			List<TechnicalBattleRankingGuild> rankingInfos = new List<TechnicalBattleRankingGuild>(m_GuildRankingInfos);
			// クリアタイム
			if (m_Type == TechnicalBattleElement.Type.FreeWay)
			{
				// 昇順
				rankingInfos.Sort(delegate (TechnicalBattleRankingGuild obj1, TechnicalBattleRankingGuild obj2)
				{
					return obj1.score - obj2.score;
				});

				m_GuildRankingInfos = rankingInfos.ToArray();

				if (m_GuildRankingInfos.Length > 0)
				{
					TechnicalBattleRankingGuild lastObj = rankingInfos[rankingInfos.Count - 1];
					if (lastObj.score < myScore)
					{
						return -1;
					}
				}

			}
			else
			{
				// 降順
				rankingInfos.Sort(delegate (TechnicalBattleRankingGuild obj1, TechnicalBattleRankingGuild obj2)
				{
					return obj2.score - obj1.score;
				});

				m_GuildRankingInfos = rankingInfos.ToArray();

				if (m_GuildRankingInfos.Length > 0)
				{
					TechnicalBattleRankingGuild lastObj = rankingInfos[rankingInfos.Count - 1];
					if (lastObj.score > myScore)
					{
						return -1;
					}
				}
			}

			// 自身の順位検索
			var result = rankingInfos.FindIndex(
				delegate (TechnicalBattleRankingGuild obj)
				{
					// The player's guild number is read live here, while UpdateBar's coloring uses
					// m_MyGuildNo cached in Awake.
					if (obj.guild_no == PlayerController.inst.fieldPlayer.guildNo)
					{
						return true;
					}

					return false;
				}
			);

			if (result == -1)
			{
				return result;
			}

			if (myScore <= 0)
			{
				return -1;
			}

			return result;
		}

		// An unknown course returns -1, so the rank label stays "-".
		return -1;
	}

	/// <summary>
	/// 直接子がクリックされた時の处理
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by GameObject name, so renaming them in the prefab would break
		// these branches.
		string buttonName = component.name;

		// クローズボタン
		if (buttonName == "ButtonMD_w")
		{
			// The callback fires before destruction. The team panel is a separate object and must
			// be destroyed along with this panel.
			m_Result.Invoke(GameConstants.WindowResult.Back);
			// 順位チームの削除
			if (m_RankTeamInfoMenu != null)
			{
				Destroy(m_RankTeamInfoMenu.gameObject);
			}

			Destroy(gameObject);
		}
		// ランキング報酬ボタン
		else if (buttonName == "ButtonLL_w")
		{
			// Both panels are hidden while the reward menu is open.
			gameObject.SetActive(false);
			TechBattleRankRewardMenu.Create((GameConstants.WindowResult result) =>
			{
				// On return the team panel is shown again only for non-single courses. The single
				// course shows profiles rather than team details.
				gameObject.SetActive(true);
				// 順位チームの再表示
				if (m_RankTeamInfoMenu != null)
				{
					// 個人コース以外
					if(m_Cource != TechnicalBattleElement.Course.Single)
                    {
						// The team panel is shown again here only for multi and guild courses.
						m_RankTeamInfoMenu.gameObject.SetActive(true);
					}
				}
			}, m_SelectTechnicalEle, m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Past);

			if (m_RankTeamInfoMenu != null)
			{
				m_RankTeamInfoMenu.gameObject.SetActive(false);
			}
		}
		// トップランカーのバーが押されたとき
		else if (buttonName == m_TopRankerBar.gameObject.name)
		{
			// ランキングデータの取得済みの場合
			if (m_TopRankerBar.Index >= 0)
			{
				// The top-ranker bar is outside the pool the scroll panel's click callback covers,
				// so its click is routed here. A negative Index, meaning no first-place entry,
				// does nothing.
				if (m_Cource == TechnicalBattleElement.Course.Guild)
				{
					StartCoroutine(ClickGuildBar(m_TopRankerBar.gameObject));
				}
				else
				{
					ClickBar(m_TopRankerBar.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Back ボタンが押されたときに呼出される.
	/// </summary>
	public override void OnBackKey()
    {
		// This does the same teardown as the close button.
		m_Result.Invoke(GameConstants.WindowResult.Back);
		// 順位チームの削除
		if (m_RankTeamInfoMenu != null)
		{
			Destroy(m_RankTeamInfoMenu.gameObject);
		}

		// クローズボタン
		Destroy(gameObject);
	}

	/// <summary>
	/// コントローラのフォーカス設定
	/// </summary>
	private void SetFocus()
    {
		// コントローラのフォーカス設定
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		// While the team panel exists, moving the cursor onto a bar sends it OnClick, so browsing
		// with a controller selects bars and updates the team panel.
		m_FocusCom.OnCursorMoveAction = (GameObject obj) =>
		{
			// 順位チーム設定が開いている時
			if (m_RankTeamInfoMenu != null)
			{
				if (obj == null)
				{
					return;
				}

				var name = obj.name;
				// ランキング報酬ボタン、クローズボタン以外ならバーを選択する
				if (name != "ButtonLL_w" && name != "ButtonMD_w")
				{
					// Bars are recognised only by not being one of the two named buttons. Page
					// controls that receive focus also get OnClick.
					obj.SendMessage("OnClick");
				}
			}
		};
		// Default left/right movement is turned off; horizontal moves come only from the explicit
		// links set in UpdateLinks.
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
		{
			// 順位チーム設定が開いている時
			if (m_RankTeamInfoMenu != null)
			{
				if (obj == null)
				{
					return;
				}

				var name = obj.name;
				// ランキング報酬ボタン、クローズボタン以外なら順位チーム設定へフォーカス
				if (name != "ButtonLL_w" && name != "ButtonMD_w")
				{
					// Submit on a bar passes controller focus to the team panel.
					m_RankTeamInfoMenu.FocusReq();
				}
			}
		};

		// The cancel input is tied to the close button, the parent of its label.
		m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
	}

	/// <summary>
	/// フォーカスオブジェクトリンク情報の更新
	/// </summary>
	private void UpdateLinks()
	{
		// 全てのコントローラボタンオブジェクト
		m_FocusCom.SetParts(GetFocusObjList(), false);

		// The close button is the label's parent object, as in GetFocusObjList and SetFocus.
		GameObject close = m_CloseButtonLabel.transform.parent.gameObject;
		GameObject top = m_TopRankerBar.gameObject;

		GameObject left = m_BarPageCtrl.LeftArrowObject;
		GameObject page = m_BarPageCtrl.PageInputObject;
		GameObject right = m_BarPageCtrl.RightArrowObject;

		// 1番下のバー（無ければトップランカー）
		GameObject lastBar = m_ActiveMax != -1 ? m_BarList[m_ActiveMax].gameObject : null;
		// The page controls link to the lowest visible bar, or to the top-ranker bar when no
		// pooled bar is visible on this page.
		GameObject bottomBar = lastBar != null ? lastBar : m_TopRankerBar.gameObject;

		var list = new List<UIFocusableItemLinkElem>();
		// Explicit links are given only for the close button and the three page controls. The bars
		// are left to the panel's vertical operation mode.
		list.Add(new UIFocusableItemLinkElem(close, left, top, null, null));
		list.Add(new UIFocusableItemLinkElem(left, bottomBar, close, page, null));
		list.Add(new UIFocusableItemLinkElem(page, bottomBar, close, right, left));
		list.Add(new UIFocusableItemLinkElem(right, bottomBar, close, null, page));

		// Old links are cleared first because the lowest visible bar changes with each page.
		m_FocusCom.ResetItemLinkElem();

		var linkInfo = list;
		for (int i = 0; i < linkInfo.Count; ++i)
		{
			m_FocusCom.AddItemLinkElem(linkInfo[i]);
		}
	}

	/// <summary>
	/// リストの取得
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		// The list order is top bar, the ten pool bars, page controls, then close. Hidden pool
		// bars are included too.
		list.Add(m_TopRankerBar.gameObject);

		foreach (var item in m_BarList)
		{
			list.Add(item.gameObject);
		}

		// The page controller supplies its own focusable objects, the arrows and page input among
		// them.
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return list;
	}
}
