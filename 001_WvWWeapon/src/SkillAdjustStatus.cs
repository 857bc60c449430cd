/*
 * Per-skill-item float adjustments for attack, cool, cast and charge speeds and for range and
 * collision rates.
 */
using System.Net.Sockets;
using UnityEngine;
public struct SkillAdjustStatus
{
    public int skillitem_no;
    public float attackSpeed;
    public float coolSpeed;
    public float castSpeed;
    public float chargeSpeed;
    public float rangeRate;
    public float collisionRate;
}
