/*
 * Drives several tweeners from one timeline: Awake disables each listed tween so it stops running
 * itself, and OnUpdate samples each with this tweener's factor.
 */
using UnityEngine;

public class TweenMulti : UITweener
{
    [SerializeField]
    private UITweener[] m_tweens;

    private int m_tween_count;

    private void Awake()
    {
        m_tween_count = m_tweens.Length;
        for (int i = 0; i < m_tween_count; i++)
        {
            m_tweens[i].enabled = false;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {

        for (int i = 0; i < m_tween_count; i++)
        {
            m_tweens[i].Sample(factor, isFinished);
        }
    }
}
