/*
 * Shows a paged list of technical battle dungeons, either to pick one for a new room or to view
 * its rankings, depending on Mode. The static Create methods build the prefab and set the mode and
 * back callback. Awake fills the fixed labels and focus. Start loads current or past best scores
 * in ranking mode and then calls Init. Init runs InitTask, which fetches the list for the current
 * course and rule, stepping to other rules and courses until something is found, then sets up
 * paging and builds up to ten bars. The course, rule and span buttons change that state and rerun
 * Init, and clicking a bar hides this panel behind a ranking or setting window that shows it again
 * on return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRoomCreateMenu : UiPanelControl
{
    /// <summary>
    /// Number of bars per page, passed to the page control; CreateBar's literal 10 must match it or
    /// page indexes will not line up with the page count.
    /// </summary>
    private const int PAGE_MAX_BAR = 10;

    [SerializeField]
    private ScrollBarPanel_lambda m_BarPanel;

    [SerializeField]
    private BarPageControl m_PageCtrl;

    [SerializeField]
    private UILabel m_LeftTitleLabel;

    [SerializeField]
    private UILabel m_RightTitleLabel;

    [SerializeField]
    private UILabel m_CourseLabel;

    [SerializeField]
    private UILabel m_RuleLabel;

    [SerializeField]
    private UILabel m_SpanLabel;

    [SerializeField]
    private UILabel m_RuleDescLabel;

    [SerializeField]
    private UILabel m_CourseButtonLabel;

    [SerializeField]
    private UILabel m_TypeButtonLabel;

    [SerializeField]
    private UILabel m_BackButtonLabel;

    [SerializeField]
    private UILabel m_RoomNameLabel;

    [SerializeField]
    private UILabel m_BestRecordLabel;

    [SerializeField]
    private GameObject m_RankResetDescButton;

    [SerializeField]
    private UILabel m_RankResetDescButtonLabel;

    [SerializeField]
    private GameObject m_SpanButton;

    [SerializeField]
    private UILabel m_SpanButtonLabel;

    private TechnicalBattleElement.Course m_NowCourse;

    /// <summary>
    /// Course of the last finished InitTask. Awake sets it to NONE, so the first search counts as a
    /// course change and may also move through courses.
    /// </summary>
    private TechnicalBattleElement.Course m_BeforeCourse;

    private TechnicalBattleElement.Type m_NowRule;

    private TechBattleRoomCreateMenu.MenuMode m_MenuMode;

    /// <summary>
    /// Replaced as a whole by each fetch callback; bar Idx values are absolute indexes into this
    /// list.
    /// </summary>
    private List<TechnicalBattleElement> m_DispList;

    /// <summary>
    /// Bars currently on screen, assigned by the CreateAndSetBar list callback; UpdateLinks reads
    /// its first and last entries.
    /// </summary>
    private List<TechBattleRoomCreateBar> m_BarList;

    private TechBattleRoomCreateMenu.RankingMode m_RankingMode;

    /// <summary>
    /// True while InitTask runs; OnChildClick and ClickBar ignore input until the new list and bars
    /// are in place.
    /// </summary>
    private bool m_isDuringInit;

    private UIFocusableComponent m_FocusCom;

    public TechBattleRoomCreateMenu.MenuMode Mode
    {
        get
        {
            return this.m_MenuMode;
        }
        set
        {
            // The setter calls SetText so the labels switch to the new mode at once.
            this.m_MenuMode = value;
            this.SetText();
        }
    }

    public TechBattleRoomCreateMenu.RankingMode DispRankMode
    {
        get
        {
            return this.m_RankingMode;
        }
        set
        {
            // Unlike Mode, setting this does not refresh labels; they follow it at the next
            // SetText, which InitTask calls when it finishes.
            this.m_RankingMode = value;
        }
    }

    /// <summary>
    /// Called with NO when the back button closes the menu and with YES when the setting menu ends
    /// with YES or Close.
    /// </summary>
    public Action<GameConstants.WindowResult> BackFunc
    {
        get;
        set;
    }

    public static TechBattleRoomCreateMenu Create(Action<GameConstants.WindowResult> backFunc, TechBattleRoomCreateMenu.MenuMode mode)
    {
        // Room-creation variant: uses the create-menu prefab and leaves the ranking mode at the
        // Now value from Awake.
        TechBattleRoomCreateMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UITechBattleRoomCreateMenu", true).GetComponent<TechBattleRoomCreateMenu>();
        component.Mode = mode;
        component.BackFunc = backFunc;
        component.transform.SetLocalPosZ(0f);
        return component;
    }

    public static TechBattleRoomCreateMenu Create(Action<GameConstants.WindowResult> backFunc, TechBattleRoomCreateMenu.MenuMode mode, TechBattleRoomCreateMenu.RankingMode rankMode)
    {
        // Ranking variant: uses the ranking-menu prefab and also sets which period, current or
        // past, is shown first.
        TechBattleRoomCreateMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UITechBattleRoomRankingMenu", true).GetComponent<TechBattleRoomCreateMenu>();
        component.Mode = mode;
        component.DispRankMode = rankMode;
        component.BackFunc = backFunc;
        component.transform.SetLocalPosZ(0f);
        return component;
    }

    protected override void Awake()
    {
        base.Awake();
        this.m_BarList = new List<TechBattleRoomCreateBar>();
        this.m_DispList = new List<TechnicalBattleElement>();
        this.m_BarPanel.BarClickFunc = new Action<GameObject>(this.ClickBar);
        // Changing page only rebuilds the bars from the list already loaded; nothing is fetched
        // again.
        this.m_PageCtrl.UpdateFunc = delegate(int idx)
        {
            this.CreateBar();
        };
        this.m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_3788);
        this.m_CourseLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_2362);
        this.m_RuleLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_3786) + ":";
        this.m_SpanLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_4483);
        this.m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_1);
        this.m_RoomNameLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_3803);
        // Defaults for the first search; InitTask may move off them if the Single/Rush list is
        // empty.
        this.m_NowCourse = TechnicalBattleElement.Course.Single;
        this.m_BeforeCourse = TechnicalBattleElement.Course.NONE;
        this.m_NowRule = TechnicalBattleElement.Type.Rush;
        this.m_RankingMode = TechBattleRoomCreateMenu.RankingMode.Now;
        this.m_RankResetDescButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_3810);
        this.m_RankResetDescButton.SetActive(false);
        // Focus is created before any bar exists; UpdateLinks adds the bars after each CreateBar.
        this.SetFocus();
    }

    /// <summary>
    /// Create mode hides the span and reset-description controls and shows the rule description.
    /// Ranking mode shows the reset-description button, and the span button text depends on whether
    /// current or past rankings are shown. Both modes then show the current course and rule names
    /// on their buttons.
    /// </summary>
    private void SetText()
    {
        if (this.m_MenuMode == TechBattleRoomCreateMenu.MenuMode.Create)
        {
            this.m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_615);
            this.m_RuleDescLabel.text = TechBattleManager.GetRuleDescText(this.m_NowRule);
            this.m_BestRecordLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_2367);
            this.m_RankResetDescButton.SetActive(false);
            this.m_SpanButton.SetActive(false);
            this.m_SpanLabel.gameObject.SetActive(false);
        }
        else
        {
            this.m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_2334);
            this.m_RuleDescLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_3811);
            this.m_BestRecordLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_2368);
            this.m_RankResetDescButton.SetActive(true);
            if (this.m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
            {
                this.m_SpanButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_4966);
            }
            else
            {
                this.m_SpanButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_3818);
            }
        }
        this.m_CourseButtonLabel.text = TechBattleManager.GetCourseNameText(this.m_NowCourse);
        this.m_TypeButtonLabel.text = TechBattleManager.GetRuleNameText(this.m_NowRule);
    }

    private IEnumerator Start()
    {
        // In ranking mode, bar scores come from TechBattleManager, so the scores for the chosen
        // period are loaded behind the connecting dialog before the first list is built.
        if (this.m_MenuMode == TechBattleRoomCreateMenu.MenuMode.Ranking)
        {
            CommonUtilBase.CreateConnectDialog();
            if (this.m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
            {
                yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdateBestScoreInfo());
            }
            else
            {
                yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdatePastBestScoreInfo());
            }
            CommonUtilBase.DeleteConnectDialog();
        }
        this.Init();
    }

    public void Init()
    {
        // Each call starts a fresh InitTask coroutine; every state-changing button ends here.
        base.StartCoroutine(this.InitTask());
    }

    /// <summary>
    /// Searches for a non-empty dungeon list, starting from the current course and rule. It steps
    /// the rule and, if the course changed, the course too, until it comes back to the start. In
    /// ranking mode it then flips between current and past once and searches again, then pages and
    /// builds bars for whatever was found.
    /// </summary>
    private IEnumerator InitTask()
    {
        this.m_isDuringInit = true;
        // Start values let the loop detect that it has gone through a full cycle.
        TechnicalBattleElement.Course startCourse = this.m_NowCourse;
        TechnicalBattleElement.Type startRule = this.m_NowRule;
        TechBattleRoomCreateMenu.RankingMode startRankingMode = this.m_RankingMode;
        // If the course is the same as the last result, only rules are cycled and the chosen
        // course is kept. A new course, or the first run, allows the course to move too.
        bool courseChanged = this.m_NowCourse != this.m_BeforeCourse;
        CommonUtilBase.CreateConnectDialog();
        while (true)
        {
            // The guild course gives an empty list without a fetch when the player is not in a
            // guild, so the search moves on.
            if (!TechBattleManager.Inst.isGuild && this.m_NowCourse == TechnicalBattleElement.Course.Guild)
            {
                this.m_DispList.Clear();
            }
            else if (this.m_MenuMode == TechBattleRoomCreateMenu.MenuMode.Create)
            {
                yield return base.StartCoroutine(TechBattleManager.Inst.GetCreateDungeonList(delegate(List<TechnicalBattleElement> list)
                {
                    this.m_DispList = list;
                }, this.m_NowCourse, this.m_NowRule, false, false));
            }
            else if (this.m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
            {
                yield return base.StartCoroutine(TechBattleManager.Inst.GetCreateDungeonList(delegate(List<TechnicalBattleElement> list)
                {
                    this.m_DispList = list;
                }, this.m_NowCourse, this.m_NowRule, true, true));
            }
            else
            {
                yield return base.StartCoroutine(TechBattleManager.Inst.GetPastRankingDungeonList(delegate(List<TechnicalBattleElement> list)
                {
                    this.m_DispList = list;
                }, this.m_NowCourse, this.m_NowRule));
            }
            // Any non-empty list ends the search with the current course, rule and ranking mode.
            if (this.m_DispList.Count > 0)
            {
                break;
            }
            // Rule values wrap modulo 5 and course values wrap modulo 4. The landing on NONE is
            // replaced by the first rule, so the rule search never tries NONE. The same rule
            // applies to the course, where the first course replaces NONE.
            this.m_NowRule = (TechnicalBattleElement.Type)(((int)this.m_NowRule + 1) % 5);
            if (this.m_NowRule == TechnicalBattleElement.Type.NONE)
            {
                this.m_NowRule = TechnicalBattleElement.Type.Rush;
            }
            // The course moves on only when the rule wraps back to the start rule, so every rule
            // is tried on a course before the next course. Example: starting Single/Rush with a
            // changed course, each rule on Single is tried in turn; when the rule returns to Rush
            // the course moves to the next one.
            if (courseChanged && this.m_NowRule == startRule)
            {
                this.m_NowCourse = (TechnicalBattleElement.Course)(((int)this.m_NowCourse + 1) % 4);
                if (this.m_NowCourse == TechnicalBattleElement.Course.NONE)
                {
                    this.m_NowCourse = TechnicalBattleElement.Course.Single;
                }
            }
            // Keep going until both course and rule are back at their start values, which means a
            // full cycle found nothing.
            if (this.m_NowCourse != startCourse || this.m_NowRule != startRule)
            {
                continue;
            }
            // In create mode, or after the ranking mode has already been flipped once, the search
            // stops with an empty list and CreateBar shows the placeholder bar.
            if (this.m_MenuMode != TechBattleRoomCreateMenu.MenuMode.Ranking || startRankingMode != this.m_RankingMode)
            {
                break;
            }
            // First empty cycle in ranking mode: switch between current and past, load that
            // period's scores, and search again from the same course and rule. The next full cycle
            // then hits the break above.
            if (this.m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
            {
                this.m_RankingMode = TechBattleRoomCreateMenu.RankingMode.Past;
                yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdatePastBestScoreInfo());
            }
            else
            {
                this.m_RankingMode = TechBattleRoomCreateMenu.RankingMode.Now;
                yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdateBestScoreInfo());
            }
        }
        CommonUtilBase.DeleteConnectDialog();
        // Remembering the found course means the next Init on an unchanged course only cycles
        // rules.
        this.m_BeforeCourse = this.m_NowCourse;
        this.m_PageCtrl.CalcMaxPage(this.m_DispList.Count, PAGE_MAX_BAR);
        // Paging is recomputed from the new list and reset to the first page each time the list
        // changes.
        this.m_PageCtrl.NowPage = 1;
        this.CreateBar();
        // Labels are refreshed last because the search may have changed course, rule or ranking
        // mode.
        this.SetText();
        this.m_isDuringInit = false;
    }

    /// <summary>
    /// Destroys the current bars and builds the ones for the current page. The idx passed to the
    /// setup callback is 0-based within the page, and startIndex turns it into a list index.
    /// </summary>
    private void CreateBar()
    {
        this.m_BarPanel.AllBarDestroy();
        this.m_BarList.Clear();
        int startIndex = this.m_PageCtrl.NowPageAsIdx * 10;
        int barCount = 10;
        // For the page start startIndex, this is the number of remaining items, capped at 10. For
        // example, 23 items on page index 2 gives startIndex 20 and 3 bars. When nothing is left, one
        // placeholder bar is built, so m_BarList is never empty for UpdateLinks.
        barCount = Mathf.Min(barCount, this.m_DispList.Count - startIndex);
        if (barCount == 0)
        {
            this.m_BarPanel.CreateAndSetBar<TechBattleRoomCreateBar>(delegate(TechBattleRoomCreateBar bar, int idx)
            {
                if (idx == 0)
                {
                    bar.LeftText = StringTable.GetStringTable(StringTable.TableData.TABLE_3813);
                    bar.RightText = string.Empty;
                    // Idx -1 marks the placeholder so ClickBar ignores it.
                    bar.Idx = -1;
                }
            }, delegate(List<TechBattleRoomCreateBar> list)
            {
                this.m_BarList = list;
            }, 1, "UITechBattleRoomCreateBar");
        }
        else
        {
            this.m_BarPanel.CreateAndSetBar<TechBattleRoomCreateBar>(delegate(TechBattleRoomCreateBar bar, int idx)
            {
                TechnicalBattleElement technicalBattleElement = this.m_DispList[idx + startIndex];
                string text = string.Empty;
                // In create mode, dungeons with an active campaign get a colour markup prefix
                // before their name.
                if (this.Mode == TechBattleRoomCreateMenu.MenuMode.Create && RoutineCampaignUtil.FindActiveCampaign(technicalBattleElement) != null)
                {
                    text = "[FF73B9FF]";
                }
                bar.LeftText = text + technicalBattleElement.name;
                // The absolute list index is stored so ClickBar can look up the element without
                // knowing the page.
                bar.Idx = idx + startIndex;
                // Right-hand text shows the player's own best score in create mode, the overall
                // best for current rankings, and the past overall best otherwise. It relies on
                // scores loaded by Start, InitTask or ClickSpanButton.
                if (this.Mode == TechBattleRoomCreateMenu.MenuMode.Create)
                {
                    int myBestScore = TechBattleManager.Inst.GetMyBestScore(technicalBattleElement.id);
                    bar.RightText = TechBattleManager.GetBestScoreText((TechnicalBattleElement.Type)technicalBattleElement.type, myBestScore);
                }
                else if (this.m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
                {
                    int totalBestScore = TechBattleManager.Inst.GetTotalBestScore(technicalBattleElement.id);
                    bar.RightText = TechBattleManager.GetBestScoreText((TechnicalBattleElement.Type)technicalBattleElement.type, totalBestScore);
                }
                else
                {
                    int pastTotalBestScore = TechBattleManager.Inst.GetPastTotalBestScore(technicalBattleElement.id);
                    bar.RightText = TechBattleManager.GetBestScoreText((TechnicalBattleElement.Type)technicalBattleElement.type, pastTotalBestScore);
                }
            }, delegate(List<TechBattleRoomCreateBar> list)
            {
                this.m_BarList = list;
            }, barCount, "UITechBattleRoomCreateBar");
        }
        // Needs m_BarList to be filled by the list callback above; the placeholder keeps it
        // non-empty.
        this.UpdateLinks();
    }

    /// <summary>
    /// Dispatches by the clicked GameObject's name, so these strings must match the prefab's object
    /// names. All clicks are dropped while InitTask runs.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (this.m_isDuringInit)
        {
            return;
        }
        string name = component.name;
        if (name == "BackButton")
        {
            this.ClickBackButton();
        }
        else if (name == "CourseChangeButton")
        {
            this.ClickCourseButton();
        }
        else if (name == "RuleChangeButton")
        {
            this.ClickRuleButton();
        }
        else if (name == "RankingDescResetButton")
        {
            this.ClickRankingResetDescButton();
        }
        else if (name == "SpanButton")
        {
            base.StartCoroutine(this.ClickSpanButton());
        }
    }

    /// <summary>
    /// Back key is ignored while a connecting dialog exists, which covers the score and list
    /// fetches.
    /// </summary>
    public override void OnBackKey()
    {
        if (!ConnectingDialogBase.IsExist)
        {
            this.ClickBackButton();
        }
    }

    private void ClickBar(GameObject obj)
    {
        TechBattleRoomCreateBar component = obj.GetComponent<TechBattleRoomCreateBar>();
        int idx = component.Idx;
        if (this.m_isDuringInit)
        {
            return;
        }
        // Placeholder bar: there is no element to open.
        if (idx == -1)
        {
            return;
        }
        TechnicalBattleElement data = this.m_DispList[idx];
        // Ranking mode hides this panel, opens the ranking window for the element with its clear
        // info and period, and re-shows the panel on any result.
        if (this.Mode == TechBattleRoomCreateMenu.MenuMode.Ranking)
        {
            TechnicalBattleClearInfo? clearInfo = TechBattleManager.Inst.GetClearInfo(data.id);
            TechBattleRanking.Create(delegate(GameConstants.WindowResult res)
            {
                this.gameObject.SetActive(true);
            }, data, clearInfo, this.m_RankingMode);
            this.gameObject.SetActive(false);
        }
        else
        {
            // Create mode opens the setting menu. YES or Close passes YES up through BackFunc
            // without re-showing this panel; any other result shows it again.
            TechBattleRoomCreateSettingMenu techBattleRoomCreateSettingMenu = TechBattleRoomCreateSettingMenu.Create(delegate(GameConstants.WindowResult res)
            {
                if (res == GameConstants.WindowResult.YES || res == GameConstants.WindowResult.Close)
                {
                    this.BackFunc(GameConstants.WindowResult.YES);
                    return;
                }
                this.gameObject.SetActive(true);
            }, data);
            techBattleRoomCreateSettingMenu.Init();
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Cycles the course with wraparound, skipping NONE. In create mode the guild course is also
    /// skipped for players not in a guild, while ranking mode may select it and let InitTask move
    /// on. Moving to Multi while Quick is selected switches the rule to BossRush.
    /// </summary>
    private void ClickCourseButton()
    {
        this.m_NowCourse = (TechnicalBattleElement.Course)(((int)this.m_NowCourse + 1) % 4);
        if (this.m_NowCourse == TechnicalBattleElement.Course.NONE)
        {
            this.m_NowCourse = TechnicalBattleElement.Course.Single;
        }
        else if (this.m_MenuMode == TechBattleRoomCreateMenu.MenuMode.Create && !TechBattleManager.Inst.isGuild && this.m_NowCourse == TechnicalBattleElement.Course.Guild)
        {
            this.m_NowCourse = TechnicalBattleElement.Course.Single;
        }
        if (this.m_NowCourse == TechnicalBattleElement.Course.Multi && this.m_NowRule == TechnicalBattleElement.Type.Quick)
        {
            this.m_NowRule = TechnicalBattleElement.Type.BossRush;
        }
        this.Init();
    }

    /// <summary>
    /// Advances the rule, with a second step past Quick on the Multi and Guild courses. The NONE
    /// check comes after that skip, so a skip that lands on NONE still ends on Rush.
    /// </summary>
    private void ClickRuleButton()
    {
        this.m_NowRule = (TechnicalBattleElement.Type)(((int)this.m_NowRule + 1) % 5);
        if ((this.m_NowCourse == TechnicalBattleElement.Course.Multi || this.m_NowCourse == TechnicalBattleElement.Course.Guild) && this.m_NowRule == TechnicalBattleElement.Type.Quick)
        {
            this.m_NowRule = (TechnicalBattleElement.Type)(((int)this.m_NowRule + 1) % 5);
        }
        if (this.m_NowRule == TechnicalBattleElement.Type.NONE)
        {
            this.m_NowRule = TechnicalBattleElement.Type.Rush;
        }
        this.Init();
    }

    private void ClickBackButton()
    {
        // The callback runs before the panel is deactivated and destroyed.
        this.BackFunc(GameConstants.WindowResult.NO);
        this.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// In ranking mode, toggles between current and past and loads that period's scores behind the
    /// connecting dialog before relisting. In create mode it only relists.
    /// </summary>
    private IEnumerator ClickSpanButton()
    {
        if (this.m_MenuMode == TechBattleRoomCreateMenu.MenuMode.Ranking)
        {
            CommonUtilBase.CreateConnectDialog();
            if (this.m_RankingMode == TechBattleRoomCreateMenu.RankingMode.Now)
            {
                this.m_RankingMode = TechBattleRoomCreateMenu.RankingMode.Past;
                yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdatePastBestScoreInfo());
            }
            else
            {
                this.m_RankingMode = TechBattleRoomCreateMenu.RankingMode.Now;
                yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdateBestScoreInfo());
            }
            CommonUtilBase.DeleteConnectDialog();
        }
        this.Init();
    }

    /// <summary>
    /// Hides the panel while a scrolling text window explains the ranking reset, and shows it again
    /// when that window closes.
    /// </summary>
    private void ClickRankingResetDescButton()
    {
        this.gameObject.SetActive(false);
        OkWindowExec.CreateLabelScrollMenu(delegate(bool res)
        {
            this.gameObject.SetActive(true);
        }, StringTable.GetStringTable(StringTable.TableData.TABLE_3810), StringTable.GetStringTable(StringTable.TableData.TABLE_3812));
    }

    /// <summary>
    /// Builds horizontal focus over the buttons and page controls. The default left/right movement
    /// is off because UpdateLinks supplies explicit links, and the back button is the cancel
    /// target.
    /// </summary>
    private void SetFocus()
    {
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
        this.m_FocusCom.disableDefaultLRMove = true;
        this.m_FocusCom.SetCancelButtonChange(this.m_BackButtonLabel.transform.parent.gameObject);
    }

    /// <summary>
    /// Replaces the focus parts with the current bars and then sets explicit neighbour links
    /// between the course, type, reset and back buttons, the first and last bars, and the page
    /// arrows and input. Every bar links to the course button in its last slot, and only the first
    /// bar gets the left arrow in the upCom slot.
    /// </summary>
    private void UpdateLinks()
    {
        this.m_FocusCom.SetParts(this.GetFocusObjList(), false);
        GameObject rankResetDescButton = this.m_RankResetDescButton;
        GameObject courseButton = this.m_CourseButtonLabel.transform.parent.gameObject;
        GameObject typeButton = this.m_TypeButtonLabel.transform.parent.gameObject;
        GameObject backButton = this.m_BackButtonLabel.transform.parent.gameObject;
        GameObject firstBar = this.m_BarList[0].gameObject;
        GameObject lastBar = this.m_BarList[this.m_BarList.Count - 1].gameObject;
        GameObject leftArrowObject = this.m_PageCtrl.LeftArrowObject;
        GameObject pageInputObject = this.m_PageCtrl.PageInputObject;
        GameObject rightArrowObject = this.m_PageCtrl.RightArrowObject;
        List<UIFocusableItemLinkElem> list = new List<UIFocusableItemLinkElem>();
        list.Add(new UIFocusableItemLinkElem(courseButton, backButton, typeButton, firstBar, null));
        list.Add(new UIFocusableItemLinkElem(typeButton, courseButton, null, firstBar, null));
        list.Add(new UIFocusableItemLinkElem(rankResetDescButton, typeButton, backButton, firstBar, null));
        list.Add(new UIFocusableItemLinkElem(backButton, null, courseButton, leftArrowObject, null));
        list.Add(new UIFocusableItemLinkElem(leftArrowObject, lastBar, firstBar, pageInputObject, backButton));
        list.Add(new UIFocusableItemLinkElem(pageInputObject, lastBar, firstBar, rightArrowObject, leftArrowObject));
        list.Add(new UIFocusableItemLinkElem(rightArrowObject, lastBar, firstBar, null, pageInputObject));
        for (int i = 0; i < this.m_BarList.Count; i++)
        {
            GameObject barObject = this.m_BarList[i].gameObject;
            GameObject upCom;
            if (i == 0)
            {
                upCom = leftArrowObject;
            }
            else
            {
                upCom = null;
            }
            list.Add(new UIFocusableItemLinkElem(barObject, upCom, null, null, courseButton));
        }
        for (int j = 0; j < list.Count; j++)
        {
            this.m_FocusCom.AddItemLinkElem(list[j]);
        }
        // The links are only applied after the whole list has been added.
        this.m_FocusCom.ResetItemLinkElem();
    }

    /// <summary>
    /// Order is the fixed buttons, then the bars in page order, then the page control's own
    /// objects. The span and reset-description buttons are included even when SetText has hidden
    /// them.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(this.m_CourseButtonLabel.transform.parent.gameObject);
        list.Add(this.m_TypeButtonLabel.transform.parent.gameObject);
        list.Add(this.m_SpanButtonLabel.transform.parent.gameObject);
        list.Add(this.m_RankResetDescButton);
        list.Add(this.m_BackButtonLabel.transform.parent.gameObject);
        foreach (TechBattleRoomCreateBar current in this.m_BarList)
        {
            list.Add(current.gameObject);
        }
        list.AddRange(this.m_PageCtrl.GetFocusObjList());
        return list;
    }

    public enum MenuMode
    {
        Create,
        Ranking
    }

    public enum RankingMode
    {
        Past,
        Now
    }
}
