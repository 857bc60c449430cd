/*
 * Shows the player's own profile window, fills it from the server, and saves the self-introduction
 * when the window closes. Awake builds the fixed-text table, hides the main UI, sets up the help
 * button and focus navigation. Start applies the fixed texts and then runs SetLabel, which waits
 * for a stats request and then a profile request before filling the values. The league-result,
 * name-history and help windows hide this one and show it again from their callbacks. Closing, by
 * button or back key, goes through SaveProfile, which sends the introduction, destroys the window
 * and shows the main UI again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プロフィールのウインドウ
/// </summary>
public class ProfileWindow : UiPanelControl
{
	//プロフィールの項目以外の変更できるテキスト送り(とりあえずプログラムで管理)
	private enum TEXT_KEY
	{
		TITLE,
		NAME,
		GUILD_NAME,
		JOB_NAME,
		NO_GUILD_MSG,
		INSPECTION,
		MONEY,
		DP,
		INTRODUCE,
		PLAESE_INPUT_MSG,
		CLOSE,
		
	}
	
	//プロフィールの名前、値をそれぞれ一つのユーザー定義型でまとめたやつの名前、値が格納された配列ちゃん
	[System.Serializable]
	private struct UILabels
	{
		public UILabel name;	//名前
		public UILabel input;	//値
	}

	[SerializeField] private UILabels m_NameLabels;				//名前
	[SerializeField] private UILabels m_BaseLvLabels;			//ベースレベル
	[SerializeField] private UILabels m_BaseEXPLabels;			//基本経験値
	[SerializeField] private UILabels m_JobLabels;				//ジョブ
	[SerializeField] private UILabels m_GuildLabels;			//ギルド
	[SerializeField] private UILabels m_HomeLabels;				//ホーム
	[SerializeField] private UILabels m_IDLabels;				//ID
	[SerializeField] private UILabels m_CreatedDateLabels;		//作成年月日
	[SerializeField] private UILabels m_InspectionLabels;		//査定
	[SerializeField] private UILabels m_MoneyLabels;			//所持金
	[SerializeField] private UILabels m_DPLabels;				//DP

	[SerializeField] private UnityEngine.GameObject m_IntroductionLabel;	//自己紹介
	[SerializeField] private UnityEngine.GameObject m_CloseButton;		//戻るボタン
	[SerializeField] private UnityEngine.GameObject m_InputLabel;     //自己紹介部分を表示するLabel
	[SerializeField] private UnityEngine.GameObject m_TapMessage;      //自己紹介部分を表示するLabel
	[SerializeField] private UnityEngine.GameObject m_LeagueResultButtonObj;      //リーグ戦成績ボタン
	[SerializeField] private GameObject m_helpBookButton;

	[SerializeField] private UIInput m_IntroductionInput;	//自己紹介の入力欄

	//テキストのラベル系
	[SerializeField] private UILabel m_TitleLabel;				//タイトル
	[SerializeField] private UILabel m_CloseLabel;				//戻るボタン
	[SerializeField] private UILabel m_IntroduceNameLabel;		//自己紹介ラベル
	[SerializeField] private UILabel m_PleaseTapMsgLabel;		//ぜひタップメッセージ
	[SerializeField] private UILabel m_LeagueResultButtonLabel;	//プロフィールテキスト

	private UILabel m_IntroductionLabelCom;					//自己紹介部分のinputLabelコンポーネント
	private int m_MyPlayerNo;								//自分のプレイヤー番号
	private string m_MyPlayerName;							//自分のキャラクター名(退会処理に使います)
	private HelpBookElement helpBookElement;
	
	//プロフィールのテキスト系ないやつ等をtextdataから引っ張ってくる用の変数(Keyの値＋TEXT_KEYの値で文字をとってくる)
	private CompactDictionary<int, string> m_TextDict;
	
	// 文字列データ設定
	private void LoadText()
	{
		// Each call builds a new table, so calling LoadText again resets every entry.
		m_TextDict = new CompactDictionary<int, string>();

		int i = 0;
		// This pass adds one key per enum member, 0 to 10 for the 11 members, each with the
		// member's name as a placeholder. The indexer writes below can then replace existing keys.
		foreach(string name in System.Enum.GetNames(typeof(TEXT_KEY)))
		{
			//Key＋Enumの値をもとにまとめて文字列を格納
			string key = name;
			
			m_TextDict.Add (i, key);
			++i;
		}
			
		//Contetの部分だけ特殊処理
		m_TextDict[0] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_TITLE);			//タイトル
		m_TextDict[1] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_NAME);			//名前
		m_TextDict[2] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_GUILD_NAME);	//ギルド名
		m_TextDict[3] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_JOB_NAME);		//ジョブ名
		m_TextDict[4] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_NONE_GUILD);	//ギルド無し時のテキスト
		m_TextDict[5] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_INSPECTION);	//査定
		m_TextDict[6] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_MONEY);			//所持金
		m_TextDict[7] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_DP);			//DP
		m_TextDict[8] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_INTRODUCE);      //自己紹介ラベル
		m_TextDict[9] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_PLEASE_TAP_MSG);//ぜひタップメッセージ
		m_TextDict[10] = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_CLOSE);			//戻るボタン
	}

	// Awake
	protected override void Awake() {
		base.Awake();

		LoadText();
		
		// The main UI stays hidden while this window is open. SaveProfile sets it visible again.
		UIManager.MainUIVisible = false;
		// The player object, found under its name; the number is used for the ID label, the
		// profile request and the league and name-change windows.
		m_MyPlayerNo = GameObject.Find( Module.gxl<string>(1603565623u) ).GetComponent<FieldPlayer>().playerNo;

		List<GameObject> focusList = new List<GameObject>();
		
		// The help button stays visible only if an invite entry exists for this window, is
		// enabled, and its help_book_id resolves to a help book. In every other case
		// helpBookElement stays null, and OnClickHelpBook also returns early.
		ContentInviteElement? e = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.ProfileWindow);

		if (e.HasValue && e.Value.isEnable) {
			HelpBookElement helpBookELm = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(e.Value.help_book_id);
			if (helpBookELm != null) {
				helpBookElement = helpBookELm;
			}			
		}

		if (helpBookElement == null) {
			m_helpBookButton.gameObject.SetActive(false);
		}
		
		// SaveProfile sends this label's text, and the league and name-history callbacks check it.
		m_IntroductionLabelCom = m_IntroductionLabel.GetComponent<UILabel>();
		
		focusList.Add(m_IntroductionInput.gameObject);
		focusList.Add(m_CloseButton);

		var component = UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(),
		                                                       UIFocusableComponent.OperationMode.NORMAL,
		                                                       this.gameObject);
		// With default movement turned off, focus moves only through the two links below, which
		// connect the introduction input and the close button to each other.
		component.disableDefaultMove = true;
		component.AddItemLinkElem(new UIFocusableItemLinkElem(m_IntroductionInput.gameObject,
		                                                      null,
		                                                      m_CloseButton,
		                                                      null,
		                                                      null));
		component.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButton,
		                                                      m_IntroductionInput.gameObject,
		                                                      null,
		                                                      null,
		                                                      null));
	}

	
	//テキストのラベルを設定する処理
	private void SetText()
	{		
		// m_TextDict must already be built, which Awake does before Unity calls Start.
		m_TitleLabel.text			= m_TextDict[(int)TEXT_KEY.TITLE];			//タイトル
		m_NameLabels.name.text	= m_TextDict[(int)TEXT_KEY.NAME];			//名前
		m_GuildLabels.name.text	= m_TextDict[(int)TEXT_KEY.GUILD_NAME];	//ギルド名
		m_JobLabels.name.text		= m_TextDict[(int)TEXT_KEY.JOB_NAME];	//ジョブ名
		m_InspectionLabels.name.text= m_TextDict[(int)TEXT_KEY.INSPECTION];	//査定

		m_MoneyLabels.name.text	= m_TextDict[(int)TEXT_KEY.MONEY];			//所持金
		m_DPLabels.name.text		= m_TextDict[(int)TEXT_KEY.DP];			//DP

		m_CloseLabel.text			= m_TextDict[(int)TEXT_KEY.CLOSE];			//戻るボタン

		m_IntroduceNameLabel.text= m_TextDict[(int)TEXT_KEY.INTRODUCE];      //自己紹介Label
		m_PleaseTapMsgLabel.text = m_TextDict[(int)TEXT_KEY.PLAESE_INPUT_MSG];      //ぜひタップメッセージ

		//プロフィールのIDと入会日は固定のタグを持たないので、上記方法では対応できません。こちらで対応です。
		m_IDLabels.name.text				= StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_ID);				//ID
		m_CreatedDateLabels.name.text		= StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_CREATED_DATE);	//作成年月日
		m_HomeLabels.name.text		= StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_HOME);			//ホーム

		m_LeagueResultButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_LEAGUE_RESULT_BUTTON_LABEL);
	}

	//コルーチンの中でコルーチン(SetLabel)をまわす処理
	private IEnumerator Start()
	{
		// SetLabel runs as its own coroutine, and yield break ends Start at once. Start does not
		// wait for the network requests.
		SetText();
		StartCoroutine (SetLabel ()); //プロフィールに入力された値を更新するためのコルーチン
		yield break;
	}

	// 自己紹介入力文以外のdbに入っている情報を引き出すための処理(SetLabelPacketに依存する処理はここに入れる)
	private IEnumerator SetLabel()
	{

		string inJobFullName	= "";	//ジョブ名情報
		int m_DpValue 			= 0;	//DP用取得DB値格納変数
		
		//ChrStatResponseに依存する処理
		ChrStatRequestPacket requestpacket = new ChrStatRequestPacket();
		ChrStatResponsePacket resPacket = null;
		// The function resumes only after the response callback has stored the packet. Every value
		// below reads from resPacket.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>( (ChrStatResponsePacket obj) => { resPacket = obj; }, requestpacket );

		inJobFullName = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(resPacket.inJobNo);
			
		//プロフィールウインドウに値を入れる部分
		//自分のキャラ名を取得
		m_NameLabels.input.text			= SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<FieldPlayer>().playerName;
		m_BaseLvLabels.input.text		= resPacket.inBaseLv.ToString();		//BaseLevel値
		//ギルド入ってたら入れたげる
		if(resPacket.inGuildName != string.Empty)
		{
			m_GuildLabels.input.text	= resPacket.inGuildName;				//ギルド
		}else{ 
			m_GuildLabels.input.text	= m_TextDict[(int)TEXT_KEY.NO_GUILD_MSG];//ギルド無し文章が出る
		}

		//ホームフィールド
		FieldElement homeField = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.homeFieldNo);
		// If the home field number has no entry, the home label keeps whatever text it already
		// had.
		if(homeField != null) {
			m_HomeLabels.input.text	= homeField.field_jname;										//ホーム
		}
		
		m_JobLabels.input.text			= inJobFullName;												//ジョブ
		// The label shows current and required experience. For example, 120 and 300 give
		// "120/300".
		m_BaseEXPLabels.input.text		= resPacket.inNowExp + "/" + resPacket.inNeedExp;				//BaseEXP値
		m_IDLabels.input.text			= string.Format(StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_INDIVIDUAL_NO), m_MyPlayerNo );//個別No

		m_InspectionLabels.input.text	= CommonUtil.GetTextOfMoneyAmount(resPacket.Inspection,false);	//査定
		m_MoneyLabels.input.text		= string.Format(StringTable.GetStringTable(StringTable.TableData.MONEY_NUMBER),resPacket.inHaveMoney);	//所持金

		//DP値を取得
		m_DpValue = 0;
		// The maximum DP comes from the first value of the constant entry. If the entry is missing
		// or the value does not parse, the maximum shows as 0. The label's format then takes the
		// current adventure points and this maximum.
		ConstElement dpMax = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_MAX);
		if(dpMax != null)
		{
			int.TryParse(dpMax.value[0], out m_DpValue);
		}
		m_DPLabels.input.text			= string.Format(StringTable.GetStringTable(StringTable.TableData.PROFILE_WINDOW_DP_VALUE),resPacket.inAdventurePoint, m_DpValue );//DP

		//自己紹介の入力欄の部分を取得後、文字列処置を行い、LabelのTextにいれる。
		yield return CommonApi.GetCharacterProfileStart( (GetCharacterProfileRespons.CharacterProfileInfo profile) => {
			// A stored introduction is cleaned of invalid characters and NG words before it is
			// shown, and the tap prompt is hidden. An empty one shows the prompt.
			if(profile.message != string.Empty) 
			{
				m_IntroductionInput.text	= CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(profile.message));
				m_TapMessage.SetActive(false);
			}else {
				m_TapMessage.SetActive(true);
			}
			//日付形式にした後、文字列に変換
			m_CreatedDateLabels.input.text = CommonUtilBase.UnixTimeStampToDateTime(profile.create_date).ToString("yyyy年MM月dd日");//作成年月日
		}, m_MyPlayerNo);

		// This runs only after both requests have returned. Until then m_MyPlayerName holds its
		// default value.
		m_MyPlayerName					= m_NameLabels.input.text;//退会処理で使う。
	}

	// 子オブジェクトがクリックされた時
	public override void OnChildClick(GameObject component)
	{
		string buttonName = component.name;
		if(buttonName == null) { return; }

		// Buttons are matched by GameObject name, so renaming one of these objects in the scene
		// stops it from working here.
		switch(buttonName)
		{
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		case "InputLabel":
			CommonUtilBase.SetActiveRecursively(m_TapMessage, false);
			break;
		case "LeagueResultButton":
			// The whole window is turned off recursively while the league window is open. The
			// callback turns it back on, which also turns the tap prompt back on, so the prompt is
			// hidden again if the introduction label has text.
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			LeagueResultWindow.Create(() => {
				CommonUtilBase.SetActiveRecursively(gameObject, true);
				if(!string.IsNullOrEmpty(m_IntroductionLabelCom.text))
				{
					m_TapMessage.SetActive(false);
				}
			}, m_MyPlayerNo, m_MyPlayerName);
			break;
		case "CloseButton":
			// The close button and the back key both save before the window closes.
			StartCoroutine (SaveProfile ());
			break;
		case "NameChangeHistoryButton":
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			NameChangeHistory.StartTask(() => {
				CommonUtilBase.SetActiveRecursively(gameObject, true);
				if(!string.IsNullOrEmpty(m_IntroductionLabelCom.text))
				{
					m_TapMessage.SetActive(false);
				}
			}, m_MyPlayerNo);
			break;
		}
	}

	// ヘルプフォームの表示
	private void OnClickHelpBook()
	{
		if(helpBookElement == null) { return; }

		// The window is hidden while the help opens, and the callback shows it again whatever
		// result it receives.
		gameObject.SetActive(false);

		HelpContentExec.Create(
		// Ok ボタンが押された時
		(bool res) => {
			gameObject.SetActive(true);
		},
		helpBookElement);
	}

	/// <summary>
	/// 戻るボタン押した時に実行.
	/// </summary>
	public override void OnBackKey() {
		StartCoroutine (SaveProfile ());
	}

	// プロフィールをサーバーに保存する
	private IEnumerator SaveProfile()
	{
		//戻る、ボタンにコライダーあったらはずして、べつ処理でコライダーを解除しておく
		m_CloseButton.GetComponent<BoxCollider>().enabled = false;
		// Turning off both colliders stops further taps on close or on the input from starting the
		// save again while it runs.
		m_InputLabel.GetComponent<BoxCollider>().enabled = false;
		//コネクトダイアログ表示
		CommonUtilBase.CreateConnectDialog();

		// The save result is ignored. The window closes after the request finishes, whether or not
		// the save succeeded.
		yield return CommonApi.SetCharacterProfileStart( (ServerApiResult obj) => { }, m_IntroductionLabelCom.text );

		//コネクトダイアログ削除
		CommonUtilBase.DeleteConnectDialog();

		// Destroy takes effect at the end of the frame, so the next line still runs.
		Destroy(gameObject);
		
		UIManager.MainUIVisible = true;
	}

	//保存イベント(自己紹介で値が入力されたときに呼ばれる)
	private void OnSubmit()
	{
		string outtext 	= m_IntroductionInput.text;		//戻り値文格納
		
		//不正な文字禁止処理
		outtext = CommonUtilBase.ReplaceInvalidChars(outtext);
		// The emptiness check comes after invalid-character removal and before NG-word
		// replacement. So input made only of invalid characters brings the tap prompt back.
		if(string.IsNullOrEmpty(outtext))
		{
			m_TapMessage.SetActive (true);
		}
		//ＮＧワード禁止処理もかけます。
		outtext = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(outtext);
		
		// The cleaned text is written back, so the field shows what will be saved.
		m_IntroductionInput.text = outtext;
	}
}
