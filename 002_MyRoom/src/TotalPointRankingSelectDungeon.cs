/*
 * Shows a panel listing the dungeon rooms of a total-point ranking event and lets the player pick
 * one. Create builds the panel under the UI root and stores the caller's result callback. Awake
 * shows a connect dialog and wires the bar click and the return button. Start loads the rooms for
 * EVENTID, fills the bar list, sets focus and removes the dialog, so EVENTID must be assigned
 * before Start runs. Picking a bar hides this panel and opens TotalPointRankingMakeRoom. A Close
 * result from that window shows this panel again, while PARENT_CLOSE is passed on to this panel's
 * caller and then destroys this panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TotalPointRankingSelectDungeon : UiPanelControl
{

    [SerializeField] private UILabel m_titleLabel;
    [SerializeField] private BarPageControl m_barPageControl;
    [SerializeField] private UITextButton m_returnButton;
    [SerializeField] private BarListManager m_dungeonBarList;

    /// <summary>
    /// This value is read only in Start, so the caller sets it right after Create.
    /// </summary>
    public int EVENTID { get; set; }

    private UIFocusableComponent m_focus;

    private List<TotalPointRankingEventRoomElement> m_dungeonList;

    /// <summary>
    /// The outcome goes back to the opener in Return and when the child reports PARENT_CLOSE, each
    /// time just before this panel is destroyed.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_result;

    public static TotalPointRankingSelectDungeon Create(System.Action<GameConstants.WindowResult> in_result)
    {
        TotalPointRankingSelectDungeon res = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, R.LoadUi.TOTALPOINTRANKINGSELECTDUNGEON, true).GetComponent<TotalPointRankingSelectDungeon>();
        res.m_result = in_result;
        return res;
    }

    protected override void Awake()
    {
        // The dialog shown here stays up through room loading and bar creation and is removed at
        // the end of Start.
        CommonUtilBase.CreateConnectDialog();
        
        base.Awake();

        m_dungeonList = new List<TotalPointRankingEventRoomElement>();

        SetText();
        m_dungeonBarList.SetBarClickAction(ClickDungeonBar);
        SetReturnButtonCommand(() =>
        {
            Return();
        });
    }

    void Start()
    {
        GetDungeonList();
        CreateBar();
        SetFocus();
        CommonUtilBase.DeleteConnectDialog();
    }

    void SetText()
    {
        m_titleLabel.text = TotalPointRankingManager.Inst.EVENTDATA.eventName;
        m_returnButton.label_text = StringTable.GetStringTable(StringTable.TableData.GENERAL);
    }

    void GetDungeonList()
    {
        TotalPointRankingEventRoomElement[] array = GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventRoomData.findArrayFromEventID(EVENTID);
        // If the event has no rooms, the list stays empty and no bars are created.
        if (array == null)
            return;

        m_dungeonList.AddRange(array);
    }

    void CreateBar()
    {
        List<object> list = new List<object>();
        for (int i = 0; i < m_dungeonList.Count; i++)
        {
            list.Add(m_dungeonList[i]);
        }
        // Each object becomes one bar's MetaData, which CreateMakeRoomUITask later casts back to
        // TotalPointRankingEventRoomElement.
        m_dungeonBarList.meta_datas = list.ToArray();
    }

    void ClickDungeonBar(BarBase bar)
    {
        StartCoroutine(CreateMakeRoomUITask(bar));
    }

    IEnumerator CreateMakeRoomUITask(BarBase bar)
    {
        // The panel is hidden rather than destroyed so that a Close from the child can show it
        // again with its bars and state intact.
        this.gameObject.SetActive(false);

        TotalPointRankingMakeRoom.Create(res =>
        {
            if (res == GameConstants.WindowResult.Close)
            {

                this.gameObject.SetActive(true);
            }
            else if (res == GameConstants.WindowResult.PARENT_CLOSE)
            {
                // The callback runs before the destroy so the opener is told first.
                // DestroyImmediate then removes this panel at once.
                m_result.Invoke(GameConstants.WindowResult.PARENT_CLOSE);

                DestroyImmediate(this.gameObject);
            }
        },
            (TotalPointRankingEventRoomElement)bar.MetaData,
            TotalPointRankingManager.Inst.InventryList);
        // Nothing is awaited, so all of the work above runs on the coroutine's first step.
        yield break;
    }

    private void SetReturnButtonCommand(Action command)
    {
        m_returnButton.gameObject.AddComponent<ActionCommandComponent>().action = command;
    }

    public override void OnBackKey()
    {
        // The back key goes through the same path as a click on the return button, so it is
        // ignored while that button's collider is disabled.
        OnChildClick(m_returnButton.gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        ButtonCommandComponent buttonCommand = component.GetComponent<ButtonCommandComponent>();
        Collider buttonCollider = component.GetComponent<Collider>();
        if (buttonCommand != null && buttonCollider != null&&buttonCollider.enabled)
        {
            buttonCommand.Execute();
        }
    }


    void Return()
    {
        m_result.Invoke(GameConstants.WindowResult.Close);

        DestroyImmediate(this.gameObject);
    }

    void SetFocus()
    {
        // The focus order is the page controls, then the dungeon bars, then the return button.
        m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.AddRange(m_barPageControl.GetFocusObjList().ToArray());
        list.AddRange(m_dungeonBarList.GetFocusObjects());
        list.Add(m_returnButton.gameObject);
        return list;
    }
}
