/*
 * Shows the details of one guild picked from a recruitment list and lets the player either apply
 * to it or cancel an existing application. Create spawns the prefab and starts setInfo, which
 * fetches the guild and its leader's profile from the server, fills the labels and decides what
 * the button does. That decision is stored in applyKind, and ApplyTask reads it when the button is
 * clicked. Each exit path calls the result callback, with Back or Close, and then destroys the
 * panel's game object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildDetailExec : UiPanelControl
{

	#region variable

	// ギルド名
	[SerializeField]
    private UILabel GuildNameLabel;

	// ギルマス表示テキスト
	[SerializeField]
    private UILabel GuildMasterTextLabel;

	// ギルマス表示のラベル
	[SerializeField]
    private UILabel GuildMasterLabel;

	// ランク表示テキスト
	[SerializeField]
    private UILabel GuildRankTextLabel;

	// ランク表示のラベル
	[SerializeField]
    private UILabel GuildRankLabel;

	// 人数表示テキスト
	[SerializeField]
    private UILabel MemberNumTextLabel;

	// 人数表示のラベル
	[SerializeField]
    private UILabel MemberNumLabel;

	// ギルド戦力表示テキスト
	[SerializeField]
    private UILabel GuildInspectionTextLabel;

	// ギルド戦力表示のラベル
	[SerializeField]
    private UILabel GuildInspectionLabel;

	// 方針表示テキスト
	[SerializeField]
    private UILabel GuildPolicyTextLabel;

	// 方針表示のラベル
	[SerializeField]
    private UILabel GuildPolicyLabel;

	// ギルド説表示テキスト
	[SerializeField]
    private UILabel CommentTextLabel;

	// ギルド説表示のラベル
	[SerializeField]
    private UILabel CommentLabel;

	// 申請ラベル
	[SerializeField]
    private UILabel ApplyButtonLabel;

	// 閉じるラベル
	[SerializeField]
    private UILabel CloseButtonLabel;

	// ボタンオブジェクト
	[SerializeField]
	private GameObject ApplyButtonObj;

	/// <summary>
	/// Sprite behind the apply button; setInfo greys it with OFF_BUTTON_COLOR when applying is
	/// blocked.
	/// </summary>
	[SerializeField]
	private UISlicedSprite ApplyButtonBack;

	// 戦力制限表示テキストを表示するラベル
	[SerializeField]
	private UILabel InspectionLabel;

	// 最低戦力表示のラベル
	[SerializeField]
	private UILabel MinInspectionLabel;

	// 最高戦力表示のラベル
	[SerializeField]
	private UILabel MaxInspectionLabel;

	// ギルド検索一覧の情報
	private GuildRecruitListRespons.GuildRecruitInfo recruitInfo;

	// 申請中ギルド情報
	private GuildListExec.ApplyInfo applyInfo;

	// ギルド情報
	private GuildInfo m_guildInfo;

	// 結果を返すためのメソッド
	private Action<GuildManager.Result> result;

	// 申請キャンセルどちらかの判定フラグ
	private Kind applyKind;

	// ギルド方針リスト
	private string[] guildPolicyList;

	// ボタン使用不可能な時のカラー
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(141, 141, 141, 255);
	#endregion
	
	#region setting method

	/// <summary>
	/// ギルド詳細の生成
	/// </summary>
	/// <param name="res"></param>
	/// <param name="info"></param>
	/// <param name="apply"></param>
	/// <returns></returns>
	public static GuildDetailExec Create(Action<GuildManager.Result> res, GuildRecruitListRespons.GuildRecruitInfo info, GuildListExec.ApplyInfo apply)
	{
		// The prefab must carry a GuildDetailExec component, or comp is null and the next call
		// throws.
		GameObject obj = CommonApiBase.CreateUi("CMN_ui004", "Prefabs/UI/CMN_ui004");
		GuildDetailExec comp = obj.GetComponent<GuildDetailExec>();
		
		// SetInfo only starts a coroutine, so the panel is returned before the server replies; its
		// labels are filled later.
		comp.SetInfo(res, info, apply);


		return comp;
	}
	
	#endregion

	#region Unity function

	protected override void Awake()
	{
		base.Awake();
		
		// テキスト設定
		SetTexts();
		
		// setInfo indexes this list with recruitInfo.policy to show the policy text.
		guildPolicyList = GuildUtil.GetGuildPolicyList();
		// Focus order is vertical: the apply button first, then the close button's parent object.
		SetFocus();
	}

	#endregion
	
	#region local function

	/// <summary>
	/// ラベルテキストの表示
	/// </summary>
	void SetTexts()
	{
		GuildMasterTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_GuildMaster);
		GuildRankTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_Rank);
		MemberNumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_MemberNumber);
		GuildInspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_GuildInspection);
		GuildPolicyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_GuildPolicy);
		CommentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_Comment);
		InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_MemberInspectionNotes);
		ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_ApplyButton);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_CloseButton);
	}

	/// <summary>
	/// 必要情報の設定
	/// </summary>
	/// <param name="info"></param>
	/// <returns></returns>
	Coroutine SetInfo(Action<GuildManager.Result> res, GuildRecruitListRespons.GuildRecruitInfo info, GuildListExec.ApplyInfo apply)
	{
		return StartCoroutine(setInfo(res, info, apply));
	}
	
	/// <summary>
	/// The connect dialog opened here covers both server requests and is removed at the end. min
	/// starts at 1 and is replaced by the member count; max starts at DefaultMemberMax and may gain
	/// a skill bonus.
	/// </summary>
	IEnumerator setInfo(Action<GuildManager.Result> res, GuildRecruitListRespons.GuildRecruitInfo info, GuildListExec.ApplyInfo apply)
	{
		CommonUtilBase.CreateConnectDialog();

		int min = 1;
		int max = GuildManager.DefaultMemberMax;
		// 結果メソッドの受け取り
		result = res;
		// ギルド情報の設定
		recruitInfo = info;
		// 申請情報の設定
		applyInfo = apply;

		// ギルド情報取得
		yield return CommonApi.GetGuildInfoStart(new Action<GuildInfo, GuildMemberInfo[]>(
														 (in_info, memberInfo) =>
												   {
													   m_guildInfo = in_info;
													   // min becomes the number of members returned, so the
													   // count label shows current members over the
													   // maximum.
													   min = memberInfo.Length;
												   }), recruitInfo.guild_no, true, false, true);

		// 最大人数の取得
		GuildSkillElement eData = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(2, (byte)m_guildInfo.extend_member_lv);
		// Looks up the guild skill entry with first key 2 at the guild's extend_member_lv. When
		// one exists, its effect_value raises the limit: a default of 20 with an effect_value of 5
		// gives 25.
		if (eData != null) max += eData.effect_value;

		// For a disabled guild the name is replaced by the empty-guild text, the leader label is
		// cleared and no profile request is made.
		if(m_guildInfo.enable == false)
		{
			m_guildInfo.name = StringTable.GetStringTable(StringTable.TableData.Guild_GuildNameEmpty);
			GuildMasterLabel.text = string.Empty;
		}
		else
		{
			// Waits for the leader's profile, looked up by leader_no, and shows the character
			// name.
			yield return CommonApi.GetCharacterProfileStart(new Action<GetCharacterProfileRespons.CharacterProfileInfo>((prof) => { 
				GuildMasterLabel.text = prof.character_name; }), m_guildInfo.leader_no);
		}

		// ギルド検索一覧の値設定
		GuildNameLabel.text               = m_guildInfo.name;
		// Fills the member label with min and max from above.
		MemberNumLabel.text               = String.Format(Module.gxm<string>(2738404795u) /* {0} / {1}人 */, min, max);
		GuildRankLabel.text               = string.Format(StringTable.GetStringTable(StringTable.TableData.Guild_CurrentGuildLevel), m_guildInfo.lv);

		// 参加条件
		MinInspectionLabel.text = recruitInfo.min_fight_power.ToString();
		MaxInspectionLabel.text = recruitInfo.max_fight_power.ToString();

		GuildInspectionLabel.text         = CommonUtil.GetTextOfMoneyAmount(m_guildInfo.guild_inspection, false);
		// recruitInfo.policy is used directly as an array index, so it must lie within
		// guildPolicyList.
		GuildPolicyLabel.text             = guildPolicyList[recruitInfo.policy];

		// ギルド説
		if(recruitInfo.message != null)
		{
			// A null message leaves CommentLabel as it was. Otherwise invalid characters are
			// replaced and newlines are kept.
			CommentLabel.text                 = CommonUtilBase.ReplaceInvalidChars_ExcNewLine(recruitInfo.message);
		}

		// このギルドへ申請済みの場合
		if(applyInfo.enable && m_guildInfo.guild_no == applyInfo.guildNo)
		{
			// "キャンセル"ボタンにする
			ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_CancelApply);
			// The player has already applied to this guild, so the button switches to cancelling
			// the application.
			applyKind             = Kind.Cancel;
		}
		// 他ギルドへ申請済み、またはギルド所属中の場合
		else if(applyInfo.enable || PlayerController.inst.guildName != string.Empty)
		{
			// "申請"ボタンをOFFにする
			ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_ApplyButton);
			// The player has applied elsewhere or already belongs to a guild. The label and back
			// sprite are greyed and the collider is disabled so clicks never reach the button;
			// applyKind stays Apply.
			ApplyButtonLabel.color = OFF_BUTTON_COLOR;
			ApplyButtonBack.color = OFF_BUTTON_COLOR;
			ApplyButtonObj.GetComponent<Collider>().enabled = false;
			applyKind             = Kind.Apply;
		}
		// 新規申請の場合
		else
		{
			// No pending application and no guild, so a normal application is offered.
			ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Guild_ApplyButton);
			applyKind             = Kind.Apply;
		}

		// Runs only after every branch above has set the button, so the dialog hides the screen
		// until setup is complete.
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// 申請処理
	/// </summary>
	IEnumerator ApplyTask()
	{
		// 参加ボタンならメッセージ処理へ
		if(applyKind == Kind.Apply)
		{
			// 戦力が参加条件を満たさない場合
			if(!CheckInspection())
			{
				// The panel is hidden while the error window is open and shown again when it
				// closes; nothing is sent to the server.
				CommonUtilBase.SetActiveRecursively(gameObject, false);
				OkWindowExec.Create(new Action<bool>((res) =>
														 {
															 CommonUtilBase.SetActiveRecursively(gameObject, true);
														 }),
									StringTable.GetStringTable(StringTable.TableData.Guild_InspectionError_Title),
									StringTable.GetStringTable(StringTable.TableData.Guild_InspectionError));
			}
			else
			{
				string confirmTitle = StringTable.GetStringTable(StringTable.TableData.Guild_ApplyCheck);
				// The guild name is taken from GuildNameLabel, so it is the text setInfo
				// displayed.
				string confirmMessage = string.Format(StringTable.GetStringTable(StringTable.TableData.Guild_ApplyCheckName), Module.gxp<string>(1987643127u) + GuildNameLabel.text + Module.gxp<string>(724269957u)) + Module.gxm<string>(2072520009u) + StringTable.GetStringTable(StringTable.TableData.Guild_ApplyCheckName2);
				CommonUtilBase.SetActiveRecursively(gameObject, false);
				// On Yes, the panel object is reactivated but its children stay hidden while
				// ApplyExec runs. On No, the whole panel is simply shown again.
				YesNoExec.Create(new Action<bool>((res) => { if(res){ 
										  CommonUtilBase.SetActiveRecursively(gameObject, true);
										  CommonUtilBase.SetChildActiveRecursively(gameObject, false);
										  StartCoroutine(ApplyExec());
									  }else{ 
										  CommonUtilBase.SetActiveRecursively(gameObject, true);
									  }
								  }), confirmTitle, confirmMessage);
			}
			// The Apply branch ends here; the code below runs only when applyKind is Cancel.
			yield break;
		}

		// 申請キャンセル
		var s_result = ServerApiResult.None;

		CommonUtilBase.CreateConnectDialog();
		// s_result stays None if the callback never fires. Only GAMEAPIRESULT_OK counts as
		// success, so None is reported as a failure.
		yield return CommonApi.CancelGuildApplicationStart(new Action<ServerApiResult>((obj) => s_result = obj));
		CommonUtilBase.DeleteConnectDialog();

		string title = string.Empty;
		string message = string.Empty;
		if(s_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			title = StringTable.GetStringTable(StringTable.TableData.Guild_CancelApplyComplete_Title);
			message = StringTable.GetStringTable(StringTable.TableData.Guild_CancelApplyComplete);
		}
		else
		{
			title = StringTable.GetStringTable(StringTable.TableData.Guild_Error_CancelApply_Title);
			message = StringTable.GetStringTable(StringTable.TableData.Guild_Error_CancelApply);
		}
		// After the player acknowledges the outcome, whether it succeeded or failed, the caller
		// gets Close and the panel is destroyed.
		OkWindowExec.Create(new Action<bool>((res) => { result.Invoke(GuildManager.Result.Close);
								DestroyImmediate(gameObject);
							}), title, message);
	}

	/// <summary>
	/// 申請処理
	/// </summary>
	IEnumerator ApplyExec()
	{
		// Sends the application for m_guildInfo.guild_no. Its success is judged the same way as
		// the cancel request in ApplyTask.
		var s_result = ServerApiResult.None; 

		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.SetGuildApplicationStart(new Action<ServerApiResult>((obj) => s_result = obj), m_guildInfo.guild_no);
		CommonUtilBase.DeleteConnectDialog();

		string title = string.Empty;
		string message = string.Empty;
			
		// 成功時の処理
		if(s_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			title = StringTable.GetStringTable(StringTable.TableData.Guild_ApplyComplete_Title);
			message = StringTable.GetStringTable(StringTable.TableData.Guild_ApplyComplete);
		}
		else
		{
			title = StringTable.GetStringTable(StringTable.TableData.Error_Title);
			message = StringTable.GetStringTable(StringTable.TableData.Guild_Error_Apply) + Module.gxl<string>(636078490u) /* \n */ + StringTable.GetStringTable(StringTable.TableData.Guild_Error_ApplyPlease);
		}

		// The panel is hidden before the result window so only that window can be clicked.
		CommonUtilBase.SetActiveRecursively(gameObject, false);
		// As with cancelling, both success and failure end by reporting Close and destroying the
		// panel.
		OkWindowExec.Create(new Action<bool>((res) => { result.Invoke(GuildManager.Result.Close);
			DestroyImmediate(gameObject);
		}),
		title, message);
	}
	

	/// <summary>
	/// 戦力チェック
	/// </summary>
	/// <returns></returns>
	bool CheckInspection()
	{
		// キャラステータス取得
		int fightPower = PlayerController.inst.playerStatus.Inspection;

		// 参加条件が設定値以上の場合参加可能
		if(recruitInfo.min_fight_power <= fightPower &&
		   fightPower <= recruitInfo.max_fight_power)
		{
			// Both bounds are inclusive. With min 1000 and max 5000, fight powers of 1000 and 5000
			// pass, while 999 and 5001 fail.
			return true;
		}

		return false;
	}

	#endregion

	#region callback

	/// <summary>
	/// Clicks are handled in a coroutine so the apply flow can wait on ApplyTask.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		// The return button reports Back and destroys the panel right away.
		if (name == Module.gxp<string>(1033110575u) /* RETURN_BUTTON_NAME */)
		{
			result(GuildManager.Result.Back);
			DestroyImmediate(gameObject);
		}
		else if (name == Module.gxm<string>(3162795202u) /* APPLY_BUTTON_NAME */)
		{
			// Waits until ApplyTask has either opened its window or finished the cancel request.
			yield return ApplyTask();
		}
	}

	/// <summary>
	/// The back key behaves exactly like the return button.
	/// </summary>
	public override void OnBackKey()
	{
		result(GuildManager.Result.Back);
		DestroyImmediate(gameObject);
	}
	
	/// <summary>
	/// Registers the two buttons for focus-based navigation, rooted at this panel.
	/// </summary>
	void SetFocus()
	{
		var list = new List<GameObject>();
		list.Add(ApplyButtonObj);
		list.Add(CloseButtonLabel.transform.parent.gameObject);
		
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	#endregion
	
	/// <summary>
	/// Chosen in setInfo; it tells ApplyTask whether a click starts an application or cancels the
	/// pending one.
	/// </summary>
	private enum Kind
	{
    	Apply,	// 申請
    	Cancel, // 申請キャンセル
	}
}
