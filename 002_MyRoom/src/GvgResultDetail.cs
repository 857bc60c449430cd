/*
 * Shows the teams' guild war rankings as pages of bars, with the local player's own stats above
 * them. A factory instantiates the panel and stores the ranks. Start then picks the bar prefab,
 * with a different one in ranking mode, and waits for the player-detail request. After that it
 * computes the page count and builds the current page. Each bar looks up its guild name
 * asynchronously through a per-panel cache, and the page build waits until every bar has reported
 * back. Page buttons and the page input clamp the page number and rebuild the bars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GvgResultDetail : UiPanelControl
{
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 55.0f, -1);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 500, 300);
	private readonly int BAR_SIZE = 60; //バーのサイズ

	private readonly int DispBarMax = 5;
	/// <summary>
	/// Bars shown per page; it sets both the page count and which slice of teamRanks a page shows.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 5;

	[SerializeField] private UILabel TitleLabel;
	[SerializeField] private UILabel ExitButtonLabel;

	[SerializeField] private UILabel PlayerNameLabel;
	[SerializeField] private UILabel PlayerLevelLabel;
	[SerializeField] private UILabel PlayerScoreLabel;
	[SerializeField] private UILabel PlayerLevelTextLabel;

	[SerializeField] private UILabel PlayerRankingPointLabel;

	[SerializeField] private InputCheck PageInput;
	[SerializeField] private UILabel PageLabel;

	[SerializeField] private GameObject LeftPageObj;
	[SerializeField] private GameObject RightPageObj;

	[SerializeField] private UIGrid m_Grid;

	List<GameObject> barList;
	GameObject barPrefab;

	int pageMax = 1;
	/// <summary>
	/// Current page, 1-based and kept within 1..pageMax.
	/// </summary>
	int numPage = 1;

	// チーム毎のギルド名を保持しておくためのディクショナリ
	CompactDictionary<int, string> guildNamesDic;

	/// <summary>
	/// Assigned through Init by the factories before Start reads it.
	/// </summary>
	PvController.TeamRank [] teamRanks;

    // 自プレイヤー情報
    private PvpRoomPalyerInfo? myInfo;

    //ランキングギルド戦フラグ
    private bool m_rankingGvGMode;

    public static GvgResultDetail Create(PvController.TeamRank[] in_teamRanks)
    {
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GvgResultDetail/GvgResultUi");
        GvgResultDetail gd = obj.GetComponent<GvgResultDetail>();
        gd.Init(in_teamRanks);
        return gd;
    }

	//ランキングギルド戦専用にページアクセスできるようにして生成
	public static GvgResultDetail CreateRankingGvG(PvController.TeamRank[] in_teamRanks)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GvgResultDetail/RakingGvGResultUi");
		GvgResultDetail gd = obj.GetComponent<GvgResultDetail>();
		gd.Init(in_teamRanks);
		// Set after Init but still before Start runs, because Unity calls Start later, before the
		// object's first update, and Start chooses the prefab from this flag.
		gd.m_rankingGvGMode = true;
		return gd;
	}

	private void Init(PvController.TeamRank[] in_teamRanks)
    {
        teamRanks = in_teamRanks;
    }

	protected override void Awake()
	{
		base.Awake();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_PVP9_PVP_GUILD_WARS_RESULTS_TITLE);
		ExitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_PVP7_EXIT_SCREEN_01);

		guildNamesDic=new CompactDictionary<int, string>();
		barList = new List<GameObject>();
    }

	IEnumerator Start()
	{
		// Default bar prefab, replaced below when the panel is in ranking mode.
		barPrefab = (GameObject)Resources.Load("PvpUi/Pvp24_RankingChartBar");

		if(m_rankingGvGMode){
			barPrefab = (GameObject)Resources.Load("PvpUi/Pvp96_RankingGuildWarsEvaluationBar");
		}

		// 自分の情報表示
		yield return StartCoroutine(InfoUpdate());

		// Ceiling division: 12 ranks gives 12/5 = 2 plus one for the remainder of 2, so 3 pages;
		// 10 ranks gives exactly 2. With no ranks the result is 0, which the next check raises to
		// 1 so the label reads 1/1.
		pageMax = teamRanks.Length / MAX_BAR_COUNT;
		if(teamRanks.Length % MAX_BAR_COUNT > 0)
		{
			pageMax ++;
		}
		if (pageMax == 0)
		{
			pageMax ++;
		}
		LabelUpdate();
        yield return StartCoroutine(CreateExec());
	}

    // データの更新
    IEnumerator InfoUpdate()
    {
		// Labels stay hidden unless a matching player row arrives.
		PlayerNameLabel.enabled = false;
        PlayerLevelLabel.enabled = false;
        PlayerScoreLabel.enabled = false;
        PlayerLevelTextLabel.enabled = false;
        if (PlayerRankingPointLabel != null)
        {
            PlayerRankingPointLabel.enabled = false;
        }

		// 通信開始
		CommonUtilBase.CreateConnectDialog();
		// The callback takes the first row whose character_no equals the local field player's
		// number.
		yield return CommonApi.PvpGetRoomPlayerDetailStart((PvpRoomPalyerInfo[] infos) =>
        {
            foreach (var i in infos)
            {
                if (i.character_no == PlayerController.inst.fieldPlayer.playerNo)
                {
                    myInfo = i;
                    break;
                }
            }
        });

		// The server callback sets myInfo only when a row matches the local player's number; if
		// none matches, the labels stay hidden and the bars are still built.
		if (!myInfo.HasValue)
		{
			yield break;
		}

        PlayerNameLabel.text = myInfo.Value.name;
        PlayerLevelLabel.text = myInfo.Value.base_lv.ToString();
        PlayerScoreLabel.text = myInfo.Value.all_kill_count + "/" + myInfo.Value.all_dead_count;
        if (PlayerRankingPointLabel != null)
        {
            PlayerRankingPointLabel.text = myInfo.Value.rankingScore.ToString() + " Point";
        }
	}

	IEnumerator CreateExec()
	{
		if (barPrefab != null)
		{
            CommonUtilBase.CreateConnectDialog();

			int count = 0;
			// Index of the page's first rank: page 3 starts at 10, and with 12 ranks loopCount
			// below becomes 2.
			int loopStart = (numPage-1) * MAX_BAR_COUNT;
			int loopCount = 0;

			// Old bars are removed first so that barList.Count equals this page's bar count, which
			// the wait loop below compares against count.
			DeleteBar();

            loopCount = teamRanks.Length - loopStart;
            if(loopCount > MAX_BAR_COUNT)
			{
				loopCount = MAX_BAR_COUNT;
			}

			for (int i = loopStart; i < loopStart + loopCount; i++)
			{
                PvController.TeamRank tr = teamRanks[i];
                GameObject obj = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);
                GvgResultBar bar = obj.GetComponent<GvgResultBar>();
				if(m_rankingGvGMode){bar.SetRankingGvGInfo(tr.teamInfo, tr.rank);}
				else{bar.SetInfo(tr.teamInfo, tr.rank);}	

                barList.Add(obj);

                // 自分のいるチームを色つき表示をする
                if (myInfo.HasValue && tr.teamInfo.team_type == myInfo.Value.team_type)
				{
					bar.SetSelectColor();
				}
                // ギルド名を非同期ゲットし、結果をテーブルに反映する。
                GuildNameSet(
                    (bool res) =>
                    {
                        // Counts finished lookups; guildNameSet calls this once on each path where
                        // it completes.
                        ++count;
                    }
                    , tr.teamInfo, bar );
            }
			// Lays out the newly added bars in the grid.
			m_Grid.Reposition();

			// Holds the connect dialog until every bar on the page has reported its name lookup.
			while (barList.Count > count)
				yield return null;

			CommonUtilBase.DeleteConnectDialog();
		}
	}

	// チームのギルド名を取得する
	public Coroutine GuildNameSet( System.Action<bool> res, PvpRoomTeamInfo info, GvgResultBar bar )
	{
		// Runs on this panel's coroutines, so Unity stops the lookup if the panel is destroyed.
		return StartCoroutine( guildNameSet( res, info, bar ) );
	}
	IEnumerator guildNameSet( System.Action<bool> res, PvpRoomTeamInfo info, GvgResultBar bar )
	{
		// ギルドが存在していない場合は抜ける
		if ( info.guild_no <= 0 )
		{
			res( true );
			yield break;
		}

		// 取得済みのギルド名があればそれを使う
		if ( guildNamesDic.ContainsKey( info.guild_no ) )
		{
			bar.SetName(guildNamesDic[info.guild_no]);
			res( true );
			yield break;
		}


		GuildInfoGetRespons g_res = null;
		PacketRecieveHandler handler = null;
		handler = new PacketRecieveHandler((packetType, packet)=>
		{
			// Unity's overloaded equality reports a destroyed panel as null, so the handler
			// removes itself instead of touching a dead object.
			if (this == null)
			{
				NetManager.inst.packetRecieveEvent -= handler;
				return;
			}
			if (packet is GuildInfoGetRespons)
			{
				// Several lookups can be in flight at once, each with its own handler, so replies
				// for other guilds are ignored.
				if( ((GuildInfoGetRespons)packet).info.guild_no != info.guild_no )
					return;
				g_res = ((GuildInfoGetRespons)packet);
			}
		});
		NetManager.inst.packetRecieveEvent += handler;
		NetManager.inst.SendPacket( new GuildInfoGetRequest( info.guild_no, false, false, false ), true );

		// Polls once per frame until the handler stores the matching reply.
		while (g_res == null)
			yield return null;

		// The handler is removed once the reply arrives, or by itself on the first packet after
		// the panel is gone.
		NetManager.inst.packetRecieveEvent -= handler;
		// Two bars on one page with the same uncached guild both start requests before either
		// returns, so the name is added only when the key is not already there.
		if ( !guildNamesDic.ContainsKey( info.guild_no ) )
			guildNamesDic.Add( info.guild_no, g_res.info.name );
		bar.SetName( g_res.info.name );
		res( true );
	}

	void PageUpdate(int in_page)
	{
        // With a single page nothing changes and the bars are not rebuilt.
        if (pageMax <= 1) { return; }
		int page = in_page;
		// Clamping with pageMax 3: 0 becomes 1 and 4 becomes 3.
		if( page < 1 )
		{
			page = 1 ;
        }
		else if (page > pageMax)
        {
            page = pageMax;
        }
		numPage = page;
		LabelUpdate();
        // Rebuilds the bars without waiting; DeleteBar at its start clears the previous page's
        // bars.
        StartCoroutine(CreateExec());
    }

    // ラベル更新処理
	void LabelUpdate()
	{
		PageLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_PVP24_PAGE) + numPage + "/" + pageMax;
		PageInput.text = numPage.ToString();
	}

	public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        if (name != null)
        {
            // BackBt closes the panel, RedBt moves to the next page and BlueBt to the previous
            // one.
            if (name == "BackBt")
            {
                DestroyImmediate(gameObject);
            }
            else if (name == "RedBt")
            {
                PageUpdate( numPage + 1 );
            }
            else if (name == "BlueBt")
            {
                PageUpdate( numPage - 1 );
            }
        }
    }

	public override void OnBackKey()
	{
		DestroyImmediate(gameObject);
	}

	public override void OnChildSubmit(GameObject component)
    {
        // The typed page is clamped to 1..pageMax before the jump.
        if (component.name == "PageInput")
        {
            // 値が不正な場合はページを切り替えないように値を確定させる
            // 上限
            numPage = CommonUtilBase.StringToInt( 1, pageMax, PageInput.text );
            // 値の表示を確定させる
            PageInput.text = numPage.ToString();

            // 指定のページに飛ばす
            PageUpdate(numPage);
        }
    }

	void DeleteBar()
	{
		// barList is created in Awake, so it is null only if this runs before Awake.
		if (barList == null)
			return;
		for (int i = 0; i < barList.Count; i++)
			DestroyImmediate(barList[i]);
		barList.Clear();
	}
}
