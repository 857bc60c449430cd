/*
 * Shows one guild skill in a dialog with a learn or level-up button and, for active skills, a use
 * button. Create binds the dialog to its menu, and then InfoUpdate fills the labels and sets each
 * button's visibility and enabled state from the menu's guild points, logged-in member count,
 * leader flag and guild rank. FixedUpdate counts down a cooldown started by SetCoolEndTime,
 * refreshing the label about once a minute, and re-enables the use button when the cooldown ends.
 * Clicks run as coroutines that hide the dialog and menu, call the server, and show a result
 * window whose callback reopens or refreshes the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static StringTable;

public class GuildSkillDetail : UiPanelControl {
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel UseButtonLabel;

	[SerializeField]
	private UILabel LearnButtonLabel;

	[SerializeField]
	private UILabel SkillNameLabel;

	[SerializeField]
	private UILabel SkillEffectLabel;
	[SerializeField]
	private UISprite SkillTexture;

	[SerializeField]
	private UILabel SkillDetailLabel;

	[SerializeField]
	private GameObject DetailWindow;

	[SerializeField]
	private GameObject UseButtonObj;

	[SerializeField]
	private GameObject LearnButtonObj;

	[SerializeField]
	private UISlicedSprite UseButtonSprite;

	public GuildSkillElement element;

	/// <summary>
	/// Set by InfoUpdate. When true, the learn button opens the level-up flow instead of learning,
	/// and Disp keeps the use button visible for active skills.
	/// </summary>
	private bool learnFlag;

	private GuildSkillMenu menu;

	/// <summary>
	/// Holds the next-level entry only for leaders whose guild rank meets its learn level;
	/// otherwise it is null. EnterTask passes it to GuildSkillLevelUp.
	/// </summary>
	private GuildSkillElement nextLevelElement;

	/// <summary>
	/// Remaining cooldown in seconds. FixedUpdate counts down only while this is above zero, and a
	/// zero value stops the countdown.
	/// </summary>
	private float countTime;

	private float coolStartTIme;

	private float coolEndTime;

	/// <summary>
	/// The remaining time at the last label refresh. The label is rewritten once the countdown has
	/// dropped 60 seconds below this value.
	/// </summary>
	private float beforeCoolEndTime;
	
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121,121,121,255);
	private readonly Vector3 USE_BUTTON_DEFAULT_POS = new Vector3(130,-290,0);
	
	/// <summary>
	/// The menu must be assigned here before InfoUpdate runs, because InfoUpdate and every click
	/// task call into it.
	/// </summary>
	public static GuildSkillDetail Create(GuildSkillMenu in_menu) {
		var ui_obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Guild/GuildSkillDetailDialog");
		var class_obj = ui_obj.GetComponent<GuildSkillDetail> ();

		class_obj.menu = in_menu;

		return class_obj;
	}

	override protected void Awake() {
		base.Awake ();
		TitleLabel.text = GetStringTable (TableData.GUILD_SKILL_TITLE);
		UseButtonLabel.text = GetStringTable (TableData.USE_RANKING_UP_BUTTON_TEXT); 
		LearnButtonLabel.text = GetStringTable(TableData.LEARN_RANKING_UP_BUTTON_TEXT);
	}
		
	private void FixedUpdate() {
		if(countTime > 0) {
			// Remaining time is the total cooldown minus the fixed time elapsed since
			// SetCoolEndTime.
			countTime = coolEndTime - (Time.fixedTime - coolStartTIme);
			// For example, SetCoolEndTime(150) shows 3 and stores 180. At 120 seconds left the gap
			// reaches 60, so the label shows floor(120/60)+1 = 3 and 120 is stored. At 60 seconds
			// left it shows 2.
			if((beforeCoolEndTime - countTime) >= 60) {
				int count = Mathf.FloorToInt(countTime/60) + 1;
				SkillEffectLabel.text = GetStringTable(TableData.GUILD_SKILL_COOL) + "\n" + string.Format(GetStringTable(TableData.GUILD_SKILL_COOL_TEXT2), count.ToString());
				beforeCoolEndTime = countTime;
			}

			// When the cooldown ends, the label reverts to the use cost and the countdown stops,
			// because countTime stays at or below zero. The button is re-enabled only if points
			// and logged-in members still meet the requirements.
			if(countTime <= 0) {
				SkillEffectLabel.text = string.Format(GetStringTable(TableData.GUILD_SKILL_USE_COST), element.use_cost_point);
				if (menu.GetGuildPoint() >= element.use_cost_point) {
					if (menu.GetLoginMemberNum () >= element.available_loguin_num) {
						UseButtonObj.GetComponent<Collider>().enabled = true;
						UseButtonLabel.color = Color.white;
						UseButtonSprite.color = Color.white;
					}
				}
			}
		}
	}

	public void InfoUpdate(GuildSkillElement ele, float coolTime, bool learn) {
		nextLevelElement = null;
		element = ele;
		learnFlag = learn;
		SkillNameLabel.text = element.skill_name;
		var icon_path = element.icon_path;

		AtlasResources.inst.SetSkillSpriteAtlas(SkillTexture, icon_path);

		string cost_msg = string.Empty;
		string condition_msg = string.Empty;

		if(element.skill_type == (int)GuildSkillElement.SkillType.ACTIVE) {
			// The use button is shown only for a learned active skill. The learn button is
			// centered when it is alone and moved to the default position when both buttons are
			// shown.
			CommonUtilBase.SetActiveRecursively(UseButtonObj, learn);

			if(!learn) {
				LearnButtonObj.transform.localPosition = new Vector3(0, USE_BUTTON_DEFAULT_POS.y, USE_BUTTON_DEFAULT_POS.z);
			} else {
				LearnButtonObj.transform.localPosition = USE_BUTTON_DEFAULT_POS;
			}

			SkillEffectLabel.enabled = true;

			// A zero cooldown clears countTime so FixedUpdate does not tick. A positive value
			// starts the countdown and writes the cooldown label.
			if(coolTime <= 0) {
				countTime = 0;
				SkillEffectLabel.text = string.Format(GetStringTable(TableData.GUILD_SKILL_USE_COST), element.use_cost_point);
			} else {
				SetCoolEndTime(coolTime);
			}

			cost_msg = string.Format(GetStringTable(TableData.GUILD_SKILL_USE_COST), element.use_cost_point) + "\n";

			string mark_msg;
			// The "-" prefix marks the login-count condition as unmet.
			if(menu.GetLoginMemberNum() >= element.available_loguin_num) {
				mark_msg = string.Empty;
			} else {
				mark_msg = "-";
			}
			condition_msg = mark_msg + string.Format(GetStringTable(TableData.GUILD_SKILL_GET_CONDITION2), menu.GetLoginMemberNum(), element.available_loguin_num) + "\n";
		} else {
			CommonUtilBase.SetActiveRecursively(UseButtonObj, false);
			LearnButtonObj.transform.localPosition = new Vector3(0, USE_BUTTON_DEFAULT_POS.y, USE_BUTTON_DEFAULT_POS.z);
			SkillEffectLabel.enabled = false;
		}

		// Unlearned skills show the learn cost first. Passive skills leave cost_msg and
		// condition_msg empty, so only the description follows.
		if(!learnFlag) {
			SkillDetailLabel.text = GetStringTable(TableData.GUILD_SKILL_LEARN_COST) + "-" + element.cost_point + "\n" + cost_msg + condition_msg + element.skill_description;
			LearnButtonLabel.text = GetStringTable(TableData.LEARN_RANKING_UP_BUTTON_TEXT);
		} else {
			SkillDetailLabel.text = cost_msg + condition_msg + element.skill_description;
			LearnButtonLabel.text = GetStringTable(TableData.GUILD_SKILL_LEARN);
		}

		if(menu.IsLeaderFlag()) {
			// Looks up the same effect kind at the next level. The byte cast matches the lookup's
			// parameter type.
			nextLevelElement = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(element.effect_kind, (byte)(element.effect_level + 1));

			if(nextLevelElement != null && menu.GetGuildRank() < nextLevelElement.learn_guild_lv) {
				nextLevelElement = null;
			}

			if(nextLevelElement == null) {
				CommonUtilBase.SetActiveRecursively(LearnButtonObj, false);
			} else {
				CommonUtilBase.SetActiveRecursively(LearnButtonObj, true);
			}

			// This effect kind at level 1, when unlearned, keeps the learn button visible even if
			// no eligible next level exists.
			if(element.effect_kind == 19 && element.effect_level == 1 && !learnFlag) {
				CommonUtilBase.SetActiveRecursively(LearnButtonObj, true);
			}

			// A cooldown still running when the dialog opens also greys out the use button.
			// FixedUpdate re-enables it when the cooldown ends.
			if(menu.GetGuildPoint() < element.use_cost_point || menu.GetLoginMemberNum() < element.available_loguin_num || coolTime > 0) {
				UseButtonObj.GetComponent<Collider>().enabled = false;
				UseButtonLabel.color = (Color)OFF_BUTTON_COLOR;
				UseButtonSprite.color = (Color)OFF_BUTTON_COLOR;
			} else {
				UseButtonObj.GetComponent<Collider>().enabled = true;
				UseButtonLabel.color = Color.white;
				UseButtonSprite.color = Color.white;
			}
		} else {
			CommonUtilBase.SetActiveRecursively(UseButtonObj, false);
			CommonUtilBase.SetActiveRecursively(LearnButtonObj, false);
		}

		// The detail window's collider is enabled only when the label's scaled height exceeds the
		// window height minus 10.
		if(SkillDetailLabel.relativeSize.y * SkillDetailLabel.transform.localScale.y > DetailWindow.transform.localScale.y - 10) {
			DetailWindow.GetComponent<Collider>().enabled = true;
		} else {
			DetailWindow.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// endTIme is the remaining cooldown in seconds from now, not an absolute time. The first label
	/// shows floor(endTIme/60)+1 minutes.
	/// </summary>
	public void SetCoolEndTime(float endTIme) {
		countTime = endTIme;
		coolStartTIme = Time.fixedTime;
		coolEndTime = endTIme;
		int count = Mathf.FloorToInt(coolEndTime/60) + 1;
		beforeCoolEndTime = count * 60;
		SkillEffectLabel.text = GetStringTable(TableData.GUILD_SKILL_COOL) + "\n" + string.Format(GetStringTable(TableData.GUILD_SKILL_COOL_TEXT2), count.ToString());
	}

	/// <summary>
	/// A learned skill opens the level-up dialog. A Result.Update outcome refreshes the menu
	/// through Exec(true), and any other outcome reopens this dialog.
	/// </summary>
	private IEnumerator EnterTask() {
		if(learnFlag) {
			CommonUtilBase.SetActiveRecursively(menu.gameObject, false);
			Disp (false);

			GuildSkillLevelUp.Create (new Action<GuildManager.Result> (res => {
				CommonUtilBase.SetActiveRecursively(menu.gameObject, true);
				if(res == GuildManager.Result.Update) {
					menu.Exec(true);
				} else {
					Disp(true);
				}
			}), menu, nextLevelElement);
		} else {
			yield return LearnTask ();
		}
	}

	private IEnumerator LearnTask() {
		var yes_no_flag = false;

		// Points are checked before asking for confirmation. A shortfall skips the server call and
		// shows an error window that restores both the menu and the dialog.
		if (menu.GetGuildPoint () >= element.cost_point) {
			CommonUtilBase.SetActiveRecursively(menu.gameObject, false);
			// Only the children are hidden, so this object stays active and its coroutine keeps
			// running across the yields below.
			WindowOnOff (false);

			yield return GuildManager.CreateYesNoWindowTask (new Action<bool> (in_flag => {
				yes_no_flag = in_flag;
			}), GetStringTable (TableData.GUILD_SKILL_CONFIRMATION), string.Format (GetStringTable (TableData.GUILD_SKILL_LEARN_TEXT), element.skill_name) + "\n" + GetStringTable (TableData.GUILD_SKILL_LEARN_TEXT2));

			if (yes_no_flag) {
				// Starts as a failure, so a callback that never fires is reported as an error.
				var result = ServerApiResult.GAMEAPIRESULT_FAIL;
				CommonUtilBase.CreateConnectDialog ();
				yield return CommonApi.LerningGuildSkillStart (new Action<ServerApiResult> (res => {
					result = res;
				}), element.skill_no);

				// The connect dialog stays up for at least 0.55 seconds after the request returns.
				yield return new WaitForSeconds (0.55f);
				CommonUtilBase.DeleteConnectDialog ();
				Disp (false);

				string title_msg = GetStringTable (TableData.GUILD_SKILL_LEARN_TITLE);
				string result_msg;
				if (result == ServerApiResult.GAMEAPIRESULT_OK) {
					result_msg = GetStringTable (TableData.GUILD_SKILL_LEARN_SUCCESS);
				} else {
					result_msg = GetStringTable (TableData.GUILD_SKILL_ERROR);
				}

				// Both success and failure refresh the whole menu through Exec(true).
				OkWindowExec.Create (new Action<bool> (res => {
					menu.Exec (true);
				}), title_msg, result_msg);
			} else {
				CommonUtilBase.SetActiveRecursively(menu.gameObject, true);
				Disp (true);
			}
		} else {
			CommonUtilBase.SetActiveRecursively(menu.gameObject, false);
			Disp (false);

			OkWindowExec.Create (new Action<bool> (res => {
				CommonUtilBase.SetActiveRecursively(menu.gameObject, true);
				Disp (true);
			}), GetStringTable (TableData.GUILD_SKILL_LEARN_TITLE), GetStringTable (TableData.GET_SKILL_NO_POINT));
		}
	}

	private IEnumerator UseSkillTask() {
		// At three or more skills in use, the server is never called. An error window is shown,
		// and it restores the menu and dialog on close.
		if(menu.GetUsingSkillCount() >= 3) {
			menu.Exec(false);
			Disp (false);

			OkWindowExec.Create(new System.Action<bool>(res => {
				menu.Exec(true);
				Disp (true);
				
			}), GetStringTable(TableData.GUILD_SKILL_USE_TITLE), GetStringTable(TableData.GUILD_SKILL_ERROR_OVER_3));
			yield break;
		}

		ServerApiResult s_result = ServerApiResult.GAMEAPIRESULT_FAIL;
		CommonUtilBase.CreateConnectDialog ();
		yield return CommonApi.GuildSkillUseStart (new Action<ServerApiResult> (s_res => {
			s_result = s_res;
		}), element.skill_no);
			
		CommonUtilBase.DeleteConnectDialog ();
		menu.Exec(false);
		Disp (false);
			
		// Whatever the result, the menu is refreshed after the window closes.
		if (s_result == ServerApiResult.GAMEAPIRESULT_OK) {
			string title_msg = string.Format (GetStringTable (TableData.GUILD_SKILL_USE_TEXT), element.skill_name);
			string t_msg = string.Format (GetStringTable (TableData.GUILD_SKILL_USE_TEXT2), element.skill_name);
			OkWindowExec.Create(new System.Action<bool>(res => {
				menu.Exec(true);
			}), title_msg, t_msg);
		} else {
			OkWindowExec.Create(new System.Action<bool>(res => {
				menu.Exec(true);
			}), GetStringTable(TableData.GUILD_SKILL_USE_TITLE), GetStringTable(TableData.GUILD_SKILL_USE_ERROR));
		}
	}

	/// <summary>
	/// Reactivating the whole object also reactivates the use button, so it is hidden again for
	/// passive or unlearned skills.
	/// </summary>
	public void Disp(bool enable) {
		CommonUtilBase.SetActiveRecursively (this.gameObject, enable);

		if (enable) {
			if (element.skill_type != (int)GuildSkillElement.SkillType.ACTIVE || !learnFlag) {
				CommonUtilBase.SetActiveRecursively (UseButtonObj, false);
			}
		}
	}
	
	/// <summary>
	/// Toggles each direct child, leaving this object's own active state and its running coroutines
	/// untouched.
	/// </summary>
	private void WindowOnOff(bool in_switchFlag) {
		for(int i = 0; i < this.transform.childCount; i++) {
			var obj = this.transform.GetChild(i).gameObject;

			CommonUtilBase.SetActiveRecursively(obj, in_switchFlag);
		}
	}

	/// <summary>
	/// Runs as a coroutine so the click handlers can wait on server calls and dialogs.
	/// </summary>
	override public void OnChildClick(GameObject component) {
		StartCoroutine (OnClickTask (component));
	}

	private IEnumerator OnClickTask(GameObject component) {

		if (component == LearnButtonObj) {
			yield return EnterTask ();
		} else if (component == UseButtonObj) {
			yield return UseSkillTask ();
		}
	}

	/// <summary>
	/// The focus order is the "Advance" child, then the use button, then the learn button. Find
	/// returns null when there is no such child, and reading gameObject from it then throws.
	/// </summary>
	public List<GameObject> GetFocusObjList() {
		List<GameObject> ret_list = new List<GameObject>();
		ret_list.Add(this.transform.Find("Advance").gameObject);
		ret_list.Add(UseButtonObj);
		ret_list.Add(LearnButtonObj);

		return ret_list;
	}
}
