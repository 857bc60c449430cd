/*
 * Shows a guild's name, master, rank, member count and inspection total, lets the user edit
 * recruitment settings, and sends a request that starts or ends recruitment. Create instantiates
 * the prefab and stores the result callback, and Awake sets the 1–999999 range for the inspection
 * inputs. Start seeds the level range and policy pull-down, then runs DisplayUpdate, which fetches
 * guild info, the master's profile and recruit data in turn. OnChildSubmit keeps the minimum and
 * maximum inspection values in order. The Enter button runs RecruitEnter, which takes its branch
 * from the recruitState loaded by DisplayUpdate.
 */
#pragma warning disable 0108

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// ギルド募集設定画面
/// </summary>
public class GuildAsyncRecruitExec : UiPanelControl
{

	/// <summary>
	/// 募集情報
	/// </summary>
	public struct RecruitData
	{
		/// <summary>現在募集中か</summary>
		public bool isRecruit;
		/// <summary>募集人数</summary>
		public byte amount;
		/// <summary>最低レベル</summary>
		public short minLv;
		/// <summary>最高レベル</summary>
		public short maxLv;
		/// <summary>コメント</summary>
		public string message;
		/// <summary>加入基準</summary>
		public int policy;
		/// <summary>必要書記</summary>
		public int minInspection;
		/// <summary>
		/// Upper bound of the required inspection range, paired with minInspection; DisplayUpdate
		/// copies both into the input-field values.
		/// </summary>
		public int maxInspection;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RecruitData(
				bool _isRecruit,
				byte _amount,
				short _minLv,
				short _maxLv,
				string _message,
				int _policy,
				int _minInspection,
				int _maxInspection)
		{
			// Each argument is stored as given, with no range or null checks.
			isRecruit = _isRecruit;
			amount = _amount;
			minLv = _minLv;
			maxLv = _maxLv;
			message = _message;
			policy = _policy;
			minInspection = _minInspection;
			maxInspection = _maxInspection;
		}
	}

	#region SerializeField

	[SerializeField]
	private UILabel GuildNameLabel;             // ギルド名UIラベル
    [SerializeField]
	private UILabel GuildMasterLabel;        // ギルドマスターUIラベル
    [SerializeField]
	private UILabel GuildRankLabel;      // ギルドランクUIラベル
    [SerializeField]
	private UILabel MemberNumLabel;     // ギルドメンバー数UIラベル
    [SerializeField]
	private UILabel GuildInspectionLabel;       // ギルド書記数UIラベル
    [SerializeField]
	private PullDownListButton m_GuildPolicyPullDownListButton;        // プルダウンリストボタン
    [SerializeField]
	private UIButton m_GuildPolicyPullDownListStartButton;    // スタートボタン
    /// <summary>
    /// Comment input; its name is matched in OnChildSubmit, and its text is filtered again when
    /// recruitment starts.
    /// </summary>
    [SerializeField]
	private InputCheck messageInput;
    /// <summary>
    /// Only this object's name is compared in OnClickTask to route a click to RecruitEnter.
    /// </summary>
    [SerializeField]
	private GameObject EnterButton;             // 入力ボタン
    [SerializeField]
	private InputCheck minInspectionInput;            // ギルド書記数入力エリア
    [SerializeField]
	private InputCheck maxInspectionInput;           // ギルド書記数入力エリア
	#endregion

	//入力された情報
	private short minLv = 0;            // 最低レベル
	private short maxLv = 0;            // 最高レベル
	/// <summary>
	/// Set from server data in DisplayUpdate; the end-recruitment branch sends this stored value,
	/// not the current input text.
	/// </summary>
	private string message = null;      // コメント
	private bool recruitState = false;  // 募集中か
	/// <summary>
	/// Nullable: it is set by a pull-down selection or by loaded recruit data, and it is passed to
	/// the recruit request unchanged.
	/// </summary>
	private int? policy = null;          // 加入基準

