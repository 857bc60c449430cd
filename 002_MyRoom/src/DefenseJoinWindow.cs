/*
 * Shows the details of a defense room so the player can join it. Awake fills the fixed labels from
 * the string table, links the join, close and switch buttons to public UnityEvents, and sets focus
 * across those three buttons. SetRoomInfo fills the value labels from a room setting and puts the
 * left pane back on its first page. SetRoomMember shows one bar per member from a pool that only
 * grows. The switch button cycles the left pages through onClickDisp, which this window listens to
 * itself. Join, close and member-bar clicks go to outside listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DefenseJoinWindow : UiPanelControl
{
    public class ClickEvent : UnityEvent { }
    /// <summary>
    /// Carries the clicked bar's player info, since every bar made in SetRoomMember forwards its
    /// click to onClickMemberBar.
    /// </summary>
    public class MemberBarClickEvent : UnityEvent<PvpRoomPalyerInfo> { }

    [SerializeField] UILabel _leftTitleLabel;
    private UILabel leftTitleLabel { get { return _leftTitleLabel; } }

    [SerializeField] UILabel _rightTitleLabel;
    private UILabel rightTitleLabel { get { return _rightTitleLabel; } }

    [SerializeField] UILabel _closeButtonLabel;
    private UILabel closeButtonLabel { get { return _closeButtonLabel; } }

    [SerializeField] UILabel _joinButtonLabel;
    private UILabel joinButtonLabel { get { return _joinButtonLabel; } }

    [SerializeField] UILabel _switchButtonLabel;
    private UILabel switchButtonLabel { get { return _switchButtonLabel; } }

    [SerializeField] UILabel _descriptionLabel;
    private UILabel descriptionLabel { get { return _descriptionLabel; } }

    [SerializeField] UILabel _memberLabel;
    private UILabel memberLabel { get { return _memberLabel; } }

    [SerializeField] UILabel _memberValueLabel;
    private UILabel memberValueLabel { get { return _memberValueLabel; } }

    [SerializeField] UILabel _playTimeLabel;
    private UILabel playTimeLabel { get { return _playTimeLabel; } }

    [SerializeField] UILabel _playTimeValueLabel;
    private UILabel playTimeValueLabel { get { return _playTimeValueLabel; } }

    [SerializeField] UILabel _inspectionLabel;
    private UILabel inspectionLabel { get { return _inspectionLabel; } }

    [SerializeField] UILabel _inspectionValueLabel;
    private UILabel inspectionValueLabel { get { return _inspectionValueLabel; } }

    [SerializeField] UILabel _needItemLabel;
    private UILabel needItemLabel { get { return _needItemLabel; } }

    [SerializeField] UILabel _needItemValueLabel;
    private UILabel needItemValueLabel { get { return _needItemValueLabel; } }

    [SerializeField] UILabel _missionTitleLabel;
    private UILabel missionTitleLabel { get { return _missionTitleLabel; } }

    [SerializeField] UILabel _missionDescLabel;
    private UILabel missionDescLabel { get { return _missionDescLabel; } }

    [SerializeField] UILabel _subMissionTitleLabel;
    private UILabel subMissionTitleLabel { get { return _subMissionTitleLabel; } }

    [SerializeField] UILabel _subMissionDescLabel;
    private UILabel subMissionDescLabel { get { return _subMissionDescLabel; } }

    [SerializeField] UILabel _limitMemberLabel;
    private UILabel limitMemberLabel { get { return _limitMemberLabel; } }

    [SerializeField] UILabel _limitMemberValueLabel;
    private UILabel limitMemberValueLabel { get { return _limitMemberValueLabel; } }

    [SerializeField] UILabel _limitInspectionLabel;
    private UILabel limitInspectionLabel { get { return _limitInspectionLabel; } }

    [SerializeField] UILabel _limitInspectionValueLabel;
    private UILabel limitInspectionValueLabel { get { return _limitInspectionValueLabel; } }

    [SerializeField] GameObject _joinButton;
    private GameObject joinButton { get { return _joinButton; } }

    [SerializeField] GameObject _closeButton;
    private GameObject closeButton { get { return _closeButton; } }

    [SerializeField] GameObject _switchButton;
    private GameObject switchButton { get { return _switchButton; } }

    /// <summary>
    /// These events are created with the instance, so callers can add listeners at any time, even
    /// before Awake runs.
    /// </summary>
    private ClickEvent _onClickJoin = new ClickEvent();
    public ClickEvent onClickJoin { get { return _onClickJoin; } }

    /// <summary>
    /// This window also listens to onClickDisp through DispPageSwitch, so outside listeners run
    /// alongside the page cycle.
    /// </summary>
    private ClickEvent _onClickDisp = new ClickEvent();
    public ClickEvent onClickDisp { get { return _onClickDisp; } }

    private ClickEvent _onClickClose = new ClickEvent();
    public ClickEvent onClickClose { get { return _onClickClose; } }

    private MemberBarClickEvent _onClickMemberBar = new MemberBarClickEvent();
    public MemberBarClickEvent onClickMemberBar { get { return _onClickMemberBar; } }

    [SerializeField] GameObject _passwordIconGameObj;
    private GameObject passwordIconGameObj { get { return _passwordIconGameObj; } }

    [SerializeField] UIGrid _memberInfoRoot;
    private UIGrid memberInfoRoot { get { return _memberInfoRoot; } }

    [SerializeField] UIDraggablePanel _memberDragPanel;
    private UIDraggablePanel memberDragPanel { get { return _memberDragPanel; } }

    [SerializeField] UIDraggablePanel _subMissionDragPanel;
    private UIDraggablePanel subMissionDragPanel { get { return _subMissionDragPanel; } }

    /// <summary>
    /// These are the alternative contents of the left pane, and DispPageChange leaves exactly one
    /// of them active.
    /// </summary>
    [SerializeField] GameObject[] _leftPages;
    private GameObject[] leftPages { get { return _leftPages; } }

    /// <summary>
    /// Indexes into leftPages, starts at 0 by default, and is set back to 0 by every SetRoomInfo.
    /// </summary>
    private int currentPageIndex { get; set; }

    /// <summary>
    /// Pool of created member bars, which SetRoomMember adds to but nothing removes from, so unused
    /// bars are hidden rather than destroyed.
    /// </summary>
    private List<DefenseJoinMemberBar> memberBarList { get; set; }

    [SerializeField]
    private GameObject _needItemPanelRoot;
    private GameObject needItemPanelRoot { get { return _needItemPanelRoot; } }

    protected override void Awake()
    {
        // The list is created first so SetRoomMember can run any time after Awake, and base.Awake
        // comes last, once labels, events and focus are in place.
        memberBarList = new List<DefenseJoinMemberBar>();

        leftTitleLabel.text = StringTable.GetStringTable(0);
        rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_TITLE);
        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_CLOSE);
        joinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_JOIN_COMMAND);
        switchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_DISPED);
        descriptionLabel.text = StringTable.GetStringTable( StringTable.TableData.LANG_TMP_DESCRIPTION);
        memberLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_MAX_NUM);
        playTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_MINUTE);
        inspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_RECOMMENDATION);
        needItemLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_NECESSARY);
        missionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_MISSION);
        subMissionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_SUB_MISSION);
        limitInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_LIMIT_COMBAT);
        limitMemberLabel.text = StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_RECRUIT_NUM);

        // Each button gets a new UiDelegateComponent whose click is bridged to the matching
        // UnityEvent, so running this setup twice would give two bridges per button.
        joinButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickJoin.Invoke;
        // The page cycling is registered here, before the switch bridge exists, so a switch click
        // always advances the page.
        onClickDisp.AddListener(DispPageSwitch);
        closeButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickClose.Invoke;
        switchButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickDisp.Invoke;

        SetFocus();
        base.Awake();
    }

    /// <summary>
    /// The back key acts exactly like the close button by raising the same event.
    /// </summary>
    public override void OnBackKey()
    {
        onClickClose.Invoke();
    }

    public void SetRoomInfo(DefenseAcceptanceMode.RoomSetting setting)
    {
        leftTitleLabel.text = setting.element.name;

        limitMemberValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_RECRUIT_RANGE), setting.recruitMemberNum); ;
        // Integer division turns the time limit from seconds into whole minutes, e.g. 330 seconds
        // shows 5.
        playTimeValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_RECOMMENDARION), setting.element.limit_time_sec / 60);
        descriptionLabel.text = setting.element.description;
        ItemElement itemElement;
        // The required item panel is shown only for a nonzero key item on an ALL consume type;
        // every other case hides it without looking up the item.
        if (setting.element.key_item == 0 || setting.element.consume_type != DefenseElement.ConsumeType.ALL)
        {
            needItemPanelRoot.SetActive(false);
        }
        else
        {
            itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(setting.element.key_item);
            needItemValueLabel.text = itemElement.jpName;
            needItemPanelRoot.SetActive(true);
        }
        // The member value always starts at 1, e.g. a join_num of 4 formats 1 and 4.
        memberValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_MEMBER), 1, setting.element.join_num);
        inspectionValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_MEMBER),
            setting.element.LimitPowerMin, setting.element.LimitPowerMax);
        limitInspectionValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LANG_DEFENCE_DETAIL_MEMBER),
            setting.combatPowerMin, setting.combatPowerMax);

        passwordIconGameObj.SetActive(setting.hasPassword);

        // The mission text comes back through a callback, and the sub-mission scroll is reset
        // inside it so the reset happens after the new text is set.
        DefenseAcceptanceMode.CreateMissionString((string main, string sub) =>
        {
            missionDescLabel.text = main;
            subMissionDescLabel.text = sub;

            subMissionDragPanel.ResetPosition();
        }, setting.element.id);
        // Every new room setting reopens the left pane on its first page.
        DispPageChange(0);
    }

    public void SetRoomMember(PvpRoomPalyerInfo[] members)
    {
        // The prefab is loaded on every call, even when no new bars are needed.
        GameObject defenseJoinMemberBarObj = (GameObject)Resources.Load("Prefab/GUI/Waiting/DefenceJoinMemberBar");
        // Only the shortfall is created, e.g. 5 members with 3 pooled bars adds 2, and zero or a
        // negative value adds none.
        int addCount = members.Length - memberBarList.Count;
        if (0 < addCount)
        {
            for (int i = 0; i < addCount; i++)
            {
                GameObject obj = GameObject.Instantiate(defenseJoinMemberBarObj);
                // Passing false keeps the prefab's local transform under the grid instead of its
                // world position.
                obj.transform.SetParent(memberInfoRoot.transform, false);
                DefenseJoinMemberBar memberUI = obj.GetComponent<DefenseJoinMemberBar>();
                // Each bar's click goes straight to onClickMemberBar along with that bar's player
                // info.
                memberUI.onClick.AddListener(onClickMemberBar.Invoke);
                memberBarList.Add(memberUI);
            }
        }

        // Bars past the member count are hidden so a later, longer list can reuse them, and an
        // empty array hides them all.
        for (int i = 0; i < memberBarList.Count; i++)
        {
            if (i < members.Length)
            {
                memberBarList[i].element = members[i];
                memberBarList[i].gameObject.SetActive(true);
            }
            else
            {
                memberBarList[i].gameObject.SetActive(false);
            }
        }

        // The grid lays out the active bars again on its next update, and the member scroll goes
        // back to its start.
        memberInfoRoot.repositionNow = true;
        memberDragPanel.SetDragAmount(0, 0, false);
    }

    private void DispPageSwitch()
    {
        // The index wraps to 0 after the last page, e.g. with 3 pages index 2 moves to 0.
        currentPageIndex++;
        if (currentPageIndex >= leftPages.Length)
        {
            currentPageIndex = 0;
        }
        DispPageChange(currentPageIndex);
    }

    private void DispPageChange(int pageIndex)
    {
        // An index out of range is ignored and leaves both the pages and currentPageIndex
        // unchanged, and with no pages even 0 does nothing.
        if (pageIndex < leftPages.Length)
        {
            int setIndex = 0;
            while (setIndex < leftPages.Length)
            {
                leftPages[setIndex].SetActive(pageIndex == setIndex);
                setIndex++;
            }
            currentPageIndex = pageIndex;
        }
    }

    private void SetFocus()
    {
        // Focus moves horizontally in list order: switch, then close, then join.
        UIFocusableComponent result = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        objList.Add(switchButton);
        objList.Add(closeButton);
        objList.Add(joinButton);
        return objList;
    }
}
