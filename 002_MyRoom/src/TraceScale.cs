/*
 * Each LateUpdate copies the target's local scale, times multiply, onto this object.
 */
using UnityEngine;

public class TraceScale : MonoBehaviour
{
    [SerializeField] public Transform targetTransform;
    [SerializeField] public float multiply = 1f;

    void LateUpdate()
    {
        transform.localScale = targetTransform.localScale * multiply;
    }
}
