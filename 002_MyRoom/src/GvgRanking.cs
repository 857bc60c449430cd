/*
 * Shows a guild ranking panel: it fetches ranking entries from the server, sorts them by pvp_point
 * in descending order and pages them through a fixed pool of ten reusable bars. Create picks one
 * of two UI prefabs by league mode; Awake builds the labels, bars and team info window and wires
 * the page and click callbacks; Start runs InfoUpdate and then SetFocus. AddFocusEle uses
 * m_FocusCom, which only SetFocus creates. In league mode the category and month popups rerun
 * InfoUpdate, and a bar click swaps this panel for the team info window, whose Result callback
 * reactivates it. Closing calls the result callback with false and destroys both panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One component serves both the plain and the league prefab, and m_enableGvLeagueMode chooses the
/// layout, the popups and the focus links at runtime.
/// </summary>
public class GvgRanking : UiPanelControl {
	//テキスト
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel LeftTitleLabel;
	//閉じるボタンのラベル
	[SerializeField]
	private UILabel CloseLabel;
	//自分の情報
	[SerializeField]
	private UILabel myRankLabel;
	[SerializeField]
	private UILabel myNameLabel;
	[SerializeField]
	private UILabel myPointLabel;
	//ページコントローラー
	[SerializeField]
	private BarPageControl m_BarPageCtrl;
	//スクロールバーパネル
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;
	//カテゴリーポップアップリスト
	[SerializeField]
	private PvPopUpList m_CategoryPopup;
	//リーグランキングポッポップアップ
	[SerializeField]
	private PvPopUpList m_LeagueRankingPopup;
	//リーグランキング一覧
	[SerializeField]
	private GameObject m_LeagueRankingListDisp;
	//バーリスト
	private List<GvgRankingBar> m_BarList;
	//バープレハブ
	private GameObject m_BarPrefab;
	//選択しているバー
	private GvgRankingBar m_SelectBar;
	//選択してるバー情報
	private PvpTotalRanking? m_SelectInfo;
	//ランキング情報
	private PvpTotalRanking[] m_Ranking;
	//自分のギルド番号
	private int m_MyGuildNo;
	//チーム情報表示画面
	private GvgRankingTeamInfo m_TeamInfoWindow;
	//フォーカスオブジェクト
	private UIFocusableComponent m_FocusCom;
	//画面を閉じた時に呼ぶ関数
	private System.Action<bool> m_Result;
	//GvGリーグモードが有効か
	private bool m_enableGvLeagueMode;
	//リーグランキング
	private string m_nowLeagueRanking;
	//現在のカテゴリ
	private SEARCH_CATEGORY m_NowCategory;

	//バーをクリックしたときのメソッド名
	private readonly string SELECT_METHOD_NAME = "ClickBar";
	//初期設定のパネルの座標
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, 120, -1.0f);
	//初期設定のパネルの描画範囲
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 550, 320);
	//バーの最大数
	private readonly int MAX_BAR_COUNT = 10;

	//フォーカスオブジェクトのゲッター
	public UIFocusableComponent FocusCom {
		get { return m_FocusCom; }
	}

	//デフォルトでフォーカスしているオブジェクト取得
	public GameObject DefaultFocusObj {
		// Returns the first pooled bar even while it is inactive, and null before Awake has filled
		// the pool.
		get {
			if (m_BarList != null) {
				if (m_BarList.Count > 0) {
					return m_BarList[0].gameObject;
				}
			}

			return null;
		}
	}

	// 検索カテゴリ
	private enum SEARCH_CATEGORY {
		ALL,			// 総合
		LEAGUE,			// リーグで絞り込み
	};

	/// <summary>
	/// Reads the league flag to choose the prefab, and Awake reads it again for the layout, so both
	/// must agree. res is stored only after CreateUi returns, and it is invoked with false when the
	/// panel closes.
	/// </summary>
	public static GvgRanking Create(System.Action<bool> res) {
		bool leagueModeFlag = LeagueUtil.IsEnableGvGLeagueMode();
		GvgRanking ranking;
		//UI生成
		if (leagueModeFlag) {
			ranking = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "GvgLeagueRanking").GetComponent<GvgRanking>();
		} else {
			ranking = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "GvgRanking").GetComponent<GvgRanking>();
		}
		ranking.m_Result = res;
		return ranking;
	}

	protected override void Awake() {
		base.Awake();
		m_enableGvLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();

		//バーリスト初期化
		m_BarList = new List<GvgRankingBar>();

		//プレハブ取得
		m_BarPrefab = Resources.Load("VsCommonPrefabs/BarRootGvgRankingBar") as GameObject;

		//翻訳設定
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_TILTE);
		CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TEXT_CLOSE_BUTTON);

		// The team info window is created once and reused for every clicked bar, and it is
		// destroyed along with this panel on close or back.
		m_TeamInfoWindow = GvgRankingTeamInfo.Create(this);

		if (m_enableGvLeagueMode) {
			LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_LEFT);

			// The category popup is hidden here and gets a single item, whose text ChangeCategory
			// maps to ALL.
			m_CategoryPopup.gameObject.SetActive(false);
			m_CategoryPopup.items.Clear();
			m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_POPUP));
			m_CategoryPopup.selection = StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_POPUP);
			m_nowLeagueRanking = string.Empty;

			//ポップアップの項目
			m_LeagueRankingPopup.items.Clear();
			// The month list stays hidden until ChangeCategory switches to LEAGUE.
			m_LeagueRankingListDisp.SetActive(false);
			m_LeagueRankingPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_THIS_MONTH));
			m_LeagueRankingPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_LAST_MONTH));
			m_LeagueRankingPopup.selection = StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_THIS_MONTH);
			// Mirrors the popup selection so that ChangeLeagueRanking can detect a real change and
			// InfoUpdate can pick the current or the previous month.
			m_nowLeagueRanking = StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_THIS_MONTH);

			m_TeamInfoWindow.gameObject.SetActive(false);

			// In league mode the team info replaces this panel on screen, so its Result callback
			// brings this panel back.
			m_TeamInfoWindow.Result = () => {
				this.gameObject.SetActive(true);
			};
		}

		//バーを作る
		CreateBar();

		//ページコントローラーの関数設定
		m_BarPageCtrl.UpdateFunc = (page) => {
			UpdateBar();
		};

		m_ScrollBarPanel.BarClickFunc = (bar) => {
			ClickBar(bar);
		};
	}

	/**
	 * 初期化
	 * @return Null
	 */
	IEnumerator Start() {
		//ランキング用の情報取得が終わるまで
		yield return InfoUpdate();

		//フォーカス対象をセットしておく
		SetFocus();
	}

	/**
	 * 取得情報更新
	 */
	private IEnumerator InfoUpdate() {

		// Always the monthly ranking type; the month choice is made through isLastMonth instead.
		LeagueUtil.RankingType rankingType = LeagueUtil.RankingType.Month;
		//先月のランキングか
		bool isLastMonth = false;
		//自分の順位
		int myRank = -1;
		//自チームの情報
		PvpTotalRanking? mineInfo = null;

		// The connect dialog stays up for every request below and is removed only at the end of
		// the method.
		CommonUtilBase.CreateConnectDialog();

		// ギルドがあればギルド番号を取得する
		if (PlayerController.inst.guildName != string.Empty) {
			yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] member) => {
				m_MyGuildNo = info.guild_no;
			}, 0, false);
		}

		if (m_enableGvLeagueMode) {
			TitleLabel.text = GetTitleString();
		}

		//カテゴリーが総合か
		if (m_NowCategory != SEARCH_CATEGORY.LEAGUE) {
			//ランキング情報取得
			yield return CommonApi.PvpGetTotalRankingStart((PvpTotalRanking[] dst) => {

				//リストに使う型に変形する(リスト)
				List<PvpTotalRanking> list = new List<PvpTotalRanking>(dst);
				//降順で並び変える
				list.Sort(delegate (PvpTotalRanking obj1, PvpTotalRanking obj2) {
					// Subtracting obj1 from obj2 gives descending order: for points 30 and 50,
					// comparing 30 with 50 returns 20, so 30 goes after 50. Equal points may end
					// up in either order, because List.Sort is not stable.
					return obj2.pvp_point - obj1.pvp_point;
				});
				//配列にしてランキング情報に入れる
				m_Ranking = list.ToArray();

			}, PvpTotalRankingCorse.Guild);
		} else {
			// If the stored text matches neither month string, isLastMonth stays false and the
			// current month is fetched.
			if (m_nowLeagueRanking == StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_THIS_MONTH)) {
				isLastMonth = false;
			} else if (m_nowLeagueRanking == StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_LAST_MONTH)) {
				isLastMonth = true;
			}

			if (isLastMonth) {
				yield return CommonApi.LeagueGetLastGvRankingStart((LeagueGvRankingResponse res) => {
					List<PvpTotalRanking> list = new List<PvpTotalRanking>(res.infoS);
					list.Sort(delegate (PvpTotalRanking obj1, PvpTotalRanking obj2) {
						return obj2.pvp_point - obj1.pvp_point;
					});
					m_Ranking = list.ToArray();
				}, rankingType);
			} else {
				yield return CommonApi.LeagueGetGvRankingStart((LeagueGvRankingResponse res) => {
					List<PvpTotalRanking> list = new List<PvpTotalRanking>(res.infoS);
					list.Sort(delegate (PvpTotalRanking obj1, PvpTotalRanking obj2) {
						return obj2.pvp_point - obj1.pvp_point;
					});
					m_Ranking = list.ToArray();
				}, rankingType);
			}
		}

		// Each fetch restarts at page 1 with the page count computed for ten bars per page.
		m_BarPageCtrl.CalcMaxPage(m_Ranking.Length, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;

		//バー更新
		UpdateBar();

		//自分の順位など取得
		for (int i = 0; i < m_Ranking.Length; i++) {
			if (m_Ranking[i].character_no == m_MyGuildNo) {
				mineInfo = m_Ranking[i];
				myRank = i + 1;
				break;
			}
		}

		if (mineInfo.HasValue) {
			//自分の順位
			myRankLabel.text = myRank.ToString();
			//自分のチーム名
			myNameLabel.text = mineInfo.Value.name;
			//自分のポイント
			if (m_NowCategory == SEARCH_CATEGORY.LEAGUE) {
				// League mode formats the point with a table string, while the overall ranking
				// appends a suffix to the number.
				myPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_TILTE_POINT), mineInfo.Value.pvp_point);
			} else {
				myPointLabel.text = mineInfo.Value.pvp_point.ToString() + StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_WHTTSNE);
			}
		} else {
			//自分の順位
			myRankLabel.text = "-";
			//自分のチーム名
			myNameLabel.text = PlayerController.inst.guildName;

			if (m_NowCategory != SEARCH_CATEGORY.LEAGUE) {
				// ギルドがあれば取得する
				if (myNameLabel.text != string.Empty) {
					yield return CommonApi.GetGuildPvpScoreStart((int score) => {
						myPointLabel.text = score.ToString() + StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_WHTTSNE);
					});
				}
			} else if (!isLastMonth) {
				//月ランキングの自分の情報取得
				yield return CommonApi.LeagueGvStatusGetStart((LeagueGvStatusGetResponse res) => {
					myPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_TILTE_POINT), res.month_point);
				});
			} else {
				// For last month with no entry, all three labels show "-".
				myRankLabel.text = "-";
				myNameLabel.text = "-";
				myPointLabel.text = "-";
			}
		}

		// Outside league mode the first bar is selected automatically so the team info beside it
		// has content. In league mode this is skipped, because a click would hide this panel.
		if (!m_enableGvLeagueMode) {
			//先頭のバーを選択しておく
			if (m_Ranking != null && m_Ranking.Length > 0) {
				ClickBar(m_BarList[0].gameObject);
			}
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	/**
	 * バーを作る
	 */
	private void CreateBar() {

		GvgRankingBar bar;

		// Builds a fixed pool of MAX_BAR_COUNT bars under the scroll root. UpdateBar reuses them
		// on every page, so no bars are created or destroyed later.
		for (int i = 0; i < MAX_BAR_COUNT; i++) {
			//バーを作る
			bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<GvgRankingBar>();

			// The drag component lets a drag that starts on a bar scroll the shared panel.
			bar.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_ScrollBarPanel.draggablePanel;
			//作ったバーを登録
			m_ScrollBarPanel.AddBar(bar.gameObject);

			//初期値非アクティブに
			bar.gameObject.SetActive(false);

			m_BarList.Add(bar);
		}

		// Repositioning after all bars are added lays them out in one pass.
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/**
	 * バー更新
	 */
	private void UpdateBar() {
		int num;
		int index;

		//今何番目の情報を表示しているか
		int page = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

		for (num = 0; num < MAX_BAR_COUNT; num++) {
			index = page + num;

			//ランキング情報の外がわになっていないか
			if (index >= m_Ranking.Length) {
				m_BarList[num].gameObject.SetActive(false);
				continue;
			}

			//バーを見れるように
			m_BarList[num].gameObject.SetActive(true);
			//表示する情報を代入
			m_BarList[num].RankInfo = m_Ranking[index];

			m_BarList[num].Rank = index + 1;

			//自分のギルドの情報ならそれっぽい色に
			m_BarList[num].SetLabelColor(m_MyGuildNo == m_Ranking[index].character_no);

			//選択しているバーなら選択したままにしてあげる
			if (m_SelectInfo.HasValue && m_SelectInfo.Value.character_no == m_Ranking[index].character_no) {
				m_BarList[num].ChangeColor(true);
			} else {
				m_BarList[num].ChangeColor(false);
			}

			// Only league mode overwrites the point text with the formatted point.
			if (m_NowCategory == SEARCH_CATEGORY.LEAGUE) {
				m_BarList[num].Point = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_TILTE_POINT), m_Ranking[index].pvp_point);
			}
		}

		// Scrolls back to the top after each redraw.
		m_ScrollBarPanel.ScrollReset();
	}

	/**
	 * バーをクリック
	 */
	private void ClickBar(GameObject obj) {
		if (obj == null) {
			return;
		}

		GvgRankingBar bar = obj.GetComponent<GvgRankingBar>();
		if (bar == null) {
			return;
		}

		// Only one bar is highlighted at a time, so the previous one is cleared first.
		if (m_SelectBar != null) {
			m_SelectBar.ChangeColor(false);
		}
		bar.ChangeColor(true);

		m_SelectInfo = bar.RankInfo;
		m_SelectBar = bar;

		// The coroutine runs through CommonUtilBase because this GameObject was just deactivated,
		// and Unity cannot start coroutines on an inactive object.
		if (m_enableGvLeagueMode) {
			this.gameObject.SetActive(false);
			m_TeamInfoWindow.gameObject.SetActive(true);
			CommonUtilBase.StartCoroutine(m_TeamInfoWindow.SetInfo(bar.RankInfo.character_no));
		} else {
			StartCoroutine(m_TeamInfoWindow.SetInfo(bar.RankInfo.character_no));
		}
	}

	/**
	 * タイトル用文字列
	 */
	private string GetTitleString() {
		// Any unknown category falls back to the overall title.
		if (m_NowCategory == SEARCH_CATEGORY.ALL) {
			return StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_TILTE);
		} else if(m_NowCategory == SEARCH_CATEGORY.LEAGUE) {
			return string.Format(StringTable.GetStringTable(StringTable.TableData.STR_GVG_LEAGUE_RANKING), m_LeagueRankingPopup.selection);
		}
		return StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_TILTE);
	}

	/**
	 * リスト表示切替
	 */
	private void OnSelectionCategoryChange() {
		StartCoroutine(ChangeCategory());
	}

	/// <summary>
	/// Maps the popup text back to a category, and text that matches neither string gives ALL.
	/// </summary>
	private IEnumerator ChangeCategory() {
		SEARCH_CATEGORY category = SEARCH_CATEGORY.ALL;
		if (m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.STR_GVG_RANKING_POPUP)) {
			category = SEARCH_CATEGORY.ALL;
		} else if(m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.STR_GVG_LEAGUE_RANKING_TITLE)) {
			category = SEARCH_CATEGORY.LEAGUE;
		}

		//カテゴリが変わっていなければ何もしない
		if (m_NowCategory == category) {
			yield break;
		}

		m_NowCategory = category;
		// The month list is shown only for LEAGUE.
		m_LeagueRankingListDisp.SetActive(m_NowCategory == SEARCH_CATEGORY.LEAGUE);

		// Focus links differ by category in league mode, so they are rebuilt before the data
		// reloads.
		AddFocusEle();
		yield return InfoUpdate();
	}

	/**
	 * リスト表示切替
	 */
	private void OnSelectionLeagueRankingChange() {
		StartCoroutine(ChangeLeagueRanking());
	}
	private IEnumerator ChangeLeagueRanking() {
		//ランキングが変わっていなければ何もしない
		if (m_nowLeagueRanking == m_LeagueRankingPopup.selection) {
			yield break;
		}

		m_nowLeagueRanking = m_LeagueRankingPopup.selection;
		yield return InfoUpdate();
	}

	public override void OnChildClick(GameObject component) {
		string objName = component.name;

		//閉じるボタンが押されたら
		if (objName != null && objName == "CloseButton") {
			m_Result.Invoke(false);
			Destroy(m_TeamInfoWindow.gameObject);
			Destroy(gameObject);
			return;
		}
	}

	public override void OnBackKey() {
		// The back key is ignored while an overlay panel exists.
		if (OverlayUiPanelControl.isExist == true) {
			return;
		}

		m_Result.Invoke(false);
		Destroy(m_TeamInfoWindow.gameObject);
		Destroy(gameObject);
	}

	private void SetFocus() {
		// The focus component takes its objects from GetFocusObjList, so the order there sets the
		// initial focus set.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

		if (m_enableGvLeagueMode) {
			//ポップアップを決定した時は、ポップアップの項目にフォーカスを移す
			m_FocusCom.onSubmitKeyAction = (GameObject obj) => {
				if (obj == null) {
					return;
				}
				if (obj.name != "CategoryPopup" && obj.name != "LeagueRankingPopup") {
					return;
				}

				PvPopUpList popup = obj.GetComponent<PvPopUpList>();
				UILabel[] labels = popup.mChild.GetComponentsInChildren<UILabel>();
				List<GameObject> itemObjs = new List<GameObject>();
				foreach (var label in labels) {
					itemObjs.Add(label.gameObject);
				}

				UIFocusableComponent popupFocus = UIFocusableComponent.CreateAndSetFocus(itemObjs.ToArray(), UIFocusableComponent.OperationMode.NORMAL, popup.mChild);
				popupFocus.onSubmitKeyAction = (GameObject item) => {
					if (obj != null) {
						obj.SendMessage("OnClick");
					}
				};
			};
		}

		AddFocusEle();

		// Outside league mode the bars and the team info share one screen, so the team info
		// window's links are added here too.
		if (!m_enableGvLeagueMode) {
			//バーとチーム情報は、共通の画面に置いてるので、チーム情報のフォーカスもこっちで設定しておく
			m_TeamInfoWindow.AddFocusEle();
		}
	}

	/**
	 * フォーカスを合わせるオブジェクトを取得する
	 */
	public List<GameObject> GetFocusObjList() {
		// In plain mode the bars come first and the team info objects are included; in league mode
		// the popups and the close button lead and no team info objects are listed.
		List<GameObject> focusObjs = new List<GameObject>();

		//リーグモードかどうか
		if (!m_enableGvLeagueMode) {
			//バー
			foreach (var bar in m_BarList) {
				focusObjs.Add(bar.gameObject);
			}
			focusObjs.AddRange(m_BarPageCtrl.GetFocusObjList());
			//情報表示
			focusObjs.AddRange(m_TeamInfoWindow.GetFocusObjList());
			//閉じるボタン
			focusObjs.Add(CloseLabel.transform.parent.gameObject);
			return focusObjs;
		}

		//ポップアップ
		focusObjs.Add(m_CategoryPopup.gameObject);
		focusObjs.Add(m_LeagueRankingPopup.gameObject);

		//閉じるボタン
		focusObjs.Add(CloseLabel.transform.parent.gameObject);

		//バー
		foreach (var bar in m_BarList) {
			focusObjs.Add(bar.gameObject);
		}
		focusObjs.AddRange(m_BarPageCtrl.GetFocusObjList());

		return focusObjs;
	}

	public void AddFocusEle() {
		//情報表示ボタン
		GameObject teamInfo = m_TeamInfoWindow.DefaultFocusObj;
		// Links are reset first because this method runs again on every category change.
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.ResetItemLinkElem();

		//閉じるボタン
		GameObject closeLabel = CloseLabel.transform.parent.gameObject;

		GameObject upper;
		GameObject downer;

		if (!m_enableGvLeagueMode) {
			// Each bar gets the previous and next bar as upper and downer. The first bar gets the
			// close button and the last gets the left page arrow, and sideways moves go to the
			// team info.
			for (int i = 0; i < m_BarList.Count; i++) {
				if (i > 0) {
					upper = m_BarList[i - 1].gameObject;
				} else {
					upper = closeLabel;
				}

				if (i < m_BarList.Count - 1) {
					downer = m_BarList[i + 1].gameObject;
				} else {
					downer = m_BarPageCtrl.LeftArrowObject;
				}

				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject, upper, downer, teamInfo, teamInfo));
			}

			//左矢印
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, closeLabel, m_BarPageCtrl.PageInputObject, teamInfo));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, closeLabel, m_BarPageCtrl.RightArrowObject, m_BarPageCtrl.LeftArrowObject));
			//右矢印
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, m_BarList[MAX_BAR_COUNT - 1].gameObject, closeLabel, teamInfo, m_BarPageCtrl.PageInputObject));

			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeLabel, m_BarPageCtrl.RightArrowObject, m_BarList[0].gameObject, teamInfo, teamInfo));
		} else {
			GameObject categoryPopup = m_CategoryPopup.gameObject;
			//ギルド名ポップアップ
			GameObject leaguePopup = m_LeagueRankingPopup.gameObject;

			//一番上のバー
			GameObject first;
			if (m_BarList.Count > 0) {
				first = m_BarList[0].gameObject;
			} else {
				first = null;
			}
			//一番下のバー
			GameObject end;
			if (m_BarList.Count > 0) {
				// The Count check guards only the empty case; any non-empty pool is assumed to
				// hold MAX_BAR_COUNT bars.
				end = m_BarList[MAX_BAR_COUNT - 1].gameObject;
			} else {
				end = null;
			}
			//ページ変更のオブジェクト
			GameObject left = m_BarPageCtrl.LeftArrowObject;
			GameObject input = m_BarPageCtrl.PageInputObject;
			GameObject right = m_BarPageCtrl.RightArrowObject;

			// The month popup joins the vertical chain between the category popup and the close
			// button only when LEAGUE is active.
			if (m_NowCategory == SEARCH_CATEGORY.LEAGUE) {
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(categoryPopup, closeLabel, leaguePopup, first, first));
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(leaguePopup, categoryPopup, closeLabel, first, first));
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeLabel, leaguePopup, categoryPopup, left, right));
			} else {
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(categoryPopup, closeLabel, closeLabel, first, first));
				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeLabel, categoryPopup, categoryPopup, left, right));
			}

			// In league mode the top and bottom bars both connect to the left page arrow, and
			// sideways moves go to the category popup.
			for (int i = 0; i < m_BarList.Count; i++) {
				if (i > 0) {
					upper = m_BarList[i - 1].gameObject;
				} else {
					upper = left;
				}

				if (i < m_BarList.Count - 1) {
					downer = m_BarList[i + 1].gameObject;
				} else {
					downer = left;
				}

				m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject, upper, downer, categoryPopup, categoryPopup));
			}

			// The three page controls link upward to the last bar and downward to the first bar,
			// so vertical moves wrap around the list.
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(left, end, first, input, closeLabel));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(input, end, first, right, left));
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(right, end, first, closeLabel, input));
		}
	}
}
