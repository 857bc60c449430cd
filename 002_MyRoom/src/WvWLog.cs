/*
 * Keeps a list of string messages in one component that is created on first use and kept across
 * scene loads. AddMessage goes through Instance, so it creates the logger if needed. Clear and
 * Delete do nothing when no logger exists. OnDestroy resets the static reference, so the next
 * access builds a fresh, empty log.
 */
using System.Collections.Generic;
using UnityEngine;

public class WvWLog : MonoBehaviour
{
    private static WvWLog m_Instance = null;

    private List<string> m_Log = new List<string>();

    public static WvWLog Instance
    {
        get
        {
            if(m_Instance == null)
            {
                GameObject instanceGameObject = new GameObject(NDefine.UI.WVW.UI_WVW_LOG_NAME);
                m_Instance = instanceGameObject.AddComponent<WvWLog>();
                DontDestroyOnLoad(m_Instance);
            }

            return m_Instance;
        }
    }

    public List<string> Log { get { return m_Log; } }

    public static void Delete()
    {
        if (m_Instance == null)
        {
            return;
        }

        // Destroy takes effect at the end of the frame, so until OnDestroy runs, Instance still
        // returns the old object.
        Destroy(m_Instance.gameObject);
    }

    public static void Clear()
    {
        if (m_Instance == null)
        {
            return;
        }

        m_Instance.m_Log.Clear();
    }

    public static void AddMessage(string message)
    {
        Instance.m_Log.Add(message);
    }

    private void OnDestroy()
    {
        m_Instance = null;
    }
}
