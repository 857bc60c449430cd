/*
 * Shows a panel for raising one guild skill, filled from a GuildSkillElement, and reports the
 * outcome through a callback supplied by the caller. Create instantiates the UI prefab and passes
 * the data to InfoUpdate. The Learn button checks guild points through GuildSkillMenu and asks a
 * yes/no question. LearnTask then calls the server and shows the result in an OK window. Every
 * exit path invokes the stored callback with Back or Update and then destroys the panel's
 * GameObject, so InfoUpdate must run before any click or back key arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildSkillLevelUp : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel BackButtonLabel;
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

	private GuildSkillMenu menu;
	private GuildSkillElement element;
	/// <summary>
	/// Set in InfoUpdate. It receives Back on cancel or when points are short, and Update after any
	/// server attempt.
	/// </summary>
	private System.Action<GuildManager.Result> result;

	public static GuildSkillLevelUp Create(System.Action<GuildManager.Result> res, GuildSkillMenu in_menu, GuildSkillElement ele)
	{
		var prefab = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,"GuildSkillLevelUp");
		var obj = prefab.GetComponent<GuildSkillLevelUp>();

		obj.InfoUpdate(res, in_menu, ele);
		return obj;
	}

	protected override void Awake()
	{
		base.Awake();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_TitleLabel);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRID_GuildDessertShopSwearWindow_BackButtonLabel);
		LearnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_LearnButtonLabel);
		// The focus targets come from GetFocusObjList, which looks up a child by path, so the
		// prefab hierarchy must keep that name.
		SetFocus();
	}

	public void InfoUpdate(System.Action<GuildManager.Result> res, GuildSkillMenu in_menu, GuildSkillElement ele)
	{
		this.result = res;

		menu = in_menu;
		element = ele;

		SkillNameLabel.text = element.skill_name;

		AtlasResources.inst.SetSkillSpriteAtlas(SkillTexture, element.icon_path);

		// The text is a heading line followed by the cost, a table suffix and the description,
		// joined with no separators between them.
		SkillDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_SkillDetailLabel)
			+ System.Environment.NewLine
			+ element.cost_point
			+ StringTable.GetStringTable(StringTable.TableData.STRID_RESULT_GuildSkillLevelUp_SkillDetailLabel)
			+ element.skill_description;

		// Compares the label's rendered height (scale times relative size) with the window height
		// minus a 10-unit margin. For example, with a window of 200 and text of 195, 195 is above
		// 190, so the collider is enabled. Otherwise it stays disabled.
		if (SkillDetailLabel.transform.localScale.y * SkillDetailLabel.relativeSize.y <= DetailWindow.transform.localScale.y - 10)
		{
			DetailWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			DetailWindow.GetComponent<Collider>().enabled = true;
		}
	}

	IEnumerator LearnTask()
	{
		// UI必要情報取得
		var stringName = StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_FromOkWindowText);
		var comment = "";

		CommonUtilBase.CreateConnectDialog();
		ServerApiResult s_result = ServerApiResult.GAMEAPIRESULT_FAIL;
		// s_result stays GAMEAPIRESULT_FAIL unless the API callback overwrites it, so any reply
		// that is not OK shows the failure text.
		yield return CommonApi.LerningGuildSkillStart((res) => s_result = res, this.element.skill_no);

		// A fixed 0.55-second wait before the connect dialog is removed.
		yield return new WaitForSeconds(0.55f);

		CommonUtilBase.DeleteConnectDialog();

		comment = (s_result == ServerApiResult.GAMEAPIRESULT_OK) ? StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_Success) : StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_Faild);

		// Hides the panel while the OK window is shown. That window reports Update whether the
		// server call succeeded or not, then destroys the panel.
		CommonUtilBase.SetActiveRecursively(this.gameObject, false);

		OkWindowExec.Create(res =>{
			this.result.Invoke(GuildManager.Result.Update);
			UnityEngine.Object.DestroyImmediate(this.gameObject);
		}, stringName, comment);
		yield break;
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks run as a coroutine, but each branch finishes without yielding before the final
		// yield break.
		this.StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		var obj = component.name;

		if (obj == "BackButton")
		{
			this.result.Invoke(GuildManager.Result.Back);
			UnityEngine.Object.DestroyImmediate(this.gameObject);
		}
		else if (obj == "LearnButton")
		{
			// Learning is offered only when the guild points are at least the cost, so equal
			// values pass (50 points against a cost of 50).
			if (this.menu.GetGuildPoint() >= this.element.cost_point)
			{
				CommonUtilBase.SetActiveRecursively(this.gameObject, false);
				// The panel is hidden while the question is open. Yes re-shows the root with its
				// children hidden and starts LearnTask, and No restores the whole panel. The
				// question text joins the formatted skill name, a literal fragment and a second
				// table string.
				YesNoExec.Create(result =>{
					if (result)
					{
						CommonUtilBase.SetActiveRecursively(this.gameObject, true);
						CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
						this.StartCoroutine(this.LearnTask()); 
					}
					else
					{
						CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					}
				}, StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_Question),
				string.Format(StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_QuestionComment), this.element.skill_name) + "OKボタンを"	+ StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_QuestionComment2));
			}
			else
			{
				// Like Back, this path destroys the panel after the result callback.
				CommonUtilBase.SetActiveRecursively(this.gameObject, false);
				OkWindowExec.Create(res =>{
					this.result.Invoke(GuildManager.Result.Back);
					UnityEngine.Object.DestroyImmediate(this.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_FromOkWindowText),
				StringTable.GetStringTable(StringTable.TableData.STRID_GuildSkillLevelUp_NoSkillPointComment));
			}
		}
		yield break;
	}

	public override void OnBackKey()
	{
		// The hardware back key behaves the same as the Back button.
		this.result.Invoke(GuildManager.Result.Back);
		UnityEngine.Object.DestroyImmediate(this.gameObject);
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> returnObjs = new List<GameObject>();
		returnObjs.Add(this.transform.Find("Window_BG/Detail/BackButton").gameObject);
		// The focus list holds the button found by path, then the parents of the Learn and Back
		// labels, in that order.
		returnObjs.Add(this.LearnButtonLabel.transform.parent.gameObject);
		returnObjs.Add(this.BackButtonLabel.transform.parent.gameObject);

		return returnObjs;
	}
}
