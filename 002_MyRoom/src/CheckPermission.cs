/*
 * Reports permission as always granted, with no platform check or waiting.
 */
using UnityEngine;

public class CheckPermission : MonoBehaviour, ICheckPermission
{
    public bool IsAllowed
    {
        get
        {
            return true;
        }
        private set
        {
        }
    }
}