	// 表示用
	private int memberNum = 0;         // ギルドメンバー数
	/// <summary>
	/// Set by Create and called with Back or Close just before the panel is destroyed; it is called
	/// without a null check.
	/// </summary>
	private Action<GuildManager.Result> result = null;
	/// <summary>必要書記</summary>
	private int minInspection;
	/// <summary>
	/// Upper clamp bound for both inspection inputs; Awake sets it to 999999.
	/// </summary>
	private int maxInspection;
	/// <summary>必要書記(入力欄)</summary>
	private int minInspectionValue = 0;
	private int maxInspectionValue = 0;

	#region SerializeField
	
	[SerializeField]
	private UILabel RecruitGuildMasterLabel;       // ギルドマスター名
    [SerializeField]
	private UILabel RecruitGuildRankLabel;         // ギルドランク
    [SerializeField]
	private UILabel RecruitMemberNumLabel;         // ギルドメンバー数
    [SerializeField]
	private UILabel RecruitGuildInspectionLabel;   // ギルド書記長
    [SerializeField]
	private UILabel RecruitPolicyLabel;            // 加入基準
    [SerializeField]
	private UILabel RecruitCommentLabel;           // コメント
    [SerializeField]
	private UILabel RecruitInspectionLabel;        // 必要書記
    [SerializeField]
	private UILabel EnterButtonLabel;              // 入力ボタン
	[SerializeField]
	private UILabel CloseButtonLabel;              // 閉じるボタン

	#endregion

	#region フォーカス
	private UIFocusableComponent m_FocusCom = null;
	#endregion

	#region プロパティ
	
	/// <summary>
	/// Starts at 10 but is replaced in DisplayUpdate by GuildManager.DefaultMemberMax plus any
	/// skill effect.
	/// </summary>
	private int MemberMaxCount = 10;

	#endregion

	/// <summary>
	/// オブジェクト登録
	/// </summary>
	/// <returns>生成した画面</returns>
	/// <param name="res">終了時のコールバック</param>
	public static GuildAsyncRecruitExec Create(Action<GuildManager.Result> res)
	{
		// Awake runs while the prefab is created, before result is assigned below, so only Start
		// and later code can rely on the callback.
		var pf = CommonApiBase.CreateUi (
			"prefabs/Ui/Guild", "GuildAsyncRecruitExec"
		);
		var com = pf.GetComponent<GuildAsyncRecruitExec>();
		com.result = res;
		return com;
	}

	protected override void Awake()
	{
		// Each inspection input gets a UiComponentControl that points back at this panel;
		// OnChildSubmit then tells them apart by object name.
		base.Awake();
		// 必要書記(下限)
		this.minInspectionInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// 必要書記(上限)
		this.maxInspectionInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// These bounds go to CommonUtilBase.StringToInt for both inspection inputs.
		this.minInspection = 1;
		this.maxInspection = 999999;							// 書記長上限
		SetTexts();
	}

