/*
 * Builds a job-selection panel with one bar per job in the manager's display list, gives each bar
 * a state (Lock, Unlock or Master), and fills a right-hand detail pane for whichever bar is
 * selected. Clicks from the child buttons arrive in OnChildClick, which sends them to handlers
 * that read the selected bar and the manager singleton's storage list, current job, level and EXP.
 * The OK button either runs the server job change and then reloads status, storage, avatar
 * equipment and skills, or hands the selected job to the unlock menu. Awake must run before Init,
 * because CreateBar uses the bar list and focus component that Awake creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThirdJobChangeMenu : UiPanelControl
{
	[SerializeField] private UILabel m_LeftTitleLabel = null;
	[SerializeField] private UILabel m_RightTitleLabel = null;
	[SerializeField] private UILabel m_CloseButtonLabel = null;
	[SerializeField] private GameObject m_CloseButton = null;
	
	[SerializeField] private GameObject m_OKButton = null;
	[SerializeField] private UILabel m_OKButtonLabel = null;
	[SerializeField] private UISprite m_OKButtonSprite = null;
	
	[SerializeField] private GameObject m_helpBookButton = null;
	
	[SerializeField] private GameObject m_LockRoot = null;
	[SerializeField] private GameObject m_MasterRoot = null;
	[SerializeField] private GameObject m_UnlockRoot = null;
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel = null;
	[SerializeField] private ItemDescPanel m_LockJobDescPanel = null;
	[SerializeField] private ItemDescPanel m_LockConditionPanel = null;
	[SerializeField] private GameObject m_SkillListButton = null;
	[SerializeField] private UISprite m_MasterSkillIConSprite = null;
	[SerializeField] private UILabel m_MasterSkillNameLabel = null;
	[SerializeField] private UILabel m_MasterHaveJEXPLabel = null;
	[SerializeField] private UILabel m_MasterHaveJEXPValLabel = null;
	[SerializeField] private UILabel m_SkillListLabel = null;
	[SerializeField] private UILabel m_JobMasterLabel = null;
	[SerializeField] private ItemDescPanel m_UnlockJobDescPanel = null;
	[SerializeField] private UILabel m_UnlockHaveJEXPLabel = null;
	[SerializeField] private UILabel m_UnlockHaveJEXPValLabel = null;
	
	/// <summary>
	/// While false, the back key does nothing. JobChange clears it while its result window is open
	/// and sets it again when it finishes.
	/// </summary>
	private bool m_isBackKey = false;
	private bool m_isClick = false; // OnClickのダブル呼び出し＞一回もしくは二回。そのためそれ対策。
	private List<ThirdJobChangeMenuBar> m_JobBarList;
	/// <summary>
	/// The bar whose job fills the detail pane. CreateBar and DestroyBar reset it to null, and
	/// CreateBar then sets it to the first bar when there is at least one.
	/// </summary>
	private ThirdJobChangeMenuBar m_NowSelectBar = null;
	private HelpBookElement        m_helpBookElement = null; // ヘルプブック要素
	private UIFocusableComponent m_FocusCom = null;

	//--------------------------------------------------------------------------------------------------------------------
	protected override void Awake ()
	{
		base.Awake ();
		m_JobBarList = new List<ThirdJobChangeMenuBar>();

		// The added UiComponentControl links each button to this panel, so its clicks reach
		// OnChildClick and are routed by the button's GameObject name.
		m_OKButton.AddComponent<UiComponentControl> ().panelControll = this;

		m_isBackKey = true;
		m_isClick = false;
		m_CloseButton.AddComponent<UiComponentControl>().panelControll = this;
		m_SkillListButton.AddComponent<UiComponentControl> ().panelControll = this;
		SetText();

		// ヘルブックボタンコンポーネント取得/ 表示処理
		m_helpBookButton.AddComponent <UiComponentControl>().panelControll  = this;
		SetHelpBookElement();
		// SetFocus has to run here, before Init, because CreateBar calls SetParts on the focus
		// component it creates.
		SetFocus();
	}

	//--------------------------------------------------------------------------------------------------------------------
	public void Init()
	{
		CreateBar();
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void SetText()
	{
		m_LeftTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.THIRDJOB_MENU_TITLE);
		m_CloseButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.COMMON_BACK_BUTTON);
		m_SkillListLabel.text = StringTable.GetStringTable (StringTable.TableData.THIRDJOB_SKILL_LIST_BUTTON);
		m_MasterHaveJEXPLabel.text = StringTable.GetStringTable (StringTable.TableData.THIRDJOB_MASTER_HAVE_JOB_EXP);
		m_UnlockHaveJEXPLabel.text = StringTable.GetStringTable (StringTable.TableData.THIRDJOB_MASTER_HAVE_JOB_EXP);
		m_JobMasterLabel.text = StringTable.GetStringTable (StringTable.TableData.THIRDJOB_JOB_MASTER_LABEL);
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void SetFocus()
	{
		// Only the close button is registered for focus. CreateBar registers the same one-item
		// list again after it rebuilds the bars.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	//--------------------------------------------------------------------------------------------------------------------
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret = new List<GameObject>();
		ret.Add(m_CloseButton);
		return ret;
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void SetHelpBookElement()
	{
		// The help book button stays visible only when an entry exists for this window, that entry
		// is enabled, and its help book id resolves. If any step fails, m_helpBookElement stays
		// null and the button is hidden.
		ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find (UiWindowNameEnum.ThirdJobChangeMenu);
		if (element != null )
		{
			ContentInviteElement contentInivite = element.Value;
			if (contentInivite.isEnable)
			{
					m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find (contentInivite.help_book_id);
			}
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive (false);
		}
	}

	//--------------------------------------------------------------------------------------------------------------------
	void Update ()
	{
		// Clearing the flag every frame means only the first OnChildClick in a frame is handled,
		// and later calls in the same frame return early.
		m_isClick = false;
	}

	//--------------------------------------------------------------------------------------------------------------------
	public override void OnChildClick (GameObject component)
	{
		if(m_isClick){ return; }
		m_isClick = true;
		string buttonName = component.name;
		// Routing goes by the clicked object's GameObject name, so renaming a button or bar prefab
		// object stops its handler from running. Names that match nothing are ignored.
		if (buttonName == "CloseButton")          { ClickCloseButton();                 } else
			if (buttonName == "OKButton")             { ClickOKButton();                    } else
				if (buttonName == "JobList")              { ClickThirdJobChangeBar(component);  } else
					if (buttonName == "SkillListButton")      { ClickSkillListButton();             } else
						if (buttonName == "HelpBookButton")       { ClickHelpBookButton();              }
	}

	//--------------------------------------------------------------------------------------------------------------------
	public override void OnBackKey ()
	{
		if(m_isBackKey){ ClickCloseButton(); }
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void ClickCloseButton ()
	{
		ThirdJobChangeMenuManager.Inst.Close();
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void ClickOKButton()
	{
		// With the lock pane showing, OK does nothing. With the master pane, the job change runs
		// on the manager, so the coroutine does not depend on this panel staying active. With the
		// unlock pane, the selected job goes to the unlock menu and this panel hides itself.
		if (m_LockRoot.activeSelf) { return; }
		if (m_MasterRoot.activeSelf) { ThirdJobChangeMenuManager.Inst.StartCoroutine (JobChange()); } else
			if (m_UnlockRoot.activeSelf) {ThirdJobChangeMenuManager.Inst.ChangeUnlockMenu (m_NowSelectBar.JobInfo); gameObject.SetActive(false);} // アンロックメニューに飛ぶ
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void ClickSkillListButton()
	{
		ThirdJobChangeMenuManager.Inst.ChangeSkillListMenu (m_NowSelectBar);
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void ClickThirdJobChangeBar(GameObject obj)
	{
		// Clicking the bar that is already selected does nothing, and so does clicking a bar whose
		// JobState equals 0. Otherwise the new bar is highlighted, the old one is un-highlighted,
		// and the detail pane is redrawn for the new job.
		ThirdJobChangeMenuBar bar = obj.GetComponent<ThirdJobChangeMenuBar> ();
		if (m_NowSelectBar == bar) {return;}
		if(bar.JobState == 0){return;}
		bar.Select ();
		m_NowSelectBar.NotSelect();
		m_NowSelectBar = bar;
		SetJobInfo (bar.JobState, bar.JobInfo);
	}
	//--------------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// ヘルプボタンが押された時に呼ばれる処理
	/// </summary>
	void ClickHelpBookButton ()
	{
		if(m_helpBookElement == null){return;}
		// The panel hides while the help content is shown. The callback shows it again whatever
		// result it receives.
		gameObject.SetActive (false);
		HelpContentExec ec = HelpContentExec.Create ( (bool res) => {
			gameObject.SetActive (true);
		} , m_helpBookElement);
	}
	//--------------------------------------------------------------------------------------------------------------------
	private void SetJobInfo(ThirdJobChangeMenuBar.ThirdJobState state, JobElement jobInfo)
	{
		// Each state redraws the whole detail pane. It switches on only its own root object and
		// sets the OK button's label and title, so the other roots never stay visible.
		if (state == ThirdJobChangeMenuBar.ThirdJobState.Lock) {SetLockInfo (jobInfo);	} else
			if (state == ThirdJobChangeMenuBar.ThirdJobState.Unlock) {SetUnlockInfo (jobInfo);	} else
				if (state == ThirdJobChangeMenuBar.ThirdJobState.Master) {SetMasterInfo (jobInfo);	}
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void SetMasterInfo(JobElement jobInfo)
	{
		m_LockRoot.SetActive (false);
		m_UnlockRoot.SetActive (false);
		m_MasterRoot.SetActive (true);
		m_OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.THIRDJOB_JOB_CHANGE_BUTTON);
		m_RightTitleLabel.text = jobInfo.name;
		var jobStrage = new JobStrageRespons.JobStrageInfo ();
		// Linear search of the storage list for this job's entry. If nothing matches, jobStrage
		// stays a newly constructed instance, and its job_exp and master_skillitem_no are read
		// from that instance.
		var strageList = ThirdJobChangeMenuManager.Inst.JobStrageList;
		for (int i = 0; i < strageList.Count; i++) {
			var info = strageList[i];
			if (info.job_no == jobInfo.id) {
				jobStrage = info;
				break;
			}
		}

		// For the job currently in use, OK is disabled and greyed, and the EXP shown is the
		// manager's live NowJobEXP rather than the value stored for the job. For any other job, OK
		// is re-enabled and white, because an earlier selection may have greyed it.
		if (jobInfo.id == ThirdJobChangeMenuManager.Inst.NowJobNo) {
			m_OKButton.GetComponent<Collider> ().enabled = false;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonSprite.color = Color.gray;
			m_MasterHaveJEXPValLabel.text = string.Format (StringTable.Get (STRING_CATEGORY.THIRDJOB, (uint)STRING_THIRDJOB.MASTER_HAVE_JEXP), ThirdJobChangeMenuManager.Inst.NowJobEXP);
		} else {
			m_OKButton.GetComponent<Collider> ().enabled = true;
			m_OKButtonSprite.color = Color.white;
			m_OKButtonLabel.color = Color.white;
			m_MasterHaveJEXPValLabel.text = string.Format (StringTable.Get (STRING_CATEGORY.THIRDJOB, (uint)STRING_THIRDJOB.MASTER_HAVE_JEXP), jobStrage.job_exp);
		}
		// A master skill item number of 0 means there is no skill item to show, so a fixed
		// novice-atlas sprite and a placeholder skill name are displayed instead.
		if (jobStrage.master_skillitem_no != 0) {
			SkillItemElement element = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(jobStrage.master_skillitem_no);
			AtlasResources.inst.SetSkillSpriteAtlas(m_MasterSkillIConSprite, element.icon_texture_name);
			m_MasterSkillNameLabel.text = element.japanese_name;
		} else {
				m_MasterSkillIConSprite.atlas = AtlasResources.inst.novice_atlas1;
				m_MasterSkillIConSprite.spriteName = "spirit_barriar2_tr_s_0";
				m_MasterSkillNameLabel.text = StringTable.GetStringTable (StringTable.TableData.THIRDJOB_UNLOCK_SKILL_NAME);
		}
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void SetLockInfo(JobElement jobInfo)
	{
		m_LockRoot.SetActive (true);
		m_UnlockRoot.SetActive (false);
		m_MasterRoot.SetActive (false);
		// In the lock state the OK button is enabled and white, but ClickOKButton returns early
		// while the lock root is active.
		m_OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.ST_STRING_ID_3175);
		m_OKButtonSprite.color = Color.white;
		m_OKButtonLabel.color = Color.white;
		m_OKButton.GetComponent<Collider> ().enabled = true;
		m_RightTitleLabel.text = jobInfo.name;
		m_LockJobDescPanel.DescText = jobInfo.descript;
		m_LockJobDescPanel.ScrollReset ();
		var unlockInfo = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(jobInfo.id);
		// Builds the condition text in this order: the required level, a fixed line, one line per
		// job that must be mastered, then one line per required item with its amount. For example,
		// two required jobs and one item give five parts joined in that order.
		var levelText = string.Format(StringTable.GetStringTable (StringTable.TableData.ST_STRING_ID_3169), unlockInfo.unlockLevel);
		levelText += string.Format(StringTable.GetStringTable (StringTable.TableData.ST_STRING_ID_3170));
		foreach (var needJobID in unlockInfo.needMasterJobIDList) {
			var job = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID (needJobID);
			var needMaster = string.Format(StringTable.GetStringTable (StringTable.TableData.THIRDJOB_NEED_MASTER_JOB), job.name);
			levelText += string.Format (needMaster);
		}
		// The keys of unlockItemDict are item numbers and the values are the required amounts, and
		// both go into the COMMON ITEM_AMOUNT format string.
		foreach (var unlockitemNo in unlockInfo.unlockItemDict.Keys) {
			var item = GlobalResources.GLOBAL_RESOURCES.itemData.find (unlockitemNo);
			var setunlocktext = string.Format(StringTable.Get (STRING_CATEGORY.COMMON, (uint)STRING_COMMON.ITEM_AMOUNT), item.jpName, unlockInfo.unlockItemDict [unlockitemNo]);
			levelText += setunlocktext;
		}
		m_LockConditionPanel.DescText = levelText;
		m_LockConditionPanel.ScrollReset ();
	}

	//--------------------------------------------------------------------------------------------------------------------
	private void SetUnlockInfo(JobElement jobInfo)
	{
		m_LockRoot.SetActive (false);
		m_UnlockRoot.SetActive (true);
		m_MasterRoot.SetActive (false);
		m_OKButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.THIRDJOB_JOB_CHANGE_BUTTON);
		m_RightTitleLabel.text = jobInfo.name;
		m_UnlockJobDescPanel.DescText = jobInfo.descript;
		m_UnlockJobDescPanel.ScrollReset ();
		// Same storage lookup and current-job button handling as SetMasterInfo, but this writes to
		// the unlock pane's EXP label and shows no master skill.
		JobStrageRespons.JobStrageInfo jobStrage = new JobStrageRespons.JobStrageInfo ();
		var strageList = ThirdJobChangeMenuManager.Inst.JobStrageList;
		for (int i = 0; i < strageList.Count; i++) {
			var info = strageList[i];
			if (info.job_no == jobInfo.id) {
				jobStrage = info;
				break;
			}
		}
		if (jobInfo.id == ThirdJobChangeMenuManager.Inst.NowJobNo) {
			m_OKButton.GetComponent<Collider> ().enabled = false;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonSprite.color = Color.gray;
			m_UnlockHaveJEXPValLabel.text = string.Format (StringTable.Get (STRING_CATEGORY.THIRDJOB, (uint)STRING_THIRDJOB.MASTER_HAVE_JEXP), ThirdJobChangeMenuManager.Inst.NowJobEXP);
		} else {
			m_OKButton.GetComponent<Collider> ().enabled = true;
			m_OKButtonSprite.color = Color.white;
			m_OKButtonLabel.color = Color.white;
			m_UnlockHaveJEXPValLabel.text = string.Format (StringTable.Get (STRING_CATEGORY.THIRDJOB, (uint)STRING_THIRDJOB.MASTER_HAVE_JEXP), jobStrage.job_exp);
		}
	}

	//--------------------------------------------------------------------------------------------------------------------
	IEnumerator JobChange()
	{
		ServerApiResult res = ServerApiResult.None;
		int takeOff = 0;
		CommonUtilBase.CreateConnectDialog();
		// The callback gives the server result and a flag. A flag value of 1 shows a notice that
		// equipment was taken off.
		yield return CommonApi.JobChangeStart((resResult, arg1) => {
			res = resResult;
			takeOff = arg1;
		}, m_NowSelectBar.JobInfo.id);
		CommonUtilBase.DeleteConnectDialog();
		// The result window is created before the result is checked, so it always appears. Only
		// its title and text differ between success and failure.
		GameObject okwin = CommonApi.CreateUi (GameConstants.UI_ROOT_PATH, "OKWindow");
		OKWindow ewd = okwin.AddComponent<OKWindow>();
		ewd.SetButtonText (StringTable.GetStringTable (StringTable.TableData.COMMON_YES_BUTTON));
		if (takeOff == 1) {//装備は自動で剥がされる
			UGUI.InformTextWindow.ShowText (StringTable.GetStringTable (StringTable.TableData.JOB_CHANGE_TAKE_OFF_EQUIP), false);
		}
		if (res != ServerApiResult.GAMEAPIRESULT_OK) {
			ewd.SetText (StringTable.GetStringTable (StringTable.TableData.JOB_CHANGE_ERROR_TITLE), StringTable.GetStringTable (StringTable.TableData.JOB_CHANGE_ERROR_DESCRIPT));
		} else {
			ewd.SetText (StringTable.GetStringTable (StringTable.TableData.JOB_CHANGE_MENU_TITLE), String.Format (StringTable.GetStringTable (StringTable.TableData.JOB_CHANGE_SUCCESS), m_NowSelectBar.JobInfo.name));
		}
		ewd.SetModal ();
		// The back key stays off until the modal result window deactivates itself. The loop polls
		// that window once per frame and destroys it when it closes.
		m_isBackKey = false;
		while (ewd.gameObject.activeSelf) {
			yield return null;
		}
		DestroyImmediate (okwin);

		// Only after a successful change: the character status, then the job storage info, then
		// avatar equipment, then skill shortcuts, then the skill boost list are reloaded one after
		// another. The detail pane is then redrawn from the refreshed data.
		if (res == ServerApiResult.GAMEAPIRESULT_OK) {
			CommonUtilBase.CreateConnectDialog();
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine (ThirdJobChangeMenuManager.Inst.GetCharcterStatus ());
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine (ThirdJobChangeMenuManager.Inst.GetJobStrageInfo ());
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine (RemoveEquip ());
			yield return RemoveSkill ();
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine (PlayerController.inst.LoadSkillBoostList ());
			CommonUtilBase.DeleteConnectDialog();
			// The bar's JobState is not recomputed here, so the redraw uses the state the bar had
			// when CreateBar built it.
			this.SetJobInfo (m_NowSelectBar.JobState, m_NowSelectBar.JobInfo);
		}
		// Runs after both success and failure, so the back key and the panel's active state are
		// always restored.
		m_isBackKey = true;
		this.gameObject.SetActive (true);
		yield return null;
	}

	/// <summary>
	/// Starts the shortcut-manager check with null, null, 0, true through CommonUtilBase, and
	/// returns the coroutine so callers can yield on it.
	/// </summary>
	public static Coroutine RemoveSkill(){
		return CommonUtilBase.StartCoroutine (ShortCutManager.m_inst.ShortcutSkillLearningCheck(null, null, 0, true));
	}

	/// <summary>
	/// Fetches the equipment list first, then the inventory bag contents, and only after both have
	/// arrived rebuilds the player avatar from them.
	/// </summary>
	public static IEnumerator RemoveEquip(){
		EquipListResponsePacket eqResPacket = null;
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
			(obj) => { eqResPacket = obj; },
			new EquipListRequestPacket());
		InventoryListResponsePacket.Bag[] items = null;
		yield return CommonApi.GetInventoryItemListStart((obj) => {
			items = obj.inBag;
		});
		yield return ThirdJobChangeMenuManager.Inst.StartCoroutine (AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, eqResPacket, items));
	}

	private void CreateBar()
	{
		// Any bars from an earlier Init are destroyed before the list is rebuilt, so calling Init
		// again does not produce duplicate bars.
		DestroyBar ();
		m_NowSelectBar = null;
		foreach (var info in ThirdJobChangeMenuManager.Inst.DispJobInfoList) {
			ThirdJobChangeMenuBar bar = CommonApi.CreateUi (GameConstants.UI_ROOT_PATH, "ThirdJobChangeMenuBar_New",true).GetComponent<ThirdJobChangeMenuBar>();
			var secondJobseValue = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find (info.id);
			// A bar whose job has no second-feature setting, or whose unlock level is above the
			// player's current level, keeps whatever JobState it had when created. Among the rest,
			// a job found in the storage list becomes Master. A job not found there becomes Unlock
			// if the manager's IsMaster returns true, and Lock otherwise.
			if (secondJobseValue != null) {
				if (secondJobseValue.unlockLevel <= ThirdJobChangeMenuManager.Inst.NowLevel) {
					if (!IsUnlock (info.id)) {
						if (ThirdJobChangeMenuManager.Inst.IsMaster (info.id)) {
							bar.JobState = ThirdJobChangeMenuBar.ThirdJobState.Unlock;
						} else
							bar.JobState = ThirdJobChangeMenuBar.ThirdJobState.Lock;
					} else
						bar.JobState = ThirdJobChangeMenuBar.ThirdJobState.Master;
				}
			}
			bar.JobInfo = info;
			m_ScrollBarPanel.AddBar (bar.gameObject, this);
			m_JobBarList.Add (bar);
		}
		// With an empty display list, no bar is selected and the detail pane is not filled.
		if(m_JobBarList.Count > 0 )
		{
			m_NowSelectBar = m_JobBarList [0];
			m_NowSelectBar.Select ();
			SetJobInfo (m_NowSelectBar.JobState, m_NowSelectBar.JobInfo);
		}
		m_ScrollBarPanel.ScrollReset (false);
		// Passes the focus list again after the scroll panel is rebuilt.
		m_FocusCom.SetParts (GetFocusObjList (), true);
	}

	/// <summary>
	/// Returns true only if an entry with this job number is in the manager's JobStrageList.
	/// </summary>
	private bool IsUnlock(int jobID)
	{
		var strageList = ThirdJobChangeMenuManager.Inst.JobStrageList;
		foreach (var info in strageList) {
			if (info.job_no == jobID) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the selection and the bar list, then has the scroll panel destroy every bar object it
	/// holds.
	/// </summary>
	private void DestroyBar()
	{
		m_NowSelectBar = null;
		m_JobBarList.Clear ();
		m_ScrollBarPanel.AllBarDestroy ();
	}
}
