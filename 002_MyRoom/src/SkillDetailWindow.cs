/*
 * Drives the skill detail panel of the skill menu. InfoUpdate takes a selected SkillItemElement
 * and works out whether it is learned, then ChangeDispState sets labels, buttons and the normal or
 * skill-boost layout from the skill's trigger. Each frame, LateUpdate redraws the refresh-skill
 * description and progress bar from SkillWindowManager, and Update redraws the boost button and
 * remaining time while PlayerController reports a boost state other than NONE. Button clicks
 * arrive in OnChildClick and start coroutines that hide this window and the owning
 * SkillMenuWindow, open a confirmation, level-up, branch, shortcut or boost window, and show both
 * again when that window finishes. The boost slider maps a 1-based table ID to a slider position
 * and back, and PlayerController boost events are subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Expects m_SkillMenuWindow to be set by Create and InfoUpdate to run before any button handler,
/// since those handlers read m_SelectSkill and m_SkillMenuWindow without null checks.
/// </summary>
public class SkillDetailWindow : UiPanelControl {
    #region SerializeField
    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_SkillNameLabel;

    [SerializeField]
    private UILabel m_SkillLevelLabel;

    [SerializeField]
    private UILabel m_SkillSpLabel;

    [SerializeField]
    private UILabel m_SkillLvTextLabel;

    [SerializeField]
    private UISprite m_SkillTexture;

    [SerializeField]
    private GameObject m_DetailWindow;

    [SerializeField]
    private GameObject m_ShortCutButton;

    [SerializeField]
    private GameObject m_LevelUpButton;

    [SerializeField]
    private UIDraggablePanel m_DraggablePanel;
    
    [SerializeField]
    private UIPanel m_Panel;
    
    [SerializeField]
    private GameObject m_ScrollBarBackObj;

    [SerializeField]
    private GameObject m_ScrollBarForGrObj;

    [SerializeField]
    private UIFilledSprite m_ProgressBarSprite;

    [SerializeField]
    private UILabel m_ShortCutButtonLabel;

    [SerializeField]
    private UILabel m_LevelUpButtonLabel;

    [SerializeField]
    private UILabel m_SkillDetailLabel;

    [SerializeField]
    private GameObject m_SkillBoostButton;

    [SerializeField]
    private UILabel m_SkillBoostButtonLabel;

    [SerializeField]
    private Collider m_SkillBoostButtonCollider;

    [SerializeField]
    private UISprite m_SkillBoostButtonSprite;

    [SerializeField]
    private UILabel m_SkillBoostDescriptionLable;

    [SerializeField]
    private UILabel m_SkillBoostEffectTimeTextLabel;

    [SerializeField]
    private UILabel m_SkillBoostEffectTimeLabel;
    
    [SerializeField]
    private UILabel m_SkillBoostCoolTimeTextLabel;

    [SerializeField]
    private UILabel m_SkillBoostCoolTimeLabel;

    [SerializeField]
    private UILabel m_SkillBoostNeedJexpTextLabel;

    [SerializeField]
    private UILabel m_SkillBoostNeedJexpLabel;

    [SerializeField]
    private UILabel m_SkillBoostSettingTextLabel;

    /// <summary>
    /// Has one step per skillBoostTableData row; its 0..1 value maps to skillBoostSettingID.
    /// </summary>
    [SerializeField]
    private UISlider skillBoostSettingSlider;

    [SerializeField]
    private GameObject m_SkillBoostRemainingTimeDispRoot;

    [SerializeField]
    private UILabel m_SkillBoostRemainingTimeTextLabel;

    /// <summary>
    /// After ChangeDispState exactly one of this root and m_SkillBoostDispRoot is active, chosen by
    /// whether the skill uses the boost view.
    /// </summary>
    [SerializeField]
    private GameObject m_NormalSkillDispRoot;

    [SerializeField]
    private GameObject m_SkillBoostDispRoot;

    #endregion

    /// <summary>
    /// Owning menu, set only by Create; the click flows hide and re-show it together with this
    /// window.
    /// </summary>
    private SkillMenuWindow m_SkillMenuWindow;
    private SkillItemElement m_SelectSkill;
    /// <summary>
    /// Next-level entries for the selected skill. InfoUpdate clears it and only CheckSKillLevelUp
    /// refills it; EnterTask uses it to choose between the branch window and the level-up window.
    /// </summary>
    private List<SkillItemElement> m_NextLvSkills;
    /// <summary>
    /// True when IsLearnNormal finds the skill in any of its three sources or the shortcut debug
    /// flag is on; it selects Learn behaviour versus level-up behaviour.
    /// </summary>
    private bool m_IsLearnFlag;
    /// <summary>
    /// Passed in by InfoUpdate; when true, the Learn button stays hidden for unlearned skills.
    /// </summary>
    private bool m_IsMaster;
    /// <summary>
    /// Both maxima are read from constData in Awake; SetRefreshUsing divides them by 60 before
    /// using them as the bar's full range.
    /// </summary>
    private int m_RefreshSkillRestTimeMax;
    private int m_RefreshSkillChargeTimeMax;
    /// <summary>
    /// Boost or cool-down seconds read each frame by SkillBoostDispChangeTask; InfoUpdate zeroes
    /// it.
    /// </summary>
    private float m_BuffRemainingTime;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Layout of the normal detail view; the boost view reuses x and z and shrinks the height by
    /// 100.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, -52f, 0);
    private readonly Vector3 DEFAULT_PANEL_SCALE = new Vector3(430f, 444f, 1f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 430f, 444f);
    private readonly Vector3 DEFAULT_DETAIL_POS = new Vector3(-200f, 200f, -1f);

    /// <summary>
    /// Row count of skillBoostTableData, set in InitSkillBoostInfo; it is also the highest valid
    /// setting ID.
    /// </summary>
    private int skillBoostTableNum;
    /// <summary>
    /// 1-based boost table ID chosen on the slider, kept within 1..skillBoostTableNum;
    /// SaveSkillBoostInfo persists it.
    /// </summary>
    private int skillBoostSettingID;

    public SkillItemElement SelectSkill {
        get { return m_SelectSkill; }
    }

    /// <summary>
    /// Builds the UI and ties it to its menu. m_SkillMenuWindow stays null unless the window comes
    /// from here, and the click flows dereference it.
    /// </summary>
    public static SkillDetailWindow Create(SkillMenuWindow menu) {
        SkillDetailWindow win = CommonApiBase.CreateUi("SkillDetailWindow_Root", "Common_Detail_Window").GetComponent<SkillDetailWindow>();
        win.m_SkillMenuWindow = menu;
        return win;
    }

    protected override void Awake() {
        // SetText fills the captions before anything shows. ChangeSkillBoostDispState always picks
        // the normal layout here because m_SelectSkill is still null, whatever the boost state.
        // int.Parse throws if either constant's first value is not an integer.
        base.Awake();

        SetText();
        ChangeSkillBoostDispState(PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE);
        m_RefreshSkillChargeTimeMax = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REFRESH_SKILL_CHARGE_TIME_MAX).value[0]);
        m_RefreshSkillRestTimeMax = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REFRESH_SKILL_REST_TIME_MAX).value[0]);

        // InitSkillBoostInfo subscribes to PlayerController events; TermRegistEvent in OnDestroy
        // must remove them, or PlayerController keeps references to this destroyed window.
        AddRedirectComponent();
        InitSkillBoostInfo();
        SetFocus();
    }

    private void Update() {
        // Per-frame boost countdown. Nothing here runs once the state is NONE, so that last change
        // comes through the ChangeSkillBoostNoneState event.
        if (PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE) {
            SkillBoostDispChangeTask();
        }
    }

    private void OnDestroy() {
        TermRegistEvent();
    }

    protected override void LateUpdate() {
        // Keeps the refresh skill's description and bar current while it is selected. It returns
        // early when no manager exists, while refresh info is being updated, when nothing is
        // selected, when no refresh skill is known, or when the refresh skill is a different item.
        base.LateUpdate();

        if (SkillWindowManager.m_inst == null) return;

        //リフレッシュ情報の更新中は表示を更新しない
        if (SkillWindowManager.m_inst.IsRefreshSkillUpdate) return;

        var refreshSkillNullable = SkillWindowManager.m_inst.RefreshSkill;
        if (m_SelectSkill == null || !refreshSkillNullable.HasValue) return;

        var refreshSkill = refreshSkillNullable.Value;
        if (refreshSkill.skillitem_no != m_SelectSkill.skill_item_no) return;

        // A null enable counts as not in use.
        bool isRefreshUsing = refreshSkill.enable.HasValue ? refreshSkill.enable.Value : false;

        int refreshMimute = GetRefreshSkillRestTime();
        m_SkillDetailLabel.text = DetailTextSet(isRefreshUsing, refreshMimute);
        SetRefreshUsing(isRefreshUsing, refreshMimute);
    }



    void AddRedirectComponent() {
        // Gives the boost button a UiComponentControl pointing back at this panel; OnClickTask
        // then recognises the button by its GameObject name.
        m_SkillBoostButton.AddComponent<UiComponentControl>().panelControll = this;
    }

    private void SetText() {
        // Fills the fixed captions once. The level-up, shortcut and boost button captions change
        // with state, so LearnButtonChange and SetSkillBoostButtonEnable rewrite them later.
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MenuText_SkillDetail);
        m_ShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_ShortCut);
        m_LevelUpButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_LvUp);
        m_SkillBoostDescriptionLable.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_SkillBoostDescription);
        m_SkillBoostEffectTimeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_BoostEffectTime);
        m_SkillBoostCoolTimeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_CoolTime);
        m_SkillBoostNeedJexpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_JobPower);
        m_SkillBoostButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_UseSkillBoostGuage);
        m_SkillBoostSettingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_UseRateSetting);
    }

    /// <summary>
    /// スキル情報の更新
    /// </summary>
    /// <param name="ele"></param>
    public void InfoUpdate(SkillItemElement ele, bool isMaster) {

        // The selection is stored first because every later step in this method reads
        // m_SelectSkill.
        m_SelectSkill = ele;
        m_IsMaster = isMaster;

        // 表示処理開始
        m_IsLearnFlag = IsLearnNormal(m_SelectSkill.skill_item_no) || ShortCutManager.m_inst.DebugSkillFlag;
        // Resets the scroll position and clip range so a new skill starts at the top instead of
        // where the last one was scrolled.
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_SkillNameLabel.text = m_SelectSkill.japanese_name;
        m_SkillLevelLabel.text = m_SelectSkill.skill_level.ToString();
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        m_DraggablePanel.DisableSpring();
        m_NextLvSkills = SkillWindowManager.m_inst.FindNextLevelSkill(m_SelectSkill.skill_item_no);
        AtlasResources.inst.SetSkillSpriteAtlas(m_SkillTexture, m_SelectSkill.icon_texture_name);

        // スキルの詳細説明のはみ出し量計算
        m_DetailWindow.GetComponent<Collider>().enabled = false;
        // The detail window's collider is turned on only when the scaled label height comes within
        // 10 of the window's height. Example: a label 440 tall against a 444 window gives 440 >
        // 434, so the collider is enabled.
        var labelSize = m_SkillDetailLabel.relativeSize;
        float posY = labelSize.y * m_SkillDetailLabel.transform.localScale.y;
        if (posY > m_DetailWindow.transform.localScale.y - 10.0f) {
            m_DetailWindow.GetComponent<Collider>().enabled = true;
        }

        m_BuffRemainingTime = 0f;
        // Cleared before ChangeDispState. Only the ACTIVE, JOB and passive branches refill it
        // through CheckSKillLevelUp, so for other triggers EnterTask finds it null and stops after
        // its refresh step.
        m_NextLvSkills = null;

        //ボタンの表示等の処理.
        ChangeDispState(ele);

    }

    /// <summary>
    /// ボタン表示時の見た目の変更・処理
    /// </summary>
    private void ChangeDispState(SkillItemElement setSkillItem) {
        // LearnButtonChange runs before the trigger switch, so the SetActive calls in the switch
        // override its shortcut and level-up choices for the triggers that set them. While refresh
        // data is updating, the minute count is forced to 0.
        var isRefreshUsing = GetIsRefreshUsing();
        var refreshMinute = SkillWindowManager.m_inst.IsRefreshSkillUpdate ? 0 : GetRefreshSkillRestTime();

        LearnButtonChange(m_IsLearnFlag, isRefreshUsing);
        m_SkillDetailLabel.text = DetailTextSet(isRefreshUsing, refreshMinute);

        // Trigger values with no case leave the labels and buttons as the previous skill left
        // them.
        var trigger = (SkillItemElement.SkillTrigger)setSkillItem.trigger;
        switch (trigger) {
            case SkillItemElement.SkillTrigger.ACTIVE:
            case SkillItemElement.SkillTrigger.JOB:
                SkillElement skillElement = GlobalResources.GLOBAL_RESOURCES.skillData.find(setSkillItem.charge0_normal_skill_id);
                if (skillElement != null) {
                    m_SkillSpLabel.text = string.Empty;
                    // Example: consume_skill_point 5 and consume_jobexp 0 give only the SP text
                    // and an enabled label; when both are 0 the label is empty and disabled.
                    if (skillElement.consume_skill_point > 0) {
                        m_SkillSpLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_ConsumeSp), skillElement.consume_skill_point) + "SP";
                    }
                    if (skillElement.consume_jobexp > 0) {
                        m_SkillSpLabel.text += string.Format(StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_ConsumeJobExp), skillElement.consume_jobexp);
                    }
                    m_SkillSpLabel.enabled = skillElement.consume_skill_point > 0 || skillElement.consume_jobexp > 0;
                }
                else {
                    m_SkillSpLabel.enabled = false;
                }
                // Unique skills have no level shown, so both level labels are hidden.
                m_SkillLvTextLabel.enabled = !setSkillItem.unique_flg;
                m_SkillLevelLabel.enabled = !setSkillItem.unique_flg;
                m_ProgressBarSprite.enabled = false;

                if (m_IsLearnFlag) { //取得している場合
                    CheckSKillLevelUp(setSkillItem.skill_item_no);
                    // The shortcut button shows only when IsSkillFromSlot is true, replacing
                    // LearnButtonChange's choice. Level-up is hidden for unique skills, and for
                    // slot skills while the menu reports a novice job.
                    bool isActiveFromSlot = SkillWindowManager.m_inst.IsSkillFromSlot(m_SelectSkill.skill_item_no);
                    m_ShortCutButton.SetActive(isActiveFromSlot);
                    m_LevelUpButton.SetActive((!isActiveFromSlot || !m_SkillMenuWindow.IsJobNovice) && !setSkillItem.unique_flg);
                }
                else {
                    // For an unlearned skill the button reads Learn and appears only when a next
                    // level exists and isMaster was false.
                    CheckSKillLevelUp(setSkillItem.skill_item_no);
                    m_LevelUpButton.SetActive(m_NextLvSkills != null && m_NextLvSkills.Count > 0 && !m_IsMaster);
                }
                break;

            case SkillItemElement.SkillTrigger.PASSIVE_USER:
            case SkillItemElement.SkillTrigger.PASSIVE_COUNTER:
            case SkillItemElement.SkillTrigger.PASSIVE_DAMAGE:
            case SkillItemElement.SkillTrigger.PASSIVE_STATUS:
                m_SkillSpLabel.enabled = false;

                if (m_IsLearnFlag) {
                    // Same level-up rules as ACTIVE and JOB, but the shortcut button keeps
                    // LearnButtonChange's choice.
                    CheckSKillLevelUp(setSkillItem.skill_item_no);
                    bool isPassiveFromSlot = SkillWindowManager.m_inst.IsSkillFromSlot(m_SelectSkill.skill_item_no);
                    m_LevelUpButton.SetActive((!isPassiveFromSlot || !m_SkillMenuWindow.IsJobNovice) && !setSkillItem.unique_flg);
                }
                else {
                    CheckSKillLevelUp(setSkillItem.skill_item_no);
                    m_LevelUpButton.SetActive(m_NextLvSkills != null && m_NextLvSkills.Count > 0 && !m_IsMaster);
                }
                break;

            case SkillItemElement.SkillTrigger.DEFENCE:
                m_SkillSpLabel.enabled = false;
                // Defence skills never show the level-up button.
                m_LevelUpButton.SetActive(false);
                break;

            case SkillItemElement.SkillTrigger.MOTION:
            case SkillItemElement.SkillTrigger.EMOTION:
            case SkillItemElement.SkillTrigger.ACTION:
                // Only the SP label is hidden; the buttons keep the state LearnButtonChange gave
                // them.
                m_SkillSpLabel.enabled = false;
                break;

            case SkillItemElement.SkillTrigger.REFRESH:
                m_SkillSpLabel.enabled = false;
                m_SkillLvTextLabel.enabled = false;
                m_SkillLevelLabel.enabled = false;
                // The bar serves as the refresh indicator and is shown only for a learned skill;
                // SetRefreshUsing gives its fill and LateUpdate keeps it current.
                m_ProgressBarSprite.enabled = m_IsLearnFlag;
                SetRefreshUsing(isRefreshUsing, refreshMinute);
                break;

            case SkillItemElement.SkillTrigger.BOOST:
                m_SkillSpLabel.enabled = false;
                m_ProgressBarSprite.enabled = false;
                m_LevelUpButton.SetActive(false);
                break;
        }

        // スキルブースト対象スキルならスキルブースト画面へ切り替え
        bool isSkillBoost = PlayerController.inst.CheckSkillBoostTargetSkill(setSkillItem.skill_item_no)
            || (PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE && trigger == SkillItemElement.SkillTrigger.BOOST);

        // The boost layout is used for boost target skills, and for the BOOST skill itself while a
        // boost state other than NONE runs; the remaining-time root and the two content roots
        // follow the same flag.
        ChangeSkillBoostDispState(isSkillBoost);
        m_SkillBoostRemainingTimeDispRoot.SetActive(isSkillBoost);
        m_NormalSkillDispRoot.SetActive(!isSkillBoost);
        m_SkillBoostDispRoot.SetActive(isSkillBoost);
    }

    /// <summary>
    /// 次のレベルのスキルが存在しないかどうか
    /// </summary>
    /// <param name="skillNo"></param>
    /// <returns></returns>
    private bool CheckSKillLevelUp(int skillNo) {
        // Refills m_NextLvSkills from the selected skill and returns true when no next level
        // exists, with null and empty lists treated alike.
        m_NextLvSkills = SkillWindowManager.m_inst.FindNextLevelSkill(m_SelectSkill.skill_item_no);

        if (m_NextLvSkills == null) return true;

        return m_NextLvSkills.Count <= 0;
    }

    public string DetailTextSet(bool isRefreshUsing, int refreshMinute) {
        // Concatenates SkillDescription texts in a fixed order: learning conditions (only while
        // unlearned), then the level-up text, then the description. The refresh minutes and in-use
        // flag feed the description's charge fields.
        string description = string.Empty;

        var descriprionText = new SkillDescription(m_SelectSkill);
        descriprionText.charged_time_minutes = refreshMinute;
        descriprionText.charged_enabled = isRefreshUsing;

        if (!m_IsLearnFlag) {
            description += descriprionText.GetLeanConditionText();
        }
        description += descriprionText.GetLevelUpText();
        description += descriprionText.GetDescriptionText();

        return description;
    }


    public bool GetIsRefreshUsing() {
        // True only when the manager's refresh skill is the selected item and its enable flag has
        // a value of true; any missing piece gives false.
        var refreshSkillNullable = SkillWindowManager.m_inst.RefreshSkill;
        if (m_SelectSkill != null) {
            if (refreshSkillNullable != null) {
                var refreshSkill = refreshSkillNullable.Value;
                if (refreshSkill.skillitem_no == m_SelectSkill.skill_item_no && refreshSkill.enable.HasValue) {
                    return refreshSkill.enable.Value;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// サーバからのレスポンスパケットの内容によるスキルの回復時間を分の単位で取得する
    /// </summary>
    /// <returns></returns>
    public int GetRefreshSkillRestTime() {
        // Adds one to the truncated minutes: 90 seconds gives TotalMinutes 1.5, which truncates to
        // 1, plus 1 = 2. A zero or negative time skips the extra minute, so 0 seconds gives 0.
        // When the refresh skill is missing or a different item, the result is 0.
        int minutes = 0;
        var refreshSkillNullable = SkillWindowManager.m_inst.RefreshSkill;
        if (m_SelectSkill != null) {
            if (refreshSkillNullable != null) {
                var refreshSkill = refreshSkillNullable.Value;
                if (refreshSkill.skillitem_no == m_SelectSkill.skill_item_no) {
                    minutes = (int)refreshSkill.charged_time.TotalMinutes;
                    minutes += 1;

                    var erapsed = (int)refreshSkill.charged_time.TotalSeconds;
                    if (erapsed <= 0) return (int)refreshSkill.charged_time.TotalMinutes;

                    return minutes;
                }
            }
        }

        return 0;
    }

    public void SetRefreshUsing(bool enable, int minute) {
        // Fills the bar in sixths. In use (red), rate is minute divided by the rest maximum over
        // 60, plus one extra sixth; otherwise (green), it is one minus minute over the charge
        // maximum over 60. Example: hourMax 10 and minute 4 give rate 0.4, floor(2.4) = 2, plus 1
        // = 3, so the fill is 0.5. When not in use the rate is 0.6, floor(3.6) = 3, and the fill
        // is again 0.5.
        float rate = 0;
        int offset = 0;
        int hourMax = 0;

        if (enable) {
            m_ProgressBarSprite.color = new Color(1f, .25f, .25f, 1f);
            // Integer division: a maximum of 90 gives hourMax 1.
            hourMax = m_RefreshSkillRestTimeMax / 60;
            rate = (float)minute / (float)hourMax;
            offset = 1;
        } else {
            m_ProgressBarSprite.color = new Color(.2f, 1f, .36f, 1f);
            hourMax = m_RefreshSkillChargeTimeMax / 60;
            rate = 1f - (float)minute / (float)hourMax;
            offset = 0;
        }

        m_ProgressBarSprite.fillAmount = 0;
        // A maximum under 60 makes hourMax 0, and the bar stays empty.
        if (hourMax <= 0) return;

        rate = Mathf.Clamp01(rate);
        m_ProgressBarSprite.fillAmount = (Mathf.FloorToInt(rate / (1 / 6f)) + offset) / 6f;
    }

    /// <summary>
    /// スキルが習得済みかどうか
    /// </summary>
    public bool IsLearnNormal(int _skillItemNo){

        // Counts matches of the item number across learned skills, slot-granted skills and
        // LearnSkillsFromReinBonus; any match, duplicates included, means learned.
        var learnSkills = SkillWindowManager.m_inst.LearnSkills;
        var learnSkillsFromSlot = SkillWindowManager.m_inst.LearnSkillsFromSlot;
        //取得REINボーナス
        var learnSkillsReinBonus = SkillWindowManager.m_inst.LearnSkillsFromReinBonus;

        int hitCount = 0;
        for(int i = 0; i < learnSkills.Length; ++i){
            var skillItem = learnSkills[i];
            if(skillItem.skillitem_no == _skillItemNo){
                ++hitCount;
            }
        }
        for(int i = 0; i < learnSkillsFromSlot.Length; ++i) {
            if(learnSkillsFromSlot[i] == _skillItemNo) {
                ++hitCount;
            }
        }
        for(int i = 0; i < learnSkillsReinBonus.Length; ++i) { //スキルボーナスでの取得スキル
            var skillItem = learnSkillsReinBonus[i];
            if(skillItem == _skillItemNo) {
                ++hitCount;
            }
        }

        return hitCount > 0;
    }

    private void LearnButtonChange(bool learnFlag, bool isRefreshSkillUsing) {
        // For learned REFRESH skills the level-up button acts as the on/off toggle and the
        // shortcut button is hidden. Other learned skills get level-up text, and a shortcut button
        // only when they are ACTIVE or default skills.
        if (learnFlag) {
            var skillTrigger = (SkillItemElement.SkillTrigger)m_SelectSkill.trigger;
            m_LevelUpButtonLabel.transform.localScale = new Vector3(25f, 30f, 1f);

            if (skillTrigger == SkillItemElement.SkillTrigger.REFRESH) {
                m_LevelUpButtonLabel.text = (isRefreshSkillUsing) ? StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_Refresh_Using) :
                                                                    StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_Refresh);
                m_ShortCutButton.SetActive(false);
            } else {
                m_LevelUpButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_LvUp);

                if (skillTrigger == SkillItemElement.SkillTrigger.ACTIVE || m_SelectSkill.IsDefaultSKill) {
                    m_ShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_ShortCut);
                    m_ShortCutButton.SetActive(true);
                } else {
                    m_ShortCutButton.SetActive(false);
                }
            }
        }
        else {
            // Unlearned skills use the Learn caption at a 30-wide scale instead of 25.
            m_LevelUpButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_Learn);
            m_LevelUpButtonLabel.transform.localScale = new Vector3(30f, 30f, 1f);

            //デフォルトスキル時はショートカットのみ
            if (m_SelectSkill.IsDefaultSKill) {
                m_ShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_ShortCut);
                m_ShortCutButton.SetActive(true);
            } else {
                m_ShortCutButton.SetActive(false);
            }
        }
    }

    private void ChangeSkillBoostDispState(bool isSkillBoost) {
        // With no selection the normal layout is always used; this is the case Awake hits.
        if (m_SelectSkill == null) {
            NormalDetaileState();
            return;
        }
        if (isSkillBoost) {
            SkillBoostDetailState();
        }
        else {
            NormalDetaileState();
        }
    }

    /// <summary>
    /// 通常詳細画面の表示モードにする
    /// </summary>
    private void NormalDetaileState() {
        // Resets the detail window, clip panel, both scroll bars and the label position together
        // so the clip range matches the window: 430 by 444 at (-15, -52).
        m_DetailWindow.transform.localScale = DEFAULT_PANEL_SCALE;
        m_DetailWindow.transform.localPosition = DEFAULT_PANEL_POS;
        m_Panel.transform.localPosition = m_DetailWindow.transform.localPosition;
        Vector3 bScale = m_ScrollBarBackObj.transform.localScale;
        m_ScrollBarBackObj.transform.localScale = new Vector3(bScale.x, DEFAULT_PANEL_SCALE.y, bScale.z);
        m_ScrollBarForGrObj.transform.localScale = new Vector3(bScale.x, DEFAULT_PANEL_SCALE.y, bScale.z);
        m_Panel.clipRange = new Vector4(0f, 0f, DEFAULT_PANEL_SCALE.x, DEFAULT_PANEL_SCALE.y);

        m_SkillDetailLabel.transform.localPosition = DEFAULT_DETAIL_POS;

        m_SkillBoostRemainingTimeDispRoot.SetActive(false);
    }

    /// <summary>
    /// スキルブースト詳細画面の表示モードにする
    /// </summary>
    private void SkillBoostDetailState() {
        // Sets the same parts as NormalDetaileState, but 100 shorter (344), moved to y -2, with
        // the label raised to y 150.
        float panelScale_Y = DEFAULT_PANEL_SCALE.y - 100.0f;
        m_DetailWindow.transform.localScale = new Vector3(DEFAULT_PANEL_SCALE.x, panelScale_Y, DEFAULT_PANEL_SCALE.z);
        m_DetailWindow.transform.localPosition = new Vector3(DEFAULT_PANEL_POS.x, -2f, DEFAULT_PANEL_POS.z);
        m_Panel.transform.localPosition = m_DetailWindow.transform.localPosition;
        Vector3 bScale = m_ScrollBarBackObj.transform.localScale;
        m_ScrollBarBackObj.transform.localScale = new Vector3(bScale.x, panelScale_Y, bScale.z);
        m_ScrollBarForGrObj.transform.localScale = new Vector3(bScale.x, panelScale_Y, bScale.z);
        m_Panel.clipRange = new Vector4(0f, 0f, DEFAULT_PANEL_SCALE.x, panelScale_Y);

        m_SkillDetailLabel.transform.localPosition = new Vector3(DEFAULT_DETAIL_POS.x, 150f, DEFAULT_DETAIL_POS.z);

        m_SkillBoostRemainingTimeDispRoot.SetActive(true);
    }

    /// <summary>
    /// スキルブースト解放状態の更新
    /// </summary>
    private void SkillBoostDispChangeTask() {
        // The button state is refreshed first. The time shown is the boost time left while
        // boosting, otherwise the cool-down left, and it is captioned as cool-down when not
        // boosting.
        SetSkillBoostButtonEnable(PlayerController.inst.skillBoostState);
        if (PlayerController.inst.skillBoostState == SKILLBOOST_STATE.NONE) return;

        m_BuffRemainingTime = PlayerController.inst.isSkillBoost ? PlayerController.inst.GetBoostLimitTime() : PlayerController.inst.GetCoolLimitTime();
        SetBoostTime(!PlayerController.inst.isSkillBoost, m_BuffRemainingTime);
    }

    /// <summary>
    /// スキルブーストボタンの有効切り替え
    /// </summary>
    /// <param name="state"></param>
    private void SetSkillBoostButtonEnable(SKILLBOOST_STATE state) {
        // During cool-down the collider is off so the button can't be clicked, and both the sprite
        // and the label turn grey; while VALID the caption switches to the stop text.
        bool isCool = state == SKILLBOOST_STATE.COOL_TIME;
        m_SkillBoostButtonCollider.enabled = !isCool;
        Color color;
        color = (isCool) ? Color.grey : Color.white;
        m_SkillBoostButtonSprite.color = color;
        m_SkillBoostButtonLabel.color = color;
        m_SkillBoostButtonLabel.text = (state == SKILLBOOST_STATE.VALID) ? StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_UseSkillBoostGuageStop) :
                                                                           StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_UseSkillBoostGuage);
    }

    private void SetBoostTime(bool isCool, float time) {
        // Treats time as seconds and formats only TimeSpan's Minutes and Seconds parts, so 125
        // gives 2 and 5. The trailing [-] is NGUI markup that ends the most recently opened colour
        // in the label text.
        var timeSpan = TimeSpan.FromSeconds(time);
        var timeText = string.Format(StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_RemainingTime), timeSpan.Minutes, timeSpan.Seconds);
        m_SkillBoostRemainingTimeTextLabel.text = (isCool ? StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_RemainingTime_Cool) : StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_RemainingTime_Boost)) + "\n" + timeText + "\n[-]";
    }

    /// <summary>
    /// スキルブーストの状態変更　ブースト中
    /// </summary>
    private void ChangeSkillBoostState() {
        // PlayerController event handler for a boost starting. Together with the cool-down and
        // NONE handlers below, it sets the layout and button directly, while Update keeps the
        // countdown moving.
        ChangeSkillBoostDispState(true);
        SetSkillBoostButtonEnable(SKILLBOOST_STATE.VALID);
    }

    /// <summary>
    /// スキルブーストの状態変更　ブーストクール中
    /// </summary>
    private void ChangeSkillBoostCoolState() {
        ChangeSkillBoostDispState(true);
        SetSkillBoostButtonEnable(SKILLBOOST_STATE.COOL_TIME);
    }

    /// <summary>
    /// スキルブーストの状態変更　なし
    /// </summary>
    private void ChangeSkillBoostNoneState() {
        ChangeSkillBoostDispState(false);
        SetSkillBoostButtonEnable(SKILLBOOST_STATE.NONE);
    }

    #region スキル習得演出
    public IEnumerator EnterTask() {
        // The in-use flag is read before toggling, so the request asks for the opposite state.
        var isRefreshUsing = GetIsRefreshUsing();

        // リフレッシュスキルは使用設定を切り替える
        if (m_SelectSkill.trigger == (int)SkillItemElement.SkillTrigger.REFRESH) {
            // The server result is ignored; the menu is re-initialised either way.
            yield return CommonApi.LerningSkillUseStart((ServerApiResult res) => { }, m_SelectSkill.skill_item_no, !isRefreshUsing);
            yield return StartCoroutine(m_SkillMenuWindow.Init());
        }

        // Ends here when no next level is known, which includes every trigger whose branch never
        // called CheckSKillLevelUp.
        if (m_NextLvSkills == null || m_NextLvSkills.Count <= 0) {
            yield break;
        }

        // The window stays hidden until the child window's callback. With more than one next level
        // the player picks a branch in SkillBranchWindow; otherwise SkillLevelUpWindow handles the
        // single one and the menu is hidden as well.
        gameObject.SetActive(false);

        if (m_NextLvSkills.Count > 1) {
            SkillBranchWindow.Create((GameConstants.WindowResult res, SkillItemElement ele) => {
                // The window is re-activated before StartCoroutine because Unity does not start
                // coroutines on an inactive object.
                gameObject.SetActive(true);

                if (res == GameConstants.WindowResult.Activity) {
                    // Only an Activity result moves the selection to the chosen branch.
                    m_SelectSkill = ele;
                }
                StartCoroutine(m_SkillMenuWindow.Init());

                m_SkillMenuWindow.gameObject.SetActive(true);
            }, m_SelectSkill, m_NextLvSkills.ToArray());
        } else {
            m_SkillMenuWindow.gameObject.SetActive(false);

            SkillLevelUpWindow.Create((GameConstants.WindowResult res) => {
                gameObject.SetActive(true);
                m_SkillMenuWindow.gameObject.SetActive(true);

                if (res == GameConstants.WindowResult.Activity) {
                    m_SelectSkill = m_NextLvSkills[0];
                }
                StartCoroutine(m_SkillMenuWindow.Init());
            }, m_NextLvSkills[0]);
        }
    }

    IEnumerator LearnTask() {
        // Both windows stay hidden through the whole flow, and every exit shows them again, either
        // directly or from a dialog callback.
        m_SkillMenuWindow.gameObject.SetActive(false);
        gameObject.SetActive(false);

        string submitLabelText = string.Empty;

        // レベル制限
        if (m_SelectSkill.limitLv > PlayerController.inst.playerStatus.level) {
            submitLabelText = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_LimitLv);
        }
        // 取得前提条件.
        var preconditionSkill = SkillWindowManager.m_inst.GetPreconditionSkill(m_SelectSkill.precondition_skill_item_no);
        if (preconditionSkill != null) {
            if (!SkillWindowManager.m_inst.IsPreconditionSkill(m_SelectSkill.precondition_skill_item_no)) {
                submitLabelText = string.Format(StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_NeedSkillItemName),
                                                preconditionSkill.japanese_name + "(" + preconditionSkill.skill_level + ")");
            }
        }
        // JobExp足りるか.
        if (m_SelectSkill.costPoint > PlayerController.inst.playerStatus.jobExperience) {
            submitLabelText = StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_JobPower_Empty);
        }

        if (!string.IsNullOrEmpty(submitLabelText)) {
            OkWindowExec.Create((bool arg1) => {
                m_SkillMenuWindow.gameObject.SetActive(true);
                gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.Value_Sentence_Pov), submitLabelText);
            yield break;
        }

        // 取得確認
        bool leanConfirmationResult = false;
        YesNoExec leanConfirmationWindow;

        leanConfirmationWindow = YesNoExec.Create((bool arg1) => { leanConfirmationResult = arg1; }, 
                                                  StringTable.GetStringTable(StringTable.TableData.Value_Sentence_Pov), 
                                                  StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_SearchForSkillBook) +
                                                  string.Format(StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_SkillLv),
                                                    m_SelectSkill.japanese_name, 
                                                    m_SelectSkill.skill_level));

        // A destroyed Unity object compares as false, so this waits until the dialog is gone.
        yield return new WaitUntil(() => !leanConfirmationWindow);

        if (!leanConfirmationResult) {
            m_SkillMenuWindow.gameObject.SetActive(true);
            gameObject.SetActive(true);
            yield break;
        }

        bool skillUpdateResult = false;

        // A connecting dialog is shown around the learn request; only GAMEAPIRESULT_OK counts as
        // success.
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.LerningSkillLernStart((ServerApiResult res) => { skillUpdateResult = res == ServerApiResult.GAMEAPIRESULT_OK; }, m_SelectSkill.skill_item_no);
        CommonUtilBase.DeleteConnectDialog();

        if (!skillUpdateResult) {
            OkWindowExec.Create((bool arg2) => {
                m_SkillMenuWindow.gameObject.SetActive(true);
                gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.Value_Sentence_Pov), StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_LearnFailed));
            yield break;
        }

        UISoundManager.PlaySound(UISoundManager.SoundType.SkillLearn);
        // The menu is rebuilt before the follow-up dialogs appear.
        yield return m_SkillMenuWindow.Init();

        // Skills that are not active get a notice instead of the shortcut offer.
        if (!m_SelectSkill.IsActiveSkill) {
            OkWindowExec.Create((bool arg2) => {
                m_SkillMenuWindow.gameObject.SetActive(true);
                gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.Value_Sentence_Pov), StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_SetShortcutkey_Passive));
            yield break;
        }

        bool isSetShortcut = false;
        YesNoExec setShortcutConfirmationResult;

        setShortcutConfirmationResult = YesNoExec.Create((bool arg1) => { isSetShortcut = arg1; }, 
                                                         StringTable.GetStringTable(StringTable.TableData.TitleText_Confirmation), 
                                                         StringTable.GetStringTable(StringTable.TableData.DisplaySkillText_SetShortcutkey));

        yield return new WaitUntil(() => !setShortcutConfirmationResult);

        if (isSetShortcut) {
            bool isShortCutChange = false;

            // Builds SkillInfo the same way as the shortcut branch of OnClickTask, from the
            // skill's charge0 normal skill.
            var skillElement = GlobalResources.GLOBAL_RESOURCES.skillData.find(m_SelectSkill.charge0_normal_skill_id);
            var skillInfo = new SkillInfo(m_SelectSkill.japanese_name, m_SelectSkill.limitLv, 
                                          skillElement.consume_skill_point, skillElement.consume_jobexp, m_SelectSkill.icon_texture_name);
            skillInfo.skillName = m_SelectSkill.japanese_name;
            skillInfo.skillLevel = m_SelectSkill.skill_level;
            skillInfo.skillNo = skillElement.skill_no;
            skillInfo.skillItemNo = m_SelectSkill.skill_item_no;

            ShortCutRegistExec shortCutWindow;
            shortCutWindow = ShortCutRegistExec.Create<SkillInfo>((bool res) => {isShortCutChange = res; }, 
                                                        skillInfo, ShortcutKind.Skill, ShortcutMode.Normal);

            yield return new WaitUntil(() => !shortCutWindow);

            // The menu info is refreshed only if a shortcut was actually registered.
            if (isShortCutChange) {
                m_SkillMenuWindow.InfoUpdate();
            }
        }

        m_SkillMenuWindow.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }
    #endregion

    #region スキルボタン機能追加
    public override void OnChildClick(GameObject component) {
        // Click handler for child controls; it runs the matching flow as a coroutine on this
        // component.
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component) {
        var compName = component.name;
        // Buttons are told apart by GameObject name, so renaming them in the prefab breaks this
        // dispatch.
        if (compName == "SkillDetailWindow_SkillBoostButton") {
            yield return ClickBoostButton();
        } else if (compName == "SkillDetailWindow_LevelUpButton") {
            if (m_IsLearnFlag) {
                yield return EnterTask();
            } else {
                // LearnTask deactivates this GameObject, and Unity stops coroutines on inactive
                // objects, so it is run through CommonUtilBase instead.
                yield return CommonUtilBase.StartCoroutine(LearnTask());
            }
        } else if (compName == "SkillDetailWindow_ShortCutButton") {
            // Both windows are hidden while the shortcut window is open; a missing skill element
            // shows them again and stops.
            gameObject.SetActive(false);
            m_SkillMenuWindow.gameObject.SetActive(false);

            var skillElement = GlobalResources.GLOBAL_RESOURCES.skillData.find(m_SelectSkill.charge0_normal_skill_id);
            if (skillElement == null) {
                gameObject.SetActive(true);
                m_SkillMenuWindow.gameObject.SetActive(true);
                yield break;
            }
            var skillInfo = new SkillInfo(m_SelectSkill.japanese_name, m_SelectSkill.limitLv, skillElement.consume_skill_point, skillElement.consume_jobexp, m_SelectSkill.icon_texture_name);
            skillInfo.skillName = m_SelectSkill.japanese_name;
            skillInfo.skillLevel = m_SelectSkill.skill_level;
            skillInfo.skillNo = skillElement.skill_no;
            skillInfo.skillItemNo = m_SelectSkill.skill_item_no;

            // Default skills are registered as Attack shortcuts from the SkillItemElement itself;
            // other skills are registered as Skill shortcuts from the SkillInfo.
            if (m_SelectSkill.IsDefaultSKill)
            {
                ShortCutRegistExec.Create<SkillItemElement>((bool res) => {
                    gameObject.SetActive(true);
                    m_SkillMenuWindow.gameObject.SetActive(true);
                    
                    if (res) {
                        m_SkillMenuWindow.InfoUpdate();
                    }
                }, m_SelectSkill, ShortcutKind.Attack, ShortcutMode.Normal);
            }
            else
            {
                ShortCutRegistExec.Create<SkillInfo>((bool res) => {
                    gameObject.SetActive(true);
                    m_SkillMenuWindow.gameObject.SetActive(true);
                    
                    if (res) {
                        m_SkillMenuWindow.InfoUpdate();
                    }
                }, skillInfo, ShortcutKind.Skill, ShortcutMode.Normal);
            }
        }
    }
    #endregion

    #region スキルブースト機能
    private IEnumerator ClickBoostButton() {
        // Does nothing during cool-down, in line with the disabled collider.
        if (PlayerController.inst.skillBoostState == SKILLBOOST_STATE.COOL_TIME) {
            yield break;
        }

        m_SkillMenuWindow.gameObject.SetActive(false);
        gameObject.SetActive(false);

        // A state other than NONE or COOL_TIME leads to the cancel flow; from NONE a boost starts
        // with the slider's setting ID. Both flows run through CommonUtilBase because this
        // GameObject has just been deactivated.
        if (PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE) {
            yield return CommonUtilBase.StartCoroutine(SkillBoost.SkillBoostExec.CancelSkillBoostExec((bool isCancel) => {
                m_SkillMenuWindow.gameObject.SetActive(true);
                gameObject.SetActive(true);

                if (isCancel) {
                    StartCoroutine(m_SkillMenuWindow.Init());
                }
            }));
        } else {
            yield return CommonUtilBase.StartCoroutine(SkillBoost.SkillBoostExec.UseSkillBoostExec((bool isBoost) => {
                m_SkillMenuWindow.gameObject.SetActive(true);
                gameObject.SetActive(true);

                if (isBoost) {
                    StartCoroutine(m_SkillMenuWindow.Init());
                }
            }, skillBoostSettingID, false));
        }
    }

    private void InitSkillBoostInfo() {
        // The saved ID is clamped to 1..skillBoostTableNum and turned into the slider position
        // (id-1)/(n-1); with 5 rows, ID 3 gives 0.5.
        skillBoostTableNum = GlobalResources.GLOBAL_RESOURCES.skillBoostTableData.element_count;
        skillBoostSettingSlider.numberOfSteps = (skillBoostTableNum);
        skillBoostSettingID = CommonApi.LoadSkillBoostSetting();
        if (skillBoostSettingID < 1) skillBoostSettingID = 1;
        if (skillBoostSettingID > skillBoostTableNum) skillBoostSettingID = skillBoostTableNum;
        skillBoostSettingSlider.sliderValue = (1f / (skillBoostTableNum - 1) * (skillBoostSettingID - 1));
        skillBoostSettingSlider.onValueChange = new UISlider.OnValueChange(this.UpdateSkillBoostSettingInfo);

        // Paired with TermRegistEvent, which OnDestroy calls.
        PlayerController.inst.ChangeSkillBoostBoostState += ChangeSkillBoostState;
        PlayerController.inst.ChangeSkillBoostCoolTimeState += ChangeSkillBoostCoolState;
        PlayerController.inst.ChangeSkillBoostNoneState += ChangeSkillBoostNoneState;
    }

    public void SaveSkillBoostInfo() {
        // Persists the current slider setting ID through CommonApi.
        CommonApi.SetSkillBoostSetting(skillBoostSettingID);
    }

    public void TermRegistEvent() {
        PlayerController.inst.ChangeSkillBoostBoostState -= ChangeSkillBoostState;
        PlayerController.inst.ChangeSkillBoostCoolTimeState -= ChangeSkillBoostCoolState;
        PlayerController.inst.ChangeSkillBoostNoneState -= ChangeSkillBoostNoneState;
    }

    private void UpdateSkillBoostSettingInfo(float val) {
        // Slider callback: converts the position to an ID, looks up that table row and shows its
        // effect time, cool time and job experience cost. If the row is missing, ID 1 and slider
        // position 0 are used instead.
        skillBoostSettingID = GetSkillBoostSettingSliderValueToStep(val);
        var element = GlobalResources.GLOBAL_RESOURCES.skillBoostTableData.FindIdx(skillBoostSettingID);
        if (element == null) {
            element = GlobalResources.GLOBAL_RESOURCES.skillBoostTableData.FindIdx(1);
            skillBoostSettingID = 1;
            skillBoostSettingSlider.sliderValue = 0;
        }
        m_SkillBoostEffectTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Value_Casting_unit), element.effectTime);
        m_SkillBoostCoolTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Value_Casting_unit), element.coolTime);
        m_SkillBoostNeedJexpLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Value_Pov_unit), element.needJobExp);
    }

    private int GetSkillBoostSettingSliderValueToStep(float sliderValue) {
        // Inverse of the mapping in InitSkillBoostInfo, rounding to the nearest step: with 5 rows
        // the gap is 0.25, so 0.6 gives 1 + round(2.4) = 3. The result is clamped to
        // 1..skillBoostTableNum.
        var stepNum = skillBoostTableNum;

        var stepGap = 1f / (stepNum - 1);

        var returnVal = 1 + Mathf.RoundToInt(sliderValue / stepGap);
        if (returnVal > skillBoostTableNum) returnVal = skillBoostTableNum;
        if (returnVal <= 0) returnVal = 1;
        return returnVal;
    }
    #endregion

    #region フォーカス移動
    private void SetFocus() {
        // Focus covers the level-up, shortcut and boost buttons. Neighbour links are added per
        // button, and the cancel key hands focus back to the menu.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_ShortCutButton, m_SkillBoostButton, null, null, m_LevelUpButton));

        // Skips default movement onto objects whose index in focusList is at or past infwnd_count,
        // once GetFocusObjList has set that count.
        m_FocusCom.defaultMoveIgnoreCond = (GameObject _selobj) =>
        {
            return infwnd_count > 0 && infwnd_count <= focusList.IndexOf ( _selobj );
        };
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_LevelUpButton, m_SkillBoostButton, null, m_ShortCutButton, null));

        m_FocusCom.onCancelKeyAction = () => {
            if (m_SkillMenuWindow != null) {
                m_SkillMenuWindow.ReqFocus();
            }
        };

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SkillBoostButton, null, m_LevelUpButton, null, null));
    }

    /// <summary>
    /// Set by GetFocusObjList; it stays -1 until that first runs, which keeps the ignore condition
    /// in SetFocus false.
    /// </summary>
    int infwnd_count = -1;
    List<GameObject> focusList;
    public List<GameObject> GetFocusObjList() {
        // Builds the focus list and records its count and contents for the ignore condition; each
        // call replaces both.
        var retList = new List<GameObject>();

        retList.Add(m_LevelUpButton);
        retList.Add(m_ShortCutButton);
        retList.Add(m_SkillBoostButton);

        infwnd_count = retList.Count;
        focusList = retList;
        return retList;
    }
    public void ReqFocus() {
        // Takes focus again and resets the parts to a freshly built list.
        UIFocusManager.RequestFocus(m_FocusCom);
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }
    #endregion
}
