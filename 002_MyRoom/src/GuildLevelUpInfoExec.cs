/*
 * Drives a guild level-up info panel that asks the server whether the guild can level up and shows
 * either a detail message or a failure dialog. InitInfo shows a connect dialog around the check,
 * then picks a layout from the result and the caller's leader flag. It reads the level and leader
 * flag from the guild status panel. Clicks and the back key either hand control to the level-up
 * panel or return to the status panel through WindowClose, which re-runs the status panel's
 * InitInfo before hiding this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildLevelUpInfoExec : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_InfoLabel;
	[SerializeField] private UILabel m_GuildLvLabel;
	[SerializeField] private UILabel m_LvUpInfoTitleLabel;
	[SerializeField] private UILabel m_CloseBtnLabel;
	[SerializeField] private UILabel m_LevelUpBtnLabel;
	[SerializeField] private UILabel m_lvUpInfoDetailLabel;
	[SerializeField] private GameObject m_lvUpButtonObj;
	[SerializeField] private UISprite m_lvUpButtonSprite;
	[SerializeField] private UILabel m_lvUpButtonLabel;
	[SerializeField] private GameObject m_closeButtonObj;
	[SerializeField] private UIDraggablePanel m_LvUpInfoDetailPanel;
	
	private int m_guildLv = 1;
	private bool m_isLvUp;
	
	/// <summary>
	/// Close button position captured in Awake; layouts that hide the level-up button set only x to
	/// 0, and every other successful layout writes this value back, so a reused panel does not keep
	/// a centred button.
	/// </summary>
	private Vector3 m_defaultPos = Vector3.zero;
	
	/// <summary>
	/// Set when a close starts and cleared only at the end of InitInfo, so the back key cannot
	/// start a second WindowClose while one is still running.
	/// </summary>
	private bool m_eventSkip;
	
	/// <summary>
	/// Passed with FOOTER to GuildUtil.ConvertGuildSkillString as its header and footer strings.
	/// </summary>
	private const string HEADER = "・";
	private const string FOOTER = "\n";
	
	/// <summary>
	/// Equal RGB channels give a grey tint for the disabled level-up button sprite and label.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(0x79, 0x79, 0x79, 0xFF);
	
	protected override void Awake()
	{
		base.Awake();
		
		// Read before any layout moves the button, so this is the position from the prefab.
		m_defaultPos = m_closeButtonObj.transform.localPosition;
		m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)930);
		m_InfoLabel.text = StringTable.GetStringTable((StringTable.TableData)931);
		m_GuildLvLabel.text = StringTable.GetStringTable((StringTable.TableData)932);
		m_LvUpInfoTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)933);
		m_CloseBtnLabel.text = StringTable.GetStringTable((StringTable.TableData)934);
		m_LevelUpBtnLabel.text = StringTable.GetStringTable((StringTable.TableData)935);
		AllWindowOnOff(false);
		SetFocus();
	}
	
	public IEnumerator InitInfo()
	{
		GuildStatusExec guildStatusParent = GuildManager.m_inst.guildMenu.guildStatus;
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		CommonUtilBase.CreateConnectDialog();
		
		// Level comes from the status panel rather than from the server reply.
		m_guildLv = guildStatusParent.GuildLv;
		m_isLvUp = false;
		
		ServerApiResult _result = ServerApiResult.GAMEAPIRESULT_FAIL;
		GuildLevelUpCheckInfo[] _infoS = null;
		yield return CommonApi.GuildLevelUpCheckStart(delegate(ServerApiResult _ret_result, GuildLevelUpCheckInfo[] _ret_infoS)
		{
			_result = _ret_result;
			_infoS = _ret_infoS;
			if (_infoS.Length == 0)
			{
				_result = ServerApiResult.GAMEAPIRESULT_NOT_EXISTS;
			}
			
			// Only a plain success enables the level-up button; GAMEAPIRESULT_NOT_EXISTS and other non-failure
			// results still show the panel with the button off.
			m_isLvUp = _result == ServerApiResult.GAMEAPIRESULT_OK;
		});
		
		m_GuildLvLabel.text = StringTable.GetStringTable((StringTable.TableData)932) + m_guildLv;
		
		CommonUtilBase.DeleteConnectDialog();
		yield return null;
		
		// Only the plain failure code leaves the panel: the OK dialog must be dismissed before
		// WindowClose returns to the status panel.
		if (_result == ServerApiResult.GAMEAPIRESULT_FAIL)
		{
			string title = StringTable.GetStringTable((StringTable.TableData)930);
			string message = StringTable.GetStringTable((StringTable.TableData)953);
			yield return GuildManager.CreateOkWindowTask(title, message);
			yield return WindowClose();
			yield break;
		}
		
		AllWindowOnOff(true);
		m_LvUpInfoDetailPanel.ResetPosition();
		Vector3 pos = m_defaultPos;
		m_lvUpInfoDetailLabel.text = string.Empty;
		
		if (_result == ServerApiResult.GAMEAPIRESULT_NOT_EXISTS)
		{
			m_lvUpInfoDetailLabel.text = StringTable.GetStringTable((StringTable.TableData)936);
			CommonUtilBase.SetActiveRecursively(m_lvUpButtonObj, false);
			pos.x = 0;
			m_closeButtonObj.transform.localPosition = pos;
		}
		else
		{
			// The first entry's wordingTitle selects the message template for the whole array; the
			// array is non-empty here because an empty reply was turned into NOT_EXISTS.
			m_lvUpInfoDetailLabel.text = CreateLevelUpInfoString(_infoS[0].wordingTitle, _infoS);
			
			if (!guildStatusParent.isLeader)
			{
				CommonUtilBase.SetActiveRecursively(m_lvUpButtonObj, false);
				pos.x = 0;
				m_closeButtonObj.transform.localPosition = pos;
			}
			else
			{
				CommonUtilBase.SetActiveRecursively(m_lvUpButtonObj, true);
				if (!m_isLvUp)
				{
					// Disabling the collider blocks clicks; the grey colour only shows the state.
					m_lvUpButtonObj.GetComponent<Collider>().enabled = false;
					m_lvUpButtonSprite.color = OFF_BUTTON_COLOR;
					m_lvUpButtonLabel.color = OFF_BUTTON_COLOR;
				}
				else
				{
					m_lvUpButtonObj.GetComponent<Collider>().enabled = true;
					m_lvUpButtonSprite.color = Color.white;
					m_lvUpButtonLabel.color = Color.white;
				}
				m_closeButtonObj.transform.localPosition = pos;
			}
		}
		
		// Re-enables the back key after a close started from the previous showing.
		m_eventSkip = false;
	}
	
	private void AllWindowOnOff(bool _b)
	{
		CommonUtilBase.SetActiveRecursively(gameObject, _b);
	}
	
	private IEnumerator WindowClose()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildStatus.gameObject, true);
		// This panel is deactivated only after the status panel has finished reloading.
		yield return GuildManager.m_inst.guildMenu.guildStatus.InitInfo();
		AllWindowOnOff(false);
	}
	
	private string CreateLevelUpInfoString(string _table_name, GuildLevelUpCheckInfo[] _infoS)
	{
		string info_txt = string.Empty;
		string tableTxt = StringTable.StringTableGetValue(_table_name);
		
		switch (_table_name)
		{
		// This template is used as is, with no format arguments.
		case "lvup_umaicheck":
			info_txt = tableTxt;
			break;
		
		case "lvup_umaiup":
		case "lvup_umaimax":
		case "lvup_umaimaxup":
			info_txt = string.Format(tableTxt, GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER));
			break;
		
		case "lvup_riscup":
		{
			int lv = 0;
			// The last AchieveCond entry wins and lv stays 0 if none exists: for entries with
			// member_cnt 5 and then 8, both AchieveCond, the message gets 8.
			foreach (GuildLevelUpCheckInfo info in _infoS)
			{
				if (info.condType == GuildLevelUpCondType.AchieveCond)
				{
					lv = info.member_cnt;
				}
			}
			info_txt = string.Format(tableTxt, lv);
			break;
		}
		
		case "lvup_membercount":
		case "lvup_membermax":
		case "lvup_membermaxup":
			info_txt = string.Format(tableTxt, GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER));
			break;
		
		case "lvup_cr":
		case "lvup_hp":
		{
			int lv = 0;
			foreach (GuildLevelUpCheckInfo info in _infoS)
			{
				if (info.condType == GuildLevelUpCondType.AchieveCond)
				{
					lv = info.member_cnt;
				}
			}
			// The skill text fills {0} and the achieve count fills {1}.
			info_txt = string.Format(tableTxt, GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER), lv);
			break;
		}
		
		default:
			info_txt = string.Format(tableTxt, GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER));
			break;
		}
		
		return info_txt;
	}
	
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}
	
	private IEnumerator OnClickTask(GameObject component)
	{
		string strComponentName = component.name;
		// Any clicked child with another name, not only the close button, closes the panel.
		if (strComponentName == "LevelUpButton")
		{
			CommonUtilBase.SetChildActiveRecursively(gameObject, false);
			CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildLvUp.gameObject, true);
			yield return GuildManager.m_inst.guildMenu.guildLvUp.LevelUpStart();
			yield return null;
			// Hidden only after LevelUpStart finishes and one more frame passes. m_eventSkip is
			// not set on this path.
			AllWindowOnOff(false);
		}
		else
		{
			m_eventSkip = true;
			yield return WindowClose();
		}
	}
	
	public override void OnBackKey()
	{
		if (m_eventSkip)
		{
			return;
		}
		
		StartCoroutine(WindowClose());
	}
	

	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		// Requires a child named button_close; without it Find returns null and reading gameObject
		// throws.
		GameObject closeBtn = this.transform.Find("button_close").gameObject;
		list.Add(closeBtn);
		list.Add(m_lvUpButtonObj);
		list.Add(m_closeButtonObj);
		
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		
	}
}
