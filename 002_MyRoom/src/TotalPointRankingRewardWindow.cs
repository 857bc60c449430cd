/*
 * Shows a scrollable list of either ranking rewards or point rewards for the current event. Create
 * instantiates the window prefab and stores the result callback, and the caller then picks the
 * list type with Init. Start reads that type once to build the bars and rebuild keyboard focus.
 * For point rewards, the list scrolls to the first unclaimed bar when it is built and once more on
 * the first Update. The return button, the back key and clicks all run through
 * ButtonCommandComponent, and closing reports Close through the callback before the window is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TotalPointRankingRewardWindow : UiPanelControl
{
    public enum RewardType
    {
        RankingReward,
        PointReward,
        /// <summary>
        /// This is the default, so if Init is never called, Start builds no bars.
        /// </summary>
        None,
    }

    [SerializeField] private UILabel m_titleLabel;
    [SerializeField] private UITextButton m_returnButton;
    private List<TotalPointRankingRewardBar> m_barList = null;
    [SerializeField]ScrollBarPanel_lambda m_ScrollBarPanel = null;

    /// <summary>
    /// Start reads this only once, so changing it with Init after Start has run sets the title but
    /// builds no bars.
    /// </summary>
    private RewardType m_rewardType = RewardType.None;

    private readonly string BAR_PATH = "TotalPointRankingEvent/TotalPointRankingRewardBar";

    private UIFocusableComponent m_focus = null;

    public static TotalPointRankingRewardWindow Create(System.Action<GameConstants.WindowResult> in_result)
    {
        TotalPointRankingRewardWindow window =
            CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject,
                GameConstants.UI_ROOT_PATH,
                "TotalPointRankingEvent/TotalPointRankingRewardWindow",
                true)
                .GetComponent<TotalPointRankingRewardWindow>();

        window.m_result = in_result;
        return window;
    }

    private System.Action<GameConstants.WindowResult> m_result = null;

    /// <summary>
    /// This makes the scroll in Update happen only on the first frame, so the user can scroll
    /// freely afterwards.
    /// </summary>
    private bool m_scrolled = false;

    protected override void Awake()
    {
        base.Awake();

        m_scrolled = false;
        m_titleLabel.text = string.Empty;
        m_returnButton.label_text = StringTable.GetStringTable(StringTable.TableData.RESULTWINDOWTEAM_MISSION_BUTTON_END);
        m_rewardType = RewardType.None;

        // The action is attached as an ActionCommandComponent, so both the back key and clicks
        // reach it through OnChildClick.
        SetReturnButtonCommand(() =>
        {
            Return();
        });
    }

    void Start()
    {
        switch(m_rewardType)
        {
            case RewardType.PointReward:

                CreatePointRewardBar();
                break;

            case RewardType.RankingReward:
                CreateRankingRewardBar();
                break;
        }
    }

    public void Init(RewardType type)
    {
        m_rewardType = type;

        switch (m_rewardType)
        {
            case RewardType.RankingReward:

                m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.TTL_MISSION_RANKREWARD);
                break;

            case RewardType.PointReward:

                m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.TTL_MISSION_POINTREWARD);
                break;

        }
    }

    private void Update()
    {
        if (m_rewardType == RewardType.PointReward)
        {
            if (!m_scrolled)
            {
                // If no bars were built, for example when the event has no reward data, ID stays
                // -1 and nothing scrolls.
                int ID = m_barList != null ? GetIsGetID() : -1;

                if (ID != -1)
                {
                    m_ScrollBarPanel.MoveSelectBar(m_barList[ID].gameObject);
                }

                m_scrolled = true;
            }
        }
    }

    /// <summary>
    /// ランキング報酬バー生成
    /// </summary>
    private void CreateRankingRewardBar()
    {
        TotalPointRankingEventRankingRewardElement[] ele = GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventRankingRewardData.findArray(TotalPointRankingManager.Inst.EVENTSTATUS.event_id);

        if (ele != null)
        {
            // Each bar is initialised with the element at its index, and the built list is stored
            // in m_barList through the second callback.
            m_ScrollBarPanel.CreateAndSetBar<TotalPointRankingRewardBar>(
                (bar, idx) => bar.Init(ele[idx]), (list) => m_barList = list, ele.Length, BAR_PATH, this);
        }

        SetFocus();
    }

    /// <summary>
    /// ポイント報酬バー生成
    /// </summary>
    private void CreatePointRewardBar()
    {
        TotalPointRankingEventPointRewardElement[] ele = GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventPointRewardData.findArray(TotalPointRankingManager.Inst.EVENTSTATUS.event_id);

        if (ele != null)
        {
            // The player's current event points go to every bar together with its reward element.
            int mypoint = TotalPointRankingManager.Inst.EVENTSTATUS.ranking_point;

            m_ScrollBarPanel.CreateAndSetBar<TotalPointRankingRewardBar>(
                (bar, idx) => bar.Init(ele[idx], mypoint), (list) => m_barList = list, ele.Length, BAR_PATH, this);

            int ID = GetIsGetID();

            if (ID != -1)
            {
                m_ScrollBarPanel.MoveSelectBar(m_barList[ID].gameObject);
            }
        }

        SetFocus();
    }

    /// <summary>
    /// ポイント報酬の受け取りていない奴の内一番下を取る
    /// </summary>
    /// <returns></returns>
    private int GetIsGetID()
    {
        // This returns the index of the first bar whose m_isGet is false, the last index when
        // every bar is claimed, and -1 for an empty list. For example, flags [true, false, false]
        // give 1, and [true, true] give 1.
        int ID = -1;

        for(int i=0;i<m_barList.Count;i++)
        {
            if(m_barList[i].m_isGet == false)
            {
                ID = i;
                break;
            }

            // This fallback keeps the view on the final reward once all rewards are claimed.
            if(i==m_barList.Count-1)
            {
                ID = i;
                break;
            }
        }

        return ID;
    }

    public override void OnChildClick(GameObject component)
    {
        ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
        Collider ch = component.GetComponent<Collider>();

        // A disabled collider suppresses the command, so a button can be made inert by turning off
        // its collider.
        if (null != command && null != ch && ch.enabled)
        {
            command.Execute();
        }
    }

    /// <summary>
    /// コマンド設定
    /// </summary>
    /// <param name="command"></param>
    private void SetReturnButtonCommand(System.Action command)
    {
        m_returnButton.gameObject.AddComponent<ActionCommandComponent>().action = command;
    }

    public override void OnBackKey()
    {
        // The back key goes through the same collider check as a click on the return button.
        OnChildClick(m_returnButton.gameObject);
    }

    private void Return()
    {
        // The callback is invoked before destruction, and if the window was not made through
        // Create it is null and this throws.
        m_result(GameConstants.WindowResult.Close);
        DestroyImmediate(this.gameObject);
    }

    private void SetFocus()
    {
        
        // The previous focus object is destroyed first, so each rebuild leaves only one focus
        // controller.
        if (m_focus != null)
        {
            DestroyImmediate(m_focus.gameObject);
        }
        

        m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        // The return button always comes first in focus order, followed by the bars in list order.
        objList.Add(m_returnButton.gameObject);

        if (m_barList != null)
        {
            for (int i = 0; i < m_barList.Count; i++)
            {
                objList.Add(m_barList[i].gameObject);
            }
        }

        return objList;
    }
}
