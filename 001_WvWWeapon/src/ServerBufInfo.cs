/*
 * Buff state stored as float pairs, each a remaining time and a value, covering speed, attack,
 * cool, cast and charge speeds and range, collision, weapon and armor rates. The hide pair uses
 * hide_walkRate in place of a _val field.
 */
using System.Net.Sockets;
using UnityEngine;
public struct ServerBufInfo
{
    public float speed_restTime;
    public float speed_val;
    public float attackSpeed_restTime;
    public float attackSpeed_val;
    public float coolSpeed_restTime;
    public float coolSpeed_val;
    public float castSpeed_restTime;
    public float castSpeed_val;
    public float chargeSpeed_restTime;
    public float chargeSpeed_val;
    public float rangeRate_restTime;
    public float rangeRate_val;
    public float collisionRate_restTime;
    public float collisionRate_val;
    public float weaponRate_restTime;
    public float weaponRate_val;
    public float armorRate_restTime;
    public float armorRate_val;
    public float hide_restTime;
    public float hide_walkRate;
}
