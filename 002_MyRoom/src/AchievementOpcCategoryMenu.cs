/*
 * Shows the achievement categories cleared by the character whose number is passed to Create.
 * Start first runs InfoUpdate, which fetches the player's own cleared list and that character's
 * list, filters the latter by hide flag and server time, and groups it by category name. CreateBar
 * then builds one bar per category and sets up vertical focus. Clicking a bar hides this panel
 * while a result view lists that category's achievements. Closing or pressing back calls the
 * result callback with true and destroys the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementOpcCategoryMenu : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;
    /// <summary>
    /// Category name to that category's visible achievements, filled only by InfoUpdate and read by
    /// CreateBar and ClickBar.
    /// </summary>
    private CompactDictionary<string, List<AchievementElement>> m_AchievementClearList;
    private List<AchievementCategoryBar> m_BarList;
    private GameObject m_BarPrefab;
    private int m_Character_no;
    private Action<bool> m_Result;
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Last clicked category, used to re-highlight its bar; empty until a bar is clicked.
    /// </summary>
    private string m_SelectCategoryName = string.Empty;

    /// <summary>
    /// Unity runs Awake during CreateUi, before Init, but Start runs later, so m_Character_no is
    /// already set when InfoUpdate reads it.
    /// </summary>
    public static AchievementOpcCategoryMenu Create(Action<bool> res, int in_characterNo)
    {
        var achievement = CommonApiBase.CreateUi("Prefabs/UI/AchievementOpcCategoryMenu", "AchievementOpcCategoryMenu");
        var component = achievement.GetComponent<AchievementOpcCategoryMenu>();
        component.Init(res, in_characterNo);
        return component;
    }

    private void Init(Action<bool> res, int in_characterNo)
    {
        m_Result = res;
        m_Character_no = in_characterNo;
    }

    protected override void Awake()
    {
        base.Awake();
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.title_opsc_main);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.achieve_detail_close);
        m_BarList = new List<AchievementCategoryBar>();
        UIManager.MainUIVisible = false;
        m_AchievementClearList = new CompactDictionary<string, List<AchievementElement>>();
        m_BarPrefab = (GameObject)Resources.Load("Prefabs/UI/AchievementOpcCategoryBar");
        // Bar clicks reported by the scroll panel are routed to ClickBar.
        m_ScrollBarPanel.BarClickFunc = delegate (GameObject bar)
        {
            this.ClickBar(bar);
        };
    }

    private IEnumerator Start()
    {
        // Bars are built only after the fetch and grouping finish, so every category already has
        // its list.
        yield return this.InfoUpdate();
        this.CreateBar();
        yield break;
    }

    private IEnumerator InfoUpdate()
    {
        AchieveClearInfo[] myCharaClearedAchieveList = null;
        AchieveClearInfo[] friendClearedAchieveList = null;
        CommonUtilBase.CreateConnectDialog();
        // The first request has no character number and fills the player's own list; the second
        // passes m_Character_no.
        yield return CommonApi.AchieveGetClearInfoListStart(delegate (AchieveClearInfo[] dst)
        {
            myCharaClearedAchieveList = dst;
        });
        yield return CommonApi.AchieveGetClearInfoListStart(delegate (AchieveClearInfo[] dst)
        {
            friendClearedAchieveList = dst;
        }, m_Character_no);
        DateTime nowTime = SceneManager.serverTimeManager.SeverTime;
        foreach (AchieveClearInfo clearedInfo in friendClearedAchieveList)
        {
            AchievementElement achievement = GlobalResources.GLOBAL_RESOURCES.achievementData.find(clearedInfo.achive_no);
            if (achievement == null)
            {
                continue;
            }
            // Hide value 1 keeps an achievement only if the player has also cleared the same
            // achive_no; value 2 always drops it; any other value keeps it. For example,
            // achievement 5 with hide 1 is skipped unless 5 is in the player's own list.
            byte hide = achievement.hide;
            if (hide == 1)
            {
                if (Array.FindIndex(myCharaClearedAchieveList, achieveInfo => achieveInfo.achive_no == clearedInfo.achive_no) < 0)
                {
                    continue;
                }
            }
            else if (hide == 2)
            {
                continue;
            }
            // Achievements outside their period at the current server time are dropped.
            if (!achievement.isDuringPeriod(nowTime))
            {
                continue;
            }
            // A category's list is created the first time one of its achievements passes the
            // filters.
            if (!m_AchievementClearList.ContainsKey(achievement.categoryName))
            {
                m_AchievementClearList.Add(achievement.categoryName, new List<AchievementElement>());
            }
            m_AchievementClearList[achievement.categoryName].Add(achievement);
        }
        CommonUtilBase.DeleteConnectDialog();
        yield break;
    }

    private void CreateBar()
    {
        foreach (string key in m_AchievementClearList.Keys)
        {
            var component = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementCategoryBar>();
            component.CategoryName = key;
            component.NewFlag = false;
            component.RewardFlag = false;
            m_ScrollBarPanel.AddBar(component.gameObject);
            m_BarList.Add(component);
            // Restores the highlight for the previously selected category.
            if (key == m_SelectCategoryName)
            {
                component.BackColorCheck(key);
            }
        }
        // Scroll is reset once all bars exist, and focus is built afterwards so it includes every
        // bar.
        m_ScrollBarPanel.ScrollReset();
        this.SetFocus();
    }

    private void ClickBar(GameObject obj)
    {
        var component = obj.GetComponent<AchievementCategoryBar>();
        m_SelectCategoryName = component.CategoryName;
        foreach (AchievementCategoryBar achievementCategoryBar in m_BarList)
        {
            achievementCategoryBar.BackColorCheck(m_SelectCategoryName);
        }
        // The panel stays hidden while the result view is open and is reactivated by its callback,
        // whatever result it reports.
        gameObject.SetActive(false);
        AchievementOpcResult.Create(delegate (GameConstants.WindowResult res)
        {
            gameObject.SetActive(true);
        }, m_SelectCategoryName, m_AchievementClearList[m_SelectCategoryName].ToArray());
    }

    public override void OnChildClick(GameObject component)
    {
        var text = component.name;
        if (text != null)
        {
            // Only the object named CloseButton is handled; other child clicks are ignored.
            if (!(text == "CloseButton"))
            {
                return;
            }
            m_Result(true);
            DestroyImmediate(gameObject);
        }
    }

    public override void OnBackKey()
    {
        m_Result(true);
        DestroyImmediate(gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        m_FocusCom.disableDefaultLRMove = true;
        // The cancel button maps to the close button's parent, the same object appended last in
        // GetFocusObjList.
        m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();
        foreach (AchievementCategoryBar achievementCategoryBar in m_BarList)
        {
            list.Add(achievementCategoryBar.gameObject);
        }
        // Appended after the bars so vertical navigation reaches the close button below the last
        // category.
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);
        return list;
    }
}
