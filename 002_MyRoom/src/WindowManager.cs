/*
 * Shows modal child windows over a client window and hands control back when each one closes.
 * Create builds the manager from a prefab and stores a result callback, which CloseUI fires. Each
 * Show method starts a coroutine that may hide the client window, creates the child window, and
 * checks once per frame until that window is deactivated. It then destroys the child, reactivates
 * the client and runs any callback. Overloads that take z keep the client visible and pass z on to
 * the child; the others hide the client and use 0.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class WindowManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by Create and invoked only by CloseUI. CloseUI calls it without a null check, so it
    /// must be set before CloseUI runs.
    /// </summary>
    protected Action<GameConstants.WindowResult> m_result;

    /// <summary>Prefab of the second avatar recycle screen.</summary>
    public const string AVATAR_RECYCLE_2_WINDOW2 = "AvatarRecycle2/AvatarRecycle2Window";

    /// <summary>
    /// Instantiates the manager UI from the fixed prefix plus resource_path and wires in the result
    /// callback. The created object must carry a WindowManager component, or GetComponent returns
    /// null and the assignment below throws.
    /// </summary>
    public static WindowManager Create(
        System.Action<GameConstants.WindowResult> result,
        string resource_path)
    {
        var gO = CommonApiBase.CreateUi(
				"[g2378]UI/Window/WindowManager",
				resource_path);

        var window = gO.GetComponent<WindowManager>();
        window.m_result = result;
        return window;
    }

    public void ShowOKWindow(GameObject client_window, string title_text, string message_text)
    {
        StartCoroutine(CreateOKWindow(client_window, title_text, message_text, false, 0f, null));
    }

    public void ShowOKWindow(GameObject client_window, string title_text, string message_text, Action call_back)
    {
        StartCoroutine(CreateOKWindow(client_window, title_text, message_text, false, 0f, call_back));
    }

    /// <summary>
    /// Passing z sets is_manage_window_active to true, so the client window stays visible while
    /// this dialog is up.
    /// </summary>
    public void ShowOKWindow(GameObject client_window, string title_text, string message_text, float z)
    {
        StartCoroutine(CreateOKWindow(client_window, title_text, message_text, true, z, null));
    }

    public void ShowOKWindow(GameObject client_window, string title_text, string message_text, float z, Action call_back)
    {
        StartCoroutine(CreateOKWindow(client_window, title_text, message_text, true, z, call_back));
    }

    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text)
    {
        // Default button labels come from the string table. The overload that takes yes_text and
        // no_text lets callers supply their own labels.
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, false, 0f, null, StringTable.GetStringTable(StringTable.TableData.SID_YES), StringTable.GetStringTable(StringTable.TableData.SID_NO)));
    }

    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, Action<bool> call_back)
    {
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, false, 0f, call_back, StringTable.GetStringTable(StringTable.TableData.SID_YES), StringTable.GetStringTable(StringTable.TableData.SID_NO)));
    }

    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, float z)
    {
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, true, z, null, StringTable.GetStringTable(StringTable.TableData.SID_YES), StringTable.GetStringTable(StringTable.TableData.SID_NO)));
    }

    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, float z, Action<bool> call_back)
    {
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, true, z, call_back, StringTable.GetStringTable(StringTable.TableData.SID_YES), StringTable.GetStringTable(StringTable.TableData.SID_NO)));
    }

    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, float z, Action<bool> call_back, string yes_text, string no_text)
    {
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, true, z, call_back, yes_text, no_text));
    }
    // コインガシャ編 追加分 ここから

    // ゲーム内提供する商品の物を所持できているかのウインドウ
    public void ShowStatusWindow(GameObject client_window, int item_no)
    {
        StartCoroutine(CreateStatusWindow(client_window, item_no));
    }
    // コインガシャ編 追加分 ここまで


    public void ShowWindow(GameObject client_window, string resource_path, float z)
    {
        StartCoroutine(CreateWindow(client_window, resource_path, true, z));
    }

    public void ShowWindow(GameObject client_window, string resource_path)
    {
        StartCoroutine(CreateWindow(client_window, resource_path, false, 0f));
    }

    public void CloseUI()
    {
        // The callback always receives None, however the UI was used. It runs before Destroy, and
        // Unity defers the destruction to the end of the frame, so the callback can still reach
        // this component.
        m_result(GameConstants.WindowResult.None);
        Destroy(gameObject);
    }

    protected IEnumerator CreateOKWindow(GameObject client_window, string title_text, string message_text, bool is_manage_window_active, float z, Action call_back)
    {
        if (is_manage_window_active == false)
        {
            client_window.gameObject.SetActive(false);
        }

        var window = CopperCoinGashaOKWindow
            .Create(
                title_text,
                message_text,
				z).gameObject;
        // yield return 0 resumes on the next frame. The loop ends only when the dialog's
        // GameObject is deactivated.
        while (true)
        {
            if (!window.activeSelf)
            {
                break;
            }
            yield return 0;
        }
        Destroy(window);
        // This also runs when the client was never hidden, as in the z overloads. SetActive(true)
        // on an object that is already active changes nothing.
        client_window.gameObject.SetActive(true);

        if (call_back != null)
        {
            // Runs after the dialog is destroyed and the client is restored, so the callback sees
            // the client active again.
            call_back();
        }
    }

    protected IEnumerator CreateYesNoWindow(GameObject client_window,
                                            string title_text,
                                            string message_text,
                                            bool is_manage_window_active,
                                            float z,
                                            Action<bool> call_back,
                                            string yes_text,
                                            string no_text)
    {
        if (is_manage_window_active == false)
        {
            client_window.gameObject.SetActive(false);
        }

        // Stays false unless the dialog invokes the lambda before it closes, so closing without a
        // choice is reported as false.
        bool result = false;
        var window = CopperCoinGashaYesNoWindow
            .Create(
                title_text,
                message_text,
				z,
                (bool res) => { result = res; },
                yes_text,
                no_text).gameObject;

        while (true)
        {
            if (!window.activeSelf)
            {
                break;
            }
            yield return 0;
        }
        Destroy(window);
        client_window.gameObject.SetActive(true);

        if (call_back != null)
        {
            call_back(result);
        }
    }
    // コインガシャ編 追加分 ここから
    // ゲーム内提供商品の物を所持しているかのウインドウ
    protected IEnumerator CreateStatusWindow(GameObject client_window,
                                            int item_no)
    {
        // Unlike the other coroutines, this one always hides the client, and it takes no depth and
        // no callback.
        client_window.gameObject.SetActive(false);

        var window = CopperCoinGashaStatusWindow
            .Create(
                item_no).gameObject;

        while (true)
        {
            if (!window.activeSelf)
            {
                break;
            }
            yield return 0;
        }
        Destroy(window);
        client_window.gameObject.SetActive(true);
    }
    // コインガシャ編 追加分 ここまで

    protected IEnumerator CreateWindow(GameObject client_window, string resource_path, bool is_manage_window_active, float z)
    {
        if (is_manage_window_active == false)
        {
            client_window.gameObject.SetActive(false);
        }

        // The child prefab path is the fixed prefix followed by resource_path.
        var window = CommonApiBase.CreateUi("[g2382]UI/Window/", resource_path);

        Vector3 position = window.transform.localPosition;
        // Only the local z is replaced. For example, a localPosition of (10, 20, 0) with z = -5
        // becomes (10, 20, -5).
        window.transform.localPosition = new Vector3(position.x, position.y, z);

        while (true)
        {
            if (!window.activeSelf)
            {
                break;
            }
            yield return 0;
        }

        // Removes only the child window; the manager stays alive until CloseUI destroys it.
        Destroy(window);
        client_window.gameObject.SetActive(true);
    }
}
