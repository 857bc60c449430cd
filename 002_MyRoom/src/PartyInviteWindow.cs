/*
 * Builds a scrollable list of friends who are logged in and not already in the party, and reports
 * through a bool callback whether an invitation was sent. Create makes the window and starts a
 * coroutine. The coroutine fetches the friend list behind a connecting dialog, adds one bar per
 * eligible friend to the grid, and then refreshes the count label and the focus targets. Clicking
 * a bar calls SelectExec by message: the window hides and a message input opens. Confirming sends
 * the party request and reports true, cancelling shows the window again, and the back key or the
 * outside detector reports false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyInviteWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel       = null;
    [SerializeField]
    private UILabel CloseButtonLabel = null;
    [SerializeField]
    private UILabel MessageLabel       = null;
    [SerializeField]
    private UILabel FriendCountLabel = null;

    [SerializeField]
    private UIGrid m_Grid;

    [SerializeField]
    private UIDraggablePanel m_ParentDraggablePanel;

    /// <summary>
    /// This must match the name of SelectExec, because the bars call it through SendMessage by
    /// name. Renaming either one stops selection without any error.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";

    private List<GameObject> barList;
    
    private GameObject barPrefab;

    /// <summary>
    /// The callback given to Create. It is called with true after the invite request finishes, and
    /// with false when the window is closed.
    /// </summary>
    Action<bool> result;

    private UIFocusableComponent m_FocusCom;

    public static PartyInviteWindow Create(Action<bool> res, PartyMemberInfo[] memberInfo)
    {
        var obj = CommonApiBase.CreateUi("CMN_Party_Friend", "PartyInviteWindow");
        var panel = obj.GetComponent<PartyInviteWindow>();

        panel.Init(res, memberInfo);

        return panel;
    }

    protected override void Awake()
    {
        base.Awake();

        barList = new List<GameObject>();
        barPrefab = (GameObject)Resources.Load("05.Script/UI/UiPanel/PartnyInviteBar");

        TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)442);
        CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)481);
        MessageLabel.text = StringTable.GetStringTable((StringTable.TableData)443);

        // barList is still empty at this point, so only the close button is registered. init
        // registers the focus parts again once the bars exist.
        SetFocus();
    }

    Coroutine Init(Action<bool> res, PartyMemberInfo[] memberInfo)
    {
        return StartCoroutine(init(res, memberInfo));
    }
    IEnumerator init(Action<bool> res, PartyMemberInfo[] memberInfo)
    {
        result = res;

        // The connecting dialog stays up while init waits on the friend listing, and it is removed
        // only after the bars are built.
        CommonUtilBase.CreateConnectDialog();

        // This starts empty, so if the listing callback never assigns a list, the loop below
        // creates no bars.
        var FriendInfos = new FriendInfo[] { };
        yield return CommonApi.ListingFriend((FriendInfo[] infos) =>
        {
            FriendInfos = infos;
        }, true);

        foreach (var info in FriendInfos)
        {
            if (!info.inLogined)
            {
                continue;
            }
            // i reaches memberInfo.Length only when no member has this friend's character number.
            // For example, with 3 members and a match at index 1, i stops at 1 and the friend is
            // skipped.
            int i = 0;
            for (i = 0; i < memberInfo.Length; ++i)
            {
                PartyMemberInfo member = memberInfo[i];
                if (member.playerNo == info.inCharaNo)
                {
                    break;
                }
            }
            if (i < memberInfo.Length)
            {
                //友達がパーティーメンバーに存在していたら不要。
                continue;
            }

            CreateBar(info);
        }

        // Shows how many bars were created against the friend maximum. For example, 4 invitable
        // friends show "4/" followed by FRIEND_MEMBER_MAX.
        FriendCountLabel.text = StringTable.GetStringTable((StringTable.TableData)397) + " " + barList.Count + "/" + FriendManager.FRIEND_MEMBER_MAX;
        m_Grid.Reposition();

        CommonUtilBase.DeleteConnectDialog();
        // Registers focus again now that barList holds the bars, with the close button last.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    private void CreateBar(FriendInfo info)
    {
        var go  = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);

        if(go != null)
        {
            // Dragging on a bar then scrolls the parent draggable panel.
            var dragPanelContents = go.AddComponent<UIDragPanelContents>();
            dragPanelContents.draggablePanel = m_ParentDraggablePanel;
        }

        var obj = go.GetComponent<PartyInviteBar>();

        // This window is passed as the receiver, so a click on the bar calls SelectExec here.
        obj.SetInfo(this.gameObject, SELECT_METHOD_NAME, info);
        barList.Add(go);
    }

    private void SelectExec(FriendInfo info)
    {
        // The callback receives whether the input was confirmed and the message that was typed.
        FriendInputExec.Create((bool res, string message) =>
        {
            if (!res)
            {
                // Cancelling makes the window visible again after the hide below.
                CommonUtilBase.SetActiveRecursively(gameObject, true);
                return;
            }

            // Invalid characters in the message are replaced before it is sent. The window reports
            // true and destroys itself only when the request task calls back.
            FriendManager.m_inst.PartyApplyTask(info.inCharaNo, info.inCharaName, CommonUtilBase.ReplaceInvalidChars(message),
                () =>
                {
                    result(true);
                    UnityEngine.Object.DestroyImmediate(gameObject);
                }
                );
            
        }
        , StringTable.GetStringTable((StringTable.TableData)435)
        , string.Format(StringTable.GetStringTable((StringTable.TableData)436), info.inCharaName)
        , StringTable.GetStringTable((StringTable.TableData)429) + FriendManager.MAX_COMMENT_LENGTH
        , StringTable.GetStringTable((StringTable.TableData)438)
        );

        // Hides this window while the input dialog is open. Only the cancel path turns it back on.
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);
    }

    public override void OnChildClick(GameObject component)
    {
        var obj = component.name;
        // Only a click on the child named MouseDetector closes the window; clicks on other
        // children are ignored here.
        if (obj == "MouseDetector")
        {
            result(false);
            UnityEngine.Object.DestroyImmediate(this.gameObject);
        }
    }

    public override void OnBackKey()
    {
        result(false);
        UnityEngine.Object.DestroyImmediate(gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> tempObj = new List<GameObject>();
        foreach (var bar in barList)
        {
            tempObj.Add(bar.gameObject);
        }
        // The close button is taken as the grandparent of its label.
        tempObj.Add(CloseButtonLabel.transform.parent.parent.gameObject);
        return tempObj;
    }
}
