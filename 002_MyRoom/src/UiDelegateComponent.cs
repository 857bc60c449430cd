/*
 * Relays an OnClick message sent to this object to OnClickEvent subscribers.
 */
using UnityEngine;
using System;

public class UiDelegateComponent : MonoBehaviour
{
    public event Action OnClickEvent;

    private void OnClick()
    {
        if(OnClickEvent != null)
            OnClickEvent();
    }
}
