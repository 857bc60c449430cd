/*
 * Runs a collaboration gacha window: Create instantiates the manager from a resource prefab and
 * returns null if the prefab is missing. Start then spawns the window and hands it this manager,
 * and Close destroys both. The two coroutines show a result or OK window, wait frame by frame
 * until that window is destroyed, then run the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class EventCollaboGachaManager : MonoBehaviour
{
    private EventCollaboGachaWindow m_GachaWnd;
    private int m_shopNo;

    public int ShoptNo
    {
        get { return m_shopNo; }
        set { m_shopNo = value; }
    }

    public static EventCollaboGachaManager Create()
    {
        var prefab = Resources.Load<GameObject>("");
        if (!prefab)
        {
            return null;
        }

        var go = Instantiate(prefab);
        return go.GetComponent<EventCollaboGachaManager>();
    }

    private void Start()
    {
        CreateWindow();
    }

    private void CreateWindow()
    {
        m_GachaWnd = CommonApiBase.CreateUi("", "").GetComponent<EventCollaboGachaWindow>();
        m_GachaWnd.SetManager = this;
    }

    public void Close()
    {
        // The check lets Close run even when the window was already destroyed.
        if (m_GachaWnd)
        {
            Destroy(m_GachaWnd.gameObject);
        }
        Destroy(gameObject);
    }

    public IEnumerator CreateResultWindow(GameGachaDoResponse res, Action call_back, string SendMsg)
    {
        var result_wnd = EventCollaboGachaResultWindow.Create(res, SendMsg);

        // ウィンドウが閉じられるまで待つ
        while (result_wnd)
        {
            // Unity's overloaded bool check turns false once the object is destroyed, so the loop
            // ends only after the window closes.
            yield return null;
        }

        if (call_back != null)
        {
            call_back();
        }
    }

    public static IEnumerator CreateOKWindow(Action<bool> wndAction, string wndTitle, string wndMsg, Action call_Back)
    {
        var ok_wnd = OkWindowExec.Create(wndAction, wndTitle, wndMsg).gameObject;

        // ウィンドウが閉じられるまで待つ
        while (ok_wnd)
        {
            yield return null;
        }

        if (call_Back != null)
        {
            call_Back();
        }
    }
}
