/*
 * Wraps one int slot_no for weapon slot data.
 */
using System.Net.Sockets;
public struct WeaponSlotData
{
    public int slot_no;
}
