using System.Net.Sockets;
using Cute;
/// <summary>
/// Only a slot number.
/// </summary>
public struct WeaponSlotData
{
    public int slot_no;
}
