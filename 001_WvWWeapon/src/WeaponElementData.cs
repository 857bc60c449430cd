/*
 * Wraps one int element value for weapon data.
 */
using System.Net.Sockets;
using UnityEngine;
public struct WeaponElementData
{
    public int element;
}
