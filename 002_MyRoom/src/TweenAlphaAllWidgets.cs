/*
 * Fades every UIWidget under this object together by lerping m_from to m_to with the tweener's
 * factor and writing the result to each widget's alpha.
 */
using UnityEngine;

public class TweenAlphaAllWidgets : UITweener
{
    public float from { get { return m_from; } set { m_from = value; } }
    public float to { get { return m_to; } set { m_to = value; } }

    [SerializeField]
    private float m_from = 0.0f;

    [SerializeField]
    private float m_to = 1.0f;

    private UIWidget[] m_widgets;

    private void Awake()
    {
        m_widgets = GetComponentsInChildren<UIWidget>();
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        for (int i = m_widgets.Length - 1; i >= 0; --i)
        {
            m_widgets[i].alpha = Mathf.Lerp(m_from, m_to, factor);
        }
    }

    /// <summary>
    /// Re-collect the widgets after children are added or removed, because the list cached in Awake
    /// goes stale.
    /// </summary>
    public void UpdateWidgets()
    {
        m_widgets = GetComponentsInChildren<UIWidget>();
    }
}
