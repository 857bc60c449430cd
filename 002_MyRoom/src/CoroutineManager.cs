using UnityEngine;

/// <summary>
/// コルーチンを回すだけの部品. 付けたオブジェクトを消すと、回しているコルーチンも止まる.
/// </summary>
public class CoroutineManager : MonoBehaviour
{
}
