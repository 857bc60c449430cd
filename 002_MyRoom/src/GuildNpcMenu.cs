/*
 * Runs the guild reception menu. Start hides every child and fetches the player's guild (leader
 * number, level, members, name) behind a connect dialog. It then greys out and disables buttons by
 * membership and role, and shows the window again. Each click goes through OnClickTask, which
 * routes by GameObject name and sets m_isProcessing to block re-entry. While a child flow runs
 * (create or dissolve, point collection, guild style, guild room, help book), the menu stays
 * hidden. On success the menu is destroyed; otherwise WindowDisp reactivates the children, clears
 * the processing flag and re-derives the guild style button.
 */
using System; // System.Array.Find
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ギルド受付メニュー
/// </summary>
public class GuildNpcMenu : UiPanelControl
{
	[SerializeField]
	private GameObject CreateButton; //作成ボタン
	[SerializeField]
	private UISlicedSprite CreateBack; //作成ボタン背景
	[SerializeField]
	private UILabel CreateLabel; //作成文字
	[SerializeField]
	private UISlicedSprite PointGetBack; //ギルドポイント回収ボタン背景
	[SerializeField]
	private UILabel PointGetLabel; //ギルドポイント回収文字
	[SerializeField]
	private GameObject m_helpBookButton;	//ヘルプ本ボタン
	[SerializeField]
	private GameObject m_guildStyleButton; // ギルドスタイルボタン
	[SerializeField]
	private UISlicedSprite m_guildStyleBack; //ギルドスタイル背景
	[SerializeField]
	private UILabel m_guildStyleLabel; //ギルドスタイル文字
	[SerializeField]
	private GameObject m_guildRoomButton; //ギルドルームボタン
	[SerializeField]
	private UISlicedSprite m_guildRoomBack;  //ギルドルーム背景
	[SerializeField]
	private UILabel m_guildRoomLabel; //ギルドルーム文字
	[SerializeField]
	private UILabel[] WordingLabels; //文言ラベル

	/// <summary>
	/// Grey is applied to the sprite and label of a disabled button, and opaque white restores
	/// them.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(141,141,141,255);
	private readonly Color32 ON_BUTTON_COLOR = new Color32(255,255,255,255);

	/// <summary>
	/// Stays 0 unless the guild info callback sets it, and GuildBelongCheck treats any value of 0
	/// or below as not belonging to a guild.
	/// </summary>
	private int leaderNo; //リーダーNo
	private int m_guildLv;
	/// <summary>
	/// Set only for guild members; together with m_guildLv these decide in WindowDisp whether the
	/// guild style button is clickable.
	/// </summary>
	private bool m_isLeader;
	private bool m_isSubLeader;
	private string m_guildName;
	public bool m_belongFlag; //所属しているかどうか
	/// <summary>
	/// Cleared while a shop window opened for guild point collection exists, so OnBackKey ignores
	/// the key until that window is gone.
	/// </summary>
	public bool m_enableBack = true;//戻る時の入力制限用

	public GuildPointGetBag guildPointGetBag; //ギルドポイント
	public GuildPointGetDetail guildPointGetDetail; //ギルドポイント詳細
	/// <summary>
	/// Set at the start of OnClickTask and cleared by most branches or by WindowDisp; the point
	/// collection branch leaves it set until WindowDisp runs after the shop window closes.
	/// </summary>
	private bool m_isProcessing = false;// 処理中フラグ

	/// <summary>
	/// ヘルプブックの内容
	/// nullの場合はボタンが非表示になる
	/// </summary>
	private HelpBookElement m_helpBookElement;

