/*
 * Shows a PvP defense room's settings and members in a join window and walks the player through
 * joining it. Init stores the result callback, and SetInfo builds a RoomSetting from the room
 * detail, then creates and fills the window. The join button starts a coroutine that checks entry
 * conditions, asks for the password if the room has one, then asks for final confirmation. The
 * window stays hidden while these dialogs are open. A refusal at any step shows the window again
 * and clears isExecuting; success reports JoinRoom, and closing the window reports Cancel with
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseJoinControl : MonoBehaviour
{
    protected virtual DefenseJoinWindow window { get; set; }
    /// <summary>
    /// Set by Init. Both button handlers invoke it directly, so Init must run before the player can
    /// click.
    /// </summary>
    private Action<ResultType, PvpRoomDetailInfo?> resultAction { get; set; }
    /// <summary>
    /// Re-entry guard for the join flow. It is set when the flow starts, cleared on each refusal
    /// path and by Continue, and left set after a JoinRoom result.
    /// </summary>
    private bool isExecuting { get; set; }
    private DefenseAcceptanceMode.RoomSetting roomSetting { get; set; }
    private PvpRoomDetailInfo detailInfo { get; set; }
    private List<InventoryListResponsePacket.Bag> itemList { get; set; }
    private ChrStatResponsePacket charaStatusPacket { get; set; }

    private void OnDestroy()
    {
        DestroyWindow();
    }

    public void Init(Action<ResultType, PvpRoomDetailInfo?> resultAction)
    {
        this.resultAction = resultAction;
    }

    public void SetInfo(
        PvpRoomInfo roomInfo,
        PvpRoomDetailInfo detailInfo,
        List<InventoryListResponsePacket.Bag> itemList,
        ChrStatResponsePacket charaStatus
    ) {
        this.detailInfo = detailInfo;
        this.itemList = itemList;
        this.charaStatusPacket = charaStatus;

        roomSetting = new DefenseAcceptanceMode.RoomSetting();
        roomSetting.element = GlobalResources.GLOBAL_RESOURCES.defenseData.find(roomInfo.mission_no);
        roomSetting.password = detailInfo.password;
        roomSetting.reincarnationMin = detailInfo.limit_reincarnation_count_min;
        roomSetting.reincarnationMax = detailInfo.limit_reincarnation_count_max;
        roomSetting.levelMin = detailInfo.limit_lv_min;
        roomSetting.levelMax = detailInfo.limit_lv_max;
        roomSetting.combatPowerMin = detailInfo.combatPowerMin;
        roomSetting.combatPowerMax = detailInfo.combatPowerMax;
        // One less than maximum_join; for example, maximum_join 4 gives 3.
        roomSetting.recruitMemberNum = detailInfo.maximum_join - 1;
        // True for any non-null, non-empty password. When false, JoinRoomPassCheck skips the
        // prompt.
        roomSetting.hasPassword = !string.IsNullOrEmpty(detailInfo.password);

        // Must come before the two window calls below, because CreateWindow is what assigns
        // window.
        CreateWindow();
        window.SetRoomInfo(roomSetting);
        window.SetRoomMember(detailInfo.playerInfoS);
    }

    /// <summary>
    /// Resumes after a JoinRoom result, which leaves the window hidden and isExecuting set. It
    /// shows the window again and unlocks the buttons.
    /// </summary>
    public void Continue()
    {
        window.gameObject.SetActive(true);
        isExecuting = false;
    }

    protected virtual void CreateWindow()
    {
        var obj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, Module.gxp<string>(2748246733u));
        window = obj.GetComponent<DefenseJoinWindow>();
        // These listeners are removed again in DestroyWindow.
        window.onClickClose.AddListener(OnClickCloseButton);
        window.onClickJoin.AddListener(OnClickJoinButton);
    }

    public virtual void DestroyWindow()
    {
        // Unity's bool conversion is false for a destroyed object as well as null, so a second
        // call, such as the one from OnDestroy, does nothing.
        if (window)
        {
            window.onClickJoin.RemoveListener(OnClickJoinButton);
            window.onClickClose.RemoveListener(OnClickCloseButton);
            UnityEngine.Object.Destroy(window.gameObject);
            window = null;
        }
    }

    private void OnClickCloseButton()
    {
        // Close is ignored while the join flow is running.
        if (isExecuting)
        {
            return;
        }

        resultAction(ResultType.Cancel, null);
    }

    private void OnClickJoinButton()
    {
        if (isExecuting)
        {
            return;
        }

        // StartCoroutine runs the coroutine up to its first yield immediately, so isExecuting is
        // already true when this returns.
        StartCoroutine(JoinRoomConfirmTask());
    }

    private IEnumerator JoinRoomConfirmTask()
    {
        if (isExecuting)
        {
            yield break;
        }

        isExecuting = true;
        window.gameObject.SetActive(false);

        var errorStr = default(string);
        // CheckRoomJoinable hands its failure text to the lambda, and that text is placed before
        // the not-joinable alert message.
        if (!DefenseAcceptanceMode.CheckRoomJoinable(str => errorStr = str, roomSetting, itemList, charaStatusPacket, true))
        {
            // 入室条件に引っかかるので警告を出す
            var okw = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.PvpPleaseConfirmCondition), errorStr + StringTable.GetStringTable(StringTable.TableData.OffenseAlertNoJoinable));
            // Unity treats a destroyed object as false, so this waits until the alert is closed.
            yield return new WaitWhile(() => okw);

            window.gameObject.SetActive(true);
            isExecuting = false;
            yield break;
        }

        var isPassOk = false;
        // Runs as a nested coroutine. Because an iterator cannot return a value, the result comes
        // back through the callback.
        yield return JoinRoomPassCheck(res => isPassOk = res);
        if (!isPassOk)
        {
            window.gameObject.SetActive(true);
            isExecuting = false;
            yield break;
        }

        // 入室の最終確認
        var isOkay = false;
        // isOkay stays false unless the callback reports true, so any other way of closing the
        // dialog counts as cancelling.
        var okCancel = YesNoExec.Create(res => isOkay = res, StringTable.GetStringTable(StringTable.TableData.SocialReadyQuestion), StringTable.GetStringTable(StringTable.TableData.CancelToEdit));
        yield return new WaitWhile(() => okCancel);
        if (!isOkay)
        {
            // キャンセルした
            window.gameObject.SetActive(true);
            isExecuting = false;
            yield break;
        }

        // The window stays hidden and isExecuting stays set until the caller calls Continue.
        resultAction(ResultType.JoinRoom, detailInfo);
    }

    /// <summary>
    /// Calls isOkDest exactly once on every path: false when the player cancels input or enters the
    /// wrong password, and true otherwise.
    /// </summary>
    private IEnumerator JoinRoomPassCheck(Action<bool> isOkDest)
    {
        if (roomSetting.hasPassword)
        {
            var isOkay = false;
            var inputPass = string.Empty;
            yield return CommonApiBase.InputDialogStart(
                (result, text) => {
                    isOkay = result;
                    inputPass = text;
                },
                StringTable.GetStringTable(StringTable.TableData.InputPassCheck),
                StringTable.GetStringTable(StringTable.TableData.InputPassMessage),
                StringTable.GetStringTable(StringTable.TableData.Determine),
                StringTable.GetStringTable(StringTable.TableData.Cancel),
                10,
                string.Empty,
                UIInput.KeyboardType.Default,
                null,
                null
            );

            if (!isOkay)
            {
                isOkDest(false);
                yield break;
            }

            // Exact, case-sensitive comparison with the password taken from the room detail in
            // SetInfo.
            if (inputPass != roomSetting.password)
            {
                var okDialog = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.PassErrorTitle), StringTable.GetStringTable(StringTable.TableData.PassError));
                yield return new WaitWhile(() => okDialog);
                isOkDest(false);
                yield break;
            }
            isOkDest(true);
        }
        else
        {
            isOkDest(true);
        }
    }


    public enum ResultType
    {
        /// <summary>
        /// This class never reports None.
        /// </summary>
        None,
        JoinRoom,
        Cancel,
    }
}
