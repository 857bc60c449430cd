/*
 * Adds a permission-check component, waits until it grants permission, then destroys both that
 * component and itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 플랫폼 별 런타임 권한을 체크할 때 쓰는 스크립트
/// </summary>
public class PermissionControl : MonoBehaviour
{
    IEnumerator Start()
    {
        while (true)
        {
            var component = gameObject.AddComponent(GetCheckType());
            var checkPermissionComponent = component as ICheckPermission;

            // WaitWhile re-checks the condition each frame, so if IsAllowed never becomes true,
            // nothing is destroyed.
            yield return new WaitWhile(() => checkPermissionComponent.IsAllowed == false);

            Destroy(component);
            Destroy(this);
            break;
        }
    }

    System.Type GetCheckType()
    {
        return typeof(CheckAndroidPermission);
    }
}
