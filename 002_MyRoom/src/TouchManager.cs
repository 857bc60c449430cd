/*
 * Keeps a static table of finger ids claimed by touch buttons, so a finger claimed by one button
 * is not taken by another as a new press, and tracks per-frame mouse movement. Buttons call
 * ContainsFingerId before claiming, then AddUsedFingerId or RemoveUsedFingerId as presses start
 * and end. LateUpdate frees any slot whose finger Input no longer reports.
 */
using UnityEngine;
using System.Diagnostics;

public class TouchManager : MonoBehaviour
{
    /// <summary>
    /// Name of the touch manager's object; UIManager.AllUIDelete keeps an object of this name.
    /// </summary>
    public const string PrefabName = "TouchManager";

    /// <summary>
    /// Ten slots, with -1 marking a free one; the array is static and created in Awake, so the
    /// static methods rely on an instance having run Awake first.
    /// </summary>
    static private int[] fingerIds;
    public Vector3? oldMousePos = null;
    public Vector3 deltaMousePos = Vector3.zero;

    void Awake()
    {
        fingerIds = new int[10];
        for (int cnt = 0; cnt < fingerIds.Length; cnt++)
        {
            fingerIds[cnt] = -1;
        }
    }

    private void LateUpdate()
    {
        // The delta is measured against last frame's position, which is stored only while the left
        // button is held, so it is zero on the first frame of a drag.
        deltaMousePos = (oldMousePos == null)
            ? Vector3.zero
            : Input.mousePosition - (Vector3)oldMousePos;
        oldMousePos = Input.GetMouseButton(0)
            ? Input.mousePosition
            : (Vector3?)null;

        int touchCount = Input.touchCount;
        int[] usedFingerIds = new int[touchCount];
        for (int cnt = 0; cnt < touchCount; cnt++)
        {
            usedFingerIds[cnt] = Input.GetTouch(cnt).fingerId;
        }

        // Frees claims of fingers that Input no longer reports, so their slots can be reused even
        // if no button released them.
        for (int unused = 0; unused < fingerIds.Length; unused++)
        {
            bool found = false;
            for (int id = 0; id < usedFingerIds.Length; id++)
            {
                if (usedFingerIds[id] == fingerIds[unused])
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                fingerIds[unused] = -1;
            }
        }
    }

    static public bool ContainsFingerId(int fid)
    {
        for (int cnt = 0; cnt < fingerIds.Length; cnt++)
        {
            if (fingerIds[cnt] == fid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when the id is already present or was stored in a free slot, and false only
    /// when all ten slots are taken.
    /// </summary>
    static public bool AddUsedFingerId(int fid)
    {
        if (ContainsFingerId(fid))
        {
            return true;
        }
        for (int cnt = 0; cnt < fingerIds.Length; cnt++)
        {
            if (fingerIds[cnt] < 0)
            {
                fingerIds[cnt] = fid;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Negative ids mean no finger and are ignored; only the first matching slot is cleared.
    /// </summary>
    static public void RemoveUsedFingerId(int fid)
    {
        if (fid >= 0)
        {
            for (int cnt = 0; cnt < fingerIds.Length; cnt++)
            {
                if (fingerIds[cnt] == fid)
                {
                    fingerIds[cnt] = -1;
                    break;
                }
            }
        }
    }

    public static bool GetTouchBegan(out Vector2 pos)
    {
        // On touch devices, reports the position of the first touch in its Began phase; elsewhere,
        // a left mouse button press stands in for it, and pos is zeroed when nothing began.
        if (CommonUtilBase.IsTouchDevice)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                if (touch.phase != TouchPhase.Began)
                {
                    continue;
                }
                pos = touch.position;
                return true;
            }
            pos = Vector2.zero;
            return false;
        }

        if (Input.GetMouseButtonDown(0))
        {
            pos = Input.mousePosition;
            return true;
        }
        pos = Vector2.zero;
        return false;
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_LOG is defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    public static void DebugLog()
    {
        string txt = "fids:";
        for (int cnt = 0; cnt < fingerIds.Length; cnt++)
        {
            txt += fingerIds[cnt] + ",";
        }
    }
}
