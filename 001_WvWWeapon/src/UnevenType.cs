/*
 * Uneven kinds Normal, Weak, Large and Narrow, valued 0 to 3.
 */
using UnityEngine;
public enum UnevenType
{
    Normal,
    Weak,
    Large,
    Narrow
}