	/// <summary>
	/// テキストのテーブル適用
	/// </summary>
	private void SetTexts()
	{
		// 「戻る」ボタンの文言
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_883);
		this.RecruitGuildMasterLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_913);
		this.RecruitGuildRankLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_914);
		this.RecruitMemberNumLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_916);
		this.RecruitGuildInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_917);
		this.RecruitInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_ASIGN_886);
		this.RecruitPolicyLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_911);
		this.RecruitCommentLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_ASIGN_887);
		this.EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_ASIGN_888);
        this.messageInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_908);
	}

	/// <summary>
	/// 開始処理。最初の１回だけ呼ばれる。
	/// </summary>
	private IEnumerator Start()
	{
		// 入力欄の初期化
		// 最低レベル
		this.minLv = 1;
		// 最高レベル
		this.maxLv = (short)ReincarnationUtilBase.GetMaxLevelFromReinCountMax();

		//プルダウンリスト初期化
		var PolicyNameList = new List<string>(GuildUtil.GetGuildPolicyList());
		// The callback turns the selected label back into an index with GetGuildPolicyIndex, so
		// list order and index lookup must agree.
		this.m_GuildPolicyPullDownListButton.Init(PolicyNameList, (string selLabelText)=>{
			this.policy = GuildUtil.GetGuildPolicyIndex(selLabelText);
		});

		// 表示を更新する
		yield return this.DisplayUpdate();

		// Focus is set only after the data has been loaded and the inputs have been filled.
		this.SetFocus();
	}

	/// <summary>
	/// 表示を更新する。
	/// </summary>
	IEnumerator DisplayUpdate()
	{
		// Filled inside the GetGuildInfoStart callback; the lines after that yield read it.
		GuildInfo guildInfo = default (GuildInfo);

		// The connect dialog stays up through all three server calls and is removed at the end of
		// this method.
		CommonUtilBase.CreateConnectDialog();

		// ギルド情報取得
		yield return CommonApi.GetGuildInfoStart (
			(GuildInfo info, GuildMemberInfo[] member) => 
			{
				guildInfo = info;
				this.memberNum = member.Length;
				// メンバー上限拡張スキル
				var s = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(2, (byte)info.extend_member_lv);
				this.MemberMaxCount = GuildManager.DefaultMemberMax;
				if (s != null)
				{
					this.MemberMaxCount += s.effect_value;
				}
			},
			0, true, false, true
		);

		this.GuildNameLabel.text = guildInfo.name;

		// The master's name is requested only for an enabled guild.
		if (guildInfo.enable == true)
		{
			// ギルドマスター情報取得
            yield return CommonApi.GetCharacterProfileStart(
                (GetCharacterProfileRespons.CharacterProfileInfo prof) =>
                {
                    this.GuildMasterLabel.text = prof.character_name;
                },
                guildInfo.leader_no
            );
		}
		else
		{
			// For a disabled guild the name is replaced and shown on the name label, and the
			// master label is cleared.
			guildInfo.name = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_912);
			this.GuildNameLabel.text = guildInfo.name;
			this.GuildMasterLabel.text = string.Empty;
		}

		this.GuildRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_GUILD_915), guildInfo.lv.ToString());
		// Shows the count against the cap through the DISPLAY_SLASH format, for example 7 and 15.
		this.MemberNumLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DISPLAY_SLASH), this.memberNum, this.MemberMaxCount);

		// ギルド募集情報取得
		yield return CommonApi.GetGuildRecruitStart (
			(RecruitData in_recruitData) =>
			{
				this.recruitState = in_recruitData.isRecruit;
				
				// Invalid characters are replaced and newlines are kept, so the stored text can go
				// back into the input.
				this.message = CommonUtilBase.ReplaceInvalidChars_ExcNewLine(in_recruitData.message);
				this.policy = in_recruitData.policy;
				this.minInspectionValue = in_recruitData.minInspection;
				this.maxInspectionValue = in_recruitData.maxInspection;
			});

		this.GuildInspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(guildInfo.guild_inspection, false);
		this.messageInput.defaultText = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_918);

		// An unset policy shows the first list entry, and the index must lie inside the policy
		// list.
		this.m_GuildPolicyPullDownListButton.SelectBar(GuildUtil.GetGuildPolicyList()[this.policy ?? 0]);
		this.messageInput.text = (this.message);
			
        // A loaded minimum of 0 or less is shown as minInspection (1); the maximum is shown as
        // loaded.
        if (this.minInspectionValue <= 0)
        {
            minInspectionValue = minInspection;
        }
		this.minInspectionInput.text = (this.minInspectionValue.ToString());
		this.maxInspectionInput.text = (this.maxInspectionValue.ToString());

		// 募集中は入力不可
		if (this.recruitState == true)
		{
			// While recruiting, the pull-down, comment and inspection inputs are locked and the
			// button text changes, so Enter can only end recruitment.
			this.m_GuildPolicyPullDownListStartButton.gameObject.GetComponent<Collider>().enabled = false;
			this.messageInput.enabled = false;
			this.EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_ASIGN_890);
			this.minInspectionInput.GetComponent<Collider>().enabled = false;
			this.maxInspectionInput.GetComponent<Collider>().enabled = false;
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// 募集の開始・終了処理。
	/// </summary>
	public IEnumerator RecruitEnter()
	{
		string messageRule = string.Empty;
		string messageValue = string.Empty;

		// recruitState comes from the last DisplayUpdate and picks between start and end.
		if (this.recruitState == false)
		{
			// 募集開始
			if (this.memberNum >= this.MemberMaxCount)
			{
				// メンバーが上限に達している
				messageRule = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_898);
				messageValue = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_900);

				CommonUtilBase.SetActiveRecursively(this.gameObject, false);
				OkWindowExec.Create((bool res) => {
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					StartCoroutine(DisplayUpdate());
				}, messageRule, messageValue);
				yield break;
			}

			ServerApiResult s_result = ServerApiResult.GAMEAPIRESULT_FAIL;
			// Uses the input text with wrapping breaks removed and words filtered, not the value
			// stored by OnChildSubmit.
			message = GetAdjustedMessageText(this.messageInput);

			CommonUtilBase.CreateConnectDialog();
			// The open-slot count is cap minus members, cast to byte. For example, 15 − 7 sends 8,
			// and the check above keeps it above zero.
			yield return CommonApi.SetGuildRecruitStart (
				(ServerApiResult obj) => {
					s_result = obj;
				},(byte)(this.MemberMaxCount - memberNum), minLv, maxLv, message, this.policy, this.minInspectionValue, this.maxInspectionValue);
			CommonUtilBase.DeleteConnectDialog();

			if(s_result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				messageRule = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_895);
				messageValue = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_896) + "\n" + StringTable.GetStringTable(StringTable.TableData.ST_GUILD_897);
			}
			else
			{
				messageRule = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_898);
				messageValue = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_899);
			}
		}
		else
		{
			// 募集終了
			ServerApiResult s_result = ServerApiResult.GAMEAPIRESULT_FAIL;

			CommonUtilBase.CreateConnectDialog();
			// Ending recruitment sends an amount of 0 with the stored settings.
			yield return CommonApi.SetGuildRecruitStart (
				(ServerApiResult obj) => {
					s_result = obj;
				},0, minLv, maxLv, message, this.policy, this.minInspectionValue, this.maxInspectionValue);
			CommonUtilBase.DeleteConnectDialog();

			if(s_result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				messageRule = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_891);
				messageValue = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_892);
			}
			else
			{
				messageRule = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_893);
				messageValue = StringTable.GetStringTable(StringTable.TableData.ST_GUILD_894);
			}
		}

		// Both branches end here, whether the request succeeded or failed. The panel is hidden,
		// and closing the OK window reports Close and destroys the panel.
		CommonUtilBase.SetActiveRecursively(this.gameObject, false);
		OkWindowExec.Create((bool res) => {
			this.result(GuildManager.Result.Close);
			DestroyImmediate(this.gameObject);
		}, messageRule, messageValue);
	}

	/// <summary>
	/// 調整されたメッセージテキストを取得する。
	/// </summary>
	/// <param name="messageInputCheck">メッセージ入力チェック</param>
	/// <returns>調整されたメッセージテキスト</returns>
	private string GetAdjustedMessageText(InputCheck messageInputCheck)
	{
		// 入力されていない場合には空文字
		if (string.IsNullOrEmpty(messageInputCheck.text))
			return string.Empty;

		// 表示されているテキスト
		StringBuilder messageStringBuilder = new StringBuilder(messageInputCheck.label.processedText);
		// processedText is the label's displayed text, which can hold line breaks added by
		// wrapping that the typed text lacks.
		var messageLength = messageStringBuilder.Length;

		// -------------------------------------------------
		// 無効コードを有効コードに変換した入力テキスト
		StringBuilder inputStringBuilder = new StringBuilder(CommonUtilBase.ReplaceInvalidChars_ExcNewLine(messageInputCheck.text));
		var inputLength = inputStringBuilder.Length;

		// -------------------------------------------------
		// 入力テキストにない改行を取り除く
		var index = 0;
		// Walks both texts in step up to the shorter length. Where the display has '\n' and the
		// input does not, the break is removed and the same index is checked again. For example,
		// displayed "abc\ndef" against input "abcdef" gives "abcdef".
		while (index < messageLength && index < inputLength)
		{
			if (messageStringBuilder[index] == '\n' && inputStringBuilder[index] != '\n')
			{
				messageStringBuilder = messageStringBuilder.Remove(index, 1);
				if (inputStringBuilder[index].ToString() != "\n")
				{
					messageLength--;
					continue;
				}
				messageStringBuilder = messageStringBuilder.Insert(index, "\n");
			}
			index++;
		}

		// After the breaks are reconciled, NG words are replaced and invalid characters are
		// cleaned, keeping newlines.
		var strMessage = messageStringBuilder.ToString();
		return CommonUtilBase.ReplaceInvalidChars_ExcNewLine(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(strMessage));
	}

	/// <summary>
	/// ボタンイベント処理
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// Runs as a coroutine so that RecruitEnter can wait on server calls.
		this.StartCoroutine (this.OnClickTask(component));
	}

	/// <summary>
	/// ボタンイベント処理
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		// The close button is matched by its literal object name.
		if (name == "CloseButton")				// 閉じる
		{
			this.result(GuildManager.Result.Back);
			DestroyImmediate(this.gameObject);
		}
		else if (name == this.EnterButton.name)	// 募集の開始・終了
		{
			yield return this.RecruitEnter();
		}
		yield break;
	}

	/// <summary>
	/// 入力検査
	/// </summary>
	public override void OnChildSubmit(GameObject component)
	{
		string text = component.name;

		// The comment is NG-filtered on submit and written back so the field shows the filtered
		// text.
		if(text == this.messageInput.name)
		{
			this.message = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(this.messageInput.text);
			this.messageInput.text = this.message;
		}
		
		// Matched by literal object name. The typed value is clamped to 1..999999, and if it
		// passes the maximum, the maximum is raised to match. For example, max 50 and a typed 80
		// gives 80/80.
		if(text == "GuildMinInspectionInput")
		{
			this.minInspectionValue = CommonUtilBase.StringToInt(this.minInspection, this.maxInspection, this.minInspectionInput.text);
			if(this.minInspectionValue > this.maxInspectionValue)
			{
				this.maxInspectionValue = minInspectionValue;
			}
			
			this.minInspectionInput.text = (this.minInspectionValue.ToString());
			this.maxInspectionInput.text = (this.maxInspectionValue.ToString());
		}
		
		// Mirror of the minimum case: if the maximum drops below the minimum, the minimum is
		// lowered. For example, min 100 and a typed 30 gives 30/30.
		if(text == "GuildMaxInspectionInput")
		{
			this.maxInspectionValue = CommonUtilBase.StringToInt(this.minInspection, this.maxInspection, this.maxInspectionInput.text);
			if(this.maxInspectionValue < this.minInspectionValue)
			{
				this.minInspectionValue = this.maxInspectionValue;
			}
			
			this.minInspectionInput.text = (this.minInspectionValue.ToString());
			this.maxInspectionInput.text = (this.maxInspectionValue.ToString());
		}
	}

	/// <summary>
	/// 戻るキー処理
	/// </summary>
	public override void OnBackKey()
	{
		// Same result as the close button: report Back and destroy the panel.
		this.result(GuildManager.Result.Back);
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		// Builds the focus controller from the list below in NORMAL mode, scoped to this panel.
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	/// <summary>
	/// フォーカスするオブジェクトのリストを取得
	/// </summary>
	/// <returns>フォーカスするオブジェクトのリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		// Collects the pull-down's focus items, both inspection inputs, the comment box, the
		// message input and the Enter button.
		List<GameObject> removeSelObjList = new List<GameObject>();
		removeSelObjList.AddRange(this.m_GuildPolicyPullDownListButton.GetFocusObjList());
		removeSelObjList.Add(this.minInspectionInput.gameObject);
		removeSelObjList.Add(this.maxInspectionInput.gameObject);
		// Looked up by hierarchy path, so the prefab must contain this child.
		removeSelObjList.Add(this.transform.Find ("BG/CommentInputbox/CommentInputManyLine").gameObject);
		removeSelObjList.Add(this.messageInput.gameObject);
		removeSelObjList.Add(this.EnterButton);
		return removeSelObjList;
	}

}
