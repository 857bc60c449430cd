/*
 * Shop banner button that shows selection through a color tween and reports its byte id to an
 * assigned callback when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AcShopBannerButton : MonoBehaviour {
    [SerializeField]
    private TweenColor  m_TweenColor;
    [SerializeField]    
    private byte        m_Id;
    private Action<byte>    m_ClickAction;

    public byte Id {
        get { return m_Id; }
        set { m_Id = value; }
    }
    public Action<byte> ClickAction {
        get { return m_ClickAction; }
        set { m_ClickAction = value; }
    }

    private void Awake () {
        // Starts in the unselected color until ChangeColor(true) is called.
        ChangeColor (false);
    }
    public void ChangeColor (bool select) {
        m_TweenColor.Play (select);
    }
    private void OnClick () {
        // Clicks are ignored while no callback is assigned.
        if (m_ClickAction != null)
            m_ClickAction (m_Id);
    }
}
