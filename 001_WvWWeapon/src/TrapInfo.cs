/*
 * A placed trap: its id, owner team and seat, Vector3 position, invoke start time, skill id and
 * target-selected flag.
 */
using System.Net.Sockets;
using UnityEngine;
public struct TrapInfo
{
    public int trap_uid;
    public GameConstants.TeamType owner_teamType;
    public SeatNo owner_seatId;
    public Vector3 position;
    public float invokeStartTime;
    public int skill_id;
    public bool ownerTargetPostSelected;
}
