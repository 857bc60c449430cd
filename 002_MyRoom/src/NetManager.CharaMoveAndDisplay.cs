/*
 * Moves networked characters to server-reported positions, and decides whether to request
 * character info for a seat that has no controller yet. The move methods look up the controller by
 * seat. If there is none, GetFieldPlayerCtrlWithRequest checks the range, classifies the seat as
 * another player or a mob, and runs the capacity checks, which can evict a displayed character to
 * make room. A request that passes is queued in charaInfoRequestList with a 10-second deadline and
 * sent as a packet; that call itself moves nothing. Seats refused for lack of room are parked in
 * per-type retry-wait lists.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
    private void MoveCharacter(
      SeatNo inSeatNumber,
      Vector3? pos = null,
      Vector3? rot = null,

      bool force_prefer=false,bool ignore_range = false)
    {
        if (!isLogined)
            return;
        FieldPlayerController fieldPlayerCtrl;
        // With a position, an unknown seat may trigger an info request; without one, only an
        // existing controller can be moved.
        if (pos.HasValue)
            fieldPlayerCtrl = GetFieldPlayerCtrlWithRequest(inSeatNumber, pos.Value, force_prefer,ignore_range,rot);
        else
            fieldPlayerCtrl = fieldPlayerManager.GetFieldPlayerBySeatId(inSeatNumber);
        // GetFieldPlayerCtrlWithRequest returns null whenever it had to request info, so a first
        // sighting ends here.
        if (!fieldPlayerCtrl)
            return;
        // A missing position or rotation keeps the controller's current value.
        Vector3 targetPos = pos.HasValue ? pos.Value : fieldPlayerCtrl.transform.position;
        Vector3 targetRot = rot.HasValue ? rot.Value : fieldPlayerCtrl.transform.rotation.eulerAngles;
        // A height beyond ±1000 snaps the character there and returns early, skipping
        // ResetAliveTime and the boarding reset below.
        if (pos.HasValue && Mathf.Abs(pos.Value.y) > 1000f)
        {
            fieldPlayerCtrl.SetMoveImmediate(targetPos, targetRot);
            return;
        }
        // A summon that is not being rendered or is playing an emotion is snapped instead of sent
        // through SetMoveTo.
        if (fieldPlayerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.SUMMON && (!fieldPlayerCtrl.isRendering || fieldPlayerCtrl.getIsEmotioning()))
        {
            fieldPlayerCtrl.SetMoveImmediate(targetPos, targetRot);
        }
        else if (fieldPlayerCtrl.WvWObjectInfo != null && fieldPlayerCtrl.WvWObjectInfo.isInstallationWeapon)
        {
            fieldPlayerCtrl.SetPositionImmediate(targetPos, targetRot);
        }
        else
        {
            fieldPlayerCtrl.SetMoveTo(targetPos, targetRot);
        }
        // Each accepted move refreshes the alive timer; other characters also leave boarding
        // state.
        fieldPlayerCtrl.ResetAliveTime();
        if (!fieldPlayerCtrl.isOwnPC)
            fieldPlayerCtrl.IsBoarding = false;
    }

    private void MoveCharacterImmediate(
      SeatNo inSeatNumber,
      Vector3? pos,
      bool force_prefer = false,
      bool ignore_range = false)
    {
        if (!isLogined)
            return;
        FieldPlayerController fieldPlayerCtrl;
        if (pos.HasValue)
            fieldPlayerCtrl = GetFieldPlayerCtrlWithRequest(inSeatNumber, pos.Value, force_prefer,ignore_range);
        else
            fieldPlayerCtrl = fieldPlayerManager.GetFieldPlayerBySeatId(inSeatNumber);
        if (!fieldPlayerCtrl)
            return;
        // Rotation is always kept as it is; only the position changes.
        fieldPlayerCtrl.SetMoveImmediate(pos.HasValue ? pos.Value : fieldPlayerCtrl.transform.position, fieldPlayerCtrl.transform.rotation.eulerAngles);
        fieldPlayerCtrl.ResetAliveTime();
        if (!fieldPlayerCtrl.isOwnPC)
            fieldPlayerCtrl.IsBoarding = false;
        // Unlike MoveCharacter, this also fires the summon-mob spawn event for the controller.
        mobManager.ExecuteSummonMobSpawnEvent(fieldPlayerCtrl);
    }

    private void SetCharacterPosition(Vector3 position, bool adjustHeight)
    {
        if (adjustHeight)
            position.y = displayPriorityOverThreshold;
        playerGameObject.transform.position = position;
    }

    private FieldPlayerController GetFieldPlayerCtrlWithRequest(
      SeatNo seatId,
      Vector3 position,
      bool isForcePrefer = false,
      bool ignore_range = false,
      Vector3? rot = null)
    {
        FieldPlayerController fieldPlayerCtrl = fieldPlayerManager.GetFieldPlayerBySeatId(seatId);
        if (fieldPlayerCtrl != null)
            return fieldPlayerCtrl;
        if (!ignore_range)
        {
            // The squared distance is compared against a squared radius, so no square root is
            // needed.
            float sqrDistance = Vector3.SqrMagnitude(position - PlayerController.inst.transform.position);
            if (sqrDistance > playerCtrl.sqr_xxxx_recieve_radius)
                return null;
        }
        // Seats 1 to 1000 are valid by default. With startMobSeatNo set, seats below it are other
        // players; a start above 256 widens the range to 10000. For example, start 301 gives
        // players 1–300 and mobs 301–10000, while start 200 gives players 1–199 and mobs 200–1000.
        int minSeatNo = 1;
        int maxSeatNo = 1000;
        int maxOpcSeatNo;
        if (startMobSeatNo.HasValue)
        {
            maxOpcSeatNo = startMobSeatNo.Value - 1;
            if (startMobSeatNo.Value > 256)
                maxSeatNo = 10000;
        }
        else
        {
            // Without a known mob start, every seat up to the field capacity counts as another
            // player.
            maxOpcSeatNo = Mathf.Max(SceneManager.currentField.capacity);
        }
        if ((int)seatId < minSeatNo || (int)seatId > maxSeatNo)
            return null;
        CharaInfoPlayerType type = (int)seatId <= maxOpcSeatNo ? CharaInfoPlayerType.Opc : CharaInfoPlayerType.Mob;
        if (!CheckSendCharaInfoRequest(type, seatId, position, isForcePrefer))
            return null;
        // A pending request still inside its wait time only gets its position and rotation
        // updated, so no duplicate packet goes out.
        int index = charaInfoRequestList.FindIndex(request => request.seatId == seatId);
        if (index >= 0)
        {
            CharaInfoRequest charaInfoRequest = charaInfoRequestList[index];
            if (!charaInfoRequest.isFinishWaitTime)
            {
                charaInfoRequest.position = position;
                charaInfoRequest.chrInfoReqRot = rot;
                charaInfoRequestList[index] = charaInfoRequest;
                return null;
            }
        }
        // A new request waits 10 seconds and stores everything needed to place the character once
        // info arrives.
        charaInfoRequestList.Add(new CharaInfoRequest(seatId, Time.time + 10f, position, type, ignore_range, rot, isForcePrefer));
        SendPacket(new ChrInfoRequestPacket(seatId), true);
        return null;
    }

    private bool CheckSendCharaInfoRequest(CharaInfoPlayerType type, SeatNo seatId, Vector3 position, bool isForcePrefer)
    {
        List<ChrInfoRetryWait> requestInfoWaitList = type == CharaInfoPlayerType.Opc ? opcInfoReqRetryWaitList : mobInfoReqRetryWaitList;
        return CheckSendCharaInfoRequest(requestInfoWaitList, type, seatId, position, isForcePrefer);
    }

    private bool CheckSendCharaInfoRequest(List<ChrInfoRetryWait> requestInfoWaitList, CharaInfoPlayerType type, SeatNo seatId, Vector3 position, bool isForcePrefer)
    {
        // A seat that passes the capacity check leaves the retry-wait list. A refused seat is
        // added with a 10-second deadline only if it is not already there, so repeated refusals do
        // not extend that deadline.
        int index = requestInfoWaitList.FindIndex(wait => wait.seatId == seatId);
        if (CheckAddPlayer(type, seatId, position, isForcePrefer))
        {
            if (index >= 0)
                requestInfoWaitList.RemoveAt(index);
            return true;
        }
        if (index < 0)
            requestInfoWaitList.Add(new ChrInfoRetryWait(seatId, Time.time + 10f, isForcePrefer));
        return false;
    }

    private float CalcDisplayPriority(SeatNo seatId, Vector3 position, FieldPlayerController fieldPlayerCtrl, bool isIgnoreRange = false)
    {
        // A return of -1 marks a character exempt from distance ranking: range ignored, party
        // member, forced collision, event staff, or summoned by the main player.
        if (isIgnoreRange)
            return -1f;
        if (PartyManager.inst.IsPartyMemberBySeatId(seatId))
            return -1f;
        if (fieldPlayerCtrl)
        {
            if (fieldPlayerCtrl.fieldPlayer.force_send_collision)
                return -1f;
            if (fieldPlayerCtrl.EventstaffType != 0)
                return -1f;
            if (fieldPlayerCtrl.PlayerSummonerSeatNo == mainPlayer.SeatId)
                return -1f;
        }
        // Flattening y to the player's height makes this a horizontal distance.
        position.y = playerCtrl.transform.position.y;
        float sqrDistance = Vector3.SqrMagnitude(position - playerCtrl.transform.position);
        // Only characters strictly between the inner and outer squared thresholds get a ranking;
        // in defence mode, allied mobs are also exempt.
        if (sqrDistance <= sqrDisplayPriorityThreshold)
            return -1f;
        if (sqrDistance >= sqrDisplayPriorityOverThreshold)
            return -1f;
        if (DefenseController.instance && fieldPlayerCtrl && fieldPlayerCtrl.IsMob && fieldPlayerCtrl.fieldPlayer.teamType == GameConstants.TeamType.ALLY)
            return -1f;
        return sqrDistance;
    }

    private bool CheckAddPlayer(CharaInfoPlayerType type, SeatNo seatId, Vector3 position, bool isForcePrefer)
    {
        if (type == CharaInfoPlayerType.Opc)
            return CheckAddOtherPlayer(seatId, position, isForcePrefer);
        if (type == CharaInfoPlayerType.Mob)
            return CheckAddMob(seatId, position, isForcePrefer, false);
        // Seat types other than Opc or Mob are never added.
        return false;
    }

    private bool CheckAddOtherPlayer(SeatNo seatId, Vector3 position, bool isForcePrefer)
    {
        // Pending info requests count toward the cap, so several requests in flight cannot
        // overshoot opcDispMaxCount.
        if (opcManager.GetOPCCount() + opcInfoRequestCount < opcDispMaxCount)
            return true;
        FieldPlayerController removeController = null;
        bool canAdd = CheckAddFieldPlayer(opcManager, seatId, position, isForcePrefer, out removeController);
        if (removeController)
        {
            // Outside PvP, at most one player is evicted per 60 seconds. During that cooldown the
            // add is refused and the nominated controller stays.
            if (!opcManager.IsPvpField && lastOpcRemoveTime + 60f > Time.time)
                return false;
            lastOpcRemoveTime = Time.time;
            opcManager.Remove(removeController);
        }
        return canAdd;
    }

    private bool CheckAddOtherPlayer(SeatNo seatId, Vector3 position, bool isForcePrefer, GameConstants.TeamType? targetTeamType)
    {
        // Unlike the other overload, pending requests are not counted here and eviction has no
        // cooldown.
        int opcCount = opcManager.GetOPCCount();
        if (opcCount < opcDispMaxCount)
            return true;
        GameConstants.TeamType allyTeamType = PlayerController.inst.fieldPlayer.teamType;
        bool isIgnoreFriend = false;
        if (opcManager.IsPvpField && targetTeamType.HasValue && targetTeamType.Value == allyTeamType)
        {
            int allyCount = 0;
            foreach (FieldPlayerController opc in opcManager)
            {
                if (opc.fieldPlayer.teamType == allyTeamType)
                    ++allyCount;
            }
            // Friends are ignored when allies outnumber half of the others. For example, with 30
            // displayed: 11 allies gives 22 > 19, so true, while 10 allies gives 20 > 20, so
            // false.
            isIgnoreFriend = allyCount * 2 > opcCount - allyCount;
        }
        FieldPlayerController removeController;
        bool canAdd = CheckAddFieldPlayer(opcManager, seatId, position, isForcePrefer, isIgnoreFriend, allyTeamType, out removeController);
        if (removeController)
            opcManager.Remove(removeController);
        return canAdd;
    }

    private bool CheckAddMob(SeatNo seatId, Vector3 pos, bool force_prefer, bool isOwnSummonMob)
    {
        if (mobManager.GetMobCount() + mobInfoRequestCount < mobDispMaxCount)
            return true;
        // An own summon bypasses eviction, but only once the cap is already reached.
        if (isOwnSummonMob)
            return true;
        FieldPlayerController removeController = null;
        bool canAdd = CheckAddFieldPlayer(mobManager, seatId, pos, force_prefer, out removeController);
        if (removeController)
            mobManager.Remove(removeController);
        return canAdd;
    }

    private bool CheckAddFieldPlayer(IEnumerable<FieldPlayerController> fieldPlayerCtrls, SeatNo seatId, Vector3 position, bool isForcePrefer, bool isIgnoreFriend, GameConstants.TeamType allyTeamType, out FieldPlayerController removeController)
    {
        // Only when isIgnoreFriend is set is the team-aware overload used with allyTeamType;
        // otherwise the team is dropped.
        if (isIgnoreFriend)
            return CheckAddFieldPlayer(fieldPlayerCtrls, seatId, position, isForcePrefer, allyTeamType, out removeController);
        return CheckAddFieldPlayer(fieldPlayerCtrls, seatId, position, isForcePrefer, out removeController);
    }
}
