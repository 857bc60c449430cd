/*
 * Shows a guild status panel with the guild level, up to three active skills and three style
 * slots. InitInfo runs three server calls in order: guild info, learned skills, then the style
 * list. Their callbacks fill the fields that the rest of the method reads to fill the icons. Child
 * clicks go through OnChildClick to a coroutine that opens the level-up panel, opens the style
 * list detail panel or closes back to the guild info screen. m_eventSkip blocks clicks and the
 * back key once the detail panel is open, and InitInfo clears it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 *@file     GuildStatusExec.cs
 *@brief    ギルドステータス
 */


public class GuildStatusExec : UiPanelControl
{
	[SerializeField]
	[Header("タイトルメッセージ")]
	UILabel m_TitleLabel;

	[SerializeField]
	[Header("アクティブスキルメッセージ")]
	UILabel m_ActiveSkillLabel;

	[SerializeField]
	[Header("閉じるボタン")]
	UILabel m_CloseBtnLabel;

	[SerializeField]
	[Header("レベルアップボタン")]
	UILabel m_LevelUpBtnLabel;

	[SerializeField]
    [Header("ギルドレベル")]
    UILabel m_GuildLvLabel;

	[SerializeField]
	[Header("行動エネルギー配信")]
	UILabel m_GuildStyleLabel;

	[SerializeField]
	[Header("詳細ボタン")]
	UILabel m_GuildStyleListBtnLabel;

	[SerializeField]
	[Header("アクティブスキル表示1")]
	GuildStatusActiveSkillIcon m_ActiveSkillIcon1;

	[SerializeField]
	[Header("アクティブスキル表示2")]
	GuildStatusActiveSkillIcon m_ActiveSkillIcon2;

	[SerializeField]
	[Header("アクティブスキル表示3")]
	GuildStatusActiveSkillIcon m_ActiveSkillIcon3;

	[SerializeField]
	[Header("アクティブボタン表示1")]
	GuildStatusActiveStyleIcon m_ActiveStyleIcon1;

	[SerializeField]
	[Header("アクティブボタン表示2")]
	GuildStatusActiveStyleIcon m_ActiveStyleIcon2;

	[SerializeField]
	[Header("アクティブボタン表示3")]
	GuildStatusActiveStyleIcon m_ActiveStyleIcon3;

	[SerializeField]
	[Header("ボタンの枠")]
	GameObject m_LvUpButtonObj;


	GuildInfo m_guildInfo;

	/// <summary>
	/// Cleared at the start of InitInfo, so the skill icon block is skipped if the skill list
	/// callback does not run; the two style arrays below are not cleared there.
	/// </summary>
	GuildSkillInfo[] m_LearnSkill = null;

	GuildStyleEnableInfo[] m_styleEnableInfo = null;

	GuildStyleStatusInfo[] m_styleStatusInfo = null;

	readonly string ACTIVE_ICON_SELECT_EVENT = "ActiveIconSelect";		//!< アクティブスキルアイコン選択イベント
	readonly string ACTIVE_STYLE_SELECT_EVENT = "ActiveStyleSelect";	//!< アクティブスタイルアイコン選択イベント

	/// <summary>
	/// Set by DispGuildStyleListDetail; while true, OnChildClick and OnBackKey return at once until
	/// the next InitInfo.
	/// </summary>
	bool m_eventSkip = false;

	bool m_isLeader = false;

	bool m_isSubLeader = false;

	int m_memberCnt = 0;

	public GuildInfo GuildInfo
	{
		get { return m_guildInfo; }
	}

	public GuildSkillInfo[] LearnSkill
	{
		get { return m_LearnSkill; }
	}

	public int	GuildLv
	{
		get { return m_guildInfo.lv; }
	}

	public bool isLeader
	{
		// Sub-leaders count as leaders here; InitInfo uses this to decide whether the level-up
		// button frame is shown.
		get { return m_isLeader || m_isSubLeader; }
	}

	public int GuildMemberCnt
	{
		get { return m_memberCnt; }
	}

	public void TestLvUp()
	{
	}

	public void TestLvReset()
	{
	}

	/// <summary>
	/// The whole panel starts hidden, and the fixed labels and focus order are set up once;
	/// InitInfo later shows the panel again.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

