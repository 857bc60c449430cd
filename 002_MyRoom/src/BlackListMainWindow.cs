/*
 * Shows the player's blacklist as pages of reusable bars, ten bars per page. Awake builds the
 * focus handler and decides whether the help book button is shown. Start connects page changes to
 * UpdateBar and bar clicks to ClickBar. Init(true) fetches the list from BlackListManager, updates
 * the count label and page count, and creates the bars once. Each page change then refills the
 * same bars from the entries starting at page index times ten. Because GetFocusObjList also stores
 * the page-control objects that update_button_link links against, it must run before any link
 * update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ブラックリストメインウィンドウ.
/// </summary>
public class BlackListMainWindow : UiPanelControl
{
	//-------------
	// private vars.

	private const int PAGE_MAX_BAR = 10;// ページ遷移なしで表示できるBarの数.

	/// <summary>
	/// Assigned in the Unity inspector; LoadText fills these labels from the string table in Start.
	/// </summary>
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_CloseButtonLabel;
	[SerializeField]
	private UILabel m_SearchButtonLabel;
	[SerializeField]
	private UILabel m_RegistNameLabel;
	[SerializeField]
	private UILabel m_BarNumLabel;

	/// <summary>
	/// Holds the bar instances created by Createbar; it stays empty until Init(true) first runs,
	/// and the same bars are reused for every page.
	/// </summary>
	private List<BlackListBar> m_BarList;
	private CompactDictionary<int, GetCharacterProfileRespons.CharacterProfileInfo> m_CharaProfile;

	/// <summary>
	/// While false, OnBackKey does nothing. ClickBar clears it for the whole confirmation and
	/// server exchange and sets it back on every exit path.
	/// </summary>
	private bool m_isBackKey;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_PageCtrl;

	[SerializeField]
	private GameObject m_helpBookButton;

	/// <summary>
	/// Stays null unless the content invite entry for this window exists and is enabled;
	/// OnClickHelpBook relies on that null check.
	/// </summary>
	private HelpBookElement helpBookElement;

	// フォーカス関連
	private UIFocusableComponent m_FocusCom;			// フォーカス子.
	private List<GameObject> focusList;					// フォーカス管理リスト.

	/// <summary>
	/// Set as a side effect of GetFocusObjList, so update_button_link sees the page controls from
	/// the most recent focus list build.
	/// </summary>
	private GameObject[] a_page_ctrl;

	//-------------
	protected override void Awake()
	{
		// ウィンドウ表示中フラグを落とす.
		UIManager.MainUIVisible = false;

		// Must be created before SetFocus below, because GetFocusObjList iterates m_BarList and
		// would otherwise hit a null list.
		m_BarList = new List<BlackListBar>();
		m_CharaProfile = new CompactDictionary<int, GetCharacterProfileRespons.CharacterProfileInfo>();
		
		m_isBackKey = true;

		{
			// The help book is looked up only when an enabled invite entry names one; in every
			// other case the button is hidden.
			var ret = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.BlackListMainWindow);
			if(ret.HasValue){
				ContentInviteElement ele = ret.Value;
				if(ele.isEnable){
					helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(ret.Value.help_book_id);
				}
			}
			if(helpBookElement == null){
				m_helpBookButton.SetActive(false);
			}
		}

		// スーパークラスを呼び出し
		base.Awake ();

		SetFocus();
	}

	//-------------
	private  void Start()
	{
		LoadText ();
		// Any page change redraws the same ten bars with the entries for the new page.
		m_PageCtrl.UpdateFunc = page =>{
			UpdateBar();
		};
		m_ScrollBarPanel.BarClickFunc = (GameObject obj) => StartCoroutine(ClickBar(obj));
	}

	//-------------
	private void LoadText()
	{
		BlackListManager dataInst = BlackListManager.inst;

		// タイトルテキスト.
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackList_Main_Title);

		// 閉じるボタンテキスト.
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackList_Main_Close);

        // 検索ボタンテキスト.
        m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackList_Main_Search_Btn);

		// 新規登録ボタンテキスト.
		m_RegistNameLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackList_Main_RegistName);

	}

	//-------------
	public IEnumerator Init(bool isInit)
	{
		// When isInit is false, the list is not fetched again; only the page is reset to 1 and the
		// existing bars are redrawn.
		if(isInit == true){

			yield return BlackListManager.GetBlackListInfo();

			SetInfo();

			// Bars are created only once, so calling Init(true) again, as ClickBar does after a
			// send failure, does not add duplicate bars.
			if(m_BarList.Count == 0){
				Createbar();
			}
		}

		m_PageCtrl.NowPage = 1;
		UpdateBar();

		// The bars exist only now, so the focus parts are rebuilt to include them.
		m_FocusCom.SetParts(GetFocusObjList(), true);
		update_button_link();
	}

	//-------------
	private void Createbar()
	{
		// Creates PAGE_MAX_BAR bars. The second callback replaces m_BarList with the created list.
		m_ScrollBarPanel.CreateAndSetBar<BlackListBar>(
			(obj,idx) => {
				// Z値調整(描画を正面から順番に見えるようにするため).
				obj.transform.SetLocalPosZ(0.0f);
			}
			,list => {
				m_BarList = list;
			}
			,PAGE_MAX_BAR
			,Module.gxp<string>(1391060282u)
		);
	}

	//-------------
	private void SetInfo()
	{
		// Fills the count label with the current entry count and the blacklist maximum. It also
		// updates the page count from that entry count and the page size.
		m_BarNumLabel.text = string.Format(Module.gxp<string>(4238325914u), BlackListManager.BlackList.Length, BlackListManager.inst.BlackListMax);
		m_PageCtrl.CalcMaxPage(BlackListManager.BlackList.Length, PAGE_MAX_BAR);
	}

	//-------------
	private void UpdateBar()
	{
		int i;
		BlackListElement list;
		string stringJob;

		// リストがゼロの時は、先頭のバーに｢登録｣を表示して処理を抜ける
		if (BlackListManager.BlackList.Length == 0) {
			for(i = 0; i < m_BarList.Count; ++i)
			{
				if(i == 0)
				{
					CommonUtilBase.SetActiveRecursively(m_BarList[i].gameObject, true);
					m_BarList[i].SetNotPlayerInfo(StringTable.GetStringTable(StringTable.TableData.BlackList_Main_Bar_Btn));
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(m_BarList[i].gameObject, false);
				}
			}
			m_PageCtrl.MaxPage = 1;
			return;
		}

		// Index of the first entry on this page. For example, the third page gives NowPageAsIdx 2
		// and a start of 20, so bars 0 to 9 show entries 20 to 29.
		int nowBarIdx = m_PageCtrl.NowPageAsIdx * PAGE_MAX_BAR;
		if(nowBarIdx < 0)
		{
			nowBarIdx = 0;
		}

		for(int idx = 0; idx < m_BarList.Count; ++idx)
		{
			// 未使用のバーを非表示にする
			if(BlackListManager.BlackList.Length <= nowBarIdx)
			{
				CommonUtilBase.SetActiveRecursively(m_BarList[idx].gameObject, false);
				continue;
			}

			// Barを使用する
			CommonUtilBase.SetActiveRecursively(m_BarList[idx].gameObject, true);

			list = BlackListManager.BlackList[nowBarIdx];

			m_BarList[idx].PlayerName = list.name;
			m_BarList[idx].PlayerNo = list.charactor_no;

			// A missing level or job is stored as 0, and a missing job is shown as an empty
			// string.
			if(list.level.HasValue)
			{
				m_BarList[idx].Level = list.level.Value;
			}
			else
			{
				m_BarList[idx].Level = 0;
			}

			stringJob = string.Empty;
			if(list.job_no.HasValue)
			{
				stringJob = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(list.job_no.Value);
				m_BarList[idx].JobNo = list.job_no.Value;
			}
			else
			{
				m_BarList[idx].JobNo = 0;
			}

			m_BarList[idx].SetPlayerInfo(list.name,m_BarList[idx].Level, stringJob,list.charactor_no);

			++nowBarIdx;
		}

		// スクロールを先頭に戻す.
		m_ScrollBarPanel.ScrollReset();

		m_FocusCom.SetParts(GetFocusObjList(), false);
		
		update_button_link();

	}

	public override void OnChildClick(GameObject component)
	{
		string componentName = component.name;
		// The clicked object's name is compared with three stored names for the close, search and
		// help book buttons; any other name is ignored.
		if (componentName != null) {
			if (componentName == Module.gxp<string>(422951569u))
			{
				// 閉じる.
				BlackListManager.inst.AllClose();
			}
			else if (componentName == Module.gxp<string>(3959393481u))
			{
				// 検索.
				BlackListManager.inst.ChangeSearch(true);
			}
			else if (componentName == Module.gxm<string>(1241977423u))
			{
				OnClickHelpBook();
			}
		}
	}

	// ヘルプ本ボタン.
	private void OnClickHelpBook()
	{
		if (helpBookElement == null){ return;}

		// The window is hidden while the help content is open and shown again when its callback
		// runs.
		gameObject.SetActive(false);
		HelpContentExec.Create((bool res) =>{
			gameObject.SetActive(true);
		},helpBookElement);
	}

	// 端末戻るボタン処理.
	public override void OnBackKey()
	{
		if (m_isBackKey) {
			// 閉じる.
			BlackListManager.inst.AllClose();
		}
	}

	// バーをクリック.
	private IEnumerator ClickBar(GameObject component)
	{
		// 戻る要求を抑制.
		m_isBackKey = false;

		// バー取得
		BlackListBar barComponent = component.GetComponent<BlackListBar>();

		// プレイヤーが設定されていないバーは何もしない.
		if (barComponent.PlayerNo == 0) {
			m_isBackKey = true;
			yield break;
		}

		// ブラックリスト確認ウィンドウを出す.
		GameObject rootObjectYesNo = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxl<string>(758623571u));
		YesNoWindow dialogYesNo = rootObjectYesNo.AddComponent<YesNoWindow>();

		dialogYesNo.SetText(StringTable.GetStringTable (StringTable.TableData.system_notify), string.Format(StringTable.GetStringTable (StringTable.TableData.BlackList_Regist_confirmation), barComponent.PlayerName));
		dialogYesNo.SetButtonText(StringTable.GetStringTable (StringTable.TableData.regist), StringTable.GetStringTable(StringTable.TableData.cancel));
		dialogYesNo.SetModal ();

		// 閉じられるまで処理を止める.
		while (rootObjectYesNo.activeSelf) {
			
			yield return null;
		}

		bool isYes = dialogYesNo.m_result;
		// YESNO閉じる.
		Object.DestroyImmediate (rootObjectYesNo);

		if (isYes) {
			// サーバ送信.
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;

			// 通信中ダイアログを出現.
			CommonUtilBase.CreateConnectDialog ();

			// Sends the change for this bar's player number with false. The callback stores the
			// server result in the local variable that is checked below.
			object Block = CommonApi.BlackListChangeStart((ServerApiResult api_result) => result = api_result, barComponent.PlayerNo, false);
			
			// 通信が終了するまで待つように.
			yield return Block;

			// This runs after the request finishes, only when the server accepted the change.
			if (result == ServerApiResult.GAMEAPIRESULT_OK) {
				OPCManager.inst.BlackListRegist (barComponent.PlayerNo, false);
			}

			// ダイアログを削除.
			CommonUtilBase.DeleteConnectDialog ();

			// After a send failure, the user sees the network dialog and the list is fetched and
			// rebuilt again through Init(true). The OK case only updates OPCManager; this method
			// does not redraw the bars.
			if (result == ServerApiResult.GAMEAPIRESULT_SEND_FAIL) {
				GameObject rootObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxl<string>(4060607382u));
				OKWindow dialog = rootObject.AddComponent<OKWindow>();
				
				// ネットワーク切断ダイアログを表示.
				dialog.SetText (StringTable.GetStringTable (StringTable.TableData.LineSceneTransfer_Network_Caption), StringTable.GetStringTable (StringTable.TableData.LineSceneTransfer_Network_Text));

				dialog.SetModal ();

				// 閉じられるまで処理を止める.
				while (rootObject.activeSelf) {
					
					yield return null;
				}
				Object.DestroyImmediate (rootObject);

				// リストを取得し直す.
				StartCoroutine (Init (true));
			} else if (result == ServerApiResult.GAMEAPIRESULT_FAIL) {
				GameObject rootObjectOk = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(2312996504u));
				OKWindow dialogOk = rootObjectOk.AddComponent<OKWindow>();
				dialogOk.SetModal ();
				
				// エラーダイアログを表示.
				dialogOk.SetText (StringTable.GetStringTable (StringTable.TableData.BlackList_Error_Caption), StringTable.GetStringTable (StringTable.TableData.BlackList_Error_Text));
				
				// 閉じられるまで処理を止める.
				while (rootObjectOk.activeSelf) {
					
					yield return null;
				}
				Object.DestroyImmediate (rootObjectOk);
			}
		}

		m_isBackKey = true;
	}

	// フォーカスセット
	private void SetFocus()
	{
		// Runs in Awake before any bars exist, so the first focus list has only the search button,
		// the page controls and the close button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus (GetFocusObjList ().ToArray (), UIFocusableComponent.OperationMode.NORMAL, gameObject);	
		
		// 左右でのカーソル移動は無効
		m_FocusCom.disableDefaultLRMove = true;
		
		// キャンセルボタンセット
		m_FocusCom.SetCancelButtonChange (m_CloseButtonLabel.transform.parent.gameObject);
	}

	private void update_button_link()
	{
		if (m_FocusCom == null){
			return;
		}

		m_FocusCom.ResetItemLinkElem();

		// 上下に移動する時に連動するオブジェクトが居るので、
		// このオブジェクト達を次に押すオブジェクトとして集める.
		GameObject top = null, end = null;
		// Finds the top and bottom bars of the current list. The bottom bar is linked with the
		// close button and the page controls for up and down movement.
		UIFocusableItemLinkUtility.FindBarListTopEndObject<BlackListBar>(m_BarList, ref top, ref end);

		GameObject backObj = m_CloseButtonLabel.transform.parent.gameObject;

		UIFocusableItemLinkUtility.FormatPageCtrl (m_FocusCom, end, backObj, a_page_ctrl);
	}

	/// <summary>
	/// Builds the focus order: search button, each bar, the page controls, then the close button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		// リスト初期化.
		List<GameObject> focus_list = new List<GameObject> ();
		
		// 検索ボタン.
		focus_list.Add (m_SearchButtonLabel.transform.parent.gameObject);
		
		// バー.
		foreach (BlackListBar bar in m_BarList) {	
			
			focus_list.Add (bar.gameObject);		
			
		}
		
		// ページコントロールの要素を入れる.
		List<GameObject> page_ctrls = m_PageCtrl.GetFocusObjList ();
		
		focus_list.AddRange (page_ctrls);

		a_page_ctrl = page_ctrls.ToArray ();
		
		// キャンセルボタン.
		focus_list.Add (m_CloseButtonLabel.transform.parent.gameObject);
		
		return focus_list;	 
	}
}
