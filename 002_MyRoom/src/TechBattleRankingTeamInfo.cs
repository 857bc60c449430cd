/*
 * Shows one page of team-ranking members as name bars, with paging and pad or key focus, and
 * defines a ranking row view that switches label colours. Create loads the panel and records the
 * parent ranking menu. Awake builds ten reusable bars once, hooks the page-change and bar-click
 * callbacks, and starts focus. SetMemberInfo stores the member array and returns to page 1.
 * UpdateBar then fills the bars from that array and rebuilds the focus links. Clicking another
 * player's bar hides this panel and the parent, opens their profile, and the profile callback
 * shows both again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TechBattleRankingBar : MonoBehaviour {

	[SerializeField] private UILabel m_RankLabel;	//順位ラベル
	[SerializeField] private UILabel m_NameLabel;	//名前ラベル
	[SerializeField] private UILabel m_LevelLabel;	//レベルラベル
	[SerializeField] private UILabel m_TimeLabel;	//時間ラベル
	[SerializeField] private UILabel m_LevelTextLabel;	//Lvテキスト

	[SerializeField] private UISprite m_Background;	//背景画像

	private int m_Index = 0;

	private bool m_IsMyColor = false;

	public bool IsMyColor { get { return m_IsMyColor; } }
	public UILabel RankLabel{ get{ return m_RankLabel; } }
	public UILabel NameLabel{ get{ return m_NameLabel; } }
    public UILabel LevelLabel { get { return m_LevelLabel; } }
    public UILabel TimeLabel { get { return m_TimeLabel; } }
    public UILabel LevelTextLabel { get { return m_LevelTextLabel; } }

	public int Index{set{m_Index=value;}get{return m_Index;}}

	//自分色に変える
	public void SetMyColor()
	{
		// Opaque green; the same colour goes on all five labels, and IsMyColor reports the change.
		Color32 myColor = new Color32 (0x00, 0xFF, 0x00, 0xFF);
		//順位
		m_RankLabel.color = myColor;
		//名前
		m_NameLabel.color = myColor;
		//レベル
		m_LevelLabel.color = myColor;
		//時間
		m_TimeLabel.color = myColor;
		//Lvテキスト
		m_LevelTextLabel.color = myColor;
		// Re-enabled because NotUserMode hides the Lv text.
		m_LevelTextLabel.enabled = true;

		m_IsMyColor = true;
	}

	//通常色に変える
	public void SetNormalColor()
	{
		//順位
		m_RankLabel.color = Color.white;
		//名前
		m_NameLabel.color = Color.white;
		//レベル
		m_LevelLabel.color = Color.white;
		//Lv
		m_LevelTextLabel.color = Color.white;
		m_LevelTextLabel.enabled = true;
		//時間
		m_TimeLabel.color = Color.white;

		m_IsMyColor = false;
	}

	/// <summary>
	/// Turns the row into an empty placeholder: white labels, rank "-", time "0", no level or name.
	/// </summary>
	public void NotUserMode()
	{
		//通常色にする
		SetNormalColor();

		//レベル
		m_LevelLabel.text = string.Empty;

		//Lv
		m_LevelTextLabel.enabled = false;

		//順位
		m_RankLabel.text = "-";
		//名前
		m_NameLabel.text = string.Empty;
		//時間
		m_TimeLabel.text = "0";

		// -1 marks that the row holds no ranking entry.
		m_Index = -1;


	}

	//見た目を変える
	public void ChangeColor(bool isSelect)
	{
		//選択中
		if (isSelect) {
			m_Background.spriteName="battle_result_tablebar_blend";
			// Alpha 0x50 gives a translucent green over the blend sprite, while the unselected
			// state is opaque white.
			m_Background.color = new Color32 (0x54, 0xFF, 0x00, 0x50);
		}
		//非選択中
		else {
			m_Background.spriteName="battle_bar";
			m_Background.color = new Color32 (0xFF, 0xFF, 0xFF, 0xFF);
		}
	}
}

public class TechBattleRankingTeamInfo : UiPanelControl {
	//定数
	private const int BAR_MAX = 10; //バーの最大数

	[SerializeField] private UILabel m_TitleLabel;	//一番上のラベル
	[SerializeField] private ScrollBarPanel_lambda	m_ScrollBarPanel;	//スクロールパネル
	[SerializeField] private BarPageControl	m_BarPageCtrl;	//ページ数

	/// <summary>
	/// Starts true and is cleared by SetMemberInfo; the setter lets callers mark it reset again.
	/// </summary>
	private bool m_IsInfoReset = true;
	public bool IsInfoReset { get { return m_IsInfoReset; } set { m_IsInfoReset = value; } }
	private List<NameBar> m_BarList;
	private GameObject m_BarPrefab;

	private TechBattleRanking m_RankingMenu;

	//配列
	private TechnicalBattleRankingMulti.Info[] m_MemberInfos = null;

	//コンポーネント
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Positions in m_BarList (0 to 9), in display order, of the bars shown on the current page;
	/// UpdateLinks chains focus through them.
	/// </summary>
	private List<int> m_ActiveBarIndexList;

	//作成
	public static TechBattleRankingTeamInfo Create(TechBattleRanking rankMenu)
	{
		//プレハブを元にデータ作成
		var ret = CommonApiBase.CreateUi("ha1_1se_009/UI/TechBattleRankingTeamPanel","TechBattleRankingTeamPanel").GetComponent<TechBattleRankingTeamInfo>();
		//親登録
		ret.m_RankingMenu = rankMenu;
		return ret;
	}

	protected override void Awake() {
		//親の呼び出し
		base.Awake();
		m_BarList = new List<NameBar>();
		// CreateBar instantiates this prefab, so it must be loaded first.
		m_BarPrefab = (GameObject)Resources.Load ("NameBar");
		m_ActiveBarIndexList = new List<int> ();

		//バー作成
		CreateBar ();

		//ページ更新処理登録
		m_BarPageCtrl.UpdateFunc = (int page)=>{UpdateBar(page);};

		//スクロールバーに押したときのコールバックを登録
		m_ScrollBarPanel.BarClickFunc=(GameObject bar)=>{ClickBar(bar);};

		// Runs after CreateBar because the focus list is built from the created bars.
		SetFocus();

	}

	//情報の登録
	public void SetMemberInfo(TechnicalBattleRankingMulti.Info[] infos,string titleName)
	{
		m_IsInfoReset = false;


		//配列を登録
		m_MemberInfos = infos;

		//一番上のラベル設定
		m_TitleLabel.text = titleName;

		//ページコントロールに人数設定
		m_BarPageCtrl.CalcMaxPage (m_MemberInfos.Length,BAR_MAX);
		//ページを1に戻す
		m_BarPageCtrl.NowPage = 1;



		//バー更新
		UpdateBar (m_BarPageCtrl.NowPage);
	}

	//バーの作成
	private void CreateBar()
	{
		NameBar bar = null;
		// Bars are made once and reused on every page, and stay hidden until UpdateBar fills them.
		for (int i = 0; i < BAR_MAX; ++i) {
			//プレハブからバー作成
			bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<NameBar>();
			//リストに登録
			m_BarList.Add (bar);

			//スクロールバーに追加
			m_ScrollBarPanel.AddBar (bar.gameObject);

			//非表示
			bar.gameObject.SetActive(false);
		}
		//ソートする
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	//バーの更新
	private void UpdateBar(int nowPage)
	{
		// First member index of the page: page 3 gives (3-1)*10 = 20, so the bars show entries 20
		// to 29.
		int num = ( nowPage - 1 ) * BAR_MAX;

		//表示中のバー番号をリセット
		m_ActiveBarIndexList.Clear ();

		for (int i = 0; i < BAR_MAX; ++i) {
			int n = num + i;
			// Past the array end, or with character_no 0 or below, the bar is hidden, so shown
			// bars need not be contiguous.
			if (n < m_MemberInfos.Length && m_MemberInfos [n].character_no > 0) {

				var obj = m_BarList [i].gameObject;
				obj.SetActive (true);

				// Stores the absolute array index, so ClickBar finds the member without knowing
				// the page.
				m_BarList [i].BarIdx = n;

				string job = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName( m_MemberInfos[n].job_no );

				// Three lines: name, "Lv." plus level, and the job's short name.
				m_BarList[i].NameText = m_MemberInfos[n].name + "\r\n" + "Lv." + m_MemberInfos [n].level + "\r\n" + job ;

				m_ActiveBarIndexList.Add (i);
            }
            else
            {
				m_BarList [i].gameObject.SetActive (false);

			}
		}


		//スクロールバーをリセット
		m_ScrollBarPanel.ScrollReset();

		//フォーカス更新
		UpdateLinks ();
	}

	private void ClickBar(GameObject obj)
	{
		var bar = obj.GetComponent<NameBar>();

		var no = m_MemberInfos[bar.BarIdx].character_no;
		//自分だったら何もしない
		if (no == PlayerController.inst.fieldPlayer.playerNo) {
			return;
		}

		//プロフィールを表示
		FriendProfileExec.Create(res=> {
			//自分自身を再表示
			this.gameObject.SetActive(true);
			m_RankingMenu.gameObject.SetActive(true);
			UIFocusManager.RequestFocus(m_FocusCom);
		}, no);

		//自分自身を非表示
		this.gameObject.SetActive(false);
		m_RankingMenu.gameObject.SetActive(false);

	}

	//フォーカスの登録処理
	private void SetFocus()
	{
		//コンポーネント作成・フォーカス開始
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,this.gameObject);

		//キャンセルキー時に動作
		m_FocusCom.onCancelKeyAction =()=>{
			// Cancel hands focus back to the parent ranking menu.
			UIFocusManager.RequestFocus(m_RankingMenu.m_FocusCom);
		};

		m_FocusCom.disableDefaultLRMove = true;
	}

	//フォーカスのリンク更新
	private void UpdateLinks()
	{
		//フォーカス対象の更新
		m_FocusCom.SetParts (GetFocusObjList(), false);
		// Links are rebuilt from scratch on each page change.
		m_FocusCom.ResetItemLinkElem ();

		//バーの個数（アクティブ）
		var activeBarLength = m_ActiveBarIndexList.Count;

		//ページコントロールオブジェクト
		var arrowLeftObj = m_BarPageCtrl.LeftArrowObject;
		var inputObj = m_BarPageCtrl.PageInputObject;
		var arrowRightObj = m_BarPageCtrl.RightArrowObject;

		//先頭と末尾のバー
		GameObject firstBarObj = (activeBarLength > 0) ? m_BarList[m_ActiveBarIndexList[0]].gameObject : null;
		// Both stay null when no bar is shown, so up and down from the page controls lead nowhere.
		GameObject lastBarObj = (activeBarLength > 0) ? m_BarList[m_ActiveBarIndexList[activeBarLength-1]].gameObject : null;

		var elems = new List<UIFocusableItemLinkElem>();

		//ページコントロールのリンク登録
		elems.Add(new UIFocusableItemLinkElem(
			arrowLeftObj,lastBarObj,firstBarObj,inputObj,null));

		elems.Add(new UIFocusableItemLinkElem(
			inputObj,lastBarObj,firstBarObj,arrowRightObj,arrowLeftObj));

		elems.Add(new UIFocusableItemLinkElem(
			arrowRightObj,lastBarObj,firstBarObj,null,inputObj));

		GameObject prevObj;
		GameObject nextObj;

		GameObject inBarObj;

		for (int i = 0; i < activeBarLength; ++i) {

			//バーごとの移動可能を登録
			//上
			if (i == 0) {
				prevObj = arrowLeftObj;
			} else {
				prevObj = m_BarList [m_ActiveBarIndexList[i-1]].gameObject;
			}

			//下
			if (i == activeBarLength - 1) {
				// The last bar wraps down to the left arrow. With bars 0, 1 and 2 shown, bar 2
				// goes down to the arrow and bar 0 goes up to it.
				nextObj = arrowLeftObj;
			} else {
				nextObj = m_BarList [m_ActiveBarIndexList [i + 1]].gameObject;
			}

			inBarObj = m_BarList [m_ActiveBarIndexList [i]].gameObject;

			elems.Add (new UIFocusableItemLinkElem (inBarObj, prevObj, nextObj, null, null));
		}

		for (int i = 0; i < elems.Count; ++i) {
			m_FocusCom.AddItemLinkElem (elems[i]);
		}
	}

	//フォーカスの有効化
	private List<GameObject> GetFocusObjList()
	{
		// All ten bars are listed whether or not they are active, followed by the page-control
		// objects.
		List<GameObject> ret = new List<GameObject>();

		//バー
		foreach (var bar in m_BarList) {
			ret.Add (bar.gameObject);
		}

		//ページコントロール
		ret.AddRange(m_BarPageCtrl.GetFocusObjList());

		return ret;

	}

	public void FocusReq()
	{
		// Requests focus first, then re-registers the parts with the flag set to true.
		UIFocusManager.RequestFocus (m_FocusCom);	//受け取ったらフォーカスの要求を申請

		//フォーカスの有効化
		m_FocusCom.SetParts (GetFocusObjList(),true);
	}

}