        AllWindowOnOff(false);

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CA_919);
		m_ActiveSkillLabel.text = StringTable.GetStringTable(StringTable.TableData.CA_920);
		m_CloseBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.CA_921);
		m_LevelUpBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.CA_922);
		m_GuildStyleLabel.text = StringTable.GetStringTable(StringTable.TableData.CA_924);
		m_GuildStyleListBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.CA_925);

		SetFocus();
	}

	/**
	 * 情報初期化
	 */
	/// <summary>Name of this status panel; the guild info screen's button that opens it carries the same name.</summary>
	public string GetStatusPanelName()
	{
		return gameObject.name;
	}

	public IEnumerator InitInfo()
	{
		CommonUtilBase.SetChildActiveRecursively (this.gameObject, false);
		m_eventSkip = false;
		m_LearnSkill = null;

		//読み込み中表示
		CommonUtilBase.CreateConnectDialog ();

		// Read before the calls so the guild info callback can compare it with the leader number
		// and the member list.
		var player_no = PlayerController.inst.fieldPlayer.playerNo;

		// ギルド情報
		yield return CommonApi.GetGuildInfoStart (
			(_info, _menbers) => {
				m_guildInfo = _info;

				m_isLeader = _info.leader_no == player_no;

				var member_info = System.Array.Find(_menbers, (GuildMemberInfo member) => {
					return player_no == member.charactor_no;
				});
				// Find gives an empty entry when the player is not in the member list, and the
				// sub-leader flag then stays off.
				m_isSubLeader = member_info.sub_leader_flg == 1;
				m_memberCnt = _menbers.Length;
			}, 0, true
		);

		// 習得スキル情報
		yield return CommonApi.GuildSkillListStart (
			(_skill_list) => {
				m_LearnSkill = _skill_list;
			}
		);

		// アクティブスタイル情報
		yield return CommonApi.GuildStyleListStart (
			(_obj) => {
				m_styleEnableInfo = _obj.infoS;
				m_styleStatusInfo = _obj.status_infoS;
			}
		);

		// Clears every slot before filling, so a slot not filled this time shows its reset state;
		// it reads GuildLv, so it must come after the guild info call.
		ResetActiveIcon();

		//ギルドレベル
		m_GuildLvLabel.text = StringTable.GetStringTable(StringTable.TableData.CA_923) + GuildLv;

		//アクティブスキル表示
		if (m_LearnSkill != null)
		{
			var skill_icons = new GuildStatusActiveSkillIcon[] { m_ActiveSkillIcon1, m_ActiveSkillIcon2, m_ActiveSkillIcon3 };
			int icon_count = 0;
			foreach (GuildSkillInfo skill_info in m_LearnSkill)
			{
				// Only skills with skill_type 1 and a set enable_time take a slot. With learned
				// skills [type 0, active A, active B with zero ticks, active C], A goes to slot 1,
				// C to slot 2, and slot 3 keeps its reset state.
				GuildSkillElement element = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(skill_info.skill_no);

				//有効なアクティブスキルのみ表示
				if (element != null && element.skill_type == 1 && skill_info.enable_time.Ticks > 0)
				{
					if (icon_count < skill_icons.Length && skill_icons[icon_count] != null)
					{
						skill_icons[icon_count].InitInfo(this.gameObject, ACTIVE_ICON_SELECT_EVENT, element);
						icon_count++;
					}
				}

				// Stops reading the list once all three skill slots are filled.
				if (icon_count >= skill_icons.Length)
				{
					break;
				}
			}

			// Selects the first slot by default whenever at least one active skill was placed.
			if (icon_count > 0)
			{
				IconSelectExec(m_ActiveSkillIcon1);
			}
		}

		//アクティブスタイル表示
		if (m_styleEnableInfo != null)
		{
			var style_icons = new GuildStatusActiveStyleIcon[] { m_ActiveStyleIcon1, m_ActiveStyleIcon2, m_ActiveStyleIcon3 };
			int style_count = 0;
			foreach (GuildStyleEnableInfo enable_info in m_styleEnableInfo)
			{
				// Styles are placed in list order without filtering and numbered from 1, which
				// matches the numbers used in ResetActiveIcon; the loop stops after three.
				style_icons[style_count].InitInfo(this.gameObject, ACTIVE_STYLE_SELECT_EVENT, style_count + 1, enable_info, GuildLv);
				style_count++;

				if (style_count >= style_icons.Length)
				{
					break;
				}
			}
		}

		CommonUtilBase.DeleteConnectDialog ();

		//再表示
		AllWindowOnOff(true);
		// Runs after the panel is shown again, because AllWindowOnOff(true) would also activate
		// this frame for non-leaders.
		CommonUtilBase.SetActiveRecursively (m_LvUpButtonObj, isLeader);
	}

	/**
	 * 全ウィンドウ用on/off
	 */
	void AllWindowOnOff(bool _b)
	{
        // Toggles the panel object itself, whereas SetChildActiveRecursively hides only its
        // children and leaves this component active.
        CommonUtilBase.SetActiveRecursively(this.gameObject, _b);
	}

	/**
	 * アクティブスキル表示、スタイル更新
	 */
	void ResetActiveIcon()
	{
		m_ActiveSkillIcon1.ResetInfo();
		m_ActiveSkillIcon2.ResetInfo();
		m_ActiveSkillIcon3.ResetInfo();

		m_ActiveStyleIcon1.ResetInfo(1, GuildLv);
		m_ActiveStyleIcon2.ResetInfo(2, GuildLv);
		m_ActiveStyleIcon3.ResetInfo(3, GuildLv);
	}

	/**
	 * アクティブスキル選択時の処理
	 */
	void IconSelectExec(GuildStatusActiveSkillIcon _icon)
	{
		// Exactly the passed icon is selected and the other two are deselected.
		m_ActiveSkillIcon1.SelectExec(_icon == m_ActiveSkillIcon1);
		m_ActiveSkillIcon2.SelectExec(_icon == m_ActiveSkillIcon2);
		m_ActiveSkillIcon3.SelectExec(_icon == m_ActiveSkillIcon3);
	}

	/**
	 * 閉じる
	 */
	IEnumerator WindowClose()
	{
		// Hides only the children, so this object stays active while the coroutine waits for the
		// bulletin board update; it is deactivated only at the end, since deactivating it would
		// stop its own coroutines.
		CommonUtilBase.SetChildActiveRecursively (this.gameObject, false);

		CommonUtilBase.SetActiveRecursively (GuildManager.m_inst.guildMenu.guildInfo.gameObject, true);

		yield return GuildManager.m_inst.guildMenu.guildInfo.BulletinBoardInfoUpdate();

		AllWindowOnOff(false);
	}

	void DispGuildStyleListDetail(int? _style_no)
	{
		CommonUtilBase.SetChildActiveRecursively (this.gameObject, false);
		CommonUtilBase.SetActiveRecursively (GuildManager.m_inst.guildMenu.guildStyleListDetail.gameObject, true);
		// Called with null from the list button, together with the style status info from the last
		// InitInfo.
		GuildManager.m_inst.guildMenu.guildStyleListDetail.InitInfo (_style_no, m_styleStatusInfo);
		m_eventSkip = true;
	}

	public override void OnChildClick(GameObject component)
	{
		if(m_eventSkip)
		{
			return;
		}

		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		// Branches on child object names, so these strings must match the names in the hierarchy
		// exactly.
		if(name == "LeverUpBtn")
		{
			// Hides only this panel's children, so the object stays active while the level-up
			// panel's InitInfo is awaited.
			CommonUtilBase.SetChildActiveRecursively (this.gameObject, false);
			CommonUtilBase.SetActiveRecursively (GuildManager.m_inst.guildMenu.guildLvUpInfo.gameObject, true);
			yield return GuildManager.m_inst.guildMenu.guildLvUpInfo.InitInfo ();
		}
		else if(name == "StyleListBtn")
		{
			DispGuildStyleListDetail (null);
		}
		else if(name == "CloseBtn")
		{
			yield return WindowClose();
			AllWindowOnOff(false);
		}
	}

	public override void OnBackKey()
	{
		if(m_eventSkip)
		{
			return;
		}

		StartCoroutine(WindowClose());
	}

	void SetFocus()
	{

		var operationGOs = new List<GameObject>();

		// The parents of the button labels are the buttons themselves, registered in vertical
		// focus order: level-up, style list, close.
		operationGOs.Add(m_LevelUpBtnLabel.transform.parent.gameObject);
		operationGOs.Add(m_GuildStyleListBtnLabel.transform.parent.gameObject);
		operationGOs.Add(m_CloseBtnLabel.transform.parent.gameObject);

		UIFocusableComponent.CreateAndSetFocus(operationGOs.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}
}
