/*
 * Lists the second jobs as scrollable bars and shows the chosen one in one of three right-hand
 * panels: locked, unlocked or mastered. The panel root that is active decides what the OK button
 * does. Awake wires the buttons to OnChildClick and builds focus before any bars exist. Init then
 * builds the bars from the manager's job lists and refreshes focus. Selecting a bar goes through
 * SetJobInfo to the matching panel setter. A job change hides this object and runs JobChange on
 * the manager; on success it reloads character, equipment and skill data, redraws the panel and
 * shows the menu again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SecondJobChangeMenu : UiPanelControl {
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
  /// Cleared while JobChange runs so the back key cannot close the menu mid-request; set again when
  /// the coroutine ends.
  /// </summary>
  private bool m_isBackKey = false;
  /// <summary>
  /// Per-frame click latch: OnChildClick handles one click, then ignores further clicks until
  /// Update clears the flag on the next frame.
  /// </summary>
  private bool m_isClick = false;

  /// <summary>
  /// Every bar created by CreateBar, including question bars, in creation order; GetFocusObjList
  /// uses this order for focus.
  /// </summary>
  private List<SecondJobChangeMenuBar> m_JobBarList          = null;
  private SecondJobChangeMenuBar       m_NowSelectBar        = null;
  private HelpBookElement              m_helpBookElement     = null;
  private UIFocusableComponent         m_FocusCom            = null;

  /// <summary>
  /// Each button gets a UiComponentControl pointing back here so its clicks arrive in OnChildClick
  /// by GameObject name. The bar list must exist before SetFocus, because GetFocusObjList iterates
  /// it. At this point it is empty, so the focus set holds only the buttons and panels until
  /// CreateBar refreshes it.
  /// </summary>
  protected override void Awake() {
    base.Awake();
    m_JobBarList = new List<SecondJobChangeMenuBar>();
    m_OKButton.AddComponent<UiComponentControl>().panelControll   = this;
    m_CloseButton.AddComponent<UiComponentControl>().panelControll = this;
    m_SkillListButton.AddComponent<UiComponentControl>().panelControll = this;
    m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
    m_isBackKey = true;
    SetText();
    SetHelpBookElement();
    SetFocus();
    m_isClick = false;
  }

  private void SetText() {
    // 上文字固定
    m_LeftTitleLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_3168 );

    m_CloseButtonLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_0 );
    m_SkillListLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_2188 );

    m_MasterHaveJEXPLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_3172 );
    m_UnlockHaveJEXPLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_3172 );

    m_JobMasterLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_3173 );
  }

  // HelpBookElementのset
  private void SetHelpBookElement () {
    // Looks up the help entry for this window. The help button is hidden unless an entry exists,
    // is enabled and resolves to a help book page.
    ContentInviteData CID = GlobalResources.GLOBAL_RESOURCES.contentInviteData;

    // わくわくヘルプ取得
    System.Nullable<ContentInviteElement> helpPageElement = CID.Find(UiWindowNameEnum.SecondJobChangeMenu);
    if ( helpPageElement.HasValue ) {
      ContentInviteElement CIE = helpPageElement.Value;

      // わくわくヘルプが使えるならば
      if ( CIE.isEnable ) {
        // わくわくヘルプのページ取得
        m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(CIE.help_book_id);
      }
    }

    if ( m_helpBookElement == null ) {
      m_helpBookButton.SetActive(false);
    }
  }

  /// <summary>
  /// Update only runs while the object is active. After the menu is hidden for a job change or
  /// help, the latch stays set until the first frame after reactivation.
  /// </summary>
  void Update() {
    m_isClick = false;
  }

  /// <summary>
  /// Dispatch is by the clicked object's name. The first chain handles the close, OK and help
  /// buttons; the second handles the skill list button and job bars.
  /// </summary>
  public override void OnChildClick (GameObject component)
  {
    if(m_isClick) return;
    m_isClick = true;

    string name = component.name;
    if(name == "CancelBtn") {
      ClickCloseButton();
    } else
    if(name == "OKBtn") {
      ClickOKButton();
    } else
    if(name == "HelpBookButton") {
      ClickHelpBookButton();
    }

    if(name == "SkillListButton") {
      ClickSkillLIstButton();
    } else
      if (name == "SecondJobChangeBar")
    {
      ClickSecondJobChangeBar(component);
    }
  }

  /// <summary>
  /// Must be called after Awake, since CreateBar uses m_JobBarList and m_FocusCom, which Awake sets
  /// up.
  /// </summary>
  public void Init () {
    CreateBar();
  }

  // Back key was pressed.
  public override void OnBackKey()
  {
    if(m_isBackKey) ClickCloseButton();
  }

  private void ClickCloseButton () {
    SecondJobChangeMenuManager.Inst.Close();
  }

  /// <summary>
  /// The action follows whichever detail root SetJobInfo last activated. Locked jobs open the
  /// unlock menu; unlocked and mastered jobs start a job change. The change runs on the manager
  /// because this object is deactivated first, and Unity does not run coroutines on an inactive
  /// object.
  /// </summary>
  private void ClickOKButton() {
    if(m_LockRoot.activeSelf) {
      SecondJobChangeMenuManager.Inst.ChangeUnlockMenu(m_NowSelectBar.JobInfo);
    }
    else if(m_UnlockRoot.activeSelf) {
      gameObject.SetActive(false);
      SecondJobChangeMenuManager.Inst.StartCoroutine(JobChange());
    }
    else if(m_MasterRoot.activeSelf) {
      gameObject.SetActive(false);
      SecondJobChangeMenuManager.Inst.StartCoroutine(JobChange());
    }
  }

  // helpBookボタンを押したときの処理
  private void ClickHelpBookButton () {
    if ( m_helpBookElement == null ) return;
    gameObject.SetActive(false);
    HelpContentExec hce = HelpContentExec.Create(
        (bool res) => {
            gameObject.SetActive(true);
        },
        m_helpBookElement
    );
  }
  private void ClickSkillLIstButton() {
    SecondJobChangeMenuManager.Inst.ChangeSkillListMenu(m_NowSelectBar);
  }

  /// <summary>
  /// Selection order matters: the new bar is selected before the old one is deselected, and only
  /// then is the right-hand panel refilled for the new bar's state.
  /// </summary>
  private void ClickSecondJobChangeBar(GameObject obj) {
    SecondJobChangeMenuBar jobBar = obj.GetComponent<SecondJobChangeMenuBar>();
    if(jobBar == m_NowSelectBar) return;
    // Question bars have state Hide and cannot be selected. Reselecting the current bar does
    // nothing.
    if(jobBar.JobState == SecondJobChangeMenuBar.SecondJobState.Hide) return;
    jobBar.Select();
    if(m_NowSelectBar != null) m_NowSelectBar.NonSelect();
    m_NowSelectBar = jobBar;
    SetJobInfo(jobBar.JobState, jobBar.JobInfo);
  }

  private void SetJobInfo(SecondJobChangeMenuBar.SecondJobState state, JobElement jobInfo) {
    if(state == SecondJobChangeMenuBar.SecondJobState.Lock) {
      SetLockInfo(jobInfo);
    }
    else if(state == SecondJobChangeMenuBar.SecondJobState.Unlock) {
      SetUnlockInfo(jobInfo);
    }
    else if(state == SecondJobChangeMenuBar.SecondJobState.Master) {
      SetMasterInfo(jobInfo);
    }
  }

  /// <summary>
  /// The job's storage entry is found by a linear scan that keeps the last match. For entries with
  /// job_no 3, 5 and 3 and jobInfo.id 3, the third entry is used. With no match, the freshly
  /// constructed default remains.
  /// </summary>
  private void SetMasterInfo(JobElement jobInfo) {
    m_LockRoot.SetActive(false);
    m_UnlockRoot.SetActive(false);
    m_MasterRoot.SetActive(true);

    m_MasterHaveJEXPValLabel.text = string.Format("{0}", SecondJobChangeMenuManager.Inst.NowJobEXP);
    m_OKButtonLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_3176 );
    JobStrageRespons.JobStrageInfo jobInfoStrage = new JobStrageRespons.JobStrageInfo();
    List<JobStrageRespons.JobStrageInfo> jobInfoList = SecondJobChangeMenuManager.Inst.JobStrageList;

    for(int i = 0; i < jobInfoList.Count; i++) {
      JobStrageRespons.JobStrageInfo bufInfo = jobInfoList[i];

      if(bufInfo.job_no == jobInfo.id) {
        jobInfoStrage = jobInfoList[i];
      }
    }

    // A zero skill item number means no master skill is recorded, so a placeholder icon and text
    // are shown instead of a skill lookup.
    if(jobInfoStrage.master_skillitem_no != 0) {
      SkillItemElement masterSkill = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(jobInfoStrage.master_skillitem_no);
      AtlasResources.inst.SetSkillSpriteAtlas( m_MasterSkillIConSprite, masterSkill.icon_texture_name );
      m_MasterSkillNameLabel.text = masterSkill.japanese_name;
    }
    else {
      m_MasterSkillIConSprite.atlas = AtlasResources.inst.novice_atlas1;
      m_MasterSkillIConSprite.spriteName = "cmn_noimg_skill";
      m_MasterSkillNameLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_3174 );
    }
    m_RightTitleLabel.text = jobInfo.name;

    // The EXP set above from the current job is replaced with the stored EXP only when a different
    // job is shown. For the current job the OK button is greyed out and its collider is disabled,
    // so it cannot be clicked.
    if(jobInfo.id != SecondJobChangeMenuManager.Inst.NowJobNo) {
      m_MasterHaveJEXPValLabel.text = string.Format("{0}", jobInfoStrage.job_exp);
      m_OKButtonLabel.color = Color.white;
      m_OKButtonSprite.color = Color.white;
      m_OKButton.GetComponent<Collider>().enabled = true;
    } else {
      m_OKButtonLabel.color = Color.gray;
      m_OKButtonSprite.color = Color.gray;
      m_OKButton.GetComponent<Collider>().enabled = false;
    }
  }

  /// <summary>
  /// Shows the unlock conditions for a locked job. This needs a secondFeatureSettingData entry for
  /// the id; CreateBar only makes non-rank-1 job bars when that entry exists.
  /// </summary>
  private void SetLockInfo(JobElement jobInfo) {
    m_LockRoot.SetActive(true);
    m_UnlockRoot.SetActive(false);
    m_MasterRoot.SetActive(false);
    SecondFeatureSettingElement sfse = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(jobInfo.id);
    string description = string.Empty;
    // The text is the level requirement, then a fixed line, then each required item's name and
    // count appended with no separator. For unlockItemDict {101: 2}, item 101's jpName followed by
    // " 2" is appended.
    description = string.Format(StringTable.GetStringTable( StringTable.TableData.ST_STRING_ID_3169 ), sfse.unlockLevel);
    description = description + StringTable.GetStringTable( StringTable.TableData.ST_STRING_ID_3170 );
    foreach(int id in sfse.unlockItemDict.Keys) {
      int num = sfse.unlockItemDict[id];
      ItemElement itemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(id);
      description = description + string.Format("{0} {1}", itemInfo.jpName, num);
    }
    m_LockConditionPanel.DescText = description;
    m_LockConditionPanel.ScrollReset();
    m_LockJobDescPanel.DescText = jobInfo.descript;
    m_LockJobDescPanel.ScrollReset();
    m_RightTitleLabel.text = jobInfo.name;

    m_OKButtonLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_3175 );
    m_OKButtonLabel.color = Color.white;
    m_OKButtonSprite.color = Color.white;
    // Locked jobs always get an enabled OK button, which leads to the unlock menu.
    m_OKButton.GetComponent<Collider>().enabled = true;
  }

  /// <summary>
  /// As in SetMasterInfo, the storage entry is the last matching one. For the current job, the EXP
  /// comes from the manager's live value and OK is disabled; otherwise the stored EXP is shown and
  /// OK is enabled.
  /// </summary>
  private void SetUnlockInfo(JobElement jobInfo) {
    m_LockRoot.SetActive(false);
    m_UnlockRoot.SetActive(true);
    m_MasterRoot.SetActive(false);
    JobStrageRespons.JobStrageInfo jobStrageInfo = new JobStrageRespons.JobStrageInfo();
    List<JobStrageRespons.JobStrageInfo> list = SecondJobChangeMenuManager.Inst.JobStrageList;

    for(int i=0; i<list.Count; i++) {
      if(list[i].job_no == jobInfo.id) {
        jobStrageInfo = list[i];
      }
    }
    m_UnlockJobDescPanel.DescText = jobInfo.descript;
    m_UnlockJobDescPanel.ScrollReset();
    m_OKButtonLabel.text = StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_3176 );
    if(jobInfo.id == SecondJobChangeMenuManager.Inst.NowJobNo) {
      m_OKButtonLabel.color = Color.gray;
      m_OKButtonSprite.color = Color.gray;
      m_UnlockHaveJEXPValLabel.text = string.Format("{0}", SecondJobChangeMenuManager.Inst.NowJobEXP);
      m_OKButton.GetComponent<Collider>().enabled = false;
    }
    else {
      m_UnlockHaveJEXPValLabel.text = string.Format("{0}", jobStrageInfo.job_exp);
      m_OKButtonLabel.color = Color.white;
      m_OKButtonSprite.color = Color.white;
      m_OKButton.GetComponent<Collider>().enabled = true;
    }
    m_RightTitleLabel.text = jobInfo.name;
  }

  /// <summary>
  /// Sends the change request for the selected bar's job with a connect dialog up, then shows a
  /// modal popup with success or failure text and waits for it to close. On success it reloads data
  /// before redrawing.
  /// </summary>
  private IEnumerator JobChange() {
    m_isBackKey = false;
    ServerApiResult res = ServerApiResult.None;
    int takeOff = 0;

    CommonUtilBase.CreateConnectDialog();
    yield return CommonApi.JobChangeStart((ServerApiResult arg1, int arg2) => {
      res = arg1;
      takeOff = arg2;
    }, m_NowSelectBar.JobInfo.id);
    CommonUtilBase.DeleteConnectDialog();

    // create window
    GameObject refWindow = CommonApiBase.CreateUi(GameConstants.UI_PREFAB_PATH, GameConstants.POPUP_CONFIRM_PREFAB);
    OKWindow okWindow = refWindow.AddComponent<OKWindow>();
    okWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.ST_STRING_ID_10));

    // The API's second callback value is stored in takeOff; when it is 1, an extra notice is shown
    // in addition to the popup.
    if (takeOff == 1) {
      UGUI.InformTextWindow.ShowText(StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_2187 ), false);
    }

    if (res == ServerApiResult.GAMEAPIRESULT_OK) {
      okWindow.SetText(StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_2161 ),
          string.Format(StringTable.GetStringTable ( StringTable.TableData.ST_STRING_ID_2162 ), m_NowSelectBar.JobInfo.name ));
    } else {
      okWindow.SetText(StringTable.GetStringTable(StringTable.TableData.ST_STRING_ID_2170),
          StringTable.GetStringTable(StringTable.TableData.ST_STRING_ID_2171));
    }
    okWindow.SetModal();

    // The popup is polled once per frame until it deactivates itself, then destroyed immediately
    // so the follow-up loads run without it.
    while (refWindow.activeSelf) {
      yield return null;
    }
    DestroyImmediate(refWindow);

    if (res == ServerApiResult.GAMEAPIRESULT_OK) {
      CommonUtilBase.CreateConnectDialog();

      // Reloading the character stats and job storage first matters: SetJobInfo at the end reads
      // NowJobNo, NowJobEXP and JobStrageList, so without this it would draw the old job as
      // current.
      yield return SecondJobChangeMenuManager.Inst.StartCoroutine(SecondJobChangeMenuManager.Inst.GetCharStat());
      yield return SecondJobChangeMenuManager.Inst.StartCoroutine(SecondJobChangeMenuManager.Inst.GetJobStrageInfo());

      // 装備解除
      yield return SecondJobChangeMenuManager.Inst.StartCoroutine(RemoveEquip());
      yield return RemoveSkill();

      yield return SecondJobChangeMenuManager.Inst.StartCoroutine(PlayerController.inst.LoadSkillBoostList());

      CommonUtilBase.DeleteConnectDialog();
      SetJobInfo(m_NowSelectBar.JobState, m_NowSelectBar.JobInfo);
    }

    // Reached on both success and failure, so the menu always comes back and the back key works
    // again.
    m_isBackKey = true;
    gameObject.SetActive(true);
  }

  /// <summary>
  /// Static and started through CommonUtilBase, so it does not depend on this menu being active.
  /// </summary>
  public static Coroutine RemoveSkill()
  {
    return CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ShortcutSkillLearningCheck(null, null, 0.0f, true));
  }

  /// <summary>
  /// Fetches the equipment list, then the inventory bag, and passes both to AvatarUtil to reapply
  /// the player's avatar. The last step runs on the manager, which stays active.
  /// </summary>
  public static IEnumerator RemoveEquip()
  {
    EquipListResponsePacket eqResPacket = null;

    // 装備一覧の取得
    yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(eqRes => eqResPacket = eqRes, new EquipListRequestPacket());

    // アイテム一覧取得
    InventoryListResponsePacket.Bag[] items = null;
    yield return CommonApi.GetInventoryItemListStart(arg1 => {items = arg1.inBag;});

    var obj = SecondJobChangeMenuManager.Inst;
    yield return obj.StartCoroutine(AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, eqResPacket, items));
  }

  /// <summary>
  /// Rebuilds every bar from DispJobInfoList. Rank-1 jobs are always Unlock and are selected as
  /// they are created, and their panel is shown. Jobs without a feature setting get no bar. Jobs
  /// above the player's level get a question bar with no JobInfo. Other jobs are Lock if absent
  /// from JobStrageList, otherwise Master or Unlock per the manager's isMaster.
  /// </summary>
  private void CreateBar() {
    BarDestroy();
    m_NowSelectBar = null;
    foreach(JobElement info in SecondJobChangeMenuManager.Inst.DispJobInfoList) {
      if(info.jobRank == 1) {
        SecondJobChangeMenuBar unlockBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SecondJobChangeMenuManager.m_SecondJobChangeBarName, true).GetComponent<SecondJobChangeMenuBar>();
        unlockBar.JobInfo = info;
        m_ScrollBarPanel.AddBar(unlockBar.gameObject, this);
        m_JobBarList.Add(unlockBar);
        unlockBar.JobState = SecondJobChangeMenuBar.SecondJobState.Unlock;
        SetJobInfo(unlockBar.JobState, unlockBar.JobInfo);

        // The selection ends on the last rank-1 job in list order. If there is none, no bar is
        // selected.
        m_NowSelectBar = unlockBar;
        m_NowSelectBar.Select();
        continue;
      }
      SecondFeatureSettingElement sfse = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(info.id);
      if ( sfse == null )
      { continue; }
      if ( sfse.unlockLevel > SecondJobChangeMenuManager.Inst.NowLevel )
      {
        SecondJobChangeMenuBar quesBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SecondJobChangeMenuManager.m_SecondJobChangeBarName, true).GetComponent<SecondJobChangeMenuBar>();
        quesBar.SetQuestionBar();
        m_ScrollBarPanel.AddBar(quesBar.gameObject, this);
        m_JobBarList.Add(quesBar);
        continue;
      }
      SecondJobChangeMenuBar jobBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SecondJobChangeMenuManager.m_SecondJobChangeBarName, true).GetComponent<SecondJobChangeMenuBar>();
      jobBar.JobInfo = info;
      m_ScrollBarPanel.AddBar(jobBar.gameObject, this);
      m_JobBarList.Add(jobBar);
      jobBar.ReincarnationIconEnable = false;
      if(isUnlock(info.id)) {
        if(SecondJobChangeMenuManager.Inst.isMaster(info.id)) {
          jobBar.JobState = SecondJobChangeMenuBar.SecondJobState.Master;
        } else {
          jobBar.JobState = SecondJobChangeMenuBar.SecondJobState.Unlock;
        }
      } else {
        jobBar.JobState = SecondJobChangeMenuBar.SecondJobState.Lock;
      }
    }

    // Focus is rebuilt here because the focus set made in Awake had no bars.
    m_ScrollBarPanel.ScrollReset(false);
    m_FocusCom.SetParts(GetFocusObjList(), true);
  }

  /// <summary>
  /// A job counts as unlocked when any storage entry has its job number. For example, JobStrageList
  /// with job_no 2 and 7 makes ids 2 and 7 unlocked and every other id locked.
  /// </summary>
  private bool isUnlock(int jobID) {
    foreach(JobStrageRespons.JobStrageInfo info in SecondJobChangeMenuManager.Inst.JobStrageList) {
      if(info.job_no == jobID) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Clears the selection and the list together with destroying the bars, so no stale reference to
  /// a destroyed bar remains.
  /// </summary>
  private void BarDestroy() {
    m_NowSelectBar = null;
    m_JobBarList.Clear();

    m_ScrollBarPanel.AllBarDestroy();
  }

  private void SetFocus() {
    m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
  }

  /// <summary>
  /// Focus order: bars, close button, locked-panel scroll parts, skill list button, unlocked
  /// description parts, then OK. Parts of all three panels are listed whichever root is active. The
  /// help book button is not included.
  /// </summary>
  private List<GameObject> GetFocusObjList() {
    List<GameObject> retList = new List<GameObject>();
    foreach(SecondJobChangeMenuBar item in m_JobBarList) {
      retList.Add(item.gameObject);
    }
    retList.Add(m_CloseButton);

    retList.AddRange(m_LockJobDescPanel.GetFocusObjList());
    retList.AddRange(m_LockConditionPanel.GetFocusObjList());

    retList.Add(m_SkillListButton);

    retList.AddRange(m_UnlockJobDescPanel.GetFocusObjList());

    retList.Add(m_OKButton);

    return retList;
  }
}