	/// <summary>
	/// Awake処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// WordingLabels must hold at least six labels in the inspector, or these assignments
		// throw.
		this.WordingLabels[0].text = StringTable.GetStringTable( StringTable.TableData.GUILD );
		this.WordingLabels[1].text = StringTable.GetStringTable( StringTable.TableData.GUILD_CREATE );
		this.WordingLabels[2].text = StringTable.GetStringTable( StringTable.TableData.GUILD_POINT );
		this.WordingLabels[3].text = StringTable.GetStringTable( StringTable.TableData.GUILD_CREATE_BUTTON );
		this.WordingLabels[4].text = StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_1 );
		this.WordingLabels[5].text = StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_2 );

		// Resolving the help book content here lets both this method and WindowDisp hide the help
		// button when no content is available.
		this.SetHelpBookElement();
		this.SetFocus();
	}

	/// <summary>
	/// ヘルプブック要素のセット
	/// </summary>
	private void SetHelpBookElement()
	{
		// The lookup returns a nullable; when there is no entry for this window, m_helpBookElement
		// stays null and the help button is hidden.
		var maybeContent = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.GuildNpcMenu);
		if (maybeContent.HasValue)
		{
			var content = maybeContent.Value;
			this.m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(content.help_book_id);
			// An entry that exists but is not enabled is treated the same as a missing one.
			if (!content.isEnable)
			{
				this.m_helpBookElement = null;
			}
		}

		if (this.m_helpBookElement == null)
		{
			this.m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// Start処理
	/// </summary>
	/// <returns></returns>
	IEnumerator Start()
	{
		// Children stay hidden until the guild check has set the button states, and WindowDisp
		// turns them back on.
		CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

		yield return this.GuildBelongCheck();

		this.WindowDisp();
	}

	/// <summary>
	/// ギルドスタイルボタン表示
	/// </summary>
	/// <param name="_b">表示フラグ</param>
	private void ChangeGuildStyleButton(bool _b)
	{
		// The collider decides whether the button receives clicks; the colours only show that
		// state.
		if(_b){
			this.m_guildStyleButton.GetComponent<Collider>().enabled = true;
			this.m_guildStyleBack.color = ON_BUTTON_COLOR;
			this.m_guildStyleLabel.color = ON_BUTTON_COLOR;
		}else{
			this.m_guildStyleButton.GetComponent<Collider>().enabled = false;
			this.m_guildStyleBack.color = OFF_BUTTON_COLOR;
			this.m_guildStyleLabel.color = OFF_BUTTON_COLOR;
		}
	}
	/// <summary>
	/// ギルド所属チェック
	/// </summary>
	///<returns></returns>
	private IEnumerator GuildBelongCheck()
	{
		// Stays null unless the info callback supplies members, which is why the sub-leader lookup
		// below is guarded.
		GuildMemberInfo[] members = null;

		CommonUtilBase.CreateConnectDialog();
		// 所属ギルド情報を取得する。
		yield return CommonApi.GetGuildInfoStart( (info, _members)=>
		{
			// The callback stores the guild data in fields that the checks after the yield read.
			this.leaderNo = info.leader_no;
			this.m_guildLv = info.lv;
			members = _members;
			this.m_guildName = info.name;
		}, 0, true );

		// Not in a guild: the button text becomes "create", and the point, room and style buttons
		// are greyed and unclickable.
		if( this.leaderNo <= 0 )
		{
			//ギルド未所属
			CreateLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_CREATE );
			this.m_belongFlag = false;

			// The point and room buttons keep their colliders on the parent of their background
			// sprites.
			PointGetBack.transform.parent.GetComponent<Collider>().enabled = false;
			PointGetBack.color = OFF_BUTTON_COLOR;
			PointGetLabel.color = OFF_BUTTON_COLOR;
			m_guildRoomBack.color = OFF_BUTTON_COLOR;
			m_guildRoomLabel.color = OFF_BUTTON_COLOR;
			m_guildRoomBack.transform.parent.GetComponent<Collider>().enabled = false;

			this.ChangeGuildStyleButton(false);
		}
		else
		{
			this.m_belongFlag = true;
			this.m_isLeader = leaderNo == PlayerController.inst.fieldPlayer.playerNo;

			if( members != null )
			{
				// Finds the local player's own member entry, where sub_leader_flg equal to 1 marks
				// a sub-leader.
				var member_info = Array.Find<GuildMemberInfo>(members, ( info_in) => { return PlayerController.inst.fieldPlayer.playerNo == info_in.charactor_no; });
				this.m_isSubLeader = member_info.sub_leader_flg == 1;
			}

			// Every member sees the dissolve text, but only the leader keeps the button clickable.
			CreateLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_DISSOLUTION ); //解散

			//ギルド長じゃなかったら解散ボタンが押せないように
			if( this.leaderNo != PlayerController.inst.fieldPlayer.playerNo )
			{
				// The style button is also disabled here for non-leaders, but WindowDisp runs
				// right after and re-evaluates it, so a sub-leader in a guild of level 2 or more
				// gets it back.
				CreateBack.color = OFF_BUTTON_COLOR;
				CreateLabel.color = OFF_BUTTON_COLOR;
				CreateButton.GetComponent<Collider>().enabled = false;
				this.ChangeGuildStyleButton(false);
			}
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// ウィンドウ表示更新
	/// </summary>
	public void WindowDisp()
	{
		// Reactivating everything also re-shows the help button, so it is hidden again below when
		// there is no content.
		CommonUtilBase.SetActiveRecursively( this.gameObject, true );
		this.m_isProcessing = false;

		if( this.m_helpBookElement == null )
		{
			this.m_helpBookButton.SetActive(false);
		}

		// For example, a sub-leader in a level 2 guild gets the button enabled, while the leader
		// of a level 1 guild does not; non-members have both flags false, so it is always disabled
		// for them.
		this.ChangeGuildStyleButton( (this.m_isLeader || this.m_isSubLeader) && m_guildLv >= 2 );
	}

	/// <summary>
	/// ギルド作成
	/// </summary>
	public IEnumerator GuildCreateTask()
	{
		bool enable = false;
		bool? last_result = null;

		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetGuildApplicationStart((in_enable, in_no, in_result) =>
		{
			enable = in_enable;
			last_result = in_result;
		});

		// When the application query returned a result, that application is cancelled before
		// continuing, and the cancel result is ignored.
		if (last_result.HasValue)
		{
			CommonApi.CancelGuildApplicationStart((ServerApiResult res) => { });
		}
		CommonUtilBase.DeleteConnectDialog();

		CommonUtilBase.SetActiveRecursively(this.gameObject, false);

		// Three outcomes: a non-member starts guild creation, a member with enable true starts
		// dissolution, and otherwise an OK dialog built from the GUILD_CLEAR strings is shown and
		// closing it restores the menu.
		if( !this.m_belongFlag)
		{
			//ギルド作成
			GuildCreateExec.Create(( GuildManager.Result res ) =>
			{
				switch( res )
				{
				// Close means the flow finished, so the menu is destroyed and the main UI is
				// shown; any other result brings the menu back.
				case GuildManager.Result.Close: //成功
					UIManager.MainUIVisible = true;
					GameObject.DestroyImmediate( this.gameObject );
					break;
				default:
					this.WindowDisp();  //失敗
					break;
				}
			} );
		}
		else if( enable )
		{
			//解散
			GuildBreakupExec.Create(( GuildManager.Result res ) =>
			{
				switch( res )
				{
				case GuildManager.Result.Close: //成功
					UIManager.MainUIVisible = true;
					GameObject.DestroyImmediate( this.gameObject );
					break;
				default:
					this.WindowDisp();  //失敗
					break;
				}
			} );
		}
		else
		{
			OkWindowExec.Create( (res) => { this.WindowDisp(); }, StringTable.GetStringTable( StringTable.TableData.GUILD_CLEAR_TITLE ), StringTable.GetStringTable( StringTable.TableData.GUILD_CLEAR_WARNING ) + "\n\n" + StringTable.GetStringTable( StringTable.TableData.GUILD_CLEAR_WARNING_2 ) );
		}
	}

	/// <summary>
	/// 子要素のクリック
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick( GameObject component )
	{
		// Ignores clicks while an earlier click is still being handled or its child flow is open.
		if(this.m_isProcessing)
		{
			//2重処理防止
			return;
		}

		this.StartCoroutine( this.OnClickTask(component));
	}

	/// <summary>
	/// クリック処理
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	private IEnumerator OnClickTask( GameObject component )
	{
		this.m_isProcessing = true;
		string component_name = component.name;
		// Buttons are recognised by GameObject name, so renaming them in the prefab silently drops
		// their clicks into the final else branch.
		if( component_name == "component_pctger" )
		{
			yield return this.GuildCreateTask();
			this.m_isProcessing = false;
		}
		else if(string.Equals( component_name , "GuildHelpBookBtn" ))
		{
			this.OnClickHelpBook();
			this.m_isProcessing = false;
		}
		else if( component_name == "component_cw" )
		{
			yield return this.GuildRoomExec(); //ギルドルームエクゼキュート
			this.m_isProcessing = false;
		}
		else if(string.Equals( component_name , "component_pcwr" )) // ギルドポイント獲得
		{
			// The menu stays hidden and m_isProcessing stays set; the first callback runs a single
			// collection and the second a bulk one, each started through CommonUtilBase.
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			GuildPointGetSelect.Create(
				(isNoDetailCheck, isCntCheck, isNoUpgradeItemCheck, isNoRareItemCheck) =>
				{
					CommonUtilBase.StartCoroutine(this.PointGetExec(isNoDetailCheck, isCntCheck, isNoUpgradeItemCheck, isNoRareItemCheck));
				},
				(isNoDetailCheck, isCntCheck, isNoUpgradeItemCheck, isNoRareItemCheck) =>
				{
					CommonUtilBase.StartCoroutine(this.PointBulkGetExec(isNoDetailCheck, isCntCheck, isNoUpgradeItemCheck, isNoRareItemCheck));
				});
		}
		else if( string.Equals( component_name, "component_ajinit" ) ) //ギルドスタイル
		{
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			// The style menu and book are created only after the dialog closes, while the
			// processing flag is cleared immediately and the menu stays hidden.
			OkWindowExec.Create( (bool _res) =>
			{
				CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildStyleMenu");
				CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildStyleBook");
			}, StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_TITLE), StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_CONTENT)));
			this.m_isProcessing = false;
		}
		else if( string.Equals( component_name, "BackButton" ) ) //戻る
		{
			UIManager.MainUIVisible = true;
			GameObject.DestroyImmediate(this.gameObject);
		}
		else
		{
			this.m_isProcessing = false;
		}
	}

	/// <summary>
	/// 戻るキー処理
	/// </summary>
	/// <returns></returns>
	public override void OnBackKey()
	{
		// Blocked while a point collection shop window is open.
		if(!this.m_enableBack)return;

		UIManager.MainUIVisible = true;
		GameObject.DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// ヘルプブックボタンをクリック
	/// </summary>
	private void OnClickHelpBook()
	{
		// Guards against a click when no help content was resolved in Awake.
		if(this.m_helpBookElement == null)return;

		// 表示を切る
		this.gameObject.SetActive(false);

		// ヘルプ本の表示
		var exec = HelpContentExec.Create( (bool res) => {
			// Closing the help content shows the menu again.
			this.gameObject.SetActive(true);
		}, this.m_helpBookElement);
	}

	/// <summary>
	/// フォーカスを制限する
	/// </summary>
	private void SetFocus()
	{
		// Buttons that can receive focus; the help button is included even when it has been
		// hidden.
		var obj_list = new List<GameObject>();

		//作成ボタン
		obj_list.Add(this.CreateButton);

		// ギルドスタイル
		obj_list.Add( this.m_guildStyleButton );

		//ポイント獲得ボタン
		obj_list.Add(this.PointGetLabel.transform.parent.gameObject);

		//ギルドルーム
		obj_list.Add( this.m_guildRoomButton );

		// 戻るボタン
		obj_list.Add( this.transform.Find("BackButton").gameObject );

		// ヘルプ本ボタン
		obj_list.Add(this.m_helpBookButton);

		UIFocusableComponent.CreateAndSetFocus(obj_list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	/// <summary>
	/// ギルドポイント獲得実行
	/// </summary>
	/// <param name="IsNoDetailCheck">不要な1アイテムの詳細で確認あり</param>
	/// <param name="IsCntCheck">所持数上限確認</param>
	/// <param name="IsNoUpgradeItemCheck">覚醒結晶しか持ってない場合は確認あり</param>
	/// <param name="IsNoRareItemCheck">限定覚醒結晶しか持ってない場合は確認あり</param>
	/// <returns></returns>
	private IEnumerator PointGetExec(bool IsNoDetailCheck, bool IsCntCheck, bool IsNoUpgradeItemCheck, bool IsNoRareItemCheck)
	{
		// Builds a shop window for single guild point collection and passes it the four
		// confirmation options chosen in the selection dialog.
		var root_object = Resources.Load( GameConstants.UI_ROOT_PATH + "ShopWindowPrefab" );
		var object_instance = Instantiate( root_object) as GameObject;
		object_instance.name = root_object.name;
		ShopWindowManager window = object_instance.GetComponent<ShopWindowManager>();
		window.IsNoDetailCheck = IsNoDetailCheck;
		window.IsCntCheck = IsCntCheck;
		window.IsNoUpgradeItemCheck = IsNoUpgradeItemCheck;
		window.IsNoRareItemCheck = IsNoRareItemCheck;
		window.SetGuildPointGet();
		this.m_enableBack = false;

		// Polls once per frame until the shop window destroys itself; a destroyed Unity object
		// compares equal to null, which ends the loop.
		while( object_instance != null )
		{
			yield return null;
		}

		this.m_enableBack = true;
		// The main UI stays hidden because this menu is shown again.
		UIManager.MainUIVisible = false;
		this.WindowDisp();
	}

	/// <summary>
	/// ギルドポイント一括獲得実行
	/// </summary>
	/// <param name="IsNoDetailCheck">不要な1アイテムの詳細で確認あり</param>
	/// <param name="IsCntCheck">所持数上限確認</param>
	/// <param name="IsNoUpgradeItemCheck">覚醒結晶しか持ってない場合は確認あり</param>
	/// <param name="IsNoRareItemCheck">限定覚醒結晶しか持ってない場合は確認あり</param>
	/// <returns></returns>
	private IEnumerator PointBulkGetExec(bool IsNoDetailCheck, bool IsCntCheck, bool IsNoUpgradeItemCheck, bool IsNoRareItemCheck)
	{
		// Same sequence as PointGetExec, except that the shop is switched to bulk collection.
		var root_object = Resources.Load( GameConstants.UI_ROOT_PATH + "ShopWindowPrefab" );
		var object_instance = Instantiate( root_object) as GameObject;
		object_instance.name = root_object.name;
		ShopWindowManager window = object_instance.GetComponent<ShopWindowManager>();
		window.IsNoDetailCheck = IsNoDetailCheck;
		window.IsCntCheck = IsCntCheck;
		window.IsNoUpgradeItemCheck = IsNoUpgradeItemCheck;
		window.IsNoRareItemCheck = IsNoRareItemCheck;
		window.SetGuildPointBulkGet();
		this.m_enableBack = false;

		while( object_instance != null )
		{
			yield return null;
		}

		this.m_enableBack = true;
		UIManager.MainUIVisible = false;
		this.WindowDisp();
	}

	/// <summary>
	/// ギルドルーム起動
	/// </summary>
	/// <returns></returns>
	private IEnumerator GuildRoomExec()
	{
		CommonUtilBase.SetActiveRecursively(this.gameObject, false);

		// When the guild room is already open, a yes/no dialog with the guild name formatted into
		// its message asks whether to enter; yes destroys the menu and enters the room, and no
		// restores the menu.
		bool opend = NetManager.inst.isGuildRoomOpen;
		if (opend)
		{
			YesNoExec obj = YesNoExec.Create((result) =>
			{
				if (result)
				{
					UIManager.MainUIVisible = true;
					GameObject.DestroyImmediate(this.gameObject);
					CommonApi.GuildRoomEntry();
				}
				else
				{
					this.WindowDisp();
				}
			}, StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_TITLE), String.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_CONTENT), this.m_guildName));
			obj.SetButtonText(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_BUTTON_YES), StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_BUTTON_NO));
			// The single yield returns to OnClickTask on the next frame, which clears
			// m_isProcessing while the dialog is still open and the menu is hidden.
			yield return null;
		}
		else
		{
			// With no open room, the creation flow runs and follows the same Close or restore rule
			// as guild creation.
			GuildRoomCreateExec.Create((GuildManager.Result res)=>
			{
				switch (res)
				{
				case GuildManager.Result.Close: //成功
					UIManager.MainUIVisible = true;
					GameObject.DestroyImmediate(this.gameObject);
					break;
				default:
					this.WindowDisp();  //失敗
					break;
				}
			});
			yield return null;
		}
	}
}
