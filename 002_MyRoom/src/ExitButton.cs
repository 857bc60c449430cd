/*
 * Invokes the assigned OnDestroyEvent delegate when Unity destroys this button.
 */
using UnityEngine;
using System;

/// <summary>
/// 終了ボタン
/// </summary>
public class ExitButton : MonoBehaviour
{
    public Action OnDestroyEvent;
    void OnDestroy()
    {
        OnDestroyEvent();
    }
}
