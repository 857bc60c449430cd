/*
 * Hit status codes: DEAD is 1, KNOCKBACK is 2 and KNOCKDOWN is 3.
 */
using System.Net.Sockets;
using UnityEngine;
internal enum PcketHitStatus
{
    HITSTATUS_DEAD = 1,
    HITSTATUS_KNOCKBACK,
    HITSTATUS_KNOCKDOWN
}
